/*
 * Asks the game's backend for its date, so that a check can't be cheated by the device's clock.
 * GetServerDate posts "action" = "server_date" to GarvaRoInfo's address; the backend answers
 * "[res]Unix seconds (UTC)[/res]" or "[err]reason[/err]". Every caller waiting gets the date in
 * UTC, or DateTime.MinValue when the backend is not used, fails or takes longer than
 * GarvaRoInfo's timeout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ServerDate : MonoBehaviorSingletonCreate<ServerDate>
{
	private const string ACTION = "server_date";

	private WWW www;
	private float startTime;
	private List<Action<DateTime>> callbacks = new List<Action<DateTime>>();

	protected override void Initialize()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void GetServerDate(Action<DateTime> cb)
	{
		if (GarvaRoInfo.Instance == null || !GarvaRoInfo.Instance.useServerDate)
		{
			if (cb != null)
			{
				cb(DateTime.MinValue);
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
			Answer(DateTime.MinValue);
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
			long seconds;
			if (CmdGetToken.ReadAnswer(request, ACTION, out str) && long.TryParse(str.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds))
			{
				Answer(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds));
			}
			else
			{
				Answer(DateTime.MinValue);
			}
		}
		else if (Time.realtimeSinceStartup - startTime > CmdGetToken.Timeout())
		{
			www.Dispose();
			www = null;
			CmdGetToken.Log(ACTION + ". Command timeout");
			Answer(DateTime.MinValue);
		}
	}

	private void Answer(DateTime date)
	{
		List<Action<DateTime>> waiting = new List<Action<DateTime>>(callbacks);
		callbacks.Clear();
		foreach (Action<DateTime> cb in waiting)
		{
			cb(date);
		}
	}
}
