/*
 * TrackPointGenerator (in progress).
 */
using UnityEngine;

public class TrackPointGenerator
{
}
