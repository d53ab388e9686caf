/*
 * A Next or Prev button for a LeaderboardPageSlider. On release it drops queued avatar downloads
 * and moves CurrentPage by one. Every frame it hides itself and stops taking input while the
 * slider is dragged, or when it is already on the last page (Next) or first page (Prev). The
 * release handler follows the component's enable and disable.
 */
using UnityEngine;

public class LeaderboardPageButton : MonoBehaviour
{
	public enum TurnPage : int
	{
		Next,
		Prev
	}
	
	public TurnPage Turn;
	public LeaderboardPageSlider PageSlider;
	
	private GUI3DButton button;
	
	/// <summary>
	/// The forced refresh sets both flags right away instead of waiting for the next Update.
	/// </summary>
	private void OnEnable()
	{
		if (button == null) {
			button = GetComponent<GUI3DButton> ();	
		}
		
		button.ReleaseEvent += OnRelease;
		
		Refresh (true);
	}
	
	private void OnDisable()
	{
		if (button == null) {
			button = GetComponent<GUI3DButton> ();	
		}
		
		button.ReleaseEvent -= OnRelease;
	}
	
	private void OnRelease(GUI3DOnReleaseEvent evt)
	{
		if (PageSlider != null) {
			// Clears only downloads that have not started before the page changes.
			PageSlider.ClearQueue();
			
			if (Turn == TurnPage.Next) {
				PageSlider.CurrentPage++;
			} else {
				PageSlider.CurrentPage--;
			}
		}
	}
	
	private void Update()
	{
		Refresh ();
	}
	
	public void Refresh()
	{
		Refresh (false);
	}
	
	/// <summary>
	/// With force true, both CheckEvents and renderer.enabled are written whatever their value.
	/// With force false, a flag is written only when it differs, e.g. an already hidden Next button
	/// on the last page is left alone.
	/// </summary>
	public void Refresh(bool force)
	{
		// Nothing changes until the button, its renderer and the slider are all present.
		if (button != null && button.renderer != null && PageSlider != null) {
			// Arrastando a página
			if (PageSlider.IsDragging ()) {
				if (button.CheckEvents == true || force == true) {
					button.CheckEvents = false;	
				}
				if (button.renderer.enabled == true || force == true) {
					button.renderer.enabled = false;
				}
			} else if (Turn == TurnPage.Next) {
				if (PageSlider.IsLastPage ()) {
					if (button.CheckEvents == true || force == true) {
						button.CheckEvents = false;	
					}
					if (button.renderer.enabled == true || force == true) {
						button.renderer.enabled = false;
					}
				} else {
					if (button.CheckEvents == false || force == true) {
						button.CheckEvents = true;	
					}
					if (button.renderer.enabled == false || force == true) {
						button.renderer.enabled = true;
					}
				}
			} else {
				if (PageSlider.IsFirstPage ()) {
					if (button.CheckEvents == true || force == true) {
						button.CheckEvents = false;	
					}
					if (button.renderer.enabled == true || force == true) {
						button.renderer.enabled = false;
					}
				} else {
					if (button.CheckEvents == false || force == true) {
						button.CheckEvents = true;	
					}
					if (button.renderer.enabled == false || force == true) {
						button.renderer.enabled = true;
					}
				}
			}
		}
	}
}
