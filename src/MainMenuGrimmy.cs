/*
 * Positions the reaper figure from the target that MainMenuPlayer assigns, and drives its ready
 * and strike animator bools on a random timer. After 10 to 20 seconds it becomes ready and moves
 * to -6 forward. 1 to 5 seconds later it strikes, moves back to +6, restarts the timer and makes
 * the player look round. Sideways it chases the target with a small sine sway.
 */
using UnityEngine;

public class MainMenuGrimmy : MonoBehaviorSingleton<MainMenuGrimmy>
{
	[HideInInspector]
	public GameObject target;

	Animator anim;
	
	Vector3 originalOffset;
	float offset = 0f; float offsetVel = 0f;
	
	float frontDistance = 0f; float frontVel = 0f;
	
	[HideInInspector]
	public bool readyToStrike = false;
	[HideInInspector]
	public bool strike = false;
	
	/// <summary>
	/// Both waits start at zero, so the first frame with a target goes straight to a strike and
	/// draws the real timings.
	/// </summary>
	float nextReadyTime = 0f;
	float nextStrikeTime = 0f;
	
	float timeCounter = 0f;
	
	// Use this for initialization
	public void Start ()
	{
		originalOffset = transform.position;
		
		anim = gameObject.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	public void Update ()
	{
		if (target && anim)
		{
			timeCounter += Time.deltaTime;
			
			if (timeCounter > nextReadyTime)
			{
				readyToStrike = true;
				strike = false;
				
				if (timeCounter > nextReadyTime + nextStrikeTime)
				{
					timeCounter = 0f;
					nextReadyTime = Random.value * 10 + 10;
					nextStrikeTime = Random.value * 4 + 1;
					strike = true;
					readyToStrike = false;
					MonoBehaviorSingleton<MainMenuPlayer>.Instance.ForceLook();
				}
			}
			
			frontDistance = MathUtils.SmoothDamp(frontDistance, readyToStrike ? -6f : 6f, ref frontVel, 0.3f);
			
			// The goal is twice the gap between the target's x and the current x, so it closes in
			// faster than plain following would.
			offset = MathUtils.SmoothDamp(offset, (target.transform.position.x - (originalOffset.x + offset)) * 2f, ref offsetVel, 0.5f);
			float rightMov = Mathf.Sin(Time.time*5f) * 0.5f;
			
			// The height term is 0 at ±6 and -2 at 0, so the figure dips while it travels between
			// the two distances.
			transform.position = originalOffset + Vector3.right * (offset + rightMov) + Vector3.forward * frontDistance + Vector3.up * (Mathf.Pow(frontDistance/6f, 2f) * 2 - 2f);
				
			anim.SetBool("strike", strike);
			anim.SetBool("ready", readyToStrike);
		}
	}
}
