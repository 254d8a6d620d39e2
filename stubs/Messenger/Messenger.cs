// Stand-in for the Unity-wiki C# Messenger: named events with no-argument listeners.
using System;
using System.Collections.Generic;

public delegate void Callback();

public static class Messenger
{
	private static Dictionary<string, List<Callback>> listeners = new Dictionary<string, List<Callback>>();

	public static void AddListener(string EventType, Callback Handler)
	{
		List<Callback> list;
		if (!listeners.TryGetValue(EventType, out list))
		{
			list = new List<Callback>();
			listeners.Add(EventType, list);
		}
		list.Add(Handler);
	}

	public static void RemoveListener(string EventType, Callback Handler)
	{
		List<Callback> list;
		if (listeners.TryGetValue(EventType, out list))
		{
			list.Remove(Handler);
			if (list.Count == 0)
				listeners.Remove(EventType);
		}
	}

	public static void Broadcast(string EventType)
	{
		Broadcast(EventType, true);
	}

	// RequireListener: like the wiki's REQUIRE_LISTENER mode, a broadcast nobody hears is reported (here on stderr, not thrown).
	public static void Broadcast(string EventType, bool RequireListener)
	{
		List<Callback> list;
		if (!listeners.TryGetValue(EventType, out list))
		{
			if (RequireListener)
				Console.Error.WriteLine("Messenger: broadcasting \"" + EventType + "\" but no listener handles it.");
			return;
		}
		foreach (Callback handler in list.ToArray())
			handler();
	}

	public static void Cleanup()
	{
		listeners.Clear();
	}
}
