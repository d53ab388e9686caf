/*
 * Supplies an NPC's input in place of player controls by running a blackboard-based AI. The tuning
 * fields are copied to the blackboard once in Awake. On each input update, and only while the
 * avatar has a chunk below it, the current input and avatar state are written to the blackboard.
 * NpcIA then picks a state, that state updates the blackboard, and the blackboard's outputs are
 * copied back as input.
 */
using UnityEngine;

public class NpcAvatarInput : AvatarInput {
    public float alignTangentDistanceTolerance = 0.1f;
    public float detectCollisionDistance = 30;
    public float detectJumpDistance = 5;
    public float maxChunkCenterDistance = 0.9f;

    /// <summary>
    /// Scratch state shared by this input, NpcIA and the NpcState objects, and reused across
    /// updates.
    /// </summary>
    private NpcBlackboard blackboard = new NpcBlackboard();

    
    public override void Awake() {
        base.Awake();
        avatarTransform = avatar.transform;

        // Tuning values are copied only here, so inspector changes made after Awake do not reach
        // the blackboard.
        UpdateBlackboardNpcParameters();
    }

	protected override void OnUpdateInput(){
        // The state and AI are created on first use, so the initial state is NpcStates.idle.
        if(state == null) {
            state = NpcStates.idle;
        }
        if(ia == null) {
            ia = new NpcIA();
        }

        if(avatar.physics.lastChunkBelowHitInfo.chunk != null) {
            // Actualitzar blackboard
            UpdateBlackboard();
            // Calcular estat
            state = ia.Update(blackboard, state);
            // Actualitzar estat
            state = state.Update(blackboard);
            // Passar els outputs del blackboard a l'AvatarInput
            CopyInputFromBlackboard();
        }
	}

    private void UpdateBlackboardNpcParameters() {
        blackboard.alignTangentDistanceTolerance = alignTangentDistanceTolerance;
        blackboard.detectCollisionDistance = detectCollisionDistance;
        blackboard.detectJumpDistance = detectJumpDistance;
        blackboard.maxChunkCenterDistance = maxChunkCenterDistance;
    }

    private void UpdateBlackboard() {
        blackboard.HorizontalRotation = HorizontalRotation;
        blackboard.Jump = JumpDown;
        blackboard.UseVehicle = UseVehicle;
        blackboard.lastHitInfo = avatar.physics.lastChunkBelowHitInfo;
        
        // Lateral offset as a fraction of the waypoint's half width, for example 1.5 off center
        // with a half width of 3 gives 0.5.
        blackboard.normalizedTangentDistance = blackboard.lastHitInfo.pathTangetDistance / blackboard.lastHitInfo.waypoint.halfWidth;
        blackboard.position = avatarTransform.position;
        blackboard.forward = avatarTransform.forward;
        blackboard.state = avatar.avatarStateMachine.GetCurrentState();
        blackboard.stateTime = avatar.avatarStateMachine.GetCurrentActionTime();
    }

    private void CopyInputFromBlackboard() {
        HorizontalRotation = blackboard.HorizontalRotation;
        Jump = blackboard.Jump;
        // Both jump flags take the blackboard's value, and UpdateBlackboard reads JumpDown back,
        // so the decision carries into the next update.
        JumpDown = blackboard.Jump;
        UseVehicle = blackboard.UseVehicle;
    }

    private NpcState state;
    private NpcIA ia;
    private Transform avatarTransform;

    protected override void OnReset() {
        // Reset clears only the obstacle-avoidance flag, while the current state and AI object are
        // kept.
        blackboard.avoidingObstacle = false;
    }
}
