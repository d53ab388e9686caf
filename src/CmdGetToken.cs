/*
 * Asks the game's backend for a token, the one-time key that the FredMob requests (the startup
 * query and the mob requests) put at the head of their signed data. GetToken posts a form with
 * "action" = "get_token" and "dt" = the device id in base64 to GarvaRoInfo's address; the backend
 * answers "[res]token[/res]" or "[err]reason[/err]". One token request is on its way at a time:
 * whoever asks while it is waiting gets the same answer. Update must be polled each frame (the
 * FredMobManager does it) to report the answer, and a request not answered within GarvaRoInfo's
 * timeout fails.
 *
 * It also holds what the FredMob requests share: posting a form, signing the data and reading the
 * [res]/[err] answer.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CmdGetToken
{
	private const string ACTION = "get_token";

	private const string RES_BEGIN = "[res]";
	private const string RES_END = "[/res]";

	private const float DEFAULT_TIMEOUT = 10.0f;

	private static WWW www;
	private static bool waiting;
	private static float accumTime;
	private static float lastTime;
	private static List<GarvaRoRes> callbacks = new List<GarvaRoRes>();

	/// <summary>
	/// Asks for a token; cbfn gets it as its text when the answer is a success.
	/// </summary>
	public static void GetToken(string devId, GarvaRoRes cbfn)
	{
		if (cbfn != null)
		{
			callbacks.Add(cbfn);
		}

		if (waiting)
		{
			return;
		}

		www = Post(ACTION, StringUtil.EncodeTo64(devId ?? string.Empty));
		if (www == null)
		{
			Answer(false, "The backend's address is not set");
			return;
		}

		waiting = true;
		accumTime = 0.0f;
		lastTime = Time.realtimeSinceStartup;
	}

	public static bool IsWaiting()
	{
		return waiting;
	}

	public static void Update()
	{
		if (!waiting)
		{
			return;
		}

		float deltaTime = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;

		if (www.isDone)
		{
			waiting = false;

			string str;
			bool res = ReadAnswer(www, ACTION, out str);
			if (res && string.IsNullOrEmpty(str))
			{
				res = false;
				str = "The backend gave no token";
			}
			Answer(res, str);
		}
		else
		{
			accumTime += deltaTime;
			if (accumTime > Timeout())
			{
				waiting = false;
				www.Dispose();
				Log(ACTION + ". Command timeout");
				Answer(false, "Command timeout");
			}
		}
	}

	private static void Answer(bool res, string str)
	{
		// The callbacks may ask for a new token, so the list is emptied before they run.
		GarvaRoRes[] pending = callbacks.ToArray();
		callbacks.Clear();

		foreach (GarvaRoRes cb in pending)
		{
			cb(res, str);
		}
	}

	#region Shared by the FredMob requests
	/// <summary>
	/// Posts a form with the request's name in "action" and its data in "dt" to the backend;
	/// null when there is no GarvaRoInfo to give the address.
	/// </summary>
	internal static WWW Post(string action, string dt)
	{
		if (GarvaRoInfo.Instance == null)
		{
			Debug.LogError("[FredMob] There is no GarvaRoInfo to give the backend's address");
			return null;
		}

		WWWForm form = new WWWForm();
		form.AddField("action", action);
		form.AddField("dt", dt ?? string.Empty);
		return new WWW(GarvaRoInfo.Instance.GetURL(), form);
	}

	/// <summary>
	/// The fields joined with dots, followed by the check value: the base64 of Hasher.Hash over
	/// the same dot-joined fields.
	/// </summary>
	internal static string SignedData(params string[] fields)
	{
		string data = string.Join(".", fields);
		string subKey = StringUtil.EncodeTo64(Hasher.Hash(data));
		return data + "." + subKey;
	}

	/// <summary>
	/// Reads a finished request: true with the text between [res] and [/res], or false with the
	/// error's text.
	/// </summary>
	internal static bool ReadAnswer(WWW request, string action, out string str)
	{
		if (request.error != null)
		{
			Log(action + ". Error: " + request.error);
			str = request.error;
			return false;
		}

		string result = Encoding.UTF8.GetString(request.bytes);
		int start = result.IndexOf(RES_BEGIN);
		int end = start != -1 ? result.IndexOf(RES_END, start) : -1;
		if (start != -1 && end != -1)
		{
			str = result.Substring(start + RES_BEGIN.Length, end - start - RES_BEGIN.Length);
			return true;
		}

		start = result.IndexOf(GarvaRoInfo.RESERR_BEGIN);
		end = start != -1 ? result.IndexOf(GarvaRoInfo.RESERR_END, start) : -1;
		if (start != -1 && end != -1)
		{
			str = result.Substring(start + GarvaRoInfo.RESERR_BEGIN.Length, end - start - GarvaRoInfo.RESERR_BEGIN.Length);
			Log(action + ". Response: " + str);
			return false;
		}

		Log(action + ". Error parsing the response from server. Response: " + result);
		str = string.Format("Error parsing the response from server. Response: {0}", result);
		return false;
	}

	/// <summary>
	/// The seconds a request may take: GarvaRoInfo's timeout, or 10 without one.
	/// </summary>
	internal static float Timeout()
	{
		return GarvaRoInfo.Instance != null ? GarvaRoInfo.Instance.timeout : DEFAULT_TIMEOUT;
	}

	internal static void Log(string message)
	{
		if (GarvaRoInfo.Instance != null && GarvaRoInfo.Instance.showDebugMessages)
		{
			Debug.Log("[FredMob] " + message);
		}
	}
	#endregion
}
