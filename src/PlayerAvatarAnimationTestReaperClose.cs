/*
 * Loops a scripted reaper-close test on a 6-second cycle: t counts down, the body's reaperClose
 * turns on with 4 s left, head terror starts at 3 s, and t resets to 6 once it drops below zero.
 */
using UnityEngine;

public class PlayerAvatarAnimationTestReaperClose: AvatarAnimation
{
	public Animator avatarAnimator;
	public Animator headAnimator;
	
	float t = 0;
	
	public override void UpdateAnimation()
	{
		UpdateReaperClose();
	}
	
	private void UpdateReaperClose()
	{
		t -= Time.deltaTime;
		
		if(t <= 4)
		{
			if(t <= 3)
			{
				headAnimator.SetBool("terror", true);
				headAnimator.SetInteger("randomTerror", 1);
				headAnimator.SetInteger("randomNormal", -1);
			}
			
			avatarAnimator.SetBool("reaperClose", true);
			
			if(t < 0)
				t = 6;
		}
		else
		{
			headAnimator.SetBool("terror", false);
			headAnimator.SetInteger("randomTerror", -1);
			headAnimator.SetInteger("randomNormal", 0);
			
			avatarAnimator.SetBool("reaperClose", false);
		}
	}
}
