/*
 * Schedules random global events for a match. Start reads, from a data row, the minimum and
 * maximum gap for the room's event frequency and the storm length for its location. On the master
 * client, Update waits a random gap, picks one of PossibleEvents and sends it by RPC to all
 * clients. Each client's TriggerNewEvent resets its timers and fires the event through
 * EventManager a frame later. When a storm starts, the master also times its end and sends
 * StormEnded the same way.
 */
using System;
using UnityEngine;

public class GlobalEventController : Photon.MonoBehaviour
{

	private float lastEventTriggerTime;

	private float minDurationToNextEvent;

	private float maxDurationToNextEvent;

	private float currentDurationToNextEvent;

	private float stormDuration;

	/// <summary>
	/// -1 means no storm is running. Any positive value is the Time.time at which the last storm
	/// started.
	/// </summary>
	private float lastStormStartTime = -1f;

	/// <summary>
	/// FeedbackManager pairs its handlers with these entries by index, so their order matters.
	/// </summary>
	public static readonly EventManager.Event[] PossibleEvents = new EventManager.Event[]
	{
		EventManager.Event.StormStarted, 
		EventManager.Event.MalfunctioningEquipmentCheck, 
		EventManager.Event.SafetyInspection
	};

	private void Start()
	{
		this.lastEventTriggerTime = Time.time;
		Google2u.EventDataRow row = Google2u.EventData.Instance.GetRow(Google2u.EventData.rowIds.Game);
		switch (SingletonMonoBehaviour<RoomSettingsComponent>.Instance.eventFrequency)
		{
		case EventFrequency.EventFrequencyLow:
			this.minDurationToNextEvent = row._frequencyLowMin;
			this.maxDurationToNextEvent = row._frequencyLowMax;
			break;
		case EventFrequency.EventFrequencyMedium:
			this.minDurationToNextEvent = row._frequencyMediumMin;
			this.maxDurationToNextEvent = row._frequencyMediumMax;
			break;
		case EventFrequency.EventFrequencyHigh:
			this.minDurationToNextEvent = row._frequencyHighMin;
			this.maxDurationToNextEvent = row._frequencyHighMax;
			break;
		default:
			Debug.LogError("Unsupported event frequency: " + SingletonMonoBehaviour<RoomSettingsComponent>.Instance.eventFrequency);
			break;
		}
		Location location = SingletonMonoBehaviour<RoomSettingsComponent>.Instance.location;
		switch (location)
		{
		case Location.NorthSea:
			this.stormDuration = row._northSeaStormDuration;
			break;
		case Location.Qatar:
			this.stormDuration = row._qatarStormDuration;
			break;
		case Location.WestAfrica:
			this.stormDuration = row._westAfricaStormDuration;
			break;
		case Location.GulfOfMexico:
			this.stormDuration = row._gulfOfMexicoStormDuration;
			break;
		case Location.FifthLocation:
			this.stormDuration = row._fifthLocationStormDuration;
			break;
        }
		// Random.Range with floats can return either bound. For example, min 60 and max 120 gives
		// any gap from 60 to 120 seconds.
		this.currentDurationToNextEvent = UnityEngine.Random.Range(this.minDurationToNextEvent, this.maxDurationToNextEvent);
	}

	private void Update()
	{
		if (PhotonNetwork.isMasterClient && Time.time - this.lastEventTriggerTime >= this.currentDurationToNextEvent)
		{
			this.currentDurationToNextEvent = UnityEngine.Random.Range(this.minDurationToNextEvent, this.maxDurationToNextEvent);
			string name = ((Action<int>)this.TriggerNewEvent).Method.Name;
			// The int overload of Random.Range excludes the upper bound, so with three entries the
			// index is 0, 1 or 2.
			EventManager.Event e = PossibleEvents[UnityEngine.Random.Range(0, PossibleEvents.Length)];
			base.photonView.RPC(name, PhotonTargets.All, new object[]
			{
				(int)e
			});
			this.lastEventTriggerTime = Time.time;
		}
		// The master sets -1 before sending, so StormEnded goes out once per storm.
		if (PhotonNetwork.isMasterClient && this.lastStormStartTime > 0f && Time.time - this.lastStormStartTime >= this.stormDuration)
		{
			this.lastStormStartTime = -1f;
			base.photonView.RPC(((Action<int>)this.TriggerEndEvent).Method.Name, PhotonTargets.All, new object[]
			{
				(int)EventManager.Event.StormEnded
			});
		}
		// Keys 1 to 3 on the master force a storm, an equipment check or a safety inspection, and
		// restart the gap timer.
		if (PhotonNetwork.isMasterClient)
		{
			if (UnityEngine.Input.GetKeyDown(KeyCode.Alpha1))
			{
				base.photonView.RPC(((Action<int>)this.TriggerNewEvent).Method.Name, PhotonTargets.All, new object[]
				{
					(int)EventManager.Event.StormStarted
				});
				this.lastEventTriggerTime = Time.time;
			}
			if (UnityEngine.Input.GetKeyDown(KeyCode.Alpha2))
			{
				base.photonView.RPC(((Action<int>)this.TriggerNewEvent).Method.Name, PhotonTargets.All, new object[]
				{
					(int)EventManager.Event.MalfunctioningEquipmentCheck
				});
				this.lastEventTriggerTime = Time.time;
			}
			if (UnityEngine.Input.GetKeyDown(KeyCode.Alpha3))
			{
				base.photonView.RPC(((Action<int>)this.TriggerNewEvent).Method.Name, PhotonTargets.All, new object[]
				{
					(int)EventManager.Event.SafetyInspection
				});
				this.lastEventTriggerTime = Time.time;
			}
		}
	}

	[RPC]
	private void TriggerNewEvent(int newEvent)
	{
		EventManager.Event type = (EventManager.Event)newEvent;
		// Every client, not only the master, resets its timer and draws a new gap here, so any
		// event, scheduled or forced, pushes the next one back on all clients.
		this.lastEventTriggerTime = UnityEngine.Time.time;
		this.currentDurationToNextEvent = UnityEngine.Random.Range(this.minDurationToNextEvent, this.maxDurationToNextEvent);
		SingletonInstantiatingMonoBehaviour<EventManager>.Instance.TriggerEventNextFrame(type);
		if (type == EventManager.Event.StormStarted)
		{
			// Only storms start the end timer; the other events have no end event.
			this.lastStormStartTime = this.lastEventTriggerTime;
		}
	}

	[RPC]
	private void TriggerEndEvent(int endEvent)
	{
		Debug.Log("TriggerNewEvent: " + (EventManager.Event)endEvent);
		EventManager.Event type = (EventManager.Event)endEvent;
		SingletonInstantiatingMonoBehaviour<EventManager>.Instance.TriggerEventNextFrame(type);
	}
}
