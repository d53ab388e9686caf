/*
 * Runs bird flight. Entry activates the avatar's active vehicle as a bird, moves the avatar under
 * the hanging transform and zeroes the pendulum. For the player it also starts a loop sound that
 * fades out over ten seconds. Each update flies the bird, moves the avatar through the air, then
 * swings the hanging transform from track-relative velocity. Exit reverses entry.
 */
using UnityEngine;

public class ActUsingBird : IAction
{
	private const float 		AIR_TIME_FADE_OUT_TIME		= 10f;

	private VehicleBird				bird					= null;
	private SoundChannel			soundChannelAirTime		= null;
	private float					birdSmallOscilationTime	= 0f;
	private Vector2					pendulumPosition		= Vector2.zero;
	private Vector2					pendulumSpeed			= Vector2.zero;
	
    public ActUsingBird(Avatar avatar) : base(avatar, ActionCode.USING_BIRD)
    {
    }

    public override bool CanGetIn()
    {
        return true;
    }

    public override void GetIn(params object[] list)
    {
		bird		= (VehicleBird) avatar.ActiveVehicle;
		if (bird)
		{
			bird.VehicleActivated();
		}

		avatar.MoveAvatarInsideFlyingHangingTransform();

		pendulumPosition.Set(0f, 0f);
		pendulumSpeed.Set(0f, 0f);
		
		if (avatar.IsPlayer)
		{
			soundChannelAirTime = MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_VEHICLE_BIRD_LOOP);
			if (soundChannelAirTime != null)
			{
				soundChannelAirTime.FadeOut(AIR_TIME_FADE_OUT_TIME, OnAirTimeFadeOutComplete);
			}
		}
    }

	/// <summary>
	/// Clearing the channel here keeps GetOut from fading a channel whose ten-second fade has
	/// already finished.
	/// </summary>
	void OnAirTimeFadeOutComplete()
	{
		soundChannelAirTime = null;
	}

    public override void GetOut()
	{
		if (soundChannelAirTime != null)
		{
			soundChannelAirTime.FadeOut(0.5f);
		}

		if (bird)
		{
			bird.VehicleDeactivated();
			avatar.UnequipVehicle();
		}

		avatar.RemoveAvatarFromFlyingHangingTransform();
    }

    public override void Update(float dt)
	{
		if (bird)
		{
			bird.UpdateFlying(dt);
		}
        physics.MoveAvatarOnAir(dt);
		if (bird)
		{
			MoveSkeletonLikeAPendulum();
		}
    }
    
	/// <summary>
	/// Spring-like swing. The target offset comes from velocity along the flattened waypoint
	/// forward and tangent, divided by max speed. The swing speed accelerates toward the target at
	/// 16 per second, is capped at 8, then loses friction proportional to itself. Timing uses
	/// Time.deltaTime rather than the update's dt.
	/// </summary>
	public void MoveSkeletonLikeAPendulum()
	{
		TrackChunkHitInfo	hitInfo		= physics.lastChunkBelowHitInfo;
		if ((hitInfo.chunk != null) && (physics.GetMaxSpeed() > 0))
		{
			Vector3	waypointForward		= hitInfo.waypoint.forward;
			Vector3	waypointTangent		= hitInfo.waypoint.tangent;
			waypointForward.y			= 0;
			waypointForward.Normalize();
			waypointTangent.y			= 0f;
			waypointTangent.Normalize();
			Quaternion	rot				= Quaternion.LookRotation(waypointForward, UnityEngine.Vector3.up);
			float		localForwardSpeed	= Vector3.Dot(physics.velocity, waypointForward);
			float		localSideSpeed		= Vector3.Dot(physics.velocity, waypointTangent);
			Vector2	maxAvatarDegreeAngle	= new Vector2(2f, 0.5f);
			float	pendulumMaximumSpeed	= 8f;
			float	pendulumForce			= 16f;
			float	pendulumFriction		= 5f;
			// Example: side speed at half of max speed gives x = -(0.5*2) = -1, and forward speed
			// at full max speed gives y = -0.5, which is the clamp limit.
			Vector2	targetAvatarPosition	= new Vector2
										(
											-Mathf.Clamp(localSideSpeed / physics.GetMaxSpeed() * maxAvatarDegreeAngle.x, 
															-maxAvatarDegreeAngle.x, 
															maxAvatarDegreeAngle.x), 
											-Mathf.Clamp(localForwardSpeed / physics.GetMaxSpeed() * maxAvatarDegreeAngle.y, 
															-maxAvatarDegreeAngle.y, 
															maxAvatarDegreeAngle.y)
										);
			Vector2	dif = targetAvatarPosition - pendulumPosition;
			if (dif.magnitude > 0.001f)
			{
				pendulumSpeed	+= dif.normalized * Time.deltaTime * pendulumForce;
			}
			if (pendulumSpeed.magnitude > pendulumMaximumSpeed)
			{
				pendulumSpeed	= pendulumSpeed.normalized * pendulumMaximumSpeed;
			}
			pendulumPosition	+= pendulumSpeed * Time.deltaTime;

			// Turns the down axis toward (x, -2, y), so an offset of (2, 0) tilts about 45 degrees
			// sideways. The flattened track heading is then applied.
			avatar.FlyingHangingTransform.rotation = rot * 
									Quaternion.FromToRotation(new Vector3(0, -1f, 0),
									new Vector3(pendulumPosition.x, -2f, pendulumPosition.y).normalized);

			Vector2 pendulumFrictionForce = pendulumSpeed * Time.deltaTime * pendulumFriction;
			// If friction would exceed the current speed, the swing stops instead of reversing.
			if ((pendulumSpeed.magnitude - pendulumFrictionForce.magnitude) > 0)
			{
				pendulumSpeed -= pendulumFrictionForce;
			}
			else
			{
				pendulumSpeed.Set(0f, 0f);
			}

			// some small oscilation on bird and avatar
			birdSmallOscilationTime				+= Time.deltaTime;
			// Bob of amplitude 0.2 with a period of about 3.14 seconds, added equally to avatar
			// and bird so they move together.
			Vector3 birdSmallOscilation			= Vector3.up * Mathf.Sin(birdSmallOscilationTime * 2f) * 0.2f;
			avatar.FlyingHangingTransform.localPosition = avatar.flyingHangingTransformDefaultPosition + birdSmallOscilation;
			bird.transform.localPosition = bird.dockBoneOffset + birdSmallOscilation;
		}
	}
}
