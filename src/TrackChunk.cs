/*
 * TrackChunk (in progress).
 */
using UnityEngine;

public class TrackChunk
{
}
