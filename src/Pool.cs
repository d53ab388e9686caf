/*
 * Pool (in progress).
 */
using UnityEngine;

public class Pool
{
}
