/*
 * Carries the avatar along a rail spline taken from the shared flags. Each Update advances the
 * distance along the rail by the current max speed, places the avatar on that spline point raised
 * by an offset, and faces it toward a point a little further ahead. Past the rail's end the avatar
 * falls back to air movement. Entry and exit start and stop the grinding particles and reset the
 * grind distance counters, and on exit the player also reports the grind distance.
 */
using UnityEngine;


public class ActGrinding : IAction
{
	private float yPosOffset;
	private Transform avatarTransform;
	private ParticleSystem particles;

	public ActGrinding(Avatar avatar) : base(avatar, ActionCode.GRINDING)
	{
		avatarTransform = avatar.transform;
		this.flags.railHit = false;
		particles = MonoBehaviorSingleton<ParticleSystemManager>.Instance.grindingParticles;
	}
	
	public override bool CanGetIn()
	{
		return true;
	}
	
	public override void GetIn(params object[] list)
	{
		// Lifts the avatar one unit above the rail's top, using half the rail mesh size from the
		// hit; a half size of 0.2 gives 1.2.
		yPosOffset = 1f + flags.railHitRailMeshSizeDiv2;
		
		MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayParticleSystem(particles);
		
		flags.RailHitHandled();
		
		flags.grindDistance = 0.0f;
		flags.grindDistancePartial = 0f;
	}
	
	public override void GetOut()
	{
		MonoBehaviorSingleton<ParticleSystemManager>.Instance.StopParticleSystem(particles);
		
		if (avatar.IsPlayer)
		{
			((PlayerAvatar)avatar).DispatchGrindDistanceEvent();
		}
		
		flags.grindDistance = 0.0f;
		flags.grindDistancePartial = 0f;
	}
	
	public override void Update (float dt)
	{
		float maxSpeed = physics.GetMaxSpeed();
		
		// Distance advances at max speed rather than current speed; max speed 20 and dt 0.05 add 1
		// unit.
		flags.railHitDisFromMountPoint += dt * maxSpeed;
		
		if(flags.railHitDisFromMountPoint < flags.railHitTotalDistance)
		{
			maxSpeed *= 1.01f;
			
			
			
			Vector3 position = flags.railTransform.TransformPoint(flags.railHitSpline.GetPointAtDistance(flags.railHitDisFromMountPoint)) + Vector3.up * yPosOffset;			
			
			Quaternion rotation = avatarTransform.rotation;
			
			physics.MoveAvatarSimple(position, rotation, false);
			
			// The look-ahead point is 10% further along, clamped to the rail's total length, so
			// near the start it is almost the same point.
			float nextDistance = flags.railHitDisFromMountPoint * 1.1f > flags.railHitTotalDistance ? flags.railHitTotalDistance : flags.railHitDisFromMountPoint * 1.1f;
			
			Vector3 position2 = flags.railTransform.TransformPoint(flags.railHitSpline.GetPointAtDistance(nextDistance)) + Vector3.up * yPosOffset;			
			
			// This offset is always 1, so the particles sit at the rail's top (spline point plus
			// half the mesh size) while the avatar rides one unit higher.
			Vector3 yOffset = Vector3.up * (yPosOffset - flags.railHitRailMeshSizeDiv2);
			
			particles.transform.position = position - yOffset;
			particles.transform.LookAt(position2 - yOffset);
			
			avatar.trans.LookAt(position2);
		}
		else
		{
			physics.MoveAvatarOnAir(dt);
		}
		
		// Grinding counts as floor time. Velocity is reset every frame to the facing direction at
		// max speed, so leaving the rail keeps that momentum.
		flags.lastOnFloorTime = Time.time;
		physics.velocity = avatar.trans.forward * physics.GetMaxSpeed();
	}
}
