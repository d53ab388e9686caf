/*
 * Sends GameEvents by name to the listeners registered for that name, in the order they were
 * added. A listener is either a scene listener, dropped by ClearSceneListeners when a level is
 * about to load, or a persistent one (for objects kept across loads), which stays until removed.
 * Adding a listener already registered for the name does nothing. Listeners may add, remove and
 * dispatch while a dispatch runs: one removed then is not called any more, one added then is
 * called from the next dispatch on. A dispatch allocates nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void OnGameEvent(object sender, GameEvent e);

public class GameEventDispatcher
{
	class Listener
	{
		public OnGameEvent callback;
		public bool persistent;
	}

	static Dictionary<string, List<Listener>> listeners = new Dictionary<string, List<Listener>>();
	/// <summary>
	/// How many dispatches are running. While any is, removed listeners are only marked (callback
	/// set to null) and the lists are compacted when the last one ends.
	/// </summary>
	static int dispatchDepth;
	static bool needsCompaction;

	/// <summary>
	/// Registers a scene listener.
	/// </summary>
	public static void AddListener(string eventName, OnGameEvent listener)
	{
		AddListener(eventName, listener, false);
	}

	/// <summary>
	/// With persistent set, the listener survives ClearSceneListeners.
	/// </summary>
	public static void AddListener(string eventName, OnGameEvent listener, bool persistent)
	{
		if (eventName == null || listener == null)
		{
			return;
		}

		List<Listener> list;
		if (!listeners.TryGetValue(eventName, out list))
		{
			list = new List<Listener>();
			listeners.Add(eventName, list);
		}
		else
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].callback != null && list[i].callback == listener)
				{
					return;
				}
			}
		}

		Listener entry = new Listener();
		entry.callback = listener;
		entry.persistent = persistent;
		list.Add(entry);
	}

	public static void RemoveListener(string eventName, OnGameEvent listener)
	{
		if (eventName == null || listener == null)
		{
			return;
		}

		List<Listener> list;
		if (!listeners.TryGetValue(eventName, out list))
		{
			return;
		}

		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].callback != null && list[i].callback == listener)
			{
				RemoveAt(list, i);
				return;
			}
		}
	}

	/// <summary>
	/// Sends e to every listener of e.Name. The sender may be null.
	/// </summary>
	public static void Dispatch(object sender, GameEvent e)
	{
		if (e == null || e.Name == null)
		{
			return;
		}

		List<Listener> list;
		if (!listeners.TryGetValue(e.Name, out list))
		{
			return;
		}

		dispatchDepth++;
		try
		{
			// Listeners added during the dispatch go past count and wait for the next one.
			int count = list.Count;
			for (int i = 0; i < count && i < list.Count; i++)
			{
				OnGameEvent callback = list[i].callback;
				if (callback != null)
				{
					callback(sender, e);
				}
			}
		}
		finally
		{
			dispatchDepth--;
			if (dispatchDepth == 0 && needsCompaction)
			{
				Compact();
			}
		}
	}

	/// <summary>
	/// Drops every scene listener, keeping the persistent ones. Called before a level loads, when
	/// the scene's objects are about to go.
	/// </summary>
	public static void ClearSceneListeners()
	{
		foreach (List<Listener> list in listeners.Values)
		{
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (!list[i].persistent)
				{
					RemoveAt(list, i);
				}
			}
		}
	}

	static void RemoveAt(List<Listener> list, int index)
	{
		if (dispatchDepth > 0)
		{
			list[index].callback = null;
			needsCompaction = true;
		}
		else
		{
			list.RemoveAt(index);
		}
	}

	static void Compact()
	{
		needsCompaction = false;
		foreach (List<Listener> list in listeners.Values)
		{
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (list[i].callback == null)
				{
					list.RemoveAt(i);
				}
			}
		}
	}
}
