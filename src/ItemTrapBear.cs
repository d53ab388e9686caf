/*
 * A bear trap whose two jaws close at closingSpeed once activated, stay shut for reactivationTime,
 * then reopen and deactivate the item. OnItemActivableUpdate drives the
 * Idle→Activating→Activated→Deactivating→Idle cycle. MoveParts advances the shared angle and
 * reports when it hits a limit. At angle 0 both parts sit on layer 15 with solid colliders, and at
 * maxAngle they move to layer 0 as triggers.
 */
using UnityEngine;

public class ItemTrapBear : ItemActivable
{
	public Transform partA;
	public Transform partB;
	public float maxAngle = 90f;
	public float closingSpeed = 720f;
	public float reactivationTime = 2f;
	
	Quaternion startingRotationPartA;
	Quaternion startingRotationPartB;
	float angle;
	float stateTime;
	
	State state;
	
	enum State
	{
		Idle,
		Activating,
		Activated,
		Deactivating
	}

	public override void Awake()
	{
		base.Awake();
		
		startingRotationPartA = partA.localRotation;
		startingRotationPartB = partB.localRotation;
	}

	protected override void OnInit()
	{
		base.OnInit();
		
		// Restores the Awake pose and solid colliders so a reused trap starts open.
		partA.localRotation = startingRotationPartA;
		partB.localRotation = startingRotationPartB;
		angle = 0;
		
		partA.gameObject.layer = 15;
		partB.gameObject.layer = 15;
		partA.collider.isTrigger = false;
		partB.collider.isTrigger = false;
		
		SwitchState(State.Idle);
	}

	protected override void OnItemActivableUpdate()
	{
		if(PauseManager.Pause)
		{
			return;
		}
		
		// stateTime is zeroed by SwitchState and measures time spent in the current state.
		stateTime += Time.deltaTime;
		
		switch(state)
		{
		case State.Idle:
			break;
		case State.Activating:
			if(!MoveParts(1))
			{
				SwitchState(State.Activated);
			}
			break;
		case State.Activated:
			if(stateTime >= reactivationTime)
			{
				this.PlayFxIfPlayerClose<SndIdInGame>(SndIdInGame.SND_TRAP_REARM, 100);
				SwitchState(State.Deactivating);
			}
			break;
		case State.Deactivating:
			if(!MoveParts(-1))
			{
				SwitchState(State.Idle);
			}
			break;
		}
	}

	protected override void OnItemActivated()
	{
		SwitchState(State.Activating);
		this.PlayFxIfPlayerClose<SndIdInGame>(SndIdInGame.SND_BEAR_TRAP_ACTIVATED, 100);
	}

	bool MoveParts(float direction)
	{
		// direction is 1 to close and -1 to open. With the defaults, closing from 0 to 90° takes
		// 90/720 = 0.125 s.
		angle += Time.deltaTime * closingSpeed * direction;
		if(angle >= maxAngle)
		{
			partA.gameObject.layer = 0;
			partB.gameObject.layer = 0;
			partA.collider.isTrigger = true;
			partB.collider.isTrigger = true;
		
			angle = maxAngle;
			// The parts turn in opposite senses about their local right axes, so they meet.
			partA.localRotation = startingRotationPartA * Quaternion.AngleAxis(-angle, Vector3.right);
			partB.localRotation = startingRotationPartB * Quaternion.AngleAxis(angle, Vector3.right);
			// Returns false once clamped at a limit, which tells the caller to change state.
			return false;
		}
		if(angle <= 0f)
		{
			partA.gameObject.layer = 15;
			partB.gameObject.layer = 15;
			partA.collider.isTrigger = false;
			partB.collider.isTrigger = false;
			
			angle = 0f;
			partA.localRotation = startingRotationPartA;
			partB.localRotation = startingRotationPartB;
			return false;
		}
		partA.localRotation = startingRotationPartA * Quaternion.AngleAxis(-angle, Vector3.right);
		partB.localRotation = startingRotationPartB * Quaternion.AngleAxis(angle, Vector3.right);
		return true;
	}

	void SwitchState(State newState)
	{
		if(newState == State.Idle)
		{
			// Reaching Idle hands the item back through DeactivateItem, so it can be activated
			// again.
			DeactivateItem();
		}
		state = newState;
		stateTime = 0f;
	}
}
