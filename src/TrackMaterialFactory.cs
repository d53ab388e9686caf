/*
 * TrackMaterialFactory (in progress).
 */
using UnityEngine;

public class TrackMaterialFactory
{
}
