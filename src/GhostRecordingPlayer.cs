/*
 * Replays recorded samples on a ghost avatar. FollowPath installs the samples and places the ghost
 * at once. After that, each unpaused physics step advances playback time, finds the two samples
 * around it and interpolates position, rotation, animation values and travelled distance between
 * them. Samples are stored relative to track chunks, so each one is turned back into world space
 * through the current path. The ghost is hidden while either sample's chunk cannot be found.
 * trans, physics and avatar must be assigned before FollowPath.
 */
using UnityEngine;

public class GhostRecordingPlayer : MonoBehaviour 
{
	private const float START_POSITION_INTERPOLATION_TIME = 2.0f;

	[HideInInspector]
	public Transform trans;
	
	[HideInInspector]
	public AvatarPhysics physics;
	
	[HideInInspector]
	public Avatar avatar;


	private GhostRecordedPosition[] positions;
	private float startPlayingTime;

	/// <summary>
	/// Scales how fast playback time advances; FollowPath resets it to 1.
	/// </summary>
	public float playingSpeedMultiplier = 1.0f;

	private int playingOffset;
	private float playingTime;

	public GhostRecordedPosition currentRecordedPosition;
	public Vector3 currentPosition;
	public Quaternion currentRotation;

	public float currentSpeed;


	[HideInInspector]
	public float travelledDistanceAbsolute; 

	private bool following;

	private Vector3 startPosition;


	public void FollowPath ( GhostRecordedPosition[] positions, Vector3 startPosition )
	{
		this.positions = positions;
		this.startPosition = startPosition;
		this.playingOffset = 0;
		this.playingTime = 0;
		this.playingSpeedMultiplier = 1;
		this.currentSpeed = 0;

		this.following = true;

		// Placing the ghost immediately means it does not sit at a stale position until the first
		// physics step.
		this.UpdatePosition ();

		this.avatar.UpdateShadow();
	}

	public void FixedUpdate ()
	{
		// Playback time stops advancing once the ghost's state machine reaches VERSUS_FINISHED.
		if ( this.following && !GameLogic.RaceTimePaused && avatar.avatarStateMachine.GetCurrentState () != ActionCode.VERSUS_FINISHED )
		{
			playingTime += Time.deltaTime * this.playingSpeedMultiplier;
			
			this.UpdatePosition ();
		}
	}
	
	private void UpdatePosition ()
	{
		if ( TrackManager.Instance.CurrentPath == null ) return;

		// Keeps playingOffset at most Length - 2, so a following sample always exists. Example:
		// with times 0, 0.1 and 0.2 and playingTime 0.15, the offset moves to 1 and t = (0.15 -
		// 0.1) / 0.1 = 0.5. Past the last time t exceeds 1, and the Lerp calls clamp it, so the
		// ghost holds the final sample.
		while ( this.playingOffset + 2 < this.positions.Length && this.playingTime >= this.positions[this.playingOffset+1].time )
		{
			this.playingOffset ++;
		}

		if ( this.playingOffset + 1 < this.positions.Length ) 
		{
			var fromPos = this.positions[this.playingOffset];
			var toPos = this.positions[this.playingOffset+1];

			// Equal times would divide by zero, so such a pair leaves the ghost where it was.
			if ( toPos.time > fromPos.time )
			{
				float t = ( this.playingTime - fromPos.time ) / (toPos.time - fromPos.time);

				UpdatePosition ( fromPos, toPos, t );
			}
		}
	}

	private Vector3 fromPosition;
	private Quaternion fromRotation;
	private GhostRecordedPosition fromRec;

	private Vector3 toPosition;
	private Quaternion toRotation;
	private GhostRecordedPosition toRec;


	private void UpdatePosition ( GhostRecordedPosition fromRec, GhostRecordedPosition toRec, float t )
	{
		this.fromRec = fromRec;
		this.toRec = toRec;




		bool posValid = GetGlobalPositionAndRotation ( fromRec, out this.fromPosition, out this.fromRotation ) 
			&& GetGlobalPositionAndRotation ( toRec, out this.toPosition, out this.toRotation );

		if ( posValid )
		{
			if (avatar.Alive)
			{
				avatar.avatarGameObject.SetActive ( true );
			}
			
			InterpolateCurrent ( t );
			
			// For the first two seconds, x and y blend from startPosition toward the recorded path
			// with weight playingTime / 2 (0.25 at 0.5 s), while z follows the recording directly.
			if ( playingTime < START_POSITION_INTERPOLATION_TIME ) 
			{
				this.trans.position = new Vector3 ( 
				                                   Mathf.Lerp ( this.startPosition.x, this.currentPosition.x, 1 - (START_POSITION_INTERPOLATION_TIME - playingTime ) / START_POSITION_INTERPOLATION_TIME ),
				                                   Mathf.Lerp ( this.startPosition.y, this.currentPosition.y, 1 - (START_POSITION_INTERPOLATION_TIME - playingTime ) / START_POSITION_INTERPOLATION_TIME ),
				                                   this.currentPosition.z
				                                   );
			} else { 
				this.trans.position = this.currentPosition;
			}
			
			this.trans.rotation = this.currentRotation;
			
			this.physics.UpdateLastChunkBelowInfo ();
		} else {
			avatar.avatarGameObject.SetActive ( false );
		}


		float from = TrackManager.Instance.CurrentPath.GetTrackDistanceUpToChunk( fromRec.chunkNumber, fromRec.trackDistanceNormalized );
		float to = TrackManager.Instance.CurrentPath.GetTrackDistanceUpToChunk( toRec.chunkNumber, toRec.trackDistanceNormalized );


		// Distances are used only when both are non-negative; otherwise the previous value is
		// kept.
		if ( from >= 0 && to >= 0 )
		{
			this.travelledDistanceAbsolute = Mathf.Lerp ( from, to, t );
		}
	}

	private void InterpolateCurrent ( float t )
	{
		this.currentPosition = Vector3.Lerp ( this.fromPosition, this.toPosition, t );
		this.currentRotation = Quaternion.Lerp ( this.fromRotation, this.toRotation, t );
		this.currentRecordedPosition = this.fromRec;

		// Flags switch to the later sample only once t reaches 1, which happens at or past its
		// time. This means the final EndRaceHit or Dead flag is reported once playback reaches the
		// last sample.
		if ( t < 1.0f )
		{
			this.currentRecordedPosition.animationFlags = this.fromRec.animationFlags;
		}
		else 
		{
			this.currentRecordedPosition.animationFlags = this.toRec.animationFlags;
		}
		
		this.currentRecordedPosition.animationTrackRotation = Mathf.Lerp ( this.fromRec.animationTrackRotation, this.toRec.animationTrackRotation, t );
		
		if ( this.toRec.time > this.fromRec.time )
		{
			var dir = ( this.toPosition - this.fromPosition );
			var len = dir.magnitude;
			// Speed is the recorded segment length divided by its recorded time gap, so it does
			// not scale with playingSpeedMultiplier.
			this.currentSpeed = len / ( this.toRec.time - this.fromRec.time );
			this.physics.velocity = dir / ( this.toRec.time - this.fromRec.time );
		}
		
	}



	private bool GetGlobalPositionAndRotation ( GhostRecordedPosition pos, out Vector3 globalPosition, out Quaternion globalRotation )
	{
		var chunkBehavior = TrackManager.Instance.CurrentPath.GetChunkBehavior ( pos.chunkNumber );
		if ( chunkBehavior != null ) 
		{
			// Reverses GhostRecorder's encoding: the waypoint is found again from the normalized
			// distance times the chunk length, and the stored chunk-local offset is added to it
			// before converting to world space.
			var chunkHitInfo = chunkBehavior.chunk.CalculateHitInfo ( pos.trackDistanceNormalized * chunkBehavior.chunk.Length() );
			
			var localPosition = pos.trackPositionOffset + chunkBehavior.chunk.TransformGlobalPositionToLocal ( chunkHitInfo.waypoint.position );
			
			globalPosition = chunkBehavior.chunk.TransformLocalPositionToGlobal( localPosition  );
			
			globalRotation = chunkBehavior.chunk.TransformLocalRotationToGlobal ( pos.localRotation );

			return true;
		} else {
			globalPosition = Vector3.zero;
			globalRotation = Quaternion.identity;
			return false;
		}
	}
}
