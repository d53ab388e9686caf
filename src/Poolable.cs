/*
 * Poolable (in progress).
 */
using UnityEngine;

public class Poolable
{
}
