/*
 * Editor-side view of a chunk: remembers the segment and chunk it shows and draws its waypoints
 * and item positions as gizmos.
 */
using UnityEngine;

public class TrackChunkEditorBehavior : MonoBehaviour
{
	public Segment segment;
	public int chunkIndex;
	public TrackChunkBehavior chunkBehavior;

	public void OnDrawGizmos()
	{
		if (chunkBehavior == null || chunkBehavior.chunk == null)
		{
			return;
		}
		TrackChunk chunk = chunkBehavior.chunk;
		Gizmos.color = Color.cyan;
		for (int i = 0; i < chunk.waypoints.Length; i++)
		{
			Gizmos.DrawWireSphere(chunk.TransformLocalPositionToGlobal(chunk.waypoints[i].position), 0.5f);
		}
		if (segment != null && chunk.itemSetNumber >= 0 && segment.itemSets != null && chunk.itemSetNumber < segment.itemSets.Length)
		{
			Gizmos.color = Color.magenta;
			foreach (SegmentItemReference item in segment.itemSets[chunk.itemSetNumber].GetItemsForChunk(chunkIndex))
			{
				TrackWaypoint w = WaypointInterpolator.InterpolateFromTrackDistance(chunk.interpolatedWaypoints, item.trackDistance);
				Gizmos.DrawWireSphere(chunk.TransformLocalPositionToGlobal(w.position + item.positionOffset), 0.3f);
			}
		}
	}
}
