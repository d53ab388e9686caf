/*
 * TrackPath (in progress).
 */
using UnityEngine;

public class TrackPath
{
}
