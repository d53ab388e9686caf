/*
 * Samples the local player's avatar on every unpaused physics step of a versus match and keeps the
 * samples in a list for serialization. FixedUpdate looks up the avatar on first use.
 * RecordPosition then turns its pose into chunk-relative track coordinates and ORs its action
 * state and animator bools into flags. Samples are thinned: one is kept when the flags change or
 * after enough unchanged steps. Recording stops after an end-of-race or death sample until Reset
 * is called.
 */
using UnityEngine;

public class GhostRecorder : MonoBehaviorSingleton<GhostRecorder> {

	/// <summary>
	/// Because the skip counter must reach 4 before the next sample is kept, unchanged samples are
	/// stored once every 5 steps: stored, skip 1, 2, 3, 4, then stored again.
	/// </summary>
	private const int MAX_SKIPPED_FRAMES = 4;

	private PlayerAvatar player;

	/// <summary>
	/// RecordedPositions hands out this same list, not a copy, so Reset also clears what callers
	/// hold.
	/// </summary>
	private System.Collections.Generic.List<GhostRecordedPosition> recordingPositions = 
		new System.Collections.Generic.List<GhostRecordedPosition>(4096);

	private bool recording;
	private float startRecordingTime;
	private int skippedFrames;

	private bool stopRecording;

	public System.Collections.Generic.List<GhostRecordedPosition> RecordedPositions
	{
		get {
			return this.recordingPositions;
		}
	}

	private string recordToFileName;
	private string errorString;

	override protected void Initialize()
	{
		// Only these two versus modes record; in any other mode FixedUpdate never samples.
		if ( GameModeManager.GetMode() == GameMode.VersusMultiplayerSendMatch  || 
		     GameModeManager.GetMode() == GameMode.VersusMultiplayerReplyMatch )
		{
			this.recording = true;
		}
	}

	public void FixedUpdate()
	{
		if (Application.isPlaying)
		{
			if ( this.recording && GameLogic.RaceTimePaused == false )
			{
				this.Init ();
				this.RecordPosition ();
			}
		}
	}

	private void RecordPosition ()
	{
		var lastHitInfo = this.player.physics.lastChunkBelowHitInfo;

		// No sample is taken while the avatar has no chunk below it, because every stored position
		// is relative to a chunk and its waypoint.
		if ( lastHitInfo.chunk != null && this.stopRecording == false )
		{
			var pos = new GhostRecordedPosition ();
			if ( this.recordingPositions.Count == 0 ) 
			{
				// Times count from the first stored sample, so that sample always has time 0.
				this.startRecordingTime = Time.time;
			}
			pos.time = Time.time - this.startRecordingTime;
			
			pos.chunkNumber = lastHitInfo.chunk.id;
			// The position is kept as the waypoint's normalized distance plus the avatar's offset
			// from that waypoint, in chunk-local space. GhostRecordingPlayer reverses this to
			// rebuild the world position.
			var worldPos = lastHitInfo.chunk.TransformGlobalPositionToLocal ( this.player.trans.position );
			pos.trackDistanceNormalized = lastHitInfo.waypoint.trackDistanceNormalized;
			pos.trackPositionOffset = worldPos - lastHitInfo.chunk.TransformGlobalPositionToLocal ( lastHitInfo.waypoint.position );
			pos.localRotation = lastHitInfo.chunk.TransformGlobalRotationToLocal( this.player.transform.rotation );

			var currentState = this.player.avatarStateMachine.GetCurrentState();
			var anim = ((PlayerAvatarAnimation)this.player.avatarAnimation).avatarAnimator;
			
			if ( this.player.Alive == true )
			{
				if ( currentState == ActionCode.SPRINTING )
				{
					pos.animationFlags |= GhostRecorderAnimationFlags.Sprinting;
				}
				
				if ( currentState == ActionCode.JUMPING || currentState == ActionCode.SNOWMOBILE_JUMPING )
				{
					pos.animationFlags |= GhostRecorderAnimationFlags.Jumping;
				}

				if ( currentState == ActionCode.DOUBLE_JUMPING || currentState == ActionCode.SNOWMOBILE_DOUBLE_JUMPING )
				{
					pos.animationFlags |= GhostRecorderAnimationFlags.DoubleJumping;
				}

				if ( currentState == ActionCode.STOMPING )
				{
					pos.animationFlags |= GhostRecorderAnimationFlags.Stomping;
				}

				if ( currentState == ActionCode.BRAKING || currentState == ActionCode.SNOWMOBILE_BRAKING )
				{
					pos.animationFlags |= GhostRecorderAnimationFlags.Braking;
				}

				if ( this.player.physics.IsOnFloor() )
				{
					pos.animationFlags |= GhostRecorderAnimationFlags.OnFloor;
				}

				if ( currentState == ActionCode.HIT_WALL )
				{
					pos.animationFlags |= GhostRecorderAnimationFlags.HitWall;
				}

				if ( currentState == ActionCode.USING_JETPACK )
				{
					pos.animationFlags |= GhostRecorderAnimationFlags.UsingJetpack;
				}


				if ( anim.GetBool ( "hitsomething" ) )
				{
					pos.animationFlags |= GhostRecorderAnimationFlags.HitSomething;
				}

				if ( anim.GetBool ( "trip" ) )
				{
					pos.animationFlags |= GhostRecorderAnimationFlags.HitTrip;
				}

				if ( anim.GetBool ( "recovering" ) )
				{
					pos.animationFlags |= GhostRecorderAnimationFlags.HitRecovering;
				}

				if ( this.player.flags.versusEndHit == true ) 
				{
					pos.animationFlags |= GhostRecorderAnimationFlags.EndRaceHit;
					this.stopRecording = true;
				}
			} else {
				// Death replaces every other flag with Dead alone. Because its flags differ from
				// the last kept sample, it is always stored as the final sample, as EndRaceHit is.
				pos.animationFlags = GhostRecorderAnimationFlags.Dead;
				this.stopRecording = true;
			}

			pos.animationTrackRotation = anim.GetFloat( "trackRotation");
			pos.animationBrakingDirection = this.player.flags.brakingDirection;

			// A sample is kept when the list is empty, when enough steps were skipped, or when its
			// flags differ from the last kept sample, so state changes are stored on the step they
			// happen.
			if ( this.recordingPositions.Count == 0 || this.skippedFrames >= MAX_SKIPPED_FRAMES ||
			     this.recordingPositions[this.recordingPositions.Count - 1].animationFlags != pos.animationFlags )
			{ 
				this.skippedFrames = 0;
				this.recordingPositions.Add ( pos );
			} else {
				this.skippedFrames ++;
			}
		}
	}

	private void Init () 
	{
		if (this.player == null) 
		{
			this.player = CharHelper.GetAvatar ();
			
		}
	}

	/// <summary>
	/// skippedFrames and startRecordingTime need no reset here: the next sample finds an empty
	/// list, is always kept, zeroes the counter and restarts the clock.
	/// </summary>
	public void Reset ()
	{
		this.stopRecording = false;
		this.recordingPositions.Clear ();
	}
}
