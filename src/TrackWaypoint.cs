/*
 * TrackWaypoint (in progress).
 */
using UnityEngine;

public class TrackWaypoint
{
}
