/*
 * MathUtils (in progress).
 */
using UnityEngine;

public class MathUtils
{
}
