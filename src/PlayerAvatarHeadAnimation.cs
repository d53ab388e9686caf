/*
 * Chooses a facial expression state for the player's head each frame and mirrors the same Animator
 * parameters onto the GUI head animator once that animator exists. Update refreshes flags from the
 * reaper, air time, action code and vehicle changes, then ranks them into a state: Dead, then
 * Impact, Happy, Terror, and finally Normal. It switches only when the current state is None, has
 * lasted longer than MIN_STATE_TIME, or the new state is Dead. SwitchState writes the full
 * parameter set for the new state. Within Normal and Terror, UpdateRandom picks a new variant
 * after a random delay, and Update rewrites only that integer.
 */
using UnityEngine;

public class PlayerAvatarHeadAnimation : MonoBehaviour 
{
	public const int NORMAL_ANIMATIONS = 5;
	public const int TERROR_ANIMATIONS = 3;

	public const float MIN_TIME_BETWEEN_ANIMATIONS = 2f;
	public const float MAX_TIME_BETWEEN_ANIMATIONS = 6f;

	public const float MIN_TIME_BETWEEN_ANIMATIONS_LOOK_SIDE = 1f;
	public const float MAX_TIME_BETWEEN_ANIMATIONS_LOOK_SIDE = 2f;

	public const float MIN_STATE_TIME = 2f;
	public const float TERROR_AIR_TIME = 2f;
	
	/// <summary>
	/// Per normal variant, the minimum and maximum seconds before the next pick; variants 3 and 4
	/// use the shorter 1–2 s range. There must be one row per NORMAL_ANIMATIONS.
	/// </summary>
	float[][] normalAnimationDuration = new float[][]
	{
		new float[]{ MIN_TIME_BETWEEN_ANIMATIONS, MAX_TIME_BETWEEN_ANIMATIONS },
		new float[]{ MIN_TIME_BETWEEN_ANIMATIONS, MAX_TIME_BETWEEN_ANIMATIONS },
		new float[]{ MIN_TIME_BETWEEN_ANIMATIONS, MAX_TIME_BETWEEN_ANIMATIONS },
		new float[]{ MIN_TIME_BETWEEN_ANIMATIONS_LOOK_SIDE, MAX_TIME_BETWEEN_ANIMATIONS_LOOK_SIDE },
		new float[]{ MIN_TIME_BETWEEN_ANIMATIONS_LOOK_SIDE, MAX_TIME_BETWEEN_ANIMATIONS_LOOK_SIDE } };

	/// <summary>
	/// Terror variants 0 and 2 use 1–2 s and variant 1 uses 2–6 s; there must be one row per
	/// TERROR_ANIMATIONS.
	/// </summary>
	float[][] terrorAnimationDuration = new float[][]
	{
		new float[]{ MIN_TIME_BETWEEN_ANIMATIONS_LOOK_SIDE, MAX_TIME_BETWEEN_ANIMATIONS_LOOK_SIDE },
		new float[]{ MIN_TIME_BETWEEN_ANIMATIONS, MAX_TIME_BETWEEN_ANIMATIONS },
		new float[]{ MIN_TIME_BETWEEN_ANIMATIONS_LOOK_SIDE, MAX_TIME_BETWEEN_ANIMATIONS_LOOK_SIDE } };
	
	Animator headAnimator;
	PlayerAvatar player;
	Animator guiHeadAnimator;

	bool terror = false;							// Something is close to the player
	bool impact = false;							// The player just collided

	bool dead = false;								// The player is dead

	bool happy = false;								// The player just entered/left a vehicle

	int randomNormal = 0;							// Useful variable to select a random normal animation
	int randomTerror = 0;							// Useful variable to select a random terror animation

	State state = State.None;						// Current state

	float stateTime = 0f;							// Time the head has been in the current state
	
	float nextAnimationUpdateTime = 0f;				// Time to wait till the next animation change

	/// <summary>
	/// Remembers whether a vehicle was active on the previous frame, so happy is true only on the
	/// frame one appears.
	/// </summary>
	bool hadVehicle = false;
	
	enum State
	{
		None,
		Normal,
		Happy,
		Terror,
		Impact,
		Dead
	}
	
	public void Awake () 
	{
		headAnimator = GetComponent<Animator>();
	}
	
	public void Start()
	{
		player = CharHelper.GetAvatar();
	}
	
	public void OnEnable()
	{
		// None lets the next Update switch straight away, whatever stateTime is.
		state = State.None;
	}
	
	public void Update () 
	{
		if(PauseManager.Pause)
			return;
		
		// player is assigned in Start, and nothing runs until it exists.
		if(!player)
			return;
		
		// Late bind for the gui in play mode
		if(!guiHeadAnimator && MonoBehaviorSingletonGUI3D<AvatarHeadGUI>.Instance != null)
			guiHeadAnimator = MonoBehaviorSingletonGUI3D<AvatarHeadGUI>.Instance.GetHeadAnimator();
		
		stateTime += Time.deltaTime;
		
		UpdateFlags();
		
		State newState = GetStateFromFlags();

		if(state != newState)
		{
			// A new state must wait until the current one has lasted over 2 s. A one-frame happy
			// flag can therefore be missed, but once Happy is entered it holds for at least 2 s.
			if(state == State.None || stateTime > MIN_STATE_TIME || newState == State.Dead)
				SwitchState(newState);
		}

		// If a switch just happened it has already forced a new pick, so this call only counts the
		// delay down.
		UpdateRandom(false);

		// Only one shot behaviours
		switch(state)
		{
		case State.Normal:
			headAnimator.SetInteger("randomNormal", randomNormal);

			if(guiHeadAnimator)
				guiHeadAnimator.SetInteger("randomNormal", randomNormal);

			break;
		case State.Terror:
			headAnimator.SetInteger("randomTerror", randomTerror);

			if(guiHeadAnimator)
				guiHeadAnimator.SetInteger("randomTerror", randomTerror);

			break;
		}
	}

	void UpdateFlags()
	{
		ActionCode avatarState = player.avatarStateMachine.GetCurrentState();

		terror = MonoBehaviorSingleton<ReaperManager>.Instance.IsReaperClose || player.flags.airTime > TERROR_AIR_TIME;
		impact = avatarState == ActionCode.HIT_WALL;
		// Any action code ordered at or after DEAD counts as dead.
		dead = avatarState >= ActionCode.DEAD;

		// happy is set only on the frame a vehicle becomes active; leaving a vehicle clears the
		// memory without setting happy.
		if(!hadVehicle && player.ActiveVehicle != null)
		{
			hadVehicle = true;
			happy = true;
		}
		else if(hadVehicle && player.ActiveVehicle == null)
		{
			hadVehicle = false;
			happy = false;
		}
		else
		{
			happy = false;
		}
	}

	State GetStateFromFlags()
	{
		// The order of these checks sets the priority when several flags are true.
		if(dead)
			return State.Dead;
		
		if(impact)
			return State.Impact;
		
		if(happy)
			return State.Happy;
		
		if(terror)
			return State.Terror;
		
		return State.Normal;
	}

	void SwitchState(State newState)
	{
		state = newState;
		stateTime = 0f;

		UpdateRandom(true);

		// Every case writes all six parameters on both animators, so nothing from the previous
		// state lingers; the variant integer of an inactive state is set to -1.
		switch(state)
		{
		case State.Dead:
			headAnimator.SetInteger("randomNormal", -1);
			headAnimator.SetInteger("randomTerror", -1);
			headAnimator.SetBool("terror", false);
			headAnimator.SetBool("impact", false);
			headAnimator.SetBool("dead", true);
			headAnimator.SetBool("happy", false);

			if(guiHeadAnimator)
			{
				guiHeadAnimator.SetInteger("randomNormal", -1);
				guiHeadAnimator.SetInteger("randomTerror", -1);
				guiHeadAnimator.SetBool("terror", false);
				guiHeadAnimator.SetBool("impact", false);
				guiHeadAnimator.SetBool("dead", true);
				guiHeadAnimator.SetBool("happy", false);
			}

			break;
		case State.Happy:
			headAnimator.SetInteger("randomNormal", -1);
			headAnimator.SetInteger("randomTerror", -1);
			headAnimator.SetBool("terror", false);
			headAnimator.SetBool("impact", false);
			headAnimator.SetBool("dead", false);
			headAnimator.SetBool("happy", true);

			if(guiHeadAnimator)
			{
				guiHeadAnimator.SetInteger("randomNormal", -1);
				guiHeadAnimator.SetInteger("randomTerror", -1);
				guiHeadAnimator.SetBool("terror", false);
				guiHeadAnimator.SetBool("impact", false);
				guiHeadAnimator.SetBool("dead", false);
				guiHeadAnimator.SetBool("happy", true);
			}

			break;
		case State.Impact:
			headAnimator.SetInteger("randomNormal", -1);
			headAnimator.SetInteger("randomTerror", -1);
			headAnimator.SetBool("terror", false);
			headAnimator.SetBool("impact", true);
			headAnimator.SetBool("dead", false);
			headAnimator.SetBool("happy", false);

			if(guiHeadAnimator)
			{
				guiHeadAnimator.SetInteger("randomNormal", -1);
				guiHeadAnimator.SetInteger("randomTerror", -1);
				guiHeadAnimator.SetBool("terror", false);
				guiHeadAnimator.SetBool("impact", true);
				guiHeadAnimator.SetBool("dead", false);
				guiHeadAnimator.SetBool("happy", false);
			}

			break;
		case State.Normal:
			headAnimator.SetInteger("randomNormal", randomNormal);
			headAnimator.SetInteger("randomTerror", -1);
			headAnimator.SetBool("terror", false);
			headAnimator.SetBool("impact", false);
			headAnimator.SetBool("dead", false);
			headAnimator.SetBool("happy", false);

			if(guiHeadAnimator)
			{
				guiHeadAnimator.SetInteger("randomNormal", randomNormal);
				guiHeadAnimator.SetInteger("randomTerror", -1);
				guiHeadAnimator.SetBool("terror", false);
				guiHeadAnimator.SetBool("impact", false);
				guiHeadAnimator.SetBool("dead", false);
				guiHeadAnimator.SetBool("happy", false);
			}

			break;
		case State.Terror:
			headAnimator.SetInteger("randomNormal", -1);
			headAnimator.SetInteger("randomTerror", randomTerror);
			headAnimator.SetBool("terror", true);
			headAnimator.SetBool("impact", false);
			headAnimator.SetBool("dead", false);
			headAnimator.SetBool("happy", false);

			if(guiHeadAnimator)
			{
				guiHeadAnimator.SetInteger("randomNormal", -1);
				guiHeadAnimator.SetInteger("randomTerror", randomTerror);
				guiHeadAnimator.SetBool("terror", true);
				guiHeadAnimator.SetBool("impact", false);
				guiHeadAnimator.SetBool("dead", false);
				guiHeadAnimator.SetBool("happy", false);
			}

			break;
		}
	}

	void UpdateRandom(bool force)
	{
		nextAnimationUpdateTime -= Time.deltaTime;
		
		if(nextAnimationUpdateTime <= 0f || force)
		{
			switch(state)
			{
			case State.Normal:
				// The integer Random.Range excludes its upper bound, giving indices 0–4 into the
				// duration table.
				randomNormal = Random.Range(0, NORMAL_ANIMATIONS);
				nextAnimationUpdateTime = Random.Range(normalAnimationDuration[randomNormal][0],
					normalAnimationDuration[randomNormal][1]);
				break;
			case State.Terror:
				randomTerror = Random.Range(0, TERROR_ANIMATIONS);
				nextAnimationUpdateTime = Random.Range(terrorAnimationDuration[randomTerror][0],
					terrorAnimationDuration[randomTerror][1]);
				break;
			default:
				// Other states never pick a new variant on their own; the next SwitchState still
				// forces one.
				nextAnimationUpdateTime = 9999f;
				break;
			}
		}
	}
}
