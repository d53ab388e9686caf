/*
 * Runs the safety-spring respawn in three steps: the avatar moves straight up or down to the
 * target height, then travels along an arc to the start position of a track chunk, then is placed
 * back on the track. GetIn picks the chunk and its start pose. Update advances a small state
 * machine (LINEAL, PARABOLIC, END) with its own clock. GetOut hides the spring effect and grants
 * respawn invulnerability. Each state sets up the start position and arc values that the next
 * state reads.
 */
using UnityEngine;

public class ActSafetySpring : IAction
{
	private const float ANGULAR_SPEED = 15f;
	private const float SPEED = 100f;
	private const float GRAVITY = -80f;
	private const float OSCILLATION_FREQUENCY = 10f;
	private const float OSCILLATION_AMPLITUDE = 4f;
	
	/// <summary>
	/// Seconds since GetIn. It is reset to zero when the arc begins, so the PARABOLIC step measures
	/// its own progress from 0 to parabolicTargetTime.
	/// </summary>
	private float time;
	private TrackChunk targetChunk;
	private Vector3 targetPosition;
	private Quaternion targetRotation;
	
	private float startSpeedY;
	private Vector3 startPosition;
	private float parabolicTargetTime;
	private ActSafetySpringState state;
	private float maxHeight;
	
	public ActSafetySpring(Avatar avatar) : base(avatar, ActionCode.SAFETY_SPRING)
	{
	}
	
	public override bool CanGetIn()
	{
		return true;
	}
	
	public override void GetIn(params object[] list)
	{
		time = 0f;
		// A spring is counted and taken from the inventory only when the previous action is not
		// snowball-related. Coming from those states, none is consumed.
		if(!(ActSnowball.IsSnowballState(stateMahcine.GetPrevActionState())))
		{
			flags.usedSafetySpringsSinceLastDead++;
			inventory.ConsumeSafetySpring();
			if (avatar.IsPlayer)
			{
				MissionEventFactory.DispatchMissionEvent("safetyspringused",1);
				MonoBehaviorSingleton<SoundManager>.Instance.PlayFx<SndIdInGame>(SndIdInGame.SND_SAFETY_SPRING_USE);
			}
		}
		physics.DisableCharController();
		startPosition = avatar.trans.position;			
		// The avatar returns to the last chunk it stood on if the current path still holds it;
		// otherwise it returns to the path's first chunk.
		if(MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.IsChunkAlive(flags.lastOnFloorChunk))
			targetChunk = flags.lastOnFloorChunk;
		else
			targetChunk = MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.GetFirstChunk();
		MonoBehaviorSingleton<TrackManager>.Instance.GetStartPosition(targetChunk, out targetPosition, out targetRotation);			
		
		state = ActSafetySpringState.LINEAL;	
		
		MonoBehaviorSingleton<ParticleSystemManager>.Instance.safetySpringEffect.gameObject.SetActive(true);
		MonoBehaviorSingleton<ReaperManager>.Instance.Reset();
	}
	
	public override void GetOut()
	{
		MonoBehaviorSingleton<ParticleSystemManager>.Instance.safetySpringEffect.gameObject.SetActive(false);
		MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayGenericShockwave(avatar.trans.position);
		flags.SetDamageInvulnerabilityTime(attributes.RespawnInvulnerabilityTime);
	}
	
	public override void Update(float dt)
	{
		time += dt;
		Vector3 direction = avatar.trans.forward;
		Vector3 old = avatar.trans.position;
		
		switch(state)
		{		
		case ActSafetySpringState.LINEAL:
			// Only the height changes here, by at most SPEED units per second, while x and z stay
			// where the spring started. MoveTowards returns the target value exactly once it is
			// within reach, and the equality test below relies on that.
			float newPosition = Mathf.MoveTowards(avatar.trans.position.y, targetPosition.y, SPEED*dt);
			avatar.trans.position = new Vector3(startPosition.x,newPosition,startPosition.z);
			direction = Vector3.up;
			avatar.trans.LookAt(targetPosition);
			physics.UpdateLastChunkBelowInfo();
			
			if(newPosition == targetPosition.y)
			{
				time = 0f;
				startPosition = avatar.trans.position;
				// Arc setup example with a horizontal distance of 200: time = 200/100 = 2 s. The
				// lineal step ended at the target height, so startSpeedY = (0 + 0.5*80*4)/2 = 80.
				// At half time, t = 1, (80 - 40) * 3 = 120 becomes maxHeight.
				Vector3 horizontalDirection = targetPosition - startPosition;
				Vector2 flatDir = new Vector2(horizontalDirection.x,horizontalDirection.z);
				parabolicTargetTime = flatDir.magnitude/SPEED;			
				startSpeedY = (targetPosition.y - startPosition.y - (0.5f*GRAVITY*parabolicTargetTime*parabolicTargetTime))/parabolicTargetTime;
				
				float t = parabolicTargetTime/2f;
				maxHeight = (startSpeedY*t + (0.5f*GRAVITY*t*t))* 3f;
				state = ActSafetySpringState.PARABOLIC;
			}
			
			break;	
		case ActSafetySpringState.PARABOLIC:
			if(time < parabolicTargetTime)
			{
				Vector3 horizontalDirection = targetPosition - startPosition;
				Vector2 flatDir = new Vector2(horizontalDirection.x,horizontalDirection.z);
				// Horizontal progress is SPEED * time along the flat direction, so the arc covers
				// the full distance exactly at parabolicTargetTime. Height comes from the camera's
				// respawn curve scaled by maxHeight, not directly from startSpeedY.
				Vector2 horizontalPosition = flatDir.normalized * time*SPEED;
			
				float t = Mathf.Clamp01(time/parabolicTargetTime);
				float verticalOffset = MonoBehaviorSingleton<CameraFollowPlayer>.Instance.parabolicRespawnCurve.Evaluate(t) * maxHeight;
				// A second curve sample one frame ahead gives a preview point, and the avatar
				// faces that point so it looks along its path.
				float nextVerticalOffset = MonoBehaviorSingleton<CameraFollowPlayer>.Instance.parabolicRespawnCurve.Evaluate(t+dt) * maxHeight;
				avatar.trans.position = new Vector3(startPosition.x + horizontalPosition.x, 
									 			    startPosition.y + verticalOffset, 
												    startPosition.z + horizontalPosition.y);
				physics.UpdateLastChunkBelowInfo();
				Vector3 previewPosition = flatDir.normalized * (time+dt)*SPEED;
				Vector3 previewPositionUpDown = new Vector3(startPosition.x + previewPosition.x, 
									 			            startPosition.y + nextVerticalOffset, 
												            startPosition.z + previewPosition.y);																    																	
				direction = (previewPositionUpDown - avatar.trans.position).normalized;
				avatar.trans.LookAt(previewPositionUpDown);
				// The spin and the sideways sine swing (amplitude 4) are applied after
				// positioning. The position is rebuilt from startPosition every frame, so the
				// swing does not accumulate.
				avatar.trans.RotateAroundLocal(avatar.trans.right,time*ANGULAR_SPEED);
				avatar.trans.position = avatar.trans.position + avatar.trans.right * Mathf.Sin(time*OSCILLATION_FREQUENCY)* OSCILLATION_AMPLITUDE;
				
			}
			else 
			{ 
				// Once the arc time is used up, the avatar snaps exactly to the chunk's start
				// pose.
				avatar.trans.position = targetPosition; 
				avatar.trans.rotation = targetRotation;				
				state = ActSafetySpringState.END;
			}
			break;								
		case ActSafetySpringState.END:
			// While this action stays in END, each update repeats the track setup, avatar reset
			// and controller enable.
			MonoBehaviorSingleton<TrackManager>.Instance.SetupPlayerPosition(targetChunk,Vector3.zero,false);
			avatar.Reset(false, false);
			physics.EnableCharController();
			physics.UpdateLastChunkBelowInfo();
			break;							
		}
		Debug.DrawLine(old,avatar.trans.position, Color.cyan, 50f); 
		
		// During the vertical step, the effect faces the avatar with world forward as its up axis.
		// Otherwise it faces a quarter unit ahead along the motion direction. In both cases it is
		// then placed one unit along that direction from the avatar.
		if(state == ActSafetySpringState.LINEAL)
			MonoBehaviorSingleton<ParticleSystemManager>.Instance.safetySpringEffect.transform.LookAt(avatar.trans.position,Vector3.forward);
		else
			MonoBehaviorSingleton<ParticleSystemManager>.Instance.safetySpringEffect.transform.LookAt(avatar.trans.position + direction * 0.25f);
		
		MonoBehaviorSingleton<ParticleSystemManager>.Instance.safetySpringEffect.transform.position = avatar.trans.position + avatar.trans.forward * 0.1f + direction * 1f;		
	}
	
	private enum ActSafetySpringState
	{
		LINEAL,
		PARABOLIC,
		END
	}
}
