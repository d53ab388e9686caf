/*
 * Asks the game's backend for today's daily offer. GetOffer posts "action" = "daily_offer" with
 * the device id in base64 to GarvaRoInfo's address; the backend answers "[res]the offer's
 * JSON[/res]" (see DailyOfferInfo) or "[err]reason[/err]". Every caller waiting gets true and
 * the offer, or false and null when the backend's offers are not used, the request fails or
 * takes longer than GarvaRoInfo's timeout, or the offer has already ended.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gts.v1
{
	public class DailyOffer : MonoBehaviorSingletonCreate<DailyOffer>
	{
		private const string ACTION = "daily_offer";

		private WWW www;
		private float startTime;
		private List<Action<bool, DailyOfferInfo>> callbacks = new List<Action<bool, DailyOfferInfo>>();

		protected override void Initialize()
		{
			DontDestroyOnLoad(gameObject);
		}

		public void GetOffer(Action<bool, DailyOfferInfo> cb)
		{
			if (GarvaRoInfo.Instance == null || !GarvaRoInfo.Instance.useDailyOffer)
			{
				if (cb != null)
				{
					cb(false, null);
				}
				return;
			}

			if (cb != null)
			{
				callbacks.Add(cb);
			}
			if (www != null)
			{
				return;
			}

			www = CmdGetToken.Post(ACTION, StringUtil.EncodeTo64(SystemInfo.deviceUniqueIdentifier ?? string.Empty));
			startTime = Time.realtimeSinceStartup;
			if (www == null)
			{
				Answer(false, null);
			}
		}

		void Update()
		{
			if (www == null)
			{
				return;
			}

			if (www.isDone)
			{
				WWW request = www;
				www = null;

				string str;
				if (CmdGetToken.ReadAnswer(request, ACTION, out str))
				{
					DailyOfferInfo info = new DailyOfferInfo(str);
					if (info.HasExpired())
					{
						CmdGetToken.Log(ACTION + ". No running offer: " + str);
						Answer(false, null);
					}
					else
					{
						Answer(true, info);
					}
				}
				else
				{
					Answer(false, null);
				}
			}
			else if (Time.realtimeSinceStartup - startTime > CmdGetToken.Timeout())
			{
				www.Dispose();
				www = null;
				CmdGetToken.Log(ACTION + ". Command timeout");
				Answer(false, null);
			}
		}

		private void Answer(bool res, DailyOfferInfo info)
		{
			List<Action<bool, DailyOfferInfo>> waiting = new List<Action<bool, DailyOfferInfo>>(callbacks);
			callbacks.Clear();
			foreach (Action<bool, DailyOfferInfo> cb in waiting)
			{
				cb(res, info);
			}
		}
	}
}
