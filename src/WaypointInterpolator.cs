/*
 * WaypointInterpolator (in progress).
 */
using UnityEngine;

public class WaypointInterpolator
{
}
