using UnityEngine;

/// <summary>
/// A pair of jaws that keeps cycling through opened, closing, closed and opening while active. Each
/// state lasts openedTime, the closing clip's length, closedTime, and the opening clip's length in
/// turn, and the clips are played on the object's animation component. The border colliders are on
/// layer 15 only during closing and on layer 0 otherwise.
/// </summary>
public class ItemTrapJaw : ItemActivable {
	
	public string openingAnimName;
	public string closingAnimName;
	
	[DataSerializable]
	public bool initialStateIsOpened = true;
	
	internal State state;
	
	public Transform leftJaw;
	public Transform rightJaw;
	
	public float leftJawOpenedXPos = -8f;
	public float rightJawOpenedXPos = 19f;
	
	public float openedTime = 3f;
	public float closedTime = 1f;
	
	public UnityEngine.Collider[] borderColliders;
	
	private float accumTime;
	private float openingAnimTime;
	private float closingAnimTime;
	
	public override void Awake ()
	{
		base.Awake();
		// Clip lengths are read once and used as the durations of the CLOSING and OPENING states.
		openingAnimTime = animation[openingAnimName].length;
		closingAnimTime = animation[closingAnimName].length;

		
		if ( initialStateIsOpened )
		{
			state = State.OPENED;
		}
		else
		{
			state = State.CLOSED;
		}
		
		// The jaws are put at their opened X positions even when the trap starts CLOSED, and the
		// closed state has no clip of its own.
		leftJaw.localPosition = new Vector3( leftJawOpenedXPos, leftJaw.localPosition.y, leftJaw.localPosition.z );
		rightJaw.localPosition = new Vector3( rightJawOpenedXPos, rightJaw.localPosition.y, rightJaw.localPosition.z );
	}
	
	protected override void OnItemActivableReset ()
	{
		// Reset clears the timer, restores layer 0 and the initial state, so the cycle starts from
		// the beginning.
		accumTime = 0;
		for ( int i = 0; i < borderColliders.Length; ++i )
		{
			borderColliders[i].gameObject.layer = 0;
		}
		
		if ( initialStateIsOpened )
		{
			state = State.OPENED;
		}
		else
		{
			state = State.CLOSED;
		}
		
		leftJaw.localPosition = new Vector3( leftJawOpenedXPos, leftJaw.localPosition.y, leftJaw.localPosition.z );
		rightJaw.localPosition = new Vector3( rightJawOpenedXPos, rightJaw.localPosition.y, rightJaw.localPosition.z );
	}

	protected override void OnInit ()
	{
		base.OnInit();
	}
	
	protected override void OnItemActivableUpdate ()
	{
		if(PauseManager.Pause)
		{
			return;
		}
		
		switch ( state )
		{
		case State.OPENED:
		{
			accumTime += Time.deltaTime;
			
			if ( accumTime >= openedTime )
			{
				// accumTime is zeroed on every transition, so each state is timed on its own.
				accumTime = 0;
				state = State.CLOSING;
				animation.Play( closingAnimName );
				
				for ( int i = 0; i < borderColliders.Length; ++i )
				{
					borderColliders[i].gameObject.layer = 15;
				}
			}
			
			break;
		}
		
		case State.CLOSING:
		{
			accumTime += Time.deltaTime;
			
			if ( accumTime >= closingAnimTime )
			{
				accumTime = 0;
				state = State.CLOSED;
				
				for ( int i = 0; i < borderColliders.Length; ++i )
				{
					borderColliders[i].gameObject.layer = 0;
				}
			}
			
			break;
		}
		
		case State.CLOSED:
		{
			accumTime += Time.deltaTime;
			
			if ( accumTime >= closedTime )
			{
				accumTime = 0;
				state = State.OPENING;
				animation.Play( openingAnimName );
			}
			
			break;
		}
			
		case State.OPENING:
		{
			accumTime += Time.deltaTime;
			
			if ( accumTime >= openingAnimTime )
			{
				accumTime = 0;
				state = State.OPENED;
			}
			
			break;
		}
		}
	}

	public override void LoadDefaultParameters()
	{
	}

	public override void Serialize(DataSerializer dataSerializer)
	{
	}
	
	internal enum State
	{
		OPENED,
		CLOSING,
		CLOSED,
		OPENING
	};
}
