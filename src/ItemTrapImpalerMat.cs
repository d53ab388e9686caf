/*
 * A mat of spikes that all rise together when activated and stay up for timeActivated. They then
 * sink one after another, in array order, timeBetweenSpikesHide apart, and the item is deactivated
 * once the last spike is down. spikesMovement holds each spike's current rise, from 0 to
 * deltaPositionY, and UpdateSpikesPosition applies it to the spike's starting position.
 */
using UnityEngine;

public class ItemTrapImpalerMat : ItemActivable
{
	public Transform[] spikes;
	public float movementSpeed = 30f;
	public float deltaPositionY;
	public float timeActivated = 2f;
	public float timeBetweenSpikesHide = 0.5f;
	
	State state;
	
	float stateTime = 0f;
	
	Vector3[] spikesStartingPosition;
	float[] spikesMovement;

	int hidingSpikesIndex;
	float nextSpikeHideTime;

	public override void Awake()
	{
		base.Awake();
		spikesStartingPosition = new Vector3[spikes.Length];
		spikesMovement = new float[spikes.Length];
		for(int i=0; i<spikes.Length; i++)
		{
			spikesStartingPosition[i] = spikes[i].localPosition;
		}
	}

	protected override void OnItemActivated()
	{
		SwitchState(State.Activating);
		this.PlayFxIfPlayerClose<SndIdInGame>(SndIdInGame.SND_IMPALER_MAT_ACTIVATED, 100);
	}

	protected override void OnItemActivableUpdate ()
	{
		if(PauseManager.Pause)
		{
			return;
		}
		
		stateTime += Time.deltaTime;
		
		switch(state)
		{
		case State.Idle:
			break;
		case State.Activating:
			
			MoveAllSpikesUp();
			
			// The exact comparison works because Clamp returns deltaPositionY itself once the
			// spike reaches the top. All spikes move in step, so checking the first one is enough.
			if(spikesMovement[0] == deltaPositionY)
			{
				SwitchState(State.Activated);
			}
			
			break;
		case State.Activated:
			
			if(stateTime >= timeActivated)
			{
				this.PlayFxIfPlayerClose<SndIdInGame>(SndIdInGame.SND_IMPALER_MAT_REARM, 100);
				hidingSpikesIndex = 0;
				// A zero timer means the first MoveSpikesDown call goes negative at once and moves
				// the index to 1. The first two spikes therefore start sinking together.
				nextSpikeHideTime = 0;
				SwitchState(State.Deactivating);
			}
			break;
			
		case State.Deactivating:
			
			MoveSpikesDown();
		
			// Spikes sink in index order, so the last one reaching 0 means the whole mat is down.
			if(spikesMovement[spikes.Length-1] == 0)
			{
				SwitchState(State.Idle);
			}
			break;
		}
	}

	void MoveAllSpikesUp()
	{
		float delta = Time.deltaTime * movementSpeed;
		
		for(int i=spikesMovement.Length-1; i>=0; i--)
		{
			spikesMovement[i] = Mathf.Clamp(spikesMovement[i] + delta, 0, deltaPositionY);
		}
		
		UpdateSpikesPosition();
	}

	void MoveSpikesDown()
	{
		float delta = Time.deltaTime * movementSpeed;
		
		nextSpikeHideTime -= Time.deltaTime;
		if(nextSpikeHideTime < 0 && hidingSpikesIndex + 1 < spikes.Length)
		{
			hidingSpikesIndex ++;
			nextSpikeHideTime = timeBetweenSpikesHide;
		}
		
		// Every spike up to hidingSpikesIndex keeps sinking, so the earlier ones finish first.
		for(int i=0; i<=hidingSpikesIndex; i++)
		{
			spikesMovement[i] = Mathf.Clamp(spikesMovement[i] - delta, 0, deltaPositionY);
		}
		
		UpdateSpikesPosition();
	}

	void UpdateSpikesPosition()
	{
		for(int i=spikes.Length-1; i>=0; i--)
		{
			spikes[i].localPosition = spikesStartingPosition[i] + new Vector3(0, spikesMovement[i], 0);
		}
	}
	
	void SwitchState(State newState)
	{
		if(newState == State.Idle)
		{
			DeactivateItem();
		}
		state = newState;
		stateTime = 0f;
	}
	
	enum State
	{
		Idle,
		Activating,
		Activated,
		Deactivating

	}
}
