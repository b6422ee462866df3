/*
 * Keeps time-related state: Trigger timers by id, hint unlock times in PlayerPrefs, play time and
 * session counts, and second-based timestamps from 1970 with a cached local offset. AddTimer
 * builds a GameObject with a Trigger and records it, and GetTimer looks it up by id. Unlock times
 * are stored as DateTime strings under HintUnlockDateTime_ keys and read back either as a yes/no
 * or as seconds remaining. On resume, two timers' intervals are reset from those stored times. On
 * pause and quit, session data and the grid's back moves are saved.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameTimer : MonoBehaviour
{
    private int updatesCount;
    
    private static GameTimer _instance;

	/// <summary>
	/// Filled on the first read of localOffset and reused after that for the rest of the process.
	/// </summary>
	private static Nullable<int> _localOffset;

    private static readonly Dictionary<int, Trigger> _timers = new Dictionary<int, Trigger>();

    public static GameTimer Instance
    {
        get { return _instance; }
    }

	public static int localOffset
	{
		get
		{
			if (_localOffset == null)
			{
				_localOffset = getLocalOffset();
			}
			return _localOffset.Value;
		}
	}

    public static void AddTimer(int id, float time, Trigger.EventHandler send) 
    {
		GameObject  trg = new GameObject();
		trg.name = "trigger_" + id;
		Trigger comp = trg.AddComponent<Trigger>();

		comp.id = id;
		comp.interval = time;
		comp.trigEvent += send;
		comp.StartTrigger();

		// The indexer overwrites, so GetTimer returns the most recently added Trigger for an id.
		_timers[id] = comp;
    }

	public static Trigger GetTimer(int id)
	{
		Trigger result;
		return _timers.TryGetValue(id, out result) ? result : null;
	}
   
    public static void SetHintAvailability(string hintName, long timestamp)
    {
        DateTime _timestamp = DateTime.UtcNow;
        long _timestampTicks = _timestamp.Ticks;
        // The timestamp argument is in seconds. Multiplying by 1000 × 10000 turns it into 100 ns
        // ticks, so 60 becomes 600,000,000 ticks, one minute after now.
        _timestamp = new DateTime(_timestampTicks + timestamp * 1000 * 10000);

        // Written with DateTime.ToString and read back with DateTime.Parse, both using the current
        // culture.
        PlayerPrefs.SetString("HintUnlockDateTime_" + hintName, _timestamp.ToString());
    }

    public static bool GetHintAvailability(string hintName)
    {
        // With no stored value the default is the current time, so a hint that was never set
        // counts as available.
        return DateTime.UtcNow >= DateTime.Parse(PlayerPrefs.GetString("HintUnlockDateTime_" + hintName, DateTime.UtcNow.ToString()));
    }
    public static long GetHintAvailabilityTime(string hintName)
    {
        // Seconds until unlock: the tick difference divided by 10,000,000. It is negative once the
        // time has passed and about 0 when nothing is stored.
        return (DateTime.Parse(PlayerPrefs.GetString("HintUnlockDateTime_" + hintName, DateTime.UtcNow.ToString())).Ticks - DateTime.UtcNow.Ticks) / 10000000;

    }



    public void Update()
    {
        Constant.timeSpent += Time.deltaTime;
        // Saves only when whole elapsed seconds are a multiple of 60 and more than 100 frames have
        // passed since the last save. The frame count stops repeated saves within that same
        // second.
        if ((int)Constant.timeSpent % 60 == 0 && updatesCount > 100)
        {
            PlayerPrefs.SetInt("timeSpent", (int)Constant.timeSpent);
            updatesCount = 0;
        }
        updatesCount++;

    }
    public void UpdateAllTimers()
    {
        if (GameCore.uiManager.IsEndView && GetTimer(Constant.endGameTimerId) != null)
        {
            // Resets the interval to the seconds still remaining until the stored unlock time.
            GetTimer(Constant.endGameTimerId).interval = GetHintAvailabilityTime(Constant.endGameTimerId.ToString());
        }

        if (GetTimer(FreeCoinsManager.Instance.freeCoinsTimerId) != null)
        {
            GetTimer(FreeCoinsManager.Instance.freeCoinsTimerId).interval = GetHintAvailabilityTime(FreeCoinsManager.Instance.freeCoinsTimerId.ToString());
        }
        GameCore.uiManager.dailyGiftView.Init();
    }

    private void OnApplicationPause(bool pause)
    {
        Debug.Log("Application focus =" + pause);
        // pause is false when the app comes back. A new session is then counted, and timers, the
        // daily gift view and lives are refreshed.
        if (!pause)
        {
            Constant.sessionNum++;
            Debug.Log("Game session start! SessionNum=" + Constant.sessionNum);
            
            UpdateAllTimers();
            LivesControl.OnStart();
        }
        else
        {
            SendMultiSessionEvent();
            Grid.Instance.SaveBackMoves(Grid.Instance.backMoves);  
        }
    }
    void OnApplicationQuit()
    {
        ProgressManager.SaveData();
        ProgressManager.RealSaveAll();
        Grid.Instance.SaveBackMoves(Grid.Instance.backMoves);
        Debug.Log("Quiting...");
    }

    private void SendMultiSessionEvent()
    {
        PlayerPrefs.SetInt("sessionNum", Constant.sessionNum);
        PlayerPrefs.SetInt("timeSpent", (int)Constant.timeSpent);
        // Integer average session length. For example, 900 seconds over 3 sessions logs 300.
        Debug.Log("Game session end! SessionTime=" + (int)Constant.timeSpent / Constant.sessionNum);
    }

    public static int getCurrentDayUTCTimeStamp()
    {
        // Seconds from 1970-01-01 to midnight of the current UTC day.
        return (int)new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day).Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
    }

	public static int getCurrentDayTimeStamp()
	{
		return getCurrentDayUTCTimeStamp() + localOffset;
	}
	public static int getUTCTimeStamp()
	{
		return (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
	}
	public static int getTimeStamp()
	{
		return getUTCTimeStamp() + localOffset;
	}
    public static int getLocalOffset()
    {
        DateTime now = DateTime.UtcNow;
        DateTime nowLocal = DateTime.Now;

        // Local minus UTC clock reading in whole seconds, for example 3600 in a zone one hour
        // ahead of UTC.
        int offset = (int)nowLocal.Subtract(new DateTime(1970, 1, 1)).TotalSeconds - (int)now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        Debug.Log("TIME OFFSET = " + offset);
        return offset;
    }

}
