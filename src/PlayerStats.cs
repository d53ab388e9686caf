/*
 * Records when the game was first run on this device and when its first real-money purchase
 * happened. It sends those dates, along with each purchase amount or offer-wall earning, to the
 * player-info manager. Start loads both dates from player prefs, or creates the install date, and
 * subscribes to the two events. The handlers then reuse the cached fields, so Start must run
 * before either event arrives. The object survives scene loads, which keeps the listeners alive.
 */
using UnityEngine;
using System;

class TimeEventParams
{
	public DateTime	time;
	public string	param1;
	public string	param2;
	public TimeEventParams(DateTime dt, string p1, string p2)
	{
		time = dt;
		param1 = p1;
		param2 = p2;
	}
}

public class PlayerStats : MonoBehaviour {

	/// <summary>
	/// Both dates are ints from DateUtil.ConvertToInt32, and 0 means not yet recorded.
	/// </summary>
	private int installDate = 0;
	private int firstBuyDate = 0;
	void Start () {
		installDate = PlayerPrefsWrapper.GetInt("InstallDate", 0);
		// Zero from prefs means the first launch, so the current time is stored once and later
		// launches keep it.
		if(installDate == 0)
		{
			installDate = DateUtil.ConvertToInt32(DateTime.Now);
			PlayerPrefsWrapper.SetInt("InstallDate", installDate);
		}
		
		firstBuyDate = PlayerPrefsWrapper.GetInt("FirstBuyDate", 0);

		GameEventDispatcher.AddListener("shopitembought", onItemBought, true);
		GameEventDispatcher.AddListener("OfferWallEarnCurrencyEvent", onEarnCurrencyUsingOfferWall, true);
		DontDestroyOnLoad(this);
	}

	private void onItemBought(object sender, GameEvent e)
	{
		ShopItemEvent sie = (ShopItemEvent)e;
		// Only items tagged "Bucks" count as real-money purchases, and other shop items send
		// nothing.
		if (string.Compare(sie.shopItem.Tag, "Bucks") == 0) 
		{
			string deviceId = SystemInfo.deviceUniqueIdentifier;
			// The first qualifying purchase fixes this date in prefs, and later purchases reuse
			// it.
			if (firstBuyDate == 0)
			{
				firstBuyDate = DateUtil.ConvertToInt32(DateTime.Now);
				PlayerPrefsWrapper.SetInt("FirstBuyDate", firstBuyDate);
			}
			
			MarketItemInfo miInfo = sie.shopItem as MarketItemInfo;
			
			// The price is snapped to a whole-dollar tier, so 4.99 falls in 4.5–5.5 and sends 5.
			// Branches are checked in order, so exactly 1.5 sends 1, and a price outside every
			// band sends 0.
			int dollarsToSend = 0;
			if( 0.5f <= miInfo.PriceDollars && miInfo.PriceDollars <= 1.5f ) {
				dollarsToSend = 1;
			} else if( 1.5f <= miInfo.PriceDollars && miInfo.PriceDollars <= 2.5f ) {
				dollarsToSend = 2;
			} else if( 4.5f <= miInfo.PriceDollars && miInfo.PriceDollars <= 5.5f ) {
				dollarsToSend = 5;
			} else if( 9.5f <= miInfo.PriceDollars && miInfo.PriceDollars <= 10.5f ) {
				dollarsToSend = 10;
			} else if( 14.5f <= miInfo.PriceDollars && miInfo.PriceDollars <= 15.5f ) {
				dollarsToSend = 15;
			} else if ( 19.5f <= miInfo.PriceDollars && miInfo.PriceDollars <= 20.5f ) {
				dollarsToSend = 20;
			} else if( 24.5f <= miInfo.PriceDollars && miInfo.PriceDollars <= 25.5f ) {
				dollarsToSend = 25;
			} else if( 29.5f <= miInfo.PriceDollars && miInfo.PriceDollars <= 30.5f ) {
				dollarsToSend = 30;
			} else if ( 49.5f <= miInfo.PriceDollars && miInfo.PriceDollars <= 50.5f ) {
				dollarsToSend = 50;
			} else if( 99.5f <= miInfo.PriceDollars && miInfo.PriceDollars <= 100.5f ) {
				dollarsToSend = 100;
			}
			
			SolnoLioPlayerInfoManager.Instance.AddPlayerStats(deviceId, installDate, firstBuyDate, dollarsToSend, 0);
		}
	}
	
	private void onEarnCurrencyUsingOfferWall(object sender, GameEvent e)
	{
		// Offer-wall earnings go in the last argument with zero dollars, alongside the same cached
		// dates.
		OfferWallEarnCurrencyEvent oe = (OfferWallEarnCurrencyEvent)e;
		string deviceId = SystemInfo.deviceUniqueIdentifier;

		SolnoLioPlayerInfoManager.Instance.AddPlayerStats(deviceId, installDate, firstBuyDate, 0, oe.currencyValue);
	}
}
