/*
 * TrackMeshGenerator (in progress).
 */
using UnityEngine;

public class TrackMeshGenerator
{
}
