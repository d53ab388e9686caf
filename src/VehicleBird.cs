/*
 * Bird vehicle that either carries an attached avatar or, once free, flies on its own. While on an
 * avatar, FixedUpdate only rolls the bird against the avatar's track velocity, and UpdateFlying
 * applies flap lift, hovering and a descent limit to the avatar's vertical velocity. While free, a
 * one-way state runs from FollowingPlayer, which tracks the player at offsets read from
 * birdAnimationSample, to FlyingAway, which follows the fly-away clip from where the bird left and
 * destroys it when the clip ends. Detaching, losing the track, a blocked condition or a forward
 * collision all switch to FlyingAway.
 */
using System;
using UnityEngine;

#pragma warning disable 109

/// <summary>
/// The Bird vehicle carries the avatar forward without stopping. It ends if
/// the bird feels the avatar is way too far forward, a tunnel is coming by,
/// or the player runs out of fuel
/// </summary>
public class VehicleBird : Vehicle
{
	public Animator birdAnimator;
	public Animation flyAnimation;
	public AnimationClip flyToPlayerAnimationClip;
	private string flyToPlayerAnimationClipName;
	private AnimationState flyToPlayerAnimationClipState;
	public AnimationClip flyAwayAnimationClip;
	private string flyAwayAnimationClipName;
	private AnimationState flyAwayAnimationClipState;
	public VehicleBirdAnimationSample birdAnimationSample;
	public float flyAcceleration = 240.0f;
	public float flapAcceleration = 240.0f;

	/// <summary>
	/// An input flap sets flapTimer to flapDuration plus flapCooldown, and lift applies while the
	/// timer exceeds flapCooldown; with 0.3 and 0.1 the timer starts at 0.4, lift lasts 0.3 s, and
	/// a new flap is accepted after 0.4 s.
	/// </summary>
	public float flapDuration = 0.3f;
	public float flapCooldown = 0.1f;
	
	float flapTimer = 0.0f;
	
	public float flySpeedBirdAlone = 80f;
	public float flyRotationSpeedBirdAlone = 90f;
	
	/// <summary>
	/// Each Flap resets hoveringTime to this value; while it is positive and no lift applies, a
	/// falling avatar's downward velocity is zeroed.
	/// </summary>
	public float flapHoveringTime = 2f;

	public float maxDescentSpeed = -15.0f;
	public float floorHoveringDistance = 2.0f;
	
	//REWARDS
	public float birdFuel = 100f;
	public override float MaxFuel
	{
		get
		{
			return birdFuel;
		}
	}
	
	public float flyRollMaxAngle = 25.0f;
	public float flyRollRotationSpeed = 360f;
	
	public float raycastBirdWidth = 2f;
	public float raycastBirdLen = 3f;
	
	private float hoveringTime = 0.0f;
	
	public float squawkMinTime = 5.0f;
	public float squawkMaxTime = 20.0f;
	
	private float flapTime = 0.0f;
	private float flapSlowTime = 0.0f;

	private Transform trans;
	
	private BirdState state;
	private enum BirdState
	{
		FollowingPlayer,
		FlyingAway
	}
	
	private Vector3 flyAwayPosition;
	private Quaternion flyAwayRotation;
	
	/// <summary>
	/// The bird keeps following only while the avatar stays on this chunk or moves to the next
	/// chunk on the current path; skipping past it ends following.
	/// </summary>
	private TrackChunk lastBirdChunk = null;
	/// <summary>
	/// Either 1 or -1, picked at random on awake, so the bird sits on one side of the track or the
	/// other.
	/// </summary>
	float flySide;

	float nextSquawkTime = 0f;
	
	/// <summary>
	/// Over a chunk without a floor, this waypoint keeps its height while its x and z follow the
	/// current waypoint, so the base height stays that of the last chunk with a floor.
	/// </summary>
	private TrackWaypoint lastWaypointOnChunkWithFloor;
	
	protected override int GetShopItemId ()
	{
		return -1;
	}
	
	protected override void OnVehicleAwake()
	{
		trans = transform;
		
		// A kinematic trigger is moved by script and does not physically collide while the bird is
		// following.
		rigidbody.isKinematic = true;
		collider.isTrigger = true;
		
		flyToPlayerAnimationClipName = flyToPlayerAnimationClip.name;
		flyToPlayerAnimationClipState = flyAnimation[flyToPlayerAnimationClipName];
		
		flyAwayAnimationClipName = flyAwayAnimationClip.name;
		flyAwayAnimationClipState = flyAnimation[flyAwayAnimationClipName];
		
		// Playing and sampling the approach clip before the first position update lets the bird
		// start at the clip's first pose, snapped there because firstTime is true.
		flyAnimation.Play(flyToPlayerAnimationClipName);
		flyAnimation.Sample();
		
		if(UnityEngine.Random.value > 0.5f)
		{
			flySide = 1f;
		}
		else
		{
			flySide = -1f;
		}
		
		UpdateBirdPositionFromAnimation(true, false);
		state = BirdState.FollowingPlayer;
		
		nextSquawkTime = UnityEngine.Random.Range(squawkMinTime, squawkMaxTime);
	}
		
	public override bool CanBeEquipped
	{
		get
		{
			return (state == BirdState.FollowingPlayer);
		}
	}
	
	public override bool CanFly
	{
		get
		{
			return true;
		}
	}
	
	protected override void OnAddedToAvatar()
	{
		flapTimer = 0f;
		hoveringTime = 0f;
		
		if(avatar.IsPlayer)
		{
			SoundManager.Instance.PlayFx(SndIdInGame.SND_VEHICLE_BIRD_EQUIP);
		}
	}
	
	protected override void OnRemovedFromAvatar()
	{
		FlyAwayFromTrack();
	}
	
	private void FlyAwayFromTrack()
	{
		if(state != BirdState.FlyingAway)
		{
			state = BirdState.FlyingAway;
			
			flyAwayPosition = trans.position;
			Vector3 trot = trans.forward;
			// The heading is flattened to the horizontal plane so the fly-away path starts level,
			// whatever the bird's pitch.
			trot.y = 0f;
			trot.Normalize();
			flyAwayRotation = Quaternion.LookRotation(trot, Vector3.up);
			
			Flap();
			
			collider.isTrigger = false;
			
			flyAnimation.Stop();
			flyAnimation.Play(flyAwayAnimationClipName);
			flyAnimation.Sample();
			
			UpdateBirdPositionFromAnimation(true, true);
		}
	}
	
	public void FixedUpdate()
	{
		//Flying by wire. Just for flair
		if(avatar != null)
		{
			if(avatar.physics.lastChunkBelowHitInfo.chunk != null)
			{
				float avatarForwardVelocity = Vector3.Dot(avatar.physics.velocity, avatar.physics.lastChunkBelowHitInfo.waypoint.tangent);
				
				// Example: with max speed 40 the divisor is 20, so a forward velocity of 10 gives
				// -12.5 degrees, and 20 or more clamps to -25.
				float targetAngle = Mathf.Clamp((-avatarForwardVelocity / (avatar.physics.GetMaxSpeed() * 0.5f)) * flyRollMaxAngle, -flyRollMaxAngle, flyRollMaxAngle);
				Quaternion targetRotation = Quaternion.AngleAxis(targetAngle, Vector3.forward);

				trans.localRotation = MathUtils.RotateTowards(trans.localRotation, targetRotation, flyRollRotationSpeed * Time.deltaTime);
			}
			// Returning here skips the state update, so following and flying away run only while
			// no avatar is attached.
			return;
		}
		
		switch(state)
		{
		case BirdState.FlyingAway:
			UpdateFlyAway();
			break;
		case BirdState.FollowingPlayer:
			UpdateFlyCloseToPlayer();
			break;
		}
	}
	
	public override void Update()
	{
		base.Update();
		UpdateAnimator();
		UpdateSquawk();
	}
	
	private void UpdateFlyAway()
	{
		Flap();
		UpdateBirdPositionFromAnimation(false, true);
		
		if(flyAwayAnimationClipState.time >= flyAwayAnimationClip.length)
		{
			Destroy(gameObject);
		}
	}
	
	private void UpdateFlyCloseToPlayer()
	{
		PlayerAvatar avatar = CharHelper.GetAvatar();
		
		if((bool)avatar == false)
		{
			return;
		}
		
		TrackChunk avatarChunk = avatar.physics.lastChunkBelowHitInfo.chunk;
		if(avatarChunk != null)
		{
			if(lastBirdChunk == null || lastBirdChunk == avatarChunk || MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.GetNextChunk(lastBirdChunk) == avatarChunk)
			{
				// Any failed condition, including the approach clip reaching its end, falls
				// through to FlyAwayFromTrack below.
				if(avatar.flags.acceleratorTime <= 0.0f && avatar.flags.warpTime <= 0.0f && avatar.Alive && avatar.avatarStateMachine.GetCurrentState() != ActionCode.HIT_WALL && avatar.avatarStateMachine.GetCurrentState() != ActionCode.USING_BIRD && flyToPlayerAnimationClipState.time < flyToPlayerAnimationClip.length && !MonoBehaviorSingleton<TrackManager>.Instance.InsidePortal && !MonoBehaviorSingleton<TrackManager>.Instance.TutorialActive)
				{
					lastBirdChunk = avatar.physics.lastChunkBelowHitInfo.chunk;
					Flap();
					
					if(avatar.physics.GetSpeed() < avatar.physics.GetAverageSpeed())
					{					
						flyToPlayerAnimationClipState.enabled = false;
					}
					else
					{
						flyToPlayerAnimationClipState.enabled = true;
					}
					
					UpdateBirdPositionFromAnimation(false, false);
					
					if(CheckCollision())
					{
						FlyAwayFromTrack();
					}
					
					return;
				}
			}
		}
		
		FlyAwayFromTrack();
	}
	
	private bool CheckCollision()
	{
		var ray = new Ray(trans.position, trans.forward);
		// Sphere cast of radius raycastBirdWidth over raycastBirdLen along the bird's heading,
		// against every layer except layer 12.
		if(Physics.SphereCast(ray, raycastBirdWidth, raycastBirdLen, ~(1 << 12)))
		{
			return true;
		}
		
		return false;
	}
	
	private void UpdateBirdPositionFromAnimation(bool firstTime, bool flyAway)
	{
		PlayerAvatar avatar = CharHelper.GetAvatar();
		
		if((bool)avatar == false)
		{
			return;
		}
		
		if(avatar.physics.lastChunkBelowHitInfo.chunk == null)
		{
			return;
		}
		
		Vector3 basePosition;
		Vector3 side;
		Vector3 forward;
		if(flyAway)
		{
			basePosition = flyAwayPosition;
			forward = flyAwayRotation * Vector3.forward;
			side = flyAwayRotation * Vector3.right;
		}
		else
		{
			TrackWaypoint waypoint = avatar.physics.lastChunkBelowHitInfo.waypoint;
			if(avatar.physics.lastChunkBelowHitInfo.chunk.trackMeshGenerator.hasFloor)
			{
				lastWaypointOnChunkWithFloor = waypoint;
			}
			else
			{
				lastWaypointOnChunkWithFloor.position.x = waypoint.position.x;
				lastWaypointOnChunkWithFloor.position.z = waypoint.position.z;
				waypoint = lastWaypointOnChunkWithFloor;
			}
			
			side = waypoint.tangent;
			side.y = 0f;
			side.Normalize();
			forward = waypoint.forward;
			basePosition = waypoint.position;
		}
		
		// Example: forward 5, lateral 3, height 2 and flySide -1 place the bird 5 units ahead, 3
		// units against the side vector and 2 units up from the base.
		Vector3 finalBirdPosition = basePosition + (forward * birdAnimationSample.forwardDistance) + (side * birdAnimationSample.lateralDistance * flySide) + (Vector3.up * birdAnimationSample.heightDistance);
		
		Quaternion finalBirdRotation;
		if(flyAway)
		{
			// LookRotation cannot use a zero direction, so the current rotation is kept when the
			// bird is already at its target.
			if(finalBirdPosition != trans.position)
			{
				finalBirdRotation = Quaternion.LookRotation((finalBirdPosition - trans.position).normalized, Vector3.up);
			}
			else
			{
				finalBirdRotation = trans.rotation;
			}
		}
		else
		{
			// While following, the bird aims at a point one forward unit past its target rather
			// than at the target itself.
			finalBirdRotation = Quaternion.LookRotation((finalBirdPosition + forward - trans.position).normalized, Vector3.up);
		}
		
		if(firstTime)
		{
			trans.position = finalBirdPosition;
			trans.rotation = finalBirdRotation;
		}
		else
		{
			// Example: at 80 units per second and a 0.02 s step, the bird moves at most 1.6 units
			// per update.
			trans.position = Vector3.MoveTowards(trans.position, finalBirdPosition, flySpeedBirdAlone * Time.deltaTime);
			trans.rotation = MathUtils.RotateTowards(trans.rotation, finalBirdRotation, flyRotationSpeedBirdAlone * Time.deltaTime);
		}
	}
	
	public void UpdateFlying(float dt)
	{
		//Consume fuel
		if(GameModeManager.GetMode() != GameMode.Mob || MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMob.Requirements.Vehicle != FredMobVehicleType.BIRD)
		{
			// Fuel is not consumed in Mob mode when the mob requires the bird as its vehicle.
			ConsumeFuel(dt);
		}
		
		flapTimer -= dt;
		hoveringTime -= dt;
		
		// While the vertical position is locked, lift, hovering and the descent limit are skipped,
		// but forward speed is still increased below.
		if(!IsLockedPositionY)
		{
			//Figure out acceleration
			float acceleration = 0f;
			
			// Near the floor the bird flaps by itself, and the flap sound starts only if it is not
			// already playing.
			if(floorHoveringDistance > 0f && avatar.physics.lastChunkBelowHitInfo.hitDistance < floorHoveringDistance)
			{
				if(!SoundManager.Instance.IsPlayingFx(SndIdInGame.SND_VEHICLE_BIRD_FLAP))
				{
					SoundManager.Instance.PlayFx(SndIdInGame.SND_VEHICLE_BIRD_FLAP);
				}
				Flap();
				acceleration = flyAcceleration;
			}
			
			if(avatar.avatarInput.UseVehicle || avatar.avatarInput.Jump)
			{				
				if(flapTimer <= 0f)
				{
					SoundManager.Instance.PlayFx(SndIdInGame.SND_VEHICLE_BIRD_FLAP);
					Flap();
					
					flapTimer = flapDuration + flapCooldown;					
				}
			}
			
			// Input lift replaces floor lift when both apply, since both write the same
			// acceleration variable.
			if(flapTimer > flapCooldown)
			{
				acceleration = flapAcceleration;
			}
	
			//Apply acceleration if necessary
			if(acceleration != 0f)
			{
				// Lift is applied only while the avatar is within 100 units of the path plane.
				if(avatar.physics.lastChunkBelowHitInfo.pathPlaneDistance < 100.0f)
				{
					avatar.physics.velocity.y += acceleration * dt;
				}
			}
			else if(hoveringTime > 0f && avatar.physics.velocity.y < 0f)
			{
				avatar.physics.velocity.y = 0f;
			}
			
			//Speed limit
			if(avatar.physics.velocity.y < maxDescentSpeed)
			{
				avatar.physics.velocity.y = maxDescentSpeed;
			}
		}
		
		avatar.physics.IncreaseForwardSpeed(avatar.trans.forward, dt);
	}
	
	private bool ChunkWithCeilingAhead()
	{
		PlayerAvatar avatar = CharHelper.GetAvatar();
		
		if((bool)avatar == false)
		{
			return false;
		}
		
		if(avatar.physics.lastChunkBelowHitInfo.chunk != null)
		{
			// Looks 200 units ahead along the current path from the avatar's absolute track
			// distance.
			TrackChunkHitInfo chunkHitInfo = MonoBehaviorSingleton<TrackManager>.Instance.CurrentPath.GetChunkAheadInfo(avatar.physics.lastChunkBelowHitInfo.chunk, avatar.physics.lastChunkBelowHitInfo.waypoint.trackDistanceAbsolute, 200f);
			
			if(chunkHitInfo.chunk != null && chunkHitInfo.chunk.sidewallMeshGenerator.hasCeiling)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool ShouldUnequipBird()
	{
		return ChunkWithCeilingAhead() || MonoBehaviorSingleton<TrackManager>.Instance.InsidePortal;
	}
	
	public override void Unequip()
	{
		if(gameObject != null)
		{
			if(avatar != null)
			{
				RemovedFromAvatar();
			}
			
			// Unlike the base Unequip, the bird is not destroyed here; it is unparented, and with
			// the avatar cleared FixedUpdate runs the fly-away state, which destroys it when the
			// clip ends.
			trans.parent = null;
		}
	}
		
	public void OnDrawGizmosSelected()
	{
	}
	
	private void Flap()
	{
		// The animator's flap flag stays on for 0.2 seconds after the last Flap, counted down in
		// UpdateAnimator.
		flapTime = 0.2f;
		birdAnimator.SetBool("flap", true);
		hoveringTime = flapHoveringTime;
	}
	private void UpdateAnimator()
	{
		flapTime -= Time.deltaTime;
		flapSlowTime -= Time.deltaTime;
		
		birdAnimator.SetBool("flap", flapTime >= 0.0f);
		birdAnimator.SetBool("flapSlow", flapSlowTime >= 0.0f);
	}
	
	private void UpdateSquawk()
	{
		nextSquawkTime -= Time.deltaTime;
		if(nextSquawkTime < 0f)
		{
			// Each squawk schedules the next one a random time between squawkMinTime and
			// squawkMaxTime later.
			nextSquawkTime = UnityEngine.Random.Range(squawkMinTime, squawkMaxTime);
			SoundManager.Instance.PlayFx(SndIdInGame.SND_VEHICLE_BIRD_SQUAWK_DINO);
		}
	}
}
