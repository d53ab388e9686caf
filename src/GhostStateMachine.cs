/// <summary>
/// Drives the ghost's states from recorded flags. InitActions registers ghost versions of the
/// sliding, jumping, braking, sprinting, snowmobile, jetpack, wall-hit, death and versus start and
/// finish actions. InitEventMatrix links each target state to a flag check, an event code and a
/// vehicle type. The flags checked are the GhostRecorderAnimationFlags that GhostRecorder writes
/// into each sample from the recording player's action state, animator bools and alive and end-hit
/// flags.
/// </summary>
public class GhostStateMachine : AvatarStateMachine
{
	override protected void InitActions() 
	{
		AddAction ( new ActGhostSliding ( avatar ) );
		AddAction ( new ActGhostJumping ( avatar ) );
		AddAction ( new ActGhostDoubleJumping ( avatar ) );
		AddAction ( new ActGhostBraking ( avatar ) );
		AddAction ( new ActGhostSprinting ( avatar ) );

		AddAction ( new ActGhostSnowmobileSliding ( avatar ) );
		AddAction ( new ActGhostSnowmobileJumping ( avatar ) );
		AddAction ( new ActGhostSnowmobileDoubleJumping ( avatar ) );
		AddAction ( new ActGhostSnowmobileBraking ( avatar ) );

		AddAction ( new ActGhostUsingJetpack ( avatar ) );
		AddAction ( new ActGhostHitWall ( avatar ) );		
		AddAction ( new ActGhostDead ( avatar ) );
		AddAction ( new ActWaitingVersusStart ( avatar ) );
		AddAction ( new ActGhostVersusFinished ( avatar ) );		


		
	}	
	
	override protected void InitEventMatrix ()
	{
		// The same three states are passed as exceptions to every registration below.
		var exceptions = new ActionCode[] { ActionCode.WAITING_VERSUS_START, ActionCode.VERSUS_FINISHED, ActionCode.DEAD };
		
		// End-race is registered once for each VehicleType value (None, Snowmobile, Jetpack and
		// Bird) with the same flag and event, so each vehicle type has its own check.
		// GhostRecorder writes EndRaceHit only on the last sample of a recording.
		AddEventTransitionFromAllStates( ActionCode.VERSUS_FINISHED, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.EndRaceHit, EventCode.EVN_VERSUS_END_HIT, VehicleType.None ), exceptions );
		AddEventTransitionFromAllStates( ActionCode.VERSUS_FINISHED, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.EndRaceHit, EventCode.EVN_VERSUS_END_HIT, VehicleType.Snowmobile ), exceptions );
		AddEventTransitionFromAllStates( ActionCode.VERSUS_FINISHED, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.EndRaceHit, EventCode.EVN_VERSUS_END_HIT, VehicleType.Jetpack ), exceptions );
		AddEventTransitionFromAllStates( ActionCode.VERSUS_FINISHED, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.EndRaceHit, EventCode.EVN_VERSUS_END_HIT, VehicleType.Bird ), exceptions );
		
		// The same four-way registration for death. GhostRecorder stores Dead alone, so a death
		// sample carries no other flag.
		AddEventTransitionFromAllStates( ActionCode.DEAD, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.Dead, EventCode.EVN_DEAD, VehicleType.None ), exceptions );
		AddEventTransitionFromAllStates( ActionCode.DEAD, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.Dead, EventCode.EVN_DEAD, VehicleType.Snowmobile ), exceptions );
		AddEventTransitionFromAllStates( ActionCode.DEAD, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.Dead, EventCode.EVN_DEAD, VehicleType.Jetpack ), exceptions );
		AddEventTransitionFromAllStates( ActionCode.DEAD, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.Dead, EventCode.EVN_DEAD, VehicleType.Bird ), exceptions );

		// Sliding uses EvnGhostCheckNoFlag over the Anything flag with EVN_NONE; it is the only
		// kind of registration not built from a single positive flag.
		AddEventTransitionFromAllStates( ActionCode.SLIDING, new EvnGhostCheckNoFlag ( GhostRecorderAnimationFlags.Anything, EventCode.EVN_NONE, VehicleType.None ), exceptions );
		AddEventTransitionFromAllStates( ActionCode.JUMPING, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.Jumping, EventCode.EVN_JUMP, VehicleType.None ), exceptions );
		AddEventTransitionFromAllStates( ActionCode.DOUBLE_JUMPING, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.DoubleJumping, EventCode.EVN_DJUMP, VehicleType.None ), exceptions );
		AddEventTransitionFromAllStates( ActionCode.BRAKING, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.Braking, EventCode.EVN_BRAKE, VehicleType.None ), exceptions );
		AddEventTransitionFromAllStates( ActionCode.SPRINTING, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.Sprinting, EventCode.EVN_SPRINT, VehicleType.None ), exceptions );

		AddEventTransitionFromAllStates( ActionCode.SNOWMOBILE_SLIDING, new EvnGhostCheckNoFlag ( GhostRecorderAnimationFlags.Anything, EventCode.EVN_NONE, VehicleType.Snowmobile ), exceptions );
		// The snowmobile group reuses the on-foot Jumping, DoubleJumping and Braking flags,
		// because GhostRecorder sets the same flag for the on-foot and snowmobile variants of each
		// state.
		AddEventTransitionFromAllStates( ActionCode.SNOWMOBILE_JUMPING, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.Jumping, EventCode.EVN_JUMP, VehicleType.Snowmobile ), exceptions );
		AddEventTransitionFromAllStates( ActionCode.SNOWMOBILE_DOUBLE_JUMPING, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.DoubleJumping, EventCode.EVN_DJUMP, VehicleType.Snowmobile ), exceptions );
		AddEventTransitionFromAllStates( ActionCode.SNOWMOBILE_BRAKING, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.Braking, EventCode.EVN_BRAKE, VehicleType.Snowmobile ), exceptions );
		AddEventTransitionFromAllStates( ActionCode.SNOWMOBILE_SLIDING, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.Sprinting, EventCode.EVN_SPRINT, VehicleType.Snowmobile ), exceptions );

		// Jetpack use is registered only for VehicleType.Jetpack, and wall hits only for
		// VehicleType.None.
		AddEventTransitionFromAllStates( ActionCode.USING_JETPACK, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.UsingJetpack, EventCode.EVN_USE_JETPACK, VehicleType.Jetpack ), exceptions );
		AddEventTransitionFromAllStates( ActionCode.HIT_WALL, new EvnGhostCheckFlag ( GhostRecorderAnimationFlags.HitWall, EventCode.EVN_HIT_WALL, VehicleType.None ), exceptions );
	}
}
