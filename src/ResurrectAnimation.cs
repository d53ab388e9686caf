/*
 * Shows a resurrection effect while the player avatar is respawning after a resurrection. It
 * activates a model and its camera, scales the model from 0 to 1 over scaleTime and holds it
 * there. Once the condition ends, it scales the model back down and deactivates both. The state
 * machine and flags are fetched once in Awake and polled each Update to drive a small None, Intro,
 * Rotating, Outro cycle.
 */
using UnityEngine;

public class ResurrectAnimation : MonoBehaviour 
{
	enum AnimationState
	{
		None = 0,
		Intro,
		Rotating,
		Outro
	}
	
	public Camera animationCamera;
	public Transform animationTransform;
	public float scaleTime = 0.2f;
	
	private float modelScale = 0;
	private AvatarStateMachine avatarStateMachine;
	private AvatarFlags avatarFlags;
	private AnimationState state = AnimationState.None;
	
	public void Awake()
	{
		PlayerAvatar avatar = CharHelper.GetAvatar();
		avatarStateMachine = avatar.avatarStateMachine;
		avatarFlags = CharHelper.GetAvatarFlags();
		animationTransform.gameObject.SetActive(false);
		animationCamera.gameObject.SetActive(false);
	}
	
	public void Update()
	{	
		if(avatarStateMachine.GetCurrentState() == ActionCode.RESPAWNING && avatarFlags.resurrected)
		{
			// Only a fresh start from None enters Intro, so a running animation is not restarted
			// while the condition holds.
			if(state == AnimationState.None)
			{
				state = AnimationState.Intro;
				animationTransform.gameObject.SetActive(true);
				animationCamera.gameObject.SetActive(true);
			}
		}
		else
		{
			if(state != AnimationState.None)
			{
				// Losing the condition from any running state, even mid-Intro, switches to Outro,
				// which shrinks from the current scale.
				state = AnimationState.Outro;
			}
		}
		
		switch(state)
		{
			case AnimationState.Intro:
				
				// With scaleTime 0.2 the scale grows by 5 per second and reaches 1 after about 0.2
				// s, where it is clamped.
				modelScale += Time.deltaTime * (1/ scaleTime);
				if(modelScale >= 1)
				{
					modelScale = 1;
					state = AnimationState.Rotating;
				}
				
				animationTransform.localScale = Vector3.one * modelScale;
				
				break;
			
			case AnimationState.Rotating:
				
				// The model holds full scale, unchanged, for as long as the condition lasts.
				break;
			
			case AnimationState.Outro:

				modelScale -= Time.deltaTime * (1/ scaleTime);
				if(modelScale <= 0)
				{
					modelScale = 0;
					state = AnimationState.None;
					animationTransform.gameObject.SetActive(false);
					animationCamera.gameObject.SetActive(false);
				}
				
				animationTransform.localScale = Vector3.one * modelScale;

				break;
		}
		
	}
}
