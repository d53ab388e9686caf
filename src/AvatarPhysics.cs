/* The rider's motion on the track. The actions pick a way to move each fixed step (on the floor,
 * braking, slaloming, on air, or to a given place); this class turns the input, gravity, the
 * slope and the speed limits into a velocity, moves the character controller, and keeps what the
 * events read: the chunk below (TrackChunkHitInfo), whether the rider is on the floor, what the
 * last move hit, the side impacts against the walls and the speeds. */
using UnityEngine;

public class AvatarPhysics
{
	private const int SPEED_SAMPLES = 60;
	private const float FLOOR_SNAP_DISTANCE = 0.35f;
	private const float FLOOR_STICK_SPEED = 2f;
	private const float MAX_FLOOR_PENETRATION = 1.5f;
	private const float AIR_CONTROL_FACTOR = 0.5f;
	private const float HEAD_HEIGHT = 0.8f;
	private const float FRONT_CHECK_DISTANCE = 1.2f;
	private const float WALL_HOLD_INSIDE = 0.01f;
	/// <summary>
	/// The layer of the track chunks' road and sidewall mesh.
	/// </summary>
	private const string CHUNK_LAYER_NAME = "Chunk";

	public Vector3 velocity;
	public TrackChunkHitInfo lastChunkBelowHitInfo;
	public CollisionFlags lastMoveCollisionFlags;
	public bool simulateHitWall;

	private Avatar avatar;
	private Transform trans;
	private AvatarAttributes attributes;
	private AvatarFlags flags;
	private CharacterController charController;

	private bool onFloor;
	private bool hitSomething;
	private Vector3 lastMoveVelocity;
	private float verticalElasticityTime;

	private float[] speedSamples = new float[SPEED_SAMPLES];
	private int speedSampleIndex;
	private int speedSampleCount;

	public AvatarPhysics(Avatar avatar)
	{
		this.avatar = avatar;
		trans = avatar.transform;
		attributes = avatar.attributes;
		flags = avatar.flags;
		charController = avatar.GetComponent<CharacterController>();
		lastChunkBelowHitInfo = new TrackChunkHitInfo();

		// The road and the walls of a chunk are answered from its waypoints (AfterMove,
		// KeepInsideWalls), so the controller leaves the chunks' own collider alone: it would
		// otherwise stop the rider at the edge of the next chunk's bounds.
		int chunkLayer = LayerMask.NameToLayer(CHUNK_LAYER_NAME);
		int layer = avatar.gameObject.layer;
		if (chunkLayer >= 0 && layer != 0)
		{
			Physics.IgnoreLayerCollision(layer, chunkLayer);
		}
	}

	public float VerticalElasticityTime
	{
		get
		{
			return verticalElasticityTime;
		}
	}

	public void Reset()
	{
		velocity = trans.forward * GetMinSpeed();
		lastMoveCollisionFlags = CollisionFlags.None;
		simulateHitWall = false;
		onFloor = true;
		hitSomething = false;
		lastMoveVelocity = velocity;
		verticalElasticityTime = 0f;
		speedSampleIndex = 0;
		speedSampleCount = 0;
		UpdateLastChunkBelowInfo();
	}

	#region Character controller

	public void DisableCharController()
	{
		if (charController)
		{
			charController.enabled = false;
		}
	}

	public void EnableCharController()
	{
		if (charController)
		{
			charController.enabled = true;
		}
	}

	public bool IsCharControllerEnabled()
	{
		return charController != null && charController.enabled;
	}

	#endregion

	#region Queries

	public bool IsOnFloor()
	{
		return onFloor;
	}

	public bool HitSomething()
	{
		return hitSomething;
	}

	public float GetGravity()
	{
		return attributes.Gravity * flags.gravityMultiplier;
	}

	public float GetMaxSpeed()
	{
		Vehicle vehicle = avatar.ActiveVehicle;
		if (vehicle != null && vehicle.HasFuel)
		{
			return vehicle.GetAvatarMaxSpeed();
		}
		if (avatar.Sprinting)
		{
			float sprintSpeed = flags.nitroFuel > 0f ? attributes.MaxSpeedNitro : attributes.MaxSpeedSprinting;
			return sprintSpeed * flags.maxSpeedMultiplier;
		}
		return attributes.MaxSpeed * flags.maxSpeedMultiplier;
	}

	public float GetMinSpeed()
	{
		Vehicle vehicle = avatar.ActiveVehicle;
		if (vehicle != null && vehicle.HasFuel)
		{
			return vehicle.GetAvatarMinSpeed();
		}
		return attributes.MinSpeed;
	}

	public float GetAcceleration()
	{
		Vehicle vehicle = avatar.ActiveVehicle;
		if (vehicle != null && vehicle.HasFuel)
		{
			return vehicle.GetAvatarAcceleration();
		}
		if (avatar.Sprinting)
		{
			float sprintAcceleration = flags.nitroFuel > 0f ? attributes.AccelerationNitro : attributes.AccelerationSprinting;
			return sprintAcceleration * flags.accelerationMultiplier;
		}
		return attributes.Acceleration * flags.accelerationMultiplier;
	}

	public float GetSpeed()
	{
		return velocity.magnitude;
	}

	public float GetSpeedXZ()
	{
		return new Vector3(velocity.x, 0f, velocity.z).magnitude;
	}

	/// <summary>
	/// The speed the last move really achieved along the rider's forward.
	/// </summary>
	public float GetSpeedForward()
	{
		return Vector3.Dot(lastMoveVelocity, trans.forward);
	}

	public float GetNormalizedSpeed()
	{
		float min = GetMinSpeed();
		float max = GetMaxSpeed();
		if (max <= min)
		{
			return 1f;
		}
		return Mathf.Clamp01((GetSpeed() - min) / (max - min));
	}

	/// <summary>
	/// The mean speed over the last second of fixed steps.
	/// </summary>
	public float GetAverageSpeed()
	{
		if (speedSampleCount == 0)
		{
			return GetSpeed();
		}
		float sum = 0f;
		for (int i = 0; i < speedSampleCount; i++)
		{
			sum += speedSamples[i];
		}
		return sum / speedSampleCount;
	}

	public bool IsColliderInFrontNearHead()
	{
		Vector3 origin = trans.position + trans.up * HEAD_HEIGHT;
		return Physics.Raycast(origin, trans.forward, AvatarAttributes.AVATAR_CHAR_CONTROLLER_RADIUS + FRONT_CHECK_DISTANCE, ObstacleMask());
	}

	public bool IsColliderInFrontBig()
	{
		RaycastHit hit;
		Vector3 origin = trans.position + trans.up * 0.25f;
		return Physics.SphereCast(origin, AvatarAttributes.AVATAR_CHAR_CONTROLLER_RADIUS * 0.8f, trans.forward, out hit,
			AvatarAttributes.AVATAR_CHAR_CONTROLLER_RADIUS + FRONT_CHECK_DISTANCE, ObstacleMask());
	}

	public bool IsSomethingBelow()
	{
		if (onFloor)
		{
			return true;
		}
		Vector3 origin = trans.position + Vector3.up * AvatarAttributes.AVATAR_CHAR_CONTROLLER_RAYCAST_ORIGIN_OFFSET_Y;
		return Physics.Raycast(origin, Vector3.down, AvatarAttributes.AVATAR_CENTER_FLOOR_DISTANCE + 1f, ObstacleMask());
	}

	private int ObstacleMask()
	{
		// everything but the avatars' own layers (NPCs on 16, ignore raycast on 2) and the track
		// chunks, whose road and walls come from the waypoints
		int mask = (1 << 2) | (1 << 16) | (1 << avatar.gameObject.layer);
		int chunkLayer = LayerMask.NameToLayer(CHUNK_LAYER_NAME);
		if (chunkLayer >= 0)
		{
			mask |= 1 << chunkLayer;
		}
		return ~mask;
	}

	#endregion

	#region Track

	/// <summary>
	/// Looks up the track chunk below the rider.
	/// </summary>
	public void UpdateLastChunkBelowInfo()
	{
		TrackManager trackManager = MonoBehaviorSingleton<TrackManager>.Instance;
		if (trackManager == null || trackManager.CurrentPath == null)
		{
			return;
		}
		lastChunkBelowHitInfo = trackManager.CurrentPath.GetChunkBelowInfo(trans.position, Vector3.down, trans.forward, AvatarAttributes.AVATAR_CHAR_CONTROLLER_RADIUS);
	}

	private Vector3 FloorNormal()
	{
		if (lastChunkBelowHitInfo.chunk != null && lastChunkBelowHitInfo.hitNormal.sqrMagnitude > 0.01f)
		{
			return lastChunkBelowHitInfo.hitNormal.normalized;
		}
		return Vector3.up;
	}

	private Vector3 TrackForward()
	{
		if (lastChunkBelowHitInfo.chunk != null && lastChunkBelowHitInfo.hitForward.sqrMagnitude > 0.01f)
		{
			return lastChunkBelowHitInfo.hitForward.normalized;
		}
		Vector3 f = Vector3.ProjectOnPlane(trans.forward, Vector3.up);
		return f.sqrMagnitude > 0.0001f ? f.normalized : Vector3.forward;
	}

	#endregion

	#region Rotation

	/// <summary>
	/// Turns the rider so its up follows the floor normal (or the world up on air), keeping the
	/// given forward.
	/// </summary>
	public void AlignAvatarWithFloor(Vector3 forward, bool isOnFloor, float dt)
	{
		Vector3 targetUp = isOnFloor ? FloorNormal() : Vector3.up;
		Vector3 up = Vector3.Slerp(trans.up, targetUp, Mathf.Clamp01(attributes.TrackNormalAvatarNormalAlignmentSpeedFactor * 10f * dt));
		Vector3 f = Vector3.ProjectOnPlane(forward, up);
		if (f.sqrMagnitude < 0.0001f)
		{
			f = Vector3.ProjectOnPlane(trans.forward, up);
		}
		if (f.sqrMagnitude < 0.0001f)
		{
			return;
		}
		trans.rotation = Quaternion.LookRotation(f.normalized, up);
	}

	/// <summary>
	/// Keeps the heading within MaxAvatarFloorRotation degrees of the track's forward.
	/// </summary>
	public Quaternion ClampRotation(Quaternion rotation, Vector3 up, Vector3 forward)
	{
		Vector3 trackForward = Vector3.ProjectOnPlane(TrackForward(), up);
		Vector3 f = Vector3.ProjectOnPlane(forward, up);
		if (trackForward.sqrMagnitude < 0.0001f || f.sqrMagnitude < 0.0001f)
		{
			return rotation;
		}
		trackForward.Normalize();
		f.Normalize();
		float angle = SignedAngle(trackForward, f, up);
		float max = attributes.MaxAvatarFloorRotation;
		if (Mathf.Abs(angle) <= max)
		{
			return rotation;
		}
		Vector3 clamped = Quaternion.AngleAxis(Mathf.Sign(angle) * max, up) * trackForward;
		return Quaternion.LookRotation(clamped, up);
	}

	private static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis)
	{
		float angle = Vector3.Angle(from, to);
		return Vector3.Dot(axis, Vector3.Cross(from, to)) < 0f ? -angle : angle;
	}

	private Vector3 Steer(Vector3 forward, Vector3 up, float rotationSpeed, float dt)
	{
		float turn = avatar.avatarInput != null ? avatar.avatarInput.HorizontalRotation : 0f;
		return Quaternion.AngleAxis(turn * rotationSpeed * dt, up) * forward;
	}

	#endregion

	#region Moves

	/// <summary>
	/// Sliding on the floor: steering, acceleration towards the max speed, the slope's pull and
	/// the side impacts.
	/// </summary>
	public void MoveAvatarOnFloor(float dt)
	{
		float rotationSpeed = avatar.Sprinting ? attributes.RotationSpeedSprinting : attributes.RotationSpeed;
		MoveOnFloor(dt, rotationSpeed, GetAcceleration(), GetMaxSpeed(), 0f);
	}

	/// <summary>
	/// Braking: the deceleration grows from BrakingAccelerationMin to BrakingAccelerationMax in
	/// BrakingAccelerationTime, down to BrakingMinSpeedFactor of the min speed.
	/// </summary>
	public void MoveAvatarBraking(float dt)
	{
		if (!onFloor)
		{
			MoveAvatarOnAir(dt);
			return;
		}
		float t = attributes.BrakingAccelerationTime > 0f ? Mathf.Clamp01(flags.brakingTime / attributes.BrakingAccelerationTime) : 1f;
		float deceleration = Mathf.Lerp(attributes.BrakingAccelerationMin, attributes.BrakingAccelerationMax, t);
		MoveOnFloor(dt, attributes.BrakingRotationSpeed, -deceleration, GetMinSpeed() * attributes.BrakingMinSpeedFactor, 0f);
	}

	/// <summary>
	/// Slaloming: braking while carving to the side given by flags.brakingDirection.
	/// </summary>
	public void MoveAvatarSlaloming(float dt)
	{
		if (!onFloor)
		{
			MoveAvatarOnAir(dt);
			return;
		}
		float t = attributes.BrakingAccelerationTime > 0f ? Mathf.Clamp01(flags.brakingTime / attributes.BrakingAccelerationTime) : 1f;
		float deceleration = Mathf.Lerp(attributes.BrakingAccelerationMin, attributes.BrakingAccelerationMax, t) * 0.5f;
		MoveOnFloor(dt, attributes.BrakingRotationSpeed, -deceleration, GetMinSpeed(), flags.brakingDirection);
	}

	private void MoveOnFloor(float dt, float rotationSpeed, float acceleration, float targetSpeed, float carveDirection)
	{
		Vector3 up = FloorNormal();
		Vector3 forward = Vector3.ProjectOnPlane(trans.forward, up);
		if (forward.sqrMagnitude < 0.0001f)
		{
			forward = Vector3.ProjectOnPlane(TrackForward(), up);
		}
		forward.Normalize();

		forward = Steer(forward, up, rotationSpeed, dt);
		if (carveDirection != 0f)
		{
			forward = Quaternion.AngleAxis(carveDirection * rotationSpeed * 0.5f * dt, up) * forward;
		}
		Quaternion rotation = ClampRotation(Quaternion.LookRotation(forward, up), up, forward);
		forward = rotation * Vector3.forward;

		// speed along the heading: engine towards the target, plus the slope's pull
		float speed = Mathf.Max(0f, Vector3.Dot(velocity, forward));
		if (acceleration >= 0f)
		{
			speed = speed < targetSpeed ? Mathf.Min(targetSpeed, speed + acceleration * dt) : Mathf.Max(targetSpeed, speed - acceleration * dt);
		}
		else
		{
			speed = Mathf.Max(targetSpeed, speed + acceleration * dt);
		}
		float slope = Vector3.Dot(Vector3.down, forward);
		speed += -GetGravity() * slope * dt * (1f - attributes.SpeedVectorForwardVectorAlignmentSpeedFactor);
		speed = Mathf.Clamp(speed, 0f, Mathf.Max(targetSpeed, GetMaxSpeed()) * 1.5f);

		if (speed < GetMinSpeed())
		{
			flags.timeBelowMinSpeed += dt;
		}
		else
		{
			flags.timeBelowMinSpeed = 0f;
		}

		UpdateSideImpact(dt);
		Vector3 side = Vector3.Cross(up, forward).normalized;
		velocity = forward * speed + side * flags.sideImpactSpeed - up * FLOOR_STICK_SPEED;

		AlignAvatarWithFloor(forward, true, dt);
		MoveAvatar(trans.position + velocity * dt, trans.rotation, true);
		if (onFloor)
		{
			// the push into the floor is not part of the rider's speed
			velocity += up * FLOOR_STICK_SPEED;
		}
	}

	/// <summary>
	/// On air: gravity, a little steering, the forward push towards the max speed and the fall
	/// speed limit.
	/// </summary>
	public void MoveAvatarOnAir(float dt)
	{
		flags.airTime += dt;

		Vector3 horizontal = new Vector3(velocity.x, 0f, velocity.z);
		if (horizontal.sqrMagnitude > 0.0001f)
		{
			horizontal = Steer(horizontal, Vector3.up, attributes.RotationSpeed * AIR_CONTROL_FACTOR, dt);
		}
		velocity.x = horizontal.x;
		velocity.z = horizontal.z;

		velocity.y += GetGravity() * dt;
		velocity.y = Mathf.Clamp(velocity.y, -attributes.MaxSpeedVertical, attributes.MaxSpeedVertical);

		Vehicle vehicle = avatar.ActiveVehicle;
		if (vehicle != null && vehicle.IsLockedPositionY)
		{
			velocity.y = (vehicle.LockedPositionY - trans.position.y) / Mathf.Max(dt, 0.0001f);
		}

		UpdateSideImpact(dt);

		Vector3 forward = horizontal.sqrMagnitude > 0.0001f ? horizontal.normalized : trans.forward;
		AlignAvatarWithFloor(forward, false, dt);
		trans.rotation = ClampRotation(trans.rotation, trans.up, trans.forward);
		MoveAvatar(trans.position + velocity * dt, trans.rotation, false);
	}

	/// <summary>
	/// Pushes the horizontal speed along forward towards the max speed (flying vehicles).
	/// </summary>
	public void IncreaseForwardSpeed(Vector3 forward, float dt)
	{
		Vector3 f = new Vector3(forward.x, 0f, forward.z);
		if (f.sqrMagnitude < 0.0001f)
		{
			return;
		}
		f.Normalize();
		float speed = Vector3.Dot(velocity, f);
		speed = Mathf.MoveTowards(speed, GetMaxSpeed(), GetAcceleration() * dt);
		Vector3 side = new Vector3(velocity.x, 0f, velocity.z) - f * Vector3.Dot(velocity, f);
		velocity.x = f.x * speed + side.x;
		velocity.z = f.z * speed + side.z;
	}

	/// <summary>
	/// Moves the character controller to position, colliding on the way, and takes the rotation.
	/// </summary>
	public void MoveAvatar(Vector3 position, Quaternion rotation, bool stickToFloor)
	{
		Vector3 from = trans.position;
		bool wasOnFloor = onFloor;
		float verticalSpeed = velocity.y;
		trans.rotation = rotation;

		CollisionFlags collision = CollisionFlags.None;
		if (charController && charController.enabled)
		{
			collision = charController.Move(position - from);
		}
		else
		{
			trans.position = position;
		}

		AfterMove(from, collision, stickToFloor, wasOnFloor, verticalSpeed);
	}

	/// <summary>
	/// Puts the rider at position and rotation (rails, bounces), colliding only when asked.
	/// </summary>
	public void MoveAvatarSimple(Vector3 position, Quaternion rotation, bool checkCollisions)
	{
		Vector3 from = trans.position;
		bool wasOnFloor = onFloor;
		float verticalSpeed = velocity.y;
		CollisionFlags collision = CollisionFlags.None;
		if (checkCollisions && charController && charController.enabled)
		{
			collision = charController.Move(position - from);
		}
		else
		{
			trans.position = position;
		}
		trans.rotation = rotation;

		AfterMove(from, collision, false, wasOnFloor, verticalSpeed);
	}

	private void AfterMove(Vector3 from, CollisionFlags collision, bool stickToFloor, bool wasOnFloor, float verticalSpeed)
	{
		float dt = Time.deltaTime;
		Vector3 moved = trans.position - from;
		lastMoveVelocity = dt > 0f ? moved / dt : Vector3.zero;

		UpdateLastChunkBelowInfo();

		hitSomething = collision != CollisionFlags.None;
		lastMoveCollisionFlags = collision & ~CollisionFlags.Below;

		// running into a wall sideways; the walls come first, so that a rider held inside them
		// still finds the road below
		if ((collision & CollisionFlags.Sides) != 0)
		{
			SideImpact();
		}
		else
		{
			KeepInsideWalls();
		}
		KeepUnderRoof();

		bool floorBelow = (collision & CollisionFlags.Below) != 0;
		if (!floorBelow && IsOverRoad())
		{
			// the road itself: the rider's centre rides AVATAR_CENTER_FLOOR_DISTANCE above it
			Vector3 up = FloorNormal();
			float height = lastChunkBelowHitInfo.pathPlaneDistance;
			float snap = stickToFloor ? FLOOR_SNAP_DISTANCE * 2f : FLOOR_SNAP_DISTANCE;
			bool goingDown = Vector3.Dot(velocity, up) <= 0.1f;
			if (goingDown && height <= AvatarAttributes.AVATAR_CENTER_FLOOR_DISTANCE + snap && height > AvatarAttributes.AVATAR_CENTER_FLOOR_DISTANCE - MAX_FLOOR_PENETRATION)
			{
				// below the road it is pushed out, just above it it is pulled down onto it
				trans.position += up * (AvatarAttributes.AVATAR_CENTER_FLOOR_DISTANCE - height);
				floorBelow = true;
				// touching the road counts as hitting something, as the floor collider would
				hitSomething = true;
			}
		}
		onFloor = floorBelow;

		if (onFloor)
		{
			if (!wasOnFloor)
			{
				Land(verticalSpeed);
			}
			flags.lastOnFloorTime = Time.time;
			flags.lastOnFloorChunk = lastChunkBelowHitInfo.chunk;
			flags.airTime = 0f;
		}

		verticalElasticityTime = Mathf.Max(0f, verticalElasticityTime - dt * AvatarAttributes.VERTICAL_ELASTICITY_TIME_MULTIPLIER);

		float forwardMoved = Vector3.Dot(moved, TrackForward());
		if (forwardMoved > 0f)
		{
			avatar.IncreaseTravelledDistance(forwardMoved);
		}

		speedSamples[speedSampleIndex] = GetSpeed();
		speedSampleIndex = (speedSampleIndex + 1) % SPEED_SAMPLES;
		speedSampleCount = Mathf.Min(speedSampleCount + 1, SPEED_SAMPLES);
	}

	/// <summary>
	/// True over a chunk whose road has a floor, between its edges.
	/// </summary>
	private bool IsOverRoad()
	{
		TrackChunkHitInfo info = lastChunkBelowHitInfo;
		if (info.chunk == null || info.chunk.trackMeshGenerator == null || !info.chunk.trackMeshGenerator.hasFloor)
		{
			return false;
		}
		return Mathf.Abs(info.pathTangetDistance) <= info.waypoint.halfWidth;
	}

	/// <summary>
	/// Touching down: the speed into the floor is lost and the landing bounce starts.
	/// </summary>
	private void Land(float verticalSpeed)
	{
		Vector3 up = FloorNormal();
		float into = Vector3.Dot(velocity, up);
		if (into < 0f)
		{
			velocity -= up * into;
		}
		float fall = Mathf.Abs(Mathf.Min(verticalSpeed, 0f));
		verticalElasticityTime = Mathf.Clamp01(fall / AvatarAttributes.VERTICAL_ELASTICITY_MAX_SPEED);
	}

	public void SetSimulateHitWall()
	{
		simulateHitWall = true;
	}

	#endregion

	#region Side impacts and walls

	private void SideImpact()
	{
		if (flags.sideImpactInvulnerabilityTime > 0f)
		{
			return;
		}
		Vector3 up = FloorNormal();
		Vector3 side = Vector3.Cross(up, TrackForward()).normalized;
		float lateral = Vector3.Dot(velocity, side);
		if (Mathf.Abs(lateral) < 0.01f)
		{
			lateral = lastChunkBelowHitInfo.chunk != null ? lastChunkBelowHitInfo.pathTangetDistance : 0f;
		}
		if (Mathf.Abs(lateral) < 0.01f)
		{
			return;
		}
		bool snowmobile = avatar.ActiveVehicleType == VehicleType.Snowmobile;
		float min = snowmobile ? AvatarAttributes.SIDE_IMPACT_SNOWMOBILE_MIN_SPEED : AvatarAttributes.SIDE_IMPACT_MIN_SPEED;
		float max = snowmobile ? AvatarAttributes.SIDE_IMPACT_SNOWMOBILE_MAX_SPEED : AvatarAttributes.SIDE_IMPACT_MAX_SPEED;
		// bounce away from the wall
		flags.sideImpactSpeed = -Mathf.Sign(lateral) * Mathf.Clamp(Mathf.Abs(lateral), min, max);
		velocity -= side * lateral;
	}

	/// <summary>
	/// A chunk with a side wall keeps the rider between its walls even where no collider stops it.
	/// </summary>
	private void KeepInsideWalls()
	{
		TrackChunkHitInfo info = lastChunkBelowHitInfo;
		if (info.chunk == null || info.chunk.sidewallMeshGenerator == null)
		{
			return;
		}
		float halfWidth = info.waypoint.halfWidth;
		bool pastRight = info.chunk.sidewallMeshGenerator.hasRightWall && info.pathTangetDistance > halfWidth;
		bool pastLeft = info.chunk.sidewallMeshGenerator.hasLeftWall && info.pathTangetDistance < -halfWidth;
		if (pastRight || pastLeft)
		{
			// the wall holds the rider just inside the road's edge (exactly at it, rounding puts it
			// past the edge and off the road, and it falls through) and turns its heading along the wall
			float side = pastRight ? 1f : -1f;
			Vector3 tangent = info.waypoint.tangent;
			trans.position -= tangent * (info.pathTangetDistance - side * (halfWidth - WALL_HOLD_INSIDE));
			Vector3 forward = trans.forward;
			float into = Vector3.Dot(forward, tangent) * side;
			if (into > 0f)
			{
				Vector3 along = forward - tangent * (into * side);
				if (along.sqrMagnitude > 0.0001f)
				{
					trans.rotation = Quaternion.LookRotation(along.normalized, trans.up);
				}
			}
			UpdateLastChunkBelowInfo();
			SideImpact();
		}
	}

	/// <summary>
	/// A chunk with a roof (a cave, a tunnel) keeps the rider under it: its head stops at the roof
	/// and its speed upwards is lost.
	/// </summary>
	private void KeepUnderRoof()
	{
		TrackChunkHitInfo info = lastChunkBelowHitInfo;
		if (info.chunk == null || info.chunk.sidewallMeshGenerator == null || !info.chunk.sidewallMeshGenerator.hasCeiling)
		{
			return;
		}
		// the rider's head is as far above its centre as its centre rides above the road
		float highest = info.waypoint.height + SidewallMeshGenerator.ROOF_ABOVE_WALLS - AvatarAttributes.AVATAR_CENTER_FLOOR_DISTANCE;
		if (info.pathPlaneDistance > highest)
		{
			Vector3 up = FloorNormal();
			trans.position -= up * (info.pathPlaneDistance - highest);
			float into = Vector3.Dot(velocity, up);
			if (into > 0f)
			{
				velocity -= up * into;
			}
			UpdateLastChunkBelowInfo();
		}
	}

	private void UpdateSideImpact(float dt)
	{
		float decay = AvatarAttributes.SIDE_IMPACT_MAX_SPEED * AvatarAttributes.SIDE_IMPACT_TIME_MULTIPLIER * dt;
		flags.sideImpactSpeed = Mathf.MoveTowards(flags.sideImpactSpeed, 0f, decay);
	}

	#endregion
}
