/*
 * x
 */
using UnityEngine;

public struct TrackChunkHitInfo
{
}
