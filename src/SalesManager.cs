/*
 * Persistent singleton holding the current daily offer. It stores the offer string in player prefs
 * as ASCII bytes XOR-encrypted with key and then Base64-encoded, and restores it on initialization
 * by reversing those steps.
 */
using UnityEngine;


public class SalesManager : MonoBehaviorSingletonCreate<SalesManager>
{
	string key = "ENCRYPTION_KEY_PLACEHOLDER";
	DailyOfferInfo currentSale;
	public DailyOfferInfo CurrentSale{ get{ return currentSale; } }

	protected override void Initialize ()
	{
		DontDestroyOnLoad(this);
		LoadCurrentSale();
	}

	/// <summary>
	/// Sets the daily offer.
	/// </summary>
	/// <param name="info">Info.</param>
	public void SetDailyOffer(DailyOfferInfo info)
	{
		currentSale = info;
		// Each new offer is persisted immediately so LoadCurrentSale finds it after a restart.
		SaveCurrentSale();
	}


	bool LoadCurrentSale()
	{
		currentSale = null;
		string salestring = PlayerPrefsWrapper.GetString("CurrentOffer", string.Empty);

		if(salestring != string.Empty)
		{
			byte[] saleBytes = StringUtil.DecodeFrom64ToByteArray(salestring);
		    byte[] desBytes = XOREncryption.Decrypt(saleBytes, key);
			string desString = System.Text.Encoding.ASCII.GetString(desBytes);
			
			currentSale = new DailyOfferInfo(desString);

			// An expired stored offer is dropped, leaving CurrentSale null and returning false;
			// the pref itself is not cleared.
			if(!currentSale.HasExpired())
        	{
				return true;
			}
			else
			{
				currentSale = null;
			}
		}

		return false;
	}

	void SaveCurrentSale()
	{
		string salestring = currentSale.dailyOfferString;
		// The reverse of LoadCurrentSale's steps, using the same key and ASCII encoding, so a
		// saved offer decodes back to the same string.
		byte[] srcBytes = System.Text.Encoding.ASCII.GetBytes(salestring);
		byte[] encBytes = XOREncryption.Encrypt(srcBytes, key);
		string encString = StringUtil.EncodeTo64(encBytes);

		PlayerPrefsWrapper.SetString("CurrentOffer", encString);
	}
}
