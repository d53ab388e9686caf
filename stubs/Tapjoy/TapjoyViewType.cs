// Stand-in for the view types of the Tapjoy plug-in (TapjoyViewType): the kinds of Tapjoy view that
// open and close over the game, as reported by TapjoyPlugin.viewOpened and viewClosed.
public enum TapjoyViewType
{
	/// <summary>The offer wall.</summary>
	OFFERWALL_VIEW,
	/// <summary>A full-screen ad (interstitial).</summary>
	FULL_SCREEN_AD,
}
