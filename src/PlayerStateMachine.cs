/* The player's state machine. InitActions registers the on-foot actions (sliding, jumps, braking,
 * slalom, sprint, stomps, side impact, wall hit, rails, accelerator, water skipping), the warp and
 * portals, the snowmobile, snowball, jetpack and bird actions, the deaths, the safety spring, the
 * respawn and the versus and mob ends. InitEventMatrix registers first the events that may fire
 * from (almost) any state (deaths, warp, portals, wall hits, vehicle pick-ups), then each state's
 * own events in priority order. Warp, portals and the accelerator end in the instant
 * SLIDING_VEHICLE_SWITCH, which picks the sliding state of the vehicle the rider still has. */
public class PlayerStateMachine : AvatarStateMachine
{
	/// <summary>
	/// Creates the action object for each state the rider can be in, grouped by what the rider is
	/// on; InitEventMatrix below only wires transitions between the ActionCodes these actions stand
	/// for.
	/// </summary>
	override protected void InitActions()
	{
		// on foot
		AddAction ( new ActSliding ( avatar ) );
		AddAction ( new ActJumping ( avatar ) );
		AddAction ( new ActDoubleJumping ( avatar ) );
		AddAction ( new ActOnAir ( avatar ) );
		AddAction ( new ActBraking ( avatar ) );
		AddAction ( new ActSlaloming ( avatar ) );
		AddAction ( new ActSpriting ( avatar ) );
		AddAction ( new ActStomping ( avatar ) );
		// FAKE_STOMPING is only entered from JUMPING on EvnJumpToStomp, and it leaves only on
		// landing or through the events registered from almost any state.
		AddAction ( new ActStompingFake ( avatar ) );
		AddAction ( new ActSideImpact ( avatar ) );
		// A wall hit ends back in SLIDING on EvnHitWallEnd, whatever the rider was doing on foot
		// before it.
		AddAction ( new ActHitWall ( avatar ) );
		// Grinding is entered from any on-foot air state on EvnTouchRail; a jump from the rail
		// goes to the separate GRINDING_JUMPING state.
		AddAction ( new ActGrinding ( avatar ) );
		AddAction ( new ActGrindingJumping ( avatar ) );
		// The accelerator can only be picked up on foot (vehicle and flying states are excluded at
		// its transition), and like the warp it ends in SLIDING_VEHICLE_SWITCH.
		AddAction ( new ActAccelerator ( avatar ) );
		AddAction ( new ActWaterSkipping ( avatar ) );

		// warp, portals and the vehicle switch they end in
		AddAction ( new ActWarp ( avatar ) );
		AddAction ( new ActPortalEnter ( avatar ) );
		AddAction ( new ActPortalExit ( avatar ) );
		// An instant state: its transitions try snowmobile, snowball and bird in turn and fall
		// back to plain SLIDING.
		AddAction ( new ActSlidingVehicleSwitch ( avatar ) );

		// snowmobile
		AddAction ( new ActSnowmobileSliding ( avatar ) );
		AddAction ( new ActSnowmobileJumping ( avatar ) );
		AddAction ( new ActSnowmobileDoubleJumping ( avatar ) );
		AddAction ( new ActSnowmobileOnAir ( avatar ) );
		AddAction ( new ActSnowmobileBraking ( avatar ) );
		AddAction ( new ActSnowmobileSideImpact ( avatar ) );
		// Entered when a jetpack is picked up on the snowmobile, and left at once for
		// EQUIP_JETPACK through EvnAlways.
		AddAction ( new ActSnowmobileEquipJetpack ( avatar ) );

		// snowball
		AddAction ( new ActSnowballSliding ( avatar ) );
		AddAction ( new ActSnowballJumping ( avatar ) );
		AddAction ( new ActSnowballOnAir ( avatar ) );
		// The snowball's counterpart of SNOWMOBILE_EQUIP_JETPACK, also passing straight on to
		// EQUIP_JETPACK.
		AddAction ( new ActSnowballEquipJetpack ( avatar ) );

		// jetpack and bird
		AddAction ( new ActEquipJetpack ( avatar ) );
		AddAction ( new ActUsingJetpack ( avatar ) );
		AddAction ( new ActUnequipJetpack ( avatar ) );
		// EQUIP_BIRD always moves on to USING_BIRD; the bird has no unequip state and ends in
		// ON_AIR on EvnStopUsingBird.
		AddAction ( new ActEquipBird ( avatar ) );
		AddAction ( new ActUsingBird ( avatar ) );

		// death and coming back
		AddAction ( new ActPlayerDead ( avatar ) );
		AddAction ( new ActPlayerDeadByFall ( avatar ) );
		AddAction ( new ActPlayerDeadByAcid ( avatar ) );
		AddAction ( new ActPlayerDeadByLava ( avatar ) );
		// Reached from DEAD_BY_FALL on EvnSafetySpring, or directly from a snowball state on a
		// fall in the snowball mob.
		AddAction ( new ActSafetySpring ( avatar ) );
		// No transition out of RESPAWNING is registered in this machine.
		AddAction ( new ActPlayerRespawning ( avatar ) );

		// versus and mob
		AddAction ( new ActWaitingVersusStart ( avatar ) );
		AddAction ( new ActVersusFinished ( avatar ) );
		AddAction ( new ActMobFinished ( avatar ) );
	}

	/// <summary>
	/// Transitions registered with AddEventTransitionFromAllStates leave every state but those in
	/// the list they are given, so the nested lists below decide where each global event is
	/// ignored.
	/// </summary>
	override protected void InitEventMatrix()
	{
		// States nothing but their own events leave: deaths, the spring, the respawn and the
		// versus and mob waits and ends (VersusManager, MobMissionManager and GameLogic switch
		// to them directly).
		ActionCode[] dead = new ActionCode[] {
			ActionCode.DEAD, ActionCode.DEAD_BY_FALL, ActionCode.DEAD_BY_ACID, ActionCode.DEAD_BY_LAVA,
			ActionCode.SAFETY_SPRING, ActionCode.RESPAWNING,
			ActionCode.WAITING_VERSUS_START, ActionCode.VERSUS_FINISHED, ActionCode.MOB_FINISHED };

		// ... and the warp and the portals, which carry the rider through.
		ActionCode[] deadOrTravelling = Concat(dead, new ActionCode[] {
			ActionCode.WARP, ActionCode.PORTAL_ENTER, ActionCode.PORTAL_EXIT });

		// ... and the instant steps and the states that are no place to pick anything up.
		ActionCode[] notPlaying = Concat(deadOrTravelling, new ActionCode[] {
			ActionCode.HIT_WALL, ActionCode.GRINDING, ActionCode.SLIDING_VEHICLE_SWITCH,
			ActionCode.EQUIP_JETPACK, ActionCode.UNEQUIP_JETPACK, ActionCode.EQUIP_BIRD,
			ActionCode.SNOWMOBILE_EQUIP_JETPACK, ActionCode.SNOWBALL_EQUIP_JETPACK, ActionCode.SNOWMOBILE_SIDE_IMPACT });

		// SNOWMOBILE_SIDE_IMPACT and SNOWMOBILE_EQUIP_JETPACK are also in notPlaying, so the lists
		// built from both hold them twice.
		ActionCode[] snowmobileStates = new ActionCode[] {
			ActionCode.SNOWMOBILE_SLIDING, ActionCode.SNOWMOBILE_JUMPING, ActionCode.SNOWMOBILE_DOUBLE_JUMPING,
			ActionCode.SNOWMOBILE_ON_AIR, ActionCode.SNOWMOBILE_BRAKING, ActionCode.SNOWMOBILE_SIDE_IMPACT,
			ActionCode.SNOWMOBILE_EQUIP_JETPACK };
		ActionCode[] snowballStates = new ActionCode[] {
			ActionCode.SNOWBALL_SLIDING, ActionCode.SNOWBALL_JUMPING, ActionCode.SNOWBALL_ON_AIR,
			ActionCode.SNOWBALL_EQUIP_JETPACK };
		// Bird and jetpack flight, excluded from the snowball and accelerator pick-ups below.
		ActionCode[] flyingStates = new ActionCode[] { ActionCode.USING_BIRD, ActionCode.USING_JETPACK };
		// The on-foot states on the floor; the loop over them adds water skipping, side impact and
		// jetpack drop to each.
		ActionCode[] footFloorStates = new ActionCode[] {
			ActionCode.SLIDING, ActionCode.SPRINTING, ActionCode.BRAKING, ActionCode.SLALOMING };
		// The on-foot airborne states; each can drop the jetpack and catch a rail.
		ActionCode[] footAirStates = new ActionCode[] {
			ActionCode.JUMPING, ActionCode.DOUBLE_JUMPING, ActionCode.ON_AIR, ActionCode.STOMPING,
			ActionCode.FAKE_STOMPING, ActionCode.WATER_SKIPPING, ActionCode.GRINDING_JUMPING };

		// ---- from (almost) any state ----

		AddEventTransitionFromAllStates( ActionCode.DEAD, new EvnDead(), dead );
		// Unlike EvnDead, which only the dead-like states ignore, acid, lava and falls cannot kill
		// the rider during a warp or a portal.
		AddEventTransitionFromAllStates( ActionCode.DEAD_BY_ACID, new EvnTouchAcid(), deadOrTravelling );
		AddEventTransitionFromAllStates( ActionCode.DEAD_BY_LAVA, new EvnTouchLava(), deadOrTravelling );

		// In the snowball mob a fall costs no spring: the rider is sprung back (ActSafetySpring
		// counts no spring used when it comes from a snowball state).
		foreach (ActionCode snowball in snowballStates)
		{
			// Registered ahead of the general DEAD_BY_FALL at 781, so in the priority order the
			// matrix follows a snowball fall in the mob springs the rider back instead of killing.
			AddEventTransition( snowball, ActionCode.SAFETY_SPRING, new EvnDeadFallMobSnowball() );
		}
		AddEventTransitionFromAllStates( ActionCode.DEAD_BY_FALL, new EvnDeadFall(), deadOrTravelling );

		// Warp and portals cannot start again while the rider is already travelling through one,
		// dead, respawning or waiting on a versus or mob.
		AddEventTransitionFromAllStates( ActionCode.WARP, new EvnWarpHit(), deadOrTravelling );
		AddEventTransitionFromAllStates( ActionCode.PORTAL_ENTER, new EvnPortalEnterHit(), deadOrTravelling );
		AddEventTransitionFromAllStates( ActionCode.PORTAL_EXIT, new EvnPortalExitHit(), deadOrTravelling );

		// Besides notPlaying, which already holds HIT_WALL itself and GRINDING, a jump off a rail
		// cannot end in a wall hit.
		AddEventTransitionFromAllStates( ActionCode.HIT_WALL, new EvnHitWall(), Concat(notPlaying, new ActionCode[] { ActionCode.GRINDING_JUMPING }) );

		// vehicle pick-ups
		AddEventTransitionFromAllStates( ActionCode.SNOWMOBILE_SLIDING, new EvnSnowmobileHit(), Concat(Concat(notPlaying, snowballStates), new ActionCode[] { ActionCode.USING_BIRD }) );
		// A second snowmobile pick-up while sliding on one re-enters SNOWMOBILE_SLIDING through
		// this explicit transition.
		AddEventTransition( ActionCode.SNOWMOBILE_SLIDING, ActionCode.SNOWMOBILE_SLIDING, new EvnSnowmobileHit() );
		// A snowball cannot be picked up on the snowmobile or while flying; the reverse is also
		// blocked, as the snowmobile pick-up excludes the snowball states.
		AddEventTransitionFromAllStates( ActionCode.SNOWBALL_SLIDING, new EvnSnowballHit(), Concat(Concat(notPlaying, snowmobileStates), flyingStates) );
		AddEventTransition( ActionCode.SNOWBALL_SLIDING, ActionCode.SNOWBALL_SLIDING, new EvnSnowballHit() );
		foreach (ActionCode snowmobile in snowmobileStates)
		{
			// On the snowmobile, and on the snowball below, a jetpack goes through the vehicle's
			// own equip state, which is why EQUIP_JETPACK at 802 excludes both vehicles.
			AddEventTransition( snowmobile, ActionCode.SNOWMOBILE_EQUIP_JETPACK, new EvnJetpackHit() );
		}
		foreach (ActionCode snowball in snowballStates)
		{
			AddEventTransition( snowball, ActionCode.SNOWBALL_EQUIP_JETPACK, new EvnJetpackHit() );
		}
		AddEventTransitionFromAllStates( ActionCode.EQUIP_JETPACK, new EvnJetpackHit(), Concat(Concat(notPlaying, snowmobileStates), snowballStates) );
		// The bird can be picked up on foot, on the snowmobile or with the jetpack, but not on the
		// snowball or while already flying it.
		AddEventTransitionFromAllStates( ActionCode.EQUIP_BIRD, new EvnBirdHit(), Concat(Concat(notPlaying, snowballStates), new ActionCode[] { ActionCode.USING_BIRD }) );
		// Vehicle and flying states are excluded, so only the on-foot states that are playing can
		// take the accelerator.
		AddEventTransitionFromAllStates( ActionCode.ACCELERATOR, new EvnAcceleratorHit(), Concat(Concat(Concat(notPlaying, snowmobileStates), snowballStates), flyingStates) );

		// ---- on foot, on the floor ----

		foreach (ActionCode state in footFloorStates)
		{
			// Shared by all four floor states, so SLIDING, SPRINTING, BRAKING and SLALOMING all
			// react to water, side hits and jetpack loss the same way.
			AddEventTransition( state, ActionCode.WATER_SKIPPING, new EvnWaterSkip() );
			AddEventTransition( state, ActionCode.SIDE_IMPACT, new EvnSideImpact() );
			AddEventTransition( state, ActionCode.UNEQUIP_JETPACK, new EvnUnequipJetpack() );
		}

		// Within SLIDING, a jump is tested before the jetpack, sprint, slalom and brake, and
		// leaving the floor is tested last.
		AddEventTransition( ActionCode.SLIDING, ActionCode.JUMPING, new EvnJump() );
		AddEventTransition( ActionCode.SLIDING, ActionCode.USING_JETPACK, new EvnUseJetpack() );
		AddEventTransition( ActionCode.SLIDING, ActionCode.SPRINTING, new EvnSprint() );
		AddEventTransition( ActionCode.SLIDING, ActionCode.SLALOMING, new EvnSlalom() );
		AddEventTransition( ActionCode.SLIDING, ActionCode.BRAKING, new EvnBrake() );
		AddEventTransition( ActionCode.SLIDING, ActionCode.ON_AIR, new EvnNotOnFloor() );

		AddEventTransition( ActionCode.SPRINTING, ActionCode.JUMPING, new EvnJump() );
		AddEventTransition( ActionCode.SPRINTING, ActionCode.USING_JETPACK, new EvnUseJetpack() );
		AddEventTransition( ActionCode.SPRINTING, ActionCode.SLALOMING, new EvnSlalom() );
		AddEventTransition( ActionCode.SPRINTING, ActionCode.BRAKING, new EvnBrake() );
		// Sprinting ends back in SLIDING on its own stop event, before the floor check.
		AddEventTransition( ActionCode.SPRINTING, ActionCode.SLIDING, new EvnStopSprint() );
		AddEventTransition( ActionCode.SPRINTING, ActionCode.ON_AIR, new EvnNotOnFloor() );

		AddEventTransition( ActionCode.BRAKING, ActionCode.JUMPING, new EvnJump() );
		// Braking enters slalom through EvnSlalomFromBrake rather than the EvnSlalom that SLIDING
		// and SPRINTING use.
		AddEventTransition( ActionCode.BRAKING, ActionCode.SLALOMING, new EvnSlalomFromBrake() );
		AddEventTransition( ActionCode.BRAKING, ActionCode.SLIDING, new EvnStopBrake() );
		AddEventTransition( ActionCode.BRAKING, ActionCode.ON_AIR, new EvnNotOnFloor() );

		AddEventTransition( ActionCode.SLALOMING, ActionCode.JUMPING, new EvnJump() );
		// Slalom ends on the same EvnStopBrake that ends braking.
		AddEventTransition( ActionCode.SLALOMING, ActionCode.SLIDING, new EvnStopBrake() );
		AddEventTransition( ActionCode.SLALOMING, ActionCode.BRAKING, new EvnBrake() );
		AddEventTransition( ActionCode.SLALOMING, ActionCode.ON_AIR, new EvnNotOnFloor() );

		// SIDE_IMPACT lasts one step: the floor check comes first, because EvnAlways placed before
		// it would always return the rider to SLIDING even in the air.
		AddEventTransition( ActionCode.SIDE_IMPACT, ActionCode.ON_AIR, new EvnNotOnFloor() );
		AddEventTransition( ActionCode.SIDE_IMPACT, ActionCode.SLIDING, new EvnAlways() );

		// ---- on foot, on air ----

		foreach (ActionCode state in footAirStates)
		{
			// Any on-foot air state drops to UNEQUIP_JETPACK when the jetpack is lost.
			AddEventTransition( state, ActionCode.UNEQUIP_JETPACK, new EvnUnequipJetpack() );
		}

		// EvnJumpToStomp is tested before the real EvnStomp at 852, and only from JUMPING.
		AddEventTransition( ActionCode.JUMPING, ActionCode.FAKE_STOMPING, new EvnJumpToStomp() );
		AddEventTransition( ActionCode.JUMPING, ActionCode.USING_JETPACK, new EvnUseJetpack() );
		AddEventTransition( ActionCode.JUMPING, ActionCode.DOUBLE_JUMPING, new EvnDoubleJump() );
		AddEventTransition( ActionCode.JUMPING, ActionCode.STOMPING, new EvnStomp() );
		AddEventTransition( ActionCode.JUMPING, ActionCode.WATER_SKIPPING, new EvnWaterSkip() );
		AddEventTransition( ActionCode.JUMPING, ActionCode.SPRINTING, new EvnSprint() );
		AddEventTransition( ActionCode.JUMPING, ActionCode.SLIDING, new EvnOnFloor() );

		AddEventTransition( ActionCode.DOUBLE_JUMPING, ActionCode.USING_JETPACK, new EvnUseJetpack() );
		AddEventTransition( ActionCode.DOUBLE_JUMPING, ActionCode.STOMPING, new EvnStomp() );
		AddEventTransition( ActionCode.DOUBLE_JUMPING, ActionCode.WATER_SKIPPING, new EvnWaterSkip() );
		AddEventTransition( ActionCode.DOUBLE_JUMPING, ActionCode.SPRINTING, new EvnSprint() );
		AddEventTransition( ActionCode.DOUBLE_JUMPING, ActionCode.SLIDING, new EvnOnFloor() );

		// walking off an edge still lets a late jump through (EvnJump's floor time tolerance)
		AddEventTransition( ActionCode.ON_AIR, ActionCode.JUMPING, new EvnJump() );
		// From ON_AIR the jetpack, double jump, stomp, water and sprint are tested before landing.
		AddEventTransition( ActionCode.ON_AIR, ActionCode.USING_JETPACK, new EvnUseJetpack() );
		AddEventTransition( ActionCode.ON_AIR, ActionCode.DOUBLE_JUMPING, new EvnDoubleJump() );
		AddEventTransition( ActionCode.ON_AIR, ActionCode.STOMPING, new EvnStomp() );
		AddEventTransition( ActionCode.ON_AIR, ActionCode.WATER_SKIPPING, new EvnWaterSkip() );
		AddEventTransition( ActionCode.ON_AIR, ActionCode.SPRINTING, new EvnSprint() );
		AddEventTransition( ActionCode.ON_AIR, ActionCode.SLIDING, new EvnOnFloor() );

		// A stomp can only turn into a sprint or land; it cannot double jump.
		AddEventTransition( ActionCode.STOMPING, ActionCode.SPRINTING, new EvnSprint() );
		AddEventTransition( ActionCode.STOMPING, ActionCode.SLIDING, new EvnOnFloor() );

		AddEventTransition( ActionCode.FAKE_STOMPING, ActionCode.SLIDING, new EvnOnFloor() );

		// From water skipping the rider can only take the jetpack, double jump or land.
		AddEventTransition( ActionCode.WATER_SKIPPING, ActionCode.USING_JETPACK, new EvnUseJetpack() );
		AddEventTransition( ActionCode.WATER_SKIPPING, ActionCode.DOUBLE_JUMPING, new EvnDoubleJump() );
		AddEventTransition( ActionCode.WATER_SKIPPING, ActionCode.SLIDING, new EvnOnFloor() );

		// ---- rails ----

		foreach (ActionCode state in footAirStates)
		{
			// Catching a rail is possible from each on-foot air state, GRINDING_JUMPING included,
			// so the rider can go from rail to rail.
			AddEventTransition( state, ActionCode.GRINDING, new EvnTouchRail() );
		}
		AddEventTransition( ActionCode.GRINDING, ActionCode.GRINDING_JUMPING, new EvnJump() );
		// Reaching the rail's end drops the rider into ON_AIR, not onto the floor.
		AddEventTransition( ActionCode.GRINDING, ActionCode.ON_AIR, new EvnGrindingReachsEndOfRail() );
		// After a rail jump the rider may double jump or land, but not stomp.
		AddEventTransition( ActionCode.GRINDING_JUMPING, ActionCode.DOUBLE_JUMPING, new EvnDoubleJump() );
		AddEventTransition( ActionCode.GRINDING_JUMPING, ActionCode.SLIDING, new EvnOnFloor() );

		// ---- wall hit, accelerator, warp and portals ----

		AddEventTransition( ActionCode.HIT_WALL, ActionCode.SLIDING, new EvnHitWallEnd() );
		// Accelerator, warp and portals each end on their own end event and hand over to
		// SLIDING_VEHICLE_SWITCH.
		AddEventTransition( ActionCode.ACCELERATOR, ActionCode.SLIDING_VEHICLE_SWITCH, new EvnAcceleratorEnd() );
		AddEventTransition( ActionCode.WARP, ActionCode.SLIDING_VEHICLE_SWITCH, new EvnWarpEnd() );
		AddEventTransition( ActionCode.PORTAL_ENTER, ActionCode.SLIDING_VEHICLE_SWITCH, new EvnPortalEnterEnd() );
		AddEventTransition( ActionCode.PORTAL_EXIT, ActionCode.SLIDING_VEHICLE_SWITCH, new EvnPortalExitEnd() );

		// Tested in order: snowmobile, then snowball, then bird; when the rider has none,
		// EvnAlways at 903 returns it to SLIDING.
		AddEventTransition( ActionCode.SLIDING_VEHICLE_SWITCH, ActionCode.SNOWMOBILE_SLIDING, new EvnVehicleEquipped( VehicleType.Snowmobile ) );
		AddEventTransition( ActionCode.SLIDING_VEHICLE_SWITCH, ActionCode.SNOWBALL_SLIDING, new EvnVehicleEquipped( VehicleType.Snowball ) );
		AddEventTransition( ActionCode.SLIDING_VEHICLE_SWITCH, ActionCode.USING_BIRD, new EvnVehicleEquipped( VehicleType.Bird ) );
		AddEventTransition( ActionCode.SLIDING_VEHICLE_SWITCH, ActionCode.SLIDING, new EvnAlways() );

		// ---- snowmobile ----

		foreach (ActionCode snowmobile in snowmobileStates)
		{
			// Losing the snowmobile puts the rider on foot in the matching state:
			// SNOWMOBILE_SLIDING, BRAKING and SIDE_IMPACT give SLIDING, while SNOWMOBILE_JUMPING,
			// for example, gives ON_AIR.
			bool onFloor = snowmobile == ActionCode.SNOWMOBILE_SLIDING || snowmobile == ActionCode.SNOWMOBILE_BRAKING || snowmobile == ActionCode.SNOWMOBILE_SIDE_IMPACT;
			AddEventTransition( snowmobile, onFloor ? ActionCode.SLIDING : ActionCode.ON_AIR, new EvnSnowmobileDestroyed() );
		}
		// Side impact is tested before jumping, braking and leaving the floor on the snowmobile.
		AddEventTransition( ActionCode.SNOWMOBILE_SLIDING, ActionCode.SNOWMOBILE_SIDE_IMPACT, new EvnSideImpact() );
		AddEventTransition( ActionCode.SNOWMOBILE_SLIDING, ActionCode.SNOWMOBILE_JUMPING, new EvnJump() );
		AddEventTransition( ActionCode.SNOWMOBILE_SLIDING, ActionCode.SNOWMOBILE_BRAKING, new EvnSnowmobileBrake() );
		AddEventTransition( ActionCode.SNOWMOBILE_SLIDING, ActionCode.SNOWMOBILE_ON_AIR, new EvnNotOnFloor() );

		AddEventTransition( ActionCode.SNOWMOBILE_BRAKING, ActionCode.SNOWMOBILE_SIDE_IMPACT, new EvnSideImpact() );
		AddEventTransition( ActionCode.SNOWMOBILE_BRAKING, ActionCode.SNOWMOBILE_JUMPING, new EvnJump() );
		AddEventTransition( ActionCode.SNOWMOBILE_BRAKING, ActionCode.SNOWMOBILE_SLIDING, new EvnStopBrake() );
		AddEventTransition( ActionCode.SNOWMOBILE_BRAKING, ActionCode.SNOWMOBILE_ON_AIR, new EvnNotOnFloor() );

		// The snowmobile uses its own double-jump event, EvnSnowmobileDoubleJump, rather than the
		// on-foot EvnDoubleJump.
		AddEventTransition( ActionCode.SNOWMOBILE_JUMPING, ActionCode.SNOWMOBILE_DOUBLE_JUMPING, new EvnSnowmobileDoubleJump() );
		AddEventTransition( ActionCode.SNOWMOBILE_JUMPING, ActionCode.SNOWMOBILE_SLIDING, new EvnOnFloor() );
		AddEventTransition( ActionCode.SNOWMOBILE_DOUBLE_JUMPING, ActionCode.SNOWMOBILE_SLIDING, new EvnOnFloor() );
		AddEventTransition( ActionCode.SNOWMOBILE_ON_AIR, ActionCode.SNOWMOBILE_DOUBLE_JUMPING, new EvnSnowmobileDoubleJump() );
		AddEventTransition( ActionCode.SNOWMOBILE_ON_AIR, ActionCode.SNOWMOBILE_SLIDING, new EvnOnFloor() );

		// Like SIDE_IMPACT on foot this lasts one step, but it has no ON_AIR branch.
		AddEventTransition( ActionCode.SNOWMOBILE_SIDE_IMPACT, ActionCode.SNOWMOBILE_SLIDING, new EvnAlways() );
		// Hands the jetpack pick-up on to the on-foot EQUIP_JETPACK.
		AddEventTransition( ActionCode.SNOWMOBILE_EQUIP_JETPACK, ActionCode.EQUIP_JETPACK, new EvnAlways() );

		// ---- snowball ----

		AddEventTransition( ActionCode.SNOWBALL_SLIDING, ActionCode.SLIDING, new EvnSnowballDestroyed() );
		AddEventTransition( ActionCode.SNOWBALL_SLIDING, ActionCode.SNOWBALL_JUMPING, new EvnJump() );
		AddEventTransition( ActionCode.SNOWBALL_SLIDING, ActionCode.SNOWBALL_ON_AIR, new EvnNotOnFloor() );
		AddEventTransition( ActionCode.SNOWBALL_JUMPING, ActionCode.ON_AIR, new EvnSnowballDestroyed() );
		AddEventTransition( ActionCode.SNOWBALL_JUMPING, ActionCode.SNOWBALL_SLIDING, new EvnOnFloor() );
		AddEventTransition( ActionCode.SNOWBALL_ON_AIR, ActionCode.ON_AIR, new EvnSnowballDestroyed() );
		AddEventTransition( ActionCode.SNOWBALL_ON_AIR, ActionCode.SNOWBALL_SLIDING, new EvnOnFloor() );
		AddEventTransition( ActionCode.SNOWBALL_EQUIP_JETPACK, ActionCode.EQUIP_JETPACK, new EvnAlways() );

		// ---- jetpack ----

		AddEventTransition( ActionCode.EQUIP_JETPACK, ActionCode.USING_JETPACK, new EvnUseJetpack() );
		AddEventTransition( ActionCode.EQUIP_JETPACK, ActionCode.SLIDING, new EvnOnFloor() );
		AddEventTransition( ActionCode.EQUIP_JETPACK, ActionCode.ON_AIR, new EvnAlways() );

		AddEventTransition( ActionCode.USING_JETPACK, ActionCode.UNEQUIP_JETPACK, new EvnUnequipJetpack() );
		// Losing the jetpack is tested before simply stopping its use.
		AddEventTransition( ActionCode.USING_JETPACK, ActionCode.ON_AIR, new EvnStopUsingJetpack() );

		// Dropping the jetpack lands the rider in SLIDING when on the floor and in ON_AIR
		// otherwise.
		AddEventTransition( ActionCode.UNEQUIP_JETPACK, ActionCode.SLIDING, new EvnOnFloor() );
		AddEventTransition( ActionCode.UNEQUIP_JETPACK, ActionCode.ON_AIR, new EvnAlways() );

		// ---- bird ----

		AddEventTransition( ActionCode.EQUIP_BIRD, ActionCode.USING_BIRD, new EvnAlways() );
		// The bird's flight ends in ON_AIR on EvnStopUsingBird.
		AddEventTransition( ActionCode.USING_BIRD, ActionCode.ON_AIR, new EvnStopUsingBird() );

		// ---- death and coming back ----

		AddEventTransition( ActionCode.DEAD_BY_FALL, ActionCode.SAFETY_SPRING, new EvnSafetySpring() );
		AddEventTransition( ActionCode.DEAD_BY_FALL, ActionCode.RESPAWNING, new EvnRespawn() );
		// Other deaths have no spring and only respawn.
		AddEventTransition( ActionCode.DEAD, ActionCode.RESPAWNING, new EvnRespawn() );
		AddEventTransition( ActionCode.DEAD_BY_ACID, ActionCode.RESPAWNING, new EvnRespawn() );
		AddEventTransition( ActionCode.DEAD_BY_LAVA, ActionCode.RESPAWNING, new EvnRespawn() );

		// the spring's end resets the rider onto the floor; the respawn's end resets the machine
		AddEventTransition( ActionCode.SAFETY_SPRING, ActionCode.SLIDING_VEHICLE_SWITCH, new EvnOnFloor() );
	}

	/// <summary>
	/// Builds a new array with a's elements followed by b's, keeping duplicates; for example 9 dead
	/// states and 3 travelling ones give 12, with b starting at index 9.
	/// </summary>
	private static ActionCode[] Concat(ActionCode[] a, ActionCode[] b)
	{
		ActionCode[] result = new ActionCode[a.Length + b.Length];
		a.CopyTo(result, 0);
		b.CopyTo(result, a.Length);
		return result;
	}
}
