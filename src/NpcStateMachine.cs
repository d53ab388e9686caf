/* The NPC riders' state machine: sliding, jumps, falls, wall hits and side impacts on foot, and a
 * single death (ActNpcDead) however they die, from a kill, a fall, acid or lava. NpcIA drives them
 * through the same input the player has. */
public class NpcStateMachine : AvatarStateMachine
{
	override protected void InitActions()
	{
		AddAction ( new ActSliding ( avatar ) );
		AddAction ( new ActJumping ( avatar ) );
		AddAction ( new ActDoubleJumping ( avatar ) );
		AddAction ( new ActOnAir ( avatar ) );
		AddAction ( new ActSideImpact ( avatar ) );
		AddAction ( new ActHitWall ( avatar ) );
		AddAction ( new ActNpcDead ( avatar ) );
	}

	override protected void InitEventMatrix()
	{
		ActionCode[] dead = new ActionCode[] { ActionCode.DEAD };

		AddEventTransitionFromAllStates( ActionCode.DEAD, new EvnDead(), dead );
		AddEventTransitionFromAllStates( ActionCode.DEAD, new EvnDeadFall(), dead );
		AddEventTransitionFromAllStates( ActionCode.DEAD, new EvnTouchAcid(), dead );
		AddEventTransitionFromAllStates( ActionCode.DEAD, new EvnTouchLava(), dead );
		AddEventTransitionFromAllStates( ActionCode.HIT_WALL, new EvnHitWall(), dead );

		AddEventTransition( ActionCode.SLIDING, ActionCode.SIDE_IMPACT, new EvnSideImpact() );
		AddEventTransition( ActionCode.SLIDING, ActionCode.JUMPING, new EvnJump() );
		AddEventTransition( ActionCode.SLIDING, ActionCode.ON_AIR, new EvnNotOnFloor() );

		AddEventTransition( ActionCode.JUMPING, ActionCode.DOUBLE_JUMPING, new EvnDoubleJump() );
		AddEventTransition( ActionCode.JUMPING, ActionCode.SLIDING, new EvnOnFloor() );
		AddEventTransition( ActionCode.DOUBLE_JUMPING, ActionCode.SLIDING, new EvnOnFloor() );
		AddEventTransition( ActionCode.ON_AIR, ActionCode.JUMPING, new EvnJump() );
		AddEventTransition( ActionCode.ON_AIR, ActionCode.SLIDING, new EvnOnFloor() );

		AddEventTransition( ActionCode.SIDE_IMPACT, ActionCode.ON_AIR, new EvnNotOnFloor() );
		AddEventTransition( ActionCode.SIDE_IMPACT, ActionCode.SLIDING, new EvnAlways() );

		AddEventTransition( ActionCode.HIT_WALL, ActionCode.SLIDING, new EvnHitWallEnd() );
	}
}
