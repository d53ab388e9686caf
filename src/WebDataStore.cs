/*
 * The player's saved GameData on the game's backend (GarvaRo): ReadData, WriteData and RemoveData
 * each post one form to GarvaRoInfo's address, with the request's name in "action" ("wds_read",
 * "wds_write", "wds_remove"), the player in "un" and, to write, the data in "dt". The backend
 * answers "[res]data[/res]" (the data held, empty when there is none) or "[err]reason[/err]".
 * Requests run side by side; Update must be polled each frame to report the finished ones, and one
 * not finished within GarvaRoInfo's timeout is reported as failed.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class WebDataStore
{
	private const string RES_BEGIN = "[res]";
	private const string RES_END = "[/res]";
	private const float DEFAULT_TIMEOUT = 10.0f;

	private class Request
	{
		public string action;
		public WWW www;
		public GarvaRoRes cb;
		public float accumTime;
		public bool timedOut;
	}

	private static WebDataStore instance;

	private List<Request> requests = new List<Request>();
	private float lastTime;

	public static WebDataStore Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new WebDataStore();
			}
			return instance;
		}
	}

	public void ReadData(string username, GarvaRoRes cb)
	{
		Send("wds_read", username, null, cb);
	}

	public void WriteData(string username, string data, GarvaRoRes cb)
	{
		Send("wds_write", username, data ?? string.Empty, cb);
	}

	public void RemoveData(string username, GarvaRoRes cb)
	{
		Send("wds_remove", username, null, cb);
	}

	public void Update()
	{
		float deltaTime = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;

		if (requests.Count == 0)
		{
			return;
		}

		// The callbacks may start new requests, so the finished ones are taken out first.
		List<Request> finished = new List<Request>();
		foreach (Request request in requests)
		{
			if (!request.www.isDone)
			{
				request.accumTime += deltaTime;
				request.timedOut = request.accumTime > Timeout();
			}
			if (request.www.isDone || request.timedOut)
			{
				finished.Add(request);
			}
		}

		foreach (Request request in finished)
		{
			requests.Remove(request);
			if (request.timedOut)
			{
				request.www.Dispose();
				Log(request.action + ". Command timeout");
				Answer(request, false, "Command timeout");
			}
			else
			{
				Finish(request);
			}
		}
	}

	private void Send(string action, string username, string data, GarvaRoRes cb)
	{
		if (GarvaRoInfo.Instance == null)
		{
			Debug.LogError("[WebDataStore] There is no GarvaRoInfo to give the backend's address");
			if (cb != null)
			{
				cb(false, "The backend's address is not set");
			}
			return;
		}

		WWWForm form = new WWWForm();
		form.AddField("action", action);
		form.AddField("un", username ?? string.Empty);
		if (data != null)
		{
			form.AddField("dt", data);
		}

		if (requests.Count == 0)
		{
			lastTime = Time.realtimeSinceStartup;
		}

		Request request = new Request();
		request.action = action;
		request.cb = cb;
		request.accumTime = 0.0f;
		request.www = new WWW(GarvaRoInfo.Instance.GetURL(), form);
		requests.Add(request);
	}

	private void Finish(Request request)
	{
		WWW www = request.www;
		if (www.error != null)
		{
			Log(request.action + ". Error: " + www.error);
			Answer(request, false, www.error);
			return;
		}

		string result = Encoding.UTF8.GetString(www.bytes);
		int start = result.IndexOf(RES_BEGIN);
		int end = start != -1 ? result.IndexOf(RES_END, start) : -1;
		if (start != -1 && end != -1)
		{
			Answer(request, true, result.Substring(start + RES_BEGIN.Length, end - start - RES_BEGIN.Length));
			return;
		}

		start = result.IndexOf(GarvaRoInfo.RESERR_BEGIN);
		end = start != -1 ? result.IndexOf(GarvaRoInfo.RESERR_END, start) : -1;
		if (start != -1 && end != -1)
		{
			string error = result.Substring(start + GarvaRoInfo.RESERR_BEGIN.Length, end - start - GarvaRoInfo.RESERR_BEGIN.Length);
			Log(request.action + ". Response: " + error);
			Answer(request, false, error);
			return;
		}

		Log(request.action + ". Error parsing the response from server. Response: " + result);
		Answer(request, false, string.Format("Error parsing the response from server. Response: {0}", result));
	}

	private void Answer(Request request, bool res, string str)
	{
		if (request.cb != null)
		{
			request.cb(res, str);
		}
	}

	private float Timeout()
	{
		return GarvaRoInfo.Instance != null ? GarvaRoInfo.Instance.timeout : DEFAULT_TIMEOUT;
	}

	private void Log(string message)
	{
		if (GarvaRoInfo.Instance != null && GarvaRoInfo.Instance.showDebugMessages)
		{
			Debug.Log("WebDataStore. " + message);
		}
	}
}
