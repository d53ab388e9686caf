/*
 * Pops spikes out when activated and retracts them after a hold. The cycle goes Idle, then
 * Activating while the scale grows to maxScale, then Activated for reactivationTime, then
 * Deactivating back to the starting scale, and finally Idle, where SwitchState calls
 * DeactivateItem.
 */
using UnityEngine;

public class ItemTrapSpiker : ItemActivable {
	enum State {
		Idle,
		Activating,
		Activated,
		Deactivating
	}
	
	public Transform spikes;
	public float maxScale = 1.5f;
	public float scaleTime = 0.2f;
	public float reactivationTime = 2.0f;
	
	private float startingScaleSpikes;
	private float activeTime;
	private float scale;
	
	private float stateTime;
	private State state;
	

	public override void Awake() {
		base.Awake();
		startingScaleSpikes = spikes.transform.localScale.x;
		scale = startingScaleSpikes;
	}
	
	/// <summary>
	/// Activating again mid-cycle restarts growth from the current scale. From Activated, the scale
	/// clamps at once, so the hold simply restarts.
	/// </summary>
	protected override void OnItemActivated() {
		SwitchState(State.Activating);
		
		this.PlayFxIfPlayerClose(SndIdInGame.SND_SPIKER_ACTIVATED, 100);
	}

	protected override void OnInit() {
        base.OnInit();
        scale = startingScaleSpikes;
        spikes.localScale = new Vector3(scale, scale, scale);
        SwitchState(State.Idle);
	}
	
    protected override void OnItemActivableUpdate() {
		if (PauseManager.Pause) {
			return;
		}	
		stateTime += Time.deltaTime;
		switch (state) {
		case State.Idle:
			break;
		case State.Activating:
			if (!ScaleSpikes(1)) {
				SwitchState(State.Activated);
			}
			break;
		case State.Activated:
			if (stateTime >= reactivationTime) {
				
				this.PlayFxIfPlayerClose(SndIdInGame.SND_TRAP_REARM, 100);
				
				SwitchState(State.Deactivating);
			}
			
			break;
		case State.Deactivating:
			if (!ScaleSpikes(-1)) {
				SwitchState(State.Idle);
			}
			break;
		}
	}
	
	bool ScaleSpikes(float direction) {
		// The rate covers the full range in scaleTime: going from 1 to 1.5 in 0.2 s is 2.5 per
		// second. The method returns false once the scale is clamped at either limit.
		float speed = (maxScale - startingScaleSpikes) / scaleTime;
		scale += Time.deltaTime * speed * direction;
		if (scale >= maxScale) {
			scale = maxScale;
			spikes.localScale = new Vector3(scale, scale, scale);
			return false;
		}
		if (scale <= startingScaleSpikes) {
			scale = startingScaleSpikes;
			spikes.localScale = new Vector3(scale, scale, scale);
			return false;
		}
		spikes.localScale = new Vector3(scale, scale, scale);
		return true;
	}
	
	void SwitchState(State newState) {
		// This also runs from OnInit, so initialization deactivates the item as well.
		if (newState == State.Idle) {
			DeactivateItem();
		}
		state = newState;
		stateTime = 0;
	}
}
