using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Google2u;

/// <summary>
/// This class is pretty simple. Each game day it saves the statistics needed at the end of the game in a List of type vector2 with x=time, y=oil
/// </summary>
public class GameStatistics : MonoBehaviour
{
    /// <summary>
    /// One series per player slot, at most four; slots with no player stay null.
    /// </summary>
    internal List<Vector2>[] playerOilStats = new List<Vector2>[4];
    internal List<Vector2>[] playerROIStats = new List<Vector2>[4];

    private BasePlayer[] players;
    private static GameStatistics instance;
    private Action<DateTime> newDayHandler;
    public static GameStatistics Instance
	{
		get
		{
			if(instance == null)
			{
				instance = (GameStatistics) FindObjectOfType(typeof(GameStatistics));
				if(instance == null)
				{
					Debug.LogError(string.Format("No GameStatistics found in scene"));
				}
			}
			return instance;
		}
	}

	void Awake()
    {
    }

	void Start () 
	{
        EventManager.Instance.SubscribeTo(EventManager.Event.GameStarted, OnGameStarted);

	}

    private void OnDestroy()
    {
        if (EventManager.Present)
            EventManager.Instance.UnSubscribeToAll(this);
    }

    private void OnGameStarted()
    {
        // players must be no longer than four, or indexing the stat arrays throws.
        this.players = MainGame.Instance.players;
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i] == null)
                continue;
            playerOilStats[i] = new List<Vector2>();
            playerROIStats[i] = new List<Vector2>();
        }

        // Subscribes only once; the day handler is kept in a field so GameEnded can remove the
        // same delegate.
        EventManager.Instance.UnSubscribeToNow(EventManager.Event.GameStarted, OnGameStarted);
        EventManager.Instance.SubscribeTo(EventManager.Event.GameEnded, GameEnded);
        newDayHandler = (date) => OnTick();
        TimeCalendar.Instance.OnNewDay += newDayHandler;
    }
    
    /// <summary>
    /// When the timer from TimeCalendar is complete a new day event is send. This method subscribes to that method.
    /// We get the elapsed time and convert it into minutes because we need the graph
    /// to be on nice round numbers.
    /// </summary>
    public void OnTick()
    {
        // Game time, not real time: elapsed game seconds divided by 60, so 90 seconds gives x =
        // 1.5.
        System.TimeSpan timeElapsed = TimeCalendar.Instance.currentGameUtcTime - TimeCalendar.Instance.startUtcTime;
        float timeElapsedMinutes = (float)(timeElapsed.TotalSeconds / 60d);

        RoomSettingsComponent settings = SingletonMonoBehaviour<RoomSettingsComponent>.Instance;

        string logString = timeElapsed + " " + timeElapsedMinutes + "\n";

        for (int i = 0; i < players.Length; i++)
        {
           if(playerOilStats == null || playerROIStats == null || players[i] == null )
                continue;
            int currentOil = players[i].Oil;
            if (settings.gameMode == MultiplayerGameMode.TargetOil) // players can continue playing beyond the target amount, however, the game stats will show the value of the target amount
                currentOil = Mathf.Min(currentOil, settings.targetOilAmount);
            logString += "\t" + timeElapsedMinutes + " " + players[i].index + " " + currentOil + "\n";
            playerOilStats[i].Add(new Vector2(timeElapsedMinutes, currentOil));
            // ROI is stored as a percentage: 0.25 becomes 25.
            playerROIStats[i].Add(new Vector2(timeElapsedMinutes, (players[i].ROI * 100)));
        }
    }

    public void GameEnded(MonoBehaviour monoObj)
    {
        var player = monoObj as BasePlayer;
        Debug.Log("Player won + " + player + "\nStats:");
        // Unsubscribes before the final sample so the last point is taken exactly once at the end.
        TimeCalendar.Instance.OnNewDay -= newDayHandler;
        OnTick();
    }
}
