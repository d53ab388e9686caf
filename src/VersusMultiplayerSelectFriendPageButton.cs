/*
 * A next or previous page button for the friend slider, which hides and disables itself while the
 * slider is being dragged or when it is at the end it points to. OnEnable subscribes to the
 * button's release event and forces a refresh, and OnDisable unsubscribes. Each frame, Update
 * checks the slider's state again. A press clears the slider's queue and then moves one page in
 * the button's direction.
 */
using UnityEngine;

public class VersusMultiplayerSelectFriendPageButton : MonoBehaviour
{
    public enum TurnPage
    {
        Next,
        Prev,
    }

    public TurnPage Turn;
    public VersusMultiplayerSelectFriendPageSlider PageSlider;
	GUI3DButton button;
	
	/// <summary>
	/// The button is looked up on first use in both OnEnable and OnDisable, so either one may run
	/// first.
	/// </summary>
	void OnEnable()
	{
		if (button == null)
		{
			button = GetComponent<GUI3DButton>();
		}
		
		button.ReleaseEvent += OnRelease;
		Refresh(true);
	}
	
	void OnDisable()
	{
		if (button == null)
		{
			button = GetComponent<GUI3DButton>();
		}
		
		button.ReleaseEvent -= OnRelease;
	}
	
	void OnRelease(GUI3DOnReleaseEvent evt)
	{
        if (PageSlider != null)
        {
            // The slider's queue is cleared before the page changes.
            PageSlider.ClearQueue();

            if (Turn == TurnPage.Next)
            {
                ++PageSlider.CurrentPage;
            }
            else
            {
                --PageSlider.CurrentPage;
            }
        }
	}

    void Update()
    {
        Refresh();
    }

    public void Refresh()
    {
        Refresh(false);
    }

    /// <summary>
    /// Without force, CheckEvents and renderer.enabled are written only when they differ from the
    /// target; with force, both are always written. The Update polling therefore does not keep
    /// writing the same values.
    /// </summary>
    public void Refresh(bool force)
    {
        if (button != null && button.renderer != null && PageSlider != null)
        {
            if (PageSlider.IsDragging())
            {
                if (button.CheckEvents || force)
                {
                    button.CheckEvents = false;
                }

                if (button.renderer.enabled || force)
                {
                    button.renderer.enabled = false;
                }
            }
            else if (Turn == TurnPage.Next)
            {
                if (PageSlider.IsLastPage())
                {
                    if (button.CheckEvents || force)
                    {
                        button.CheckEvents = false;
                    }

                    if (button.renderer.enabled || force)
                    {
                        button.renderer.enabled = false;
                    }
                }
                else
                {
                    if (!button.CheckEvents || force)
                    {
                        button.CheckEvents = true;
                    }

                    if (!button.renderer.enabled || force)
                    {
                        button.renderer.enabled = true;
                    }
                }
            }
            else
            {
                if (PageSlider.IsFirstPage())
                {
                    if (button.CheckEvents || force)
                    {
                        button.CheckEvents = false;
                    }

                    if (button.renderer.enabled || force)
                    {
                        button.renderer.enabled = false;
                    }
                }
                else
                {
                    if (!button.CheckEvents || force)
                    {
                        button.CheckEvents = true;
                    }

                    if (!button.renderer.enabled || force)
                    {
                        button.renderer.enabled = true;
                    }
                }
            }
        }
    }
}
