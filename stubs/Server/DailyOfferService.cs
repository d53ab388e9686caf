// Stand-in for the game's backend date and daily offer services. Requests, by "action", with "dt" = the
// device id in base64 (not checked), answered "[res]TEXT[/res]" or "[err]REASON[/err]":
//   server_date  -> [res]the server's current date, Unix seconds (UTC)[/res]
//   daily_offer  -> [res]{"itemId", "discount", "endDate"}[/res]: the data file's "dailyOffer" (startup.json),
//                   ending at the next 00:00 UTC, as the startup query gives it; [err] when the file has none
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace Server
{
	public static class DailyOfferService
	{
		public static void Register()
		{
			lock (BackendServer.Handlers)
			{
				BackendServer.Handlers["server_date"] = ServerDate;
				BackendServer.Handlers["daily_offer"] = DailyOffer;
			}
		}

		static string ServerDate(Dictionary<string, string> form)
		{
			return Wire.Result(DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture));
		}

		static string DailyOffer(Dictionary<string, string> form)
		{
			JsonObject offer = StartupService.TodaysOffer();
			return offer != null ? Wire.Result(offer.ToJsonString()) : Wire.Error("No offer today");
		}
	}
}
