/*
 * Tells whether the local and the server copies of the serialized GameData hold the same values,
 * so that no merge is needed. Tables are compared key by key and lists item by item; numbers are
 * compared by value whatever their type (JSON gives doubles where the local copy has ints and
 * floats), a float against the float it was written from.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class GD_CompareCommand : GD_Command<GameData>
{
	private Action<bool> OnResult;
	private object local;
	private object server;

	public GD_CompareCommand(GameData gd, object local, object server, Action<bool> onResult) : base(gd)
	{
		OnResult = onResult;
		this.local = local;
		this.server = server;
	}

	protected override void OnExecute(GameData gd)
	{
		bool same;
		try
		{
			same = local != null && server != null && AreEqual(local, server);
		}
		catch (Exception ex)
		{
			Debug.LogWarning("[GD_CompareCommand] Error while comparing: " + ex.Message);
			same = false;
		}

		if (OnResult != null)
		{
			OnResult(same);
		}
	}

	private static bool AreEqual(object a, object b)
	{
		if (a == null || b == null)
		{
			return a == null && b == null;
		}

		if (a is IDictionary && b is IDictionary)
		{
			IDictionary da = (IDictionary)a;
			IDictionary db = (IDictionary)b;
			if (da.Count != db.Count)
			{
				return false;
			}
			foreach (DictionaryEntry entry in da)
			{
				if (!db.Contains(entry.Key) || !AreEqual(entry.Value, db[entry.Key]))
				{
					return false;
				}
			}
			return true;
		}

		if (a is IList && b is IList)
		{
			IList la = (IList)a;
			IList lb = (IList)b;
			if (la.Count != lb.Count)
			{
				return false;
			}
			for (int i = 0; i < la.Count; i++)
			{
				if (!AreEqual(la[i], lb[i]))
				{
					return false;
				}
			}
			return true;
		}

		if (IsNumber(a) && IsNumber(b))
		{
			double x = Convert.ToDouble(a, CultureInfo.InvariantCulture);
			double y = Convert.ToDouble(b, CultureInfo.InvariantCulture);
			if (x == y)
			{
				return true;
			}
			// A float went through JSON as its shortest text, which reads back as a slightly
			// different double.
			return (a is float || b is float) && (float)x == (float)y;
		}

		if (a is string && b is string)
		{
			return string.Equals((string)a, (string)b, StringComparison.Ordinal);
		}

		return a.Equals(b);
	}

	private static bool IsNumber(object value)
	{
		return value is int || value is long || value is short || value is byte || value is uint || value is ulong
			|| value is ushort || value is sbyte || value is float || value is double || value is decimal;
	}
}
