/*
 * TrackPoint (in progress).
 */
using UnityEngine;

public class TrackPoint
{
}
