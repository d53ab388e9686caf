/*
 * SidewallMeshGenerator (in progress).
 */
using UnityEngine;

public class SidewallMeshGenerator
{
}
