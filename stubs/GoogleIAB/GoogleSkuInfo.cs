// Stand-in for a product's details of Prime31's Google Play In-App Billing plug-in
// (GoogleSkuInfo), as GoogleIABManager.queryInventorySucceededEvent hands them out.
public class GoogleSkuInfo
{
	public string productId;
	public string title;
	/// <summary>The price as the store shows it, in the player's currency.</summary>
	public string price;
	public string description;
}
