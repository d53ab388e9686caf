/*
 * Drives a penguin's animator: walking while it walks, idling otherwise; a walk shorter than the
 * delay between walks keeps the walk animation so it does not flicker.
 */
using UnityEngine;

public class PenguinAnimation : MonoBehaviour
{
	public Animator animator;

	private bool walkingShown;
	private float lastWalkTime = -1000f;

	public void Awake()
	{
		if (animator == null)
		{
			animator = GetComponentInChildren<Animator>();
		}
	}

	public void SetWalking(bool walking, float minDelayBetweenWalks)
	{
		if (walking)
		{
			lastWalkTime = Time.time;
		}
		bool show = walking || Time.time - lastWalkTime < Mathf.Min(0.25f, minDelayBetweenWalks);
		if (show != walkingShown)
		{
			walkingShown = show;
			if (animator != null)
			{
				animator.SetBool("walking", show);
			}
		}
	}
}
