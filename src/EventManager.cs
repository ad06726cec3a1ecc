/*
 * Routes named game events to subscribers through one persistent singleton. Delegates are
 * registered per event in three dictionaries: plain callbacks, callbacks that take a
 * MonoBehaviour, and coroutine callbacks. TriggerEvent calls these in that order. Removal can be
 * immediate by target, cover every plain callback of one component, or be deferred a frame through
 * a coroutine so a list isn't changed while it is being walked. Triggers can be deferred a frame
 * the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventManager : SingletonInstantiatingMonoBehaviour<EventManager>
{
	/// <summary>
	/// GlobalEventController casts these values to int to send them over the network and back, so
	/// reordering or inserting members changes what other clients receive.
	/// </summary>
	public enum Event
	{
		GlobeViewStarted,
		TycoonViewStarted,
		LicensePurchased,
		SeismicPurchased,
		SeismicPlayed,
		DrillrigPurchased,
		OilRigBuilt,
		OilProductionPurchased,
		OilProductionBuilt,
		SatelitePurchased,
		SateliteBuilt,
		GameAwake,
		GameReady,
		GamePreStarted,
		GameStarted,
		PlayerAdded,
		Paused,
		UnPaused,
		GameEnded,
		GameKilled,
		GuiStarted,
		StormStarted,
		StormEnded,
		SafetyInspection,
		MalfunctioningEquipmentCheck,
		DrillingAvailableAmountChanged,
		PreGameKilled,
	}

	public delegate void OnEventCallback();

	public delegate void OnEventCallbackWithMonoBehaviour(MonoBehaviour obj);

	public delegate IEnumerator OnEventCallbackAsync();

	/// <summary>
	/// Each list keeps at most one copy of a delegate, since subscribing checks Contains, which
	/// compares target and method.
	/// </summary>
	private Dictionary<Event, List<OnEventCallback>> subscribers = new Dictionary<Event, List<OnEventCallback>>();

	private Dictionary<Event, List<OnEventCallbackAsync>> subscribersAsync = new Dictionary<Event, List<OnEventCallbackAsync>>();
	
	private Dictionary<Event, List<OnEventCallbackWithMonoBehaviour>> subscribersWithArg =
		new Dictionary<Event, List<OnEventCallbackWithMonoBehaviour>>();

	
	public void Awake()
	{
		// A second EventManager destroys its own GameObject. The first one claims the static slot
		// and is kept across scene loads.
		if (SingletonMonoBehaviour<EventManager>.instance != this && SingletonMonoBehaviour<EventManager>.instance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			Debug.Log("Destroying duplicate EventManager");
		}
		else
		{
			SingletonMonoBehaviour<EventManager>.instance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			Debug.Log("EventManager Awake\nWho made me?");
		}
	}

	/// <summary>
	/// Each list is cleared before the dictionaries are dropped, so the delegates no longer hold
	/// their targets through this object.
	/// </summary>
	protected void OnDestroy()
	{
		foreach (KeyValuePair<Event, List<OnEventCallback>> item in subscribers)
		{
			item.Value.Clear();
		}
		subscribers.Clear();
		subscribers = null;

		foreach (KeyValuePair<Event, List<OnEventCallbackWithMonoBehaviour>> item in subscribersWithArg)
		{
			item.Value.Clear();
		}
		subscribersWithArg.Clear();
		subscribersWithArg = null;

		foreach (KeyValuePair<Event, List<OnEventCallbackAsync>> item in subscribersAsync)
		{
			item.Value.Clear();
		}
		subscribersAsync.Clear();
		subscribersAsync = null;
	}

	private void OnLevelWasLoaded(int level)
	{
		// Count is the number of events that ever got a list, so an event whose callbacks were all
		// removed still counts here.
		if (subscribers.Count <= 0)
		{
			return;
		}
		Debug.Log("OnLevelWasLoaded these survived a level change(" + Application.loadedLevelName + "):");
		foreach (KeyValuePair<Event, List<OnEventCallback>> item2 in subscribers)
		{
			if (item2.Value == null || item2.Value.Count <= 0)
			{
				continue;
			}
			string text = string.Empty;
			foreach (OnEventCallback item in item2.Value)
			{
				string str_type = item.Target == null ? "null" : item.Target.GetType().ToString();
				string str_method = str_type + " method:" + item.Method.Name + ", ";
				// Builds a per-event string of distinct target types and method names. A delegate
				// with no target shows as "null".
				if (!text.Contains(str_method))
				{
					text += str_method;
				}
			}
		}
	}

	/// <summary>
	/// Adding the same target and method twice only logs a warning. A delegate with a null Target
	/// is still added, but CallSubscribers skips it, so a static method subscribed here is never
	/// called.
	/// </summary>
	public void SubscribeTo(Event e, OnEventCallback callback)
	{
		if (!subscribers.ContainsKey(e))
		{
			subscribers.Add(e, new List<OnEventCallback>());
		}
		if (!subscribers[e].Contains(callback))
		{
			subscribers[e].Add(callback);
		}
		else
		{
			Debug.LogWarning("Subscribers already contains callback " + callback.Target + "." + callback.Method.Name + "  ");
		}
		if (callback.Target == null)
		{
			Debug.LogWarning(e + " SubscribeTo callback target that was null! look under " + callback.Method.ReflectedType + "." + callback.Method.Name + "\nMaybe the method you are passing is static.");
		}
	}

	public void SubscribeTo(Event e, OnEventCallbackWithMonoBehaviour callback)
	{
		if (!subscribersWithArg.ContainsKey(e))
		{
			subscribersWithArg.Add(e, new List<OnEventCallbackWithMonoBehaviour>());
		}
		if (!subscribersWithArg[e].Contains(callback))
		{
			subscribersWithArg[e].Add(callback);
		}
	}

	/// <summary>
	/// The returned IEnumerator is not started here. CallSubscribersAsync asks for a fresh one on
	/// each trigger.
	/// </summary>
	public void SubscribeToAsync(Event e, OnEventCallbackAsync callback)
	{
		if (!subscribersAsync.ContainsKey(e))
		{
			subscribersAsync.Add(e, new List<OnEventCallbackAsync>());
		}
		if (!subscribersAsync[e].Contains(callback))
		{
			subscribersAsync[e].Add(callback);
		}
		else
		{
			Debug.LogWarning("Subscribers already contains callback " + callback.Target + "." + callback.Method.Name + "  ");
		}
		if (callback.Target == null)
		{
			Debug.LogWarning(e + " SubscribeTo callback target that was null! look under " + callback.Method.ReflectedType + "." + callback.Method.Name + "\nMaybe the method you are passing is static.");
		}
	}

	/// <summary>
	/// Used to prevent errors like "collection was modified during enumeration" in certain cases.
	/// </summary>
	public void UnSubscribeToNextFrame(Event e, OnEventCallback callback)
	{
		// The removal runs one frame later, after any trigger that is walking the list has
		// returned. It then removes by target, as UnSubscribeToNow does.
		StartCoroutine(RemoveSubscriber(e, callback));
	}

	public void UnSubscribeTo(Event e, OnEventCallbackWithMonoBehaviour callback)
	{
		StartCoroutine(RemoveSubscriber(e, callback));
	}

	/// <summary>
	/// Removes plain callbacks whose Target is this exact object, across all events. Argument and
	/// async callbacks are left in place. Matches are collected first and removed in a second pass
	/// so the list being enumerated is not modified.
	/// </summary>
	public void UnSubscribeToAll(Component obj)
	{
		Type type = obj.GetType();
		int numberOfUnsubs = 0;
		string subNames= string.Empty;
		foreach (KeyValuePair<Event, List<OnEventCallback>> item in subscribers)
		{
			List<OnEventCallback> removalList = new List<OnEventCallback>();
			foreach (OnEventCallback item2 in item.Value)
			{
				if (object.ReferenceEquals(item2.Target, obj))
				{
					removalList.Add(item2);
				}
			}
			
			foreach (OnEventCallback cb in removalList)
			{
				item.Value.Remove(cb);
				numberOfUnsubs++;
				subNames += " " + item.Key + " : " + cb.Method.ReflectedType + "." +cb.Method.Name + "\n";
			}
		}
		Debug.Log(type + " removed " + numberOfUnsubs + "\n"+subNames);

	}

	private IEnumerator RemoveSubscriber(Event e, OnEventCallback callback)
	{
		// Yielding 0 resumes on the next frame, which is what gives the deferred removal its
		// delay.
		yield return 0;
		UnSubscribeToNow(e, callback);
	}

	private IEnumerator RemoveSubscriber(Event e, OnEventCallbackWithMonoBehaviour callback)
	{
		yield return 0;
		if (subscribersWithArg.ContainsKey(e))
		{
			subscribersWithArg[e].Remove(callback);
		}
	}

	public void UnSubscribeToNow(Event e, OnEventCallback callback)
	{
		// Removes every callback on event e that shares this callback's Target, not only this
		// delegate. For example, two methods of one component subscribed to GameStarted are both
		// removed.
		UnSubscribeToNow(e, callback.Target);
	}

	public void UnSubscribeToNow(Event e, object target)
	{
		if (!subscribers.ContainsKey(e))
		{
			return;
		}

		List<OnEventCallback> list = subscribers[e];
		// Walking backwards lets RemoveAt run without shifting entries not yet visited.
		for (int i = list.Count - 1; i >= 0; i--)
		{
			OnEventCallback item = list[i];
			if (item.Target == target)
			{
				subscribers[e].RemoveAt(i);
			}
		}
	}

	public void TriggerEventNextFrame(Event e)
	{
		StartCoroutine(DelayedTriggerEvent(e, null));
	}

	public void TriggerEventNextFrame(Event e, MonoBehaviour obj)
	{
		StartCoroutine(DelayedTriggerEvent(e, obj));
	}

	private IEnumerator DelayedTriggerEvent(Event e, MonoBehaviour obj)
	{
		yield return 0;
		TriggerEvent(e, obj);
	}

	/// <summary>
	/// Order is fixed: all plain callbacks run, then all argument callbacks with obj (null when not
	/// given), then the async callbacks are started.
	/// </summary>
	public void TriggerEvent(Event e, MonoBehaviour obj = null)
	{
		CallSubscribers(e);
		CallSubscribersWithArg(e, obj);
		CallSubscribersAsync(e);
	}

	private void CallSubscribers(Event e)
	{
		if (!subscribers.ContainsKey(e))
		{
			return;
		}
		// Iterates over a copy, so a callback that subscribes or unsubscribes during the call does
		// not break the loop. The change takes effect on the next trigger.
		List<OnEventCallback> list = new List<OnEventCallback>();
		list.AddRange(subscribers[e]);
		// Running from the end means the latest subscriber runs first: with A then B subscribed, B
		// is called before A.
		for (int num = list.Count - 1; num >= 0; num--)
		{
			OnEventCallback callback = list[num];
			if (callback == null)
			{
				Debug.LogError("callback was null, should not be possible! check all callers under " + e);
				continue;
			}
			if (callback.Target == null)
			{
				Debug.LogWarning(e + " had callback target that was null! look under " + callback.Method.ReflectedType + "." + callback.Method.Name);
				continue;
			}
			callback();
		}
	}

	private void CallSubscribersWithArg(Event e, MonoBehaviour obj)
	{
		if (!subscribersWithArg.ContainsKey(e))
		{
			return;
		}
		// This list is enumerated directly rather than copied, so it must not change during the
		// loop. UnSubscribeTo for this kind defers its removal a frame.
		List<OnEventCallbackWithMonoBehaviour> list = subscribersWithArg[e];
		foreach (OnEventCallbackWithMonoBehaviour item in list)
		{
			item(obj);
		}
	}

	private void CallSubscribersAsync(Event e)
	{
		if (!subscribersAsync.ContainsKey(e))
		{
			return;
		}
		List<OnEventCallbackAsync> list = subscribersAsync[e];
		foreach (OnEventCallbackAsync item in list)
		{
			// Each coroutine runs on the EventManager, not on the subscriber. The trigger returns
			// once every coroutine reaches its first yield.
			StartCoroutine(item());
		}
	}

	/// <summary>
	/// Empties the dictionaries but keeps them, so subscribing works again right away, unlike after
	/// OnDestroy.
	/// </summary>
	public void ClearAllSubscribers()
	{
		subscribers.Clear();
		subscribersWithArg.Clear();
		subscribersAsync.Clear();
	}
}
