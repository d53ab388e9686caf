// Stand-in for a bought product of Prime31's Google Play In-App Billing plug-in (GooglePurchase),
// as GoogleIABManager's inventory and purchase events hand it out.
public class GooglePurchase
{
	public string productId;
	public string orderId;
	/// <summary>The purchase's JSON as the store signed it (the receipt).</summary>
	public string originalJson;
	public string signature;
	public string developerPayload;
}
