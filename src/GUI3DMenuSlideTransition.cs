/*
 * A sliding menu that can also fold away: besides sliding in and out like GUI3DSlideTransition it
 * moves between its expanded rest position and CollapsedOffset from it. ToggleExpanded starts
 * Collapsing from Expanded or Expanding and Expanding otherwise; the move takes Duration seconds
 * and ends in Collapsed or Expanded. An intro ends in whichever of the two the menu is folded to.
 */
using UnityEngine;

public class GUI3DMenuSlideTransition : GUI3DSlideTransition
{
	/// <summary>
	/// Offset of the collapsed position from the expanded rest position.
	/// </summary>
	public Vector3 CollapsedOffset = new Vector3(-300f, 0f, 0f);
	/// <summary>
	/// Whether the menu comes in collapsed after a reset.
	/// </summary>
	public bool StartCollapsed;

	/// <summary>
	/// 1 when expanded, 0 when collapsed.
	/// </summary>
	private float expansion = 1f;
	private bool expanded = true;

	protected override void Awake()
	{
		expanded = !StartCollapsed;
		expansion = expanded ? 1f : 0f;
		base.Awake();
	}

	public void ToggleExpanded()
	{
		if (CurrentState == States.Expanded || CurrentState == States.Expanding)
		{
			expanded = false;
			CurrentState = States.Collapsing;
		}
		else if (CurrentState == States.Collapsed || CurrentState == States.Collapsing)
		{
			expanded = true;
			CurrentState = States.Expanding;
		}
		else
		{
			// Hidden or sliding: the fold applies at once, and the slide ends in it.
			expanded = !expanded;
			expansion = expanded ? 1f : 0f;
			Place();
		}
	}

	protected override States ShownState()
	{
		return expanded ? States.Expanded : States.Collapsed;
	}

	protected override void OnResetTransition()
	{
		expanded = !StartCollapsed;
		expansion = expanded ? 1f : 0f;
		base.OnResetTransition();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (CurrentState == States.Expanding || CurrentState == States.Collapsing)
		{
			float step = Duration > 0f ? deltaTime / Duration : 1f;
			expansion = Mathf.Clamp01(expansion + (expanded ? step : -step));
			if (expanded && expansion >= 1f)
			{
				CurrentState = States.Expanded;
			}
			else if (!expanded && expansion <= 0f)
			{
				CurrentState = States.Collapsed;
			}
			Place();
		}
	}

	protected override void OnProgress(float value)
	{
		KeepRestPosition();
		transform.localPosition = restPosition + SlideOffset(value) + FoldOffset();
	}

	private void Place()
	{
		OnProgress(progress);
	}

	private Vector3 FoldOffset()
	{
		float eased = expansion * (2f - expansion);
		return CollapsedOffset * (1f - eased);
	}
}
