/*
 * The startup query: asks the game's backend what it has for this device and player at startup
 * (the StartupInfo) and reports it through a GarvaRoStartupQueryRes callback. It first gets a token
 * (CmdGetToken), then posts a form with "action" = "startup_query" and "dt" = the signed data
 * "token.devId.username.language.parts.check" (devId, username and language in base64; parts is
 * "all", "nogamedata" when the player's game data is kept elsewhere, or "mobs" for the mob fields
 * only). The backend answers "[res]{the StartupInfo's JSON}[/res]" or "[err]reason[/err]".
 *
 * One query runs at a time: a query asked for while one runs fails at once. The FredMobManager
 * polls Update each frame (one is made when there is none), and a query not answered within
 * GarvaRoInfo's timeout fails.
 */
using System.Collections;
using UnityEngine;

namespace FredMob
{
	public class StartupQuery
	{
		private const string ACTION = "startup_query";

		private const string PARTS_ALL = "all";
		private const string PARTS_ALL_BUT_GAME_DATA = "nogamedata";
		private const string PARTS_FRED_MOBS_ONLY = "mobs";

		private static bool busy;
		private static WWW www;
		private static float accumTime;
		private static float lastTime;
		private static GarvaRoStartupQueryRes cb;
		private static string pendingData;

		public static void SendStartupInfoAll(string devId, string username, FredMobLanguage language, GarvaRoStartupQueryRes cbfn)
		{
			Send(devId, username, language, PARTS_ALL, cbfn);
		}

		public static void SendStartupInfoAllButGameData(string devId, string username, FredMobLanguage language, GarvaRoStartupQueryRes cbfn)
		{
			Send(devId, username, language, PARTS_ALL_BUT_GAME_DATA, cbfn);
		}

		public static void SendStartupInfoFredMobsOnly(string devId, string username, FredMobLanguage language, GarvaRoStartupQueryRes cbfn)
		{
			Send(devId, username, language, PARTS_FRED_MOBS_ONLY, cbfn);
		}

		/// <summary>
		/// Reports the answer when it has come. Must be polled each frame while a query runs.
		/// </summary>
		public static void Update()
		{
			if (www == null)
			{
				return;
			}

			float deltaTime = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;

			if (www.isDone)
			{
				WWW request = www;
				www = null;

				string str;
				if (!CmdGetToken.ReadAnswer(request, ACTION, out str))
				{
					Finish(false, null);
					return;
				}

				Hashtable table = MiniJSON.jsonDecode(str) as Hashtable;
				if (table == null)
				{
					CmdGetToken.Log(ACTION + ". The answer is not a JSON object: " + str);
					Finish(false, null);
					return;
				}

				Finish(true, new StartupInfo(table));
			}
			else
			{
				accumTime += deltaTime;
				if (accumTime > CmdGetToken.Timeout())
				{
					www.Dispose();
					www = null;
					CmdGetToken.Log(ACTION + ". Command timeout");
					Finish(false, null);
				}
			}
		}

		private static void Send(string devId, string username, FredMobLanguage language, string parts, GarvaRoStartupQueryRes cbfn)
		{
			if (busy)
			{
				Debug.LogWarning("[FredMob] A startup query is already running");
				if (cbfn != null)
				{
					cbfn(false, null);
				}
				return;
			}

			busy = true;
			cb = cbfn;
			// The token comes first in the data, so the rest waits for it.
			pendingData = string.Format("{0}.{1}.{2}.{3}",
			                            StringUtil.EncodeTo64(devId ?? string.Empty),
			                            StringUtil.EncodeTo64(username ?? string.Empty),
			                            StringUtil.EncodeTo64(language.ToString()),
			                            parts);

			FredMobManager.EnsureInstance();
			CmdGetToken.GetToken(devId, OnToken);
		}

		private static void OnToken(bool res, string token)
		{
			if (!res)
			{
				CmdGetToken.Log(ACTION + ". No token: " + token);
				Finish(false, null);
				return;
			}

			www = CmdGetToken.Post(ACTION, CmdGetToken.SignedData(token, pendingData));
			if (www == null)
			{
				Finish(false, null);
				return;
			}

			accumTime = 0.0f;
			lastTime = Time.realtimeSinceStartup;
		}

		private static void Finish(bool res, StartupInfo info)
		{
			// Cleared before the callback, so that it may send the next query.
			GarvaRoStartupQueryRes answer = cb;
			busy = false;
			cb = null;
			pendingData = null;

			if (answer != null)
			{
				answer(res, info);
			}
		}
	}
}
