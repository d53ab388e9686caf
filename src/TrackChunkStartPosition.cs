/*
 * TrackChunkStartPosition (in progress).
 */
using UnityEngine;

public class TrackChunkStartPosition
{
}
