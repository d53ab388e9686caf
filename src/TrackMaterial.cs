/*
 * TrackMaterial (in progress).
 */
using UnityEngine;

public class TrackMaterial
{
}
