/*
 * ExtraSidewallMeshGenerator (in progress).
 */
using UnityEngine;

public class ExtraSidewallMeshGenerator
{
}
