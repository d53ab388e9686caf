/*
 * A button that, when released, first asks CheckIfEnabled and, if it agrees, starts the outros
 * of OutroTransitions and the intros of IntroTransitions before the usual button action. When
 * CheckIfEnabled refuses, the release handlers still run but the transitions and the action do
 * not.
 */
using UnityEngine;

public class GUI3DButtonActivateTransitions : GUI3DButton
{
	public GUI3DTransition[] IntroTransitions;
	public GUI3DTransition[] OutroTransitions;

	public override void OnRelease()
	{
		if (CheckIfEnabled())
		{
			if (OutroTransitions != null)
			{
				foreach (GUI3DTransition transition in OutroTransitions)
				{
					if (transition != null)
					{
						transition.StartOutroTransition();
					}
				}
			}
			if (IntroTransitions != null)
			{
				foreach (GUI3DTransition transition in IntroTransitions)
				{
					if (transition != null)
					{
						transition.StartIntroTransition();
					}
				}
			}
		}
		else
		{
			CancelActions = true;
		}
		base.OnRelease();
	}

	/// <summary>
	/// Whether this release may start the transitions; true unless a subclass decides otherwise.
	/// </summary>
	protected virtual bool CheckIfEnabled()
	{
		return true;
	}
}
