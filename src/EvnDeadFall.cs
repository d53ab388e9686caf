using UnityEngine;

/// <summary>
/// <para>EvnDeadFall: returns true if the avatar is no longer on the path and the floor is too deep.</para>
/// </summary>
public class EvnDeadFall : IEvent {
	public EvnDeadFall() : this(EventCode.EVN_DEAD_FALL) {}
	public EvnDeadFall(EventCode code) : base(code) {}

	public override bool Check() {
		if (avatar.Alive) {
			TrackChunkHitInfo		trackChunkHit	= physics.lastChunkBelowHitInfo;

			if (trackChunkHit.chunk != null) {
					 // NOT in water
				if (	(trackChunkHit.chunk.trackMeshGenerator.type != TrackMeshGeneratorType.Water &&
							 trackChunkHit.pathPlaneDistance < avatar.attributes.AvatarDyingBelowFloorDistance) ||
					 // IN water
						(trackChunkHit.chunk.trackMeshGenerator.type == TrackMeshGeneratorType.Water &&
							 trackChunkHit.pathPlaneDistance < -1f)) {
					      // past right wall without right wall
					if ((	!trackChunkHit.chunk.sidewallMeshGenerator.hasRightWall &&
							 trackChunkHit.pathTangetDistance > trackChunkHit.waypoint.halfWidth) ||
								// past right wall with right wall || past left wall without left wall || past left wall with left wall || no floor
						(	trackChunkHit.chunk.sidewallMeshGenerator.hasRightWall &&
							 trackChunkHit.pathTangetDistance > trackChunkHit.waypoint.halfWidth + 2f) ||
						(	!trackChunkHit.chunk.sidewallMeshGenerator.hasLeftWall &&
							 trackChunkHit.pathTangetDistance < -trackChunkHit.waypoint.halfWidth) ||
						(	trackChunkHit.chunk.sidewallMeshGenerator.hasLeftWall &&
							 trackChunkHit.pathTangetDistance < -(trackChunkHit.waypoint.halfWidth + 2f)) ||
						 	 !trackChunkHit.chunk.trackMeshGenerator.hasFloor) {
						if (MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.GetChunkAheadAndBelowInfo(trackChunkHit.chunk, avatar.trans.position, -avatar.trans.up, 1f, 400f, 100f).chunk == null) {
							return true;
						}
					}
				}
			}
			else {
				return true;
			}
		}

		return false;
	}
}
