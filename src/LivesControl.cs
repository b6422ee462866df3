/*
 * Runs a heart (lives) system whose count is capped by the number of opened slots, between 3 and
 * 6. A single GameTimer restores one heart per ProgressManager.data.HeartRestoreTime. Alongside
 * the live timer, the code stores the total time until every heart is full under the timer id as a
 * string key. On startup that total is split into full hearts and a partly filled heart, which is
 * how restoration continues across sessions. Every change to the count goes through SetLives,
 * which clamps the count, adjusts the timer, saves and refreshes the UI.
 */
using UnityEngine;
using UnityEngine.UI;

public static class LivesControl
{
	/// <summary>
	/// Serves as the GameTimer id and, as a string, as the key for the stored time until full.
	/// </summary>
	private static int heartTimerID = 101;

	public static bool isFull;

	public static int heartsMinNum = 3;

	public static int heartsMaxNum = 6;

	/// <summary>
	/// Clamps the opened slots into the range from heartsMinNum to heartsMaxNum before restoring.
	/// The later math relies on that range.
	/// </summary>
	public static void OnStart()
	{
		if (ProgressManager.save.hearts_opened < heartsMinNum)
		{
			ProgressManager.save.hearts_opened = heartsMinNum;
		}
		if (ProgressManager.save.hearts_opened > heartsMaxNum)
		{
			ProgressManager.save.hearts_opened = heartsMaxNum;
		}
		StartCheckHeartStatus();
		IndicateLives();
	}

	/// <summary>
	/// The stored time until full decides the path. Hearts already full only update the UI. Time
	/// still remaining goes to a partial restore. Time that has run out fills every slot.
	/// </summary>
	public static void StartCheckHeartStatus()
	{
		int timeUntilFull = (int)GameTimer.GetHintAvailabilityTime(heartTimerID.ToString());
		if (ProgressManager.save.hearts >= ProgressManager.save.hearts_opened)
		{
			GameCore.uiManager.heartShopView.SetFullAllOpened();
		}
		else if (timeUntilFull > 0)
		{
			RestorePartial(timeUntilFull);
		}
		else
		{
			RestoreAll();
		}
	}

	/// <summary>
	/// Returns the fill fraction of the heart now restoring. For example, with HeartRestoreTime
	/// 1200 and 1500 left: 1500 % 1200 = 300, and 1 - 300/1200 = 0.75.
	/// </summary>
	public static float GetHeartRestoringPercent()
	{
		int heartRestoringTime = GetHeartRestoringTime();
		if (heartRestoringTime > 0)
		{
			return 1f - (float)(heartRestoringTime % ProgressManager.data.HeartRestoreTime) / (float)ProgressManager.data.HeartRestoreTime;
		}
		return 1f;
	}

	/// <summary>
	/// Uses the live timer's interval when a timer exists and otherwise the stored time until full.
	/// The meaning of the result depends on which source answered.
	/// </summary>
	public static int GetHeartRestoringTime()
	{
		int result = 0;
		if (GameTimer.GetTimer(heartTimerID) != null)
		{
			result = (int)GameTimer.GetTimer(heartTimerID).interval;
		}
		else
		{
			result = (int)GameTimer.GetHintAvailabilityTime(heartTimerID.ToString());
		}
		return result;
	}

	/// <summary>
	/// Updates the running timer or creates one that calls RestoreTimeTriggered. It then stores the
	/// time until full as this interval plus one full period for each remaining empty heart. For
	/// example, 6 slots, 2 hearts and a 500 interval give 3 empty hearts, so 500 + 3×1200 = 4100.
	/// </summary>
	public static void SetReastoreTimer(float _time)
	{
		if (GameTimer.GetTimer(heartTimerID) != null)
		{
			GameTimer.GetTimer(heartTimerID).interval = _time;
		}
		else
		{
			GameTimer.AddTimer(heartTimerID, _time, RestoreTimeTriggered);
		}
		GameTimer.SetHintAvailability(heartTimerID.ToString(), (long)(_time + (float)ProgressManager.data.HeartRestoreTime * (float)GetEmptyHearts()));
	}

	public static void SetReastoreTimerDefault()
	{
		SetReastoreTimer(ProgressManager.data.HeartRestoreTime);
		GameCore.uiManager.heartShopView.SetRestoring(ProgressManager.save.hearts + 1, 0f);
	}

	public static void SpeedUpRestoreTimer(int _time)
	{
		if (GameTimer.GetTimer(heartTimerID) != null)
		{
			SetReastoreTimer(GameTimer.GetTimer(heartTimerID).interval - _time);
		}
	}

	public static void RestoreTimeTriggered(object sender, System.EventArgs eventargs, int number)
	{
		Debug.Log("HEARTS: Restore Time Trigered!");
		AddLives(1);
	}

	/// <summary>
	/// Counts the empty slots after the heart now restoring, hence the -1, and never returns less
	/// than 0.
	/// </summary>
	public static int GetEmptyHearts()
	{
		int emptyHearts = ProgressManager.save.hearts_opened - ProgressManager.save.hearts - 1;
		if (emptyHearts < 0)
		{
			emptyHearts = 0;
		}
		return emptyHearts;
	}

	public static int GetLives()
	{
		return ProgressManager.save.hearts;
	}

	/// <summary>
	/// When the new count reaches the cap, it clamps to the cap and destroys the timer. Below the
	/// cap, it keeps the running interval but stores the time until full again, because the number
	/// of empty hearts has changed. Without a timer, it starts a full period.
	/// </summary>
	public static void SetLives(int lives)
	{
		ProgressManager.save.hearts = lives;
		Trigger timer = GameTimer.GetTimer(heartTimerID);
		if (ProgressManager.save.hearts >= ProgressManager.save.hearts_opened)
		{
			ProgressManager.save.hearts = ProgressManager.save.hearts_opened;
			if (timer != null)
			{
				timer.DestroyTrigger();
			}
			GameCore.uiManager.heartShopView.SetFullAllOpened();
		}
		else if (timer != null)
		{
			if (timer.interval > 0f)
			{
				SetReastoreTimer(timer.interval);
				GameCore.uiManager.heartShopView.SetRestoring(ProgressManager.save.hearts + 1, 1f - timer.interval % ProgressManager.data.HeartRestoreTime / ProgressManager.data.HeartRestoreTime);
			}
			else
			{
				GameCore.uiManager.DelaySetTimer();
			}
		}
		else
		{
			SetReastoreTimerDefault();
		}
		ProgressManager.SaveData();
		IndicateLives();
		GameCore.uiManager.heartShopView.UpdateShop();
		GameCore.uiManager.retryView.UpdateContent();
	}

	public static void AddLives(int lives)
	{
		if (lives <= 99999 || lives > 0)
		{
			int total = GetLives();
			total += lives;
			SetLives(total);
		}
	}

	/// <summary>
	/// Fails without changing anything, and opens the heart shop, when fewer hearts are left than
	/// requested.
	/// </summary>
	public static bool LivesMinus(int lives)
	{
		int remaining = GetLives() - lives;
		if (remaining >= 0)
		{
			SetLives(remaining);
			return true;
		}
		GameCore.uiManager.heartShopView.SetVisible();
		return false;
	}

	public static void AddLifeSlot(Vector2 startPos, int slots)
	{
		ProgressManager.save.hearts_opened += slots;
		if (ProgressManager.save.hearts_opened > heartsMaxNum)
		{
			ProgressManager.save.hearts_opened = heartsMaxNum;
		}
		// The cap has already been applied, but the visual is created with the requested slot
		// count.
		HeartGenerator.Instance.GenerateHeart(startPos, slots);
	}

	public static void RemoveLifeSlot(int slots)
	{
		ProgressManager.save.hearts_opened -= slots;
		if (ProgressManager.save.hearts_opened < heartsMinNum)
		{
			ProgressManager.save.hearts_opened = heartsMinNum;
		}
		// Subtracting zero runs SetLives with the current count. That clamps hearts to the reduced
		// cap and refreshes the timer and UI.
		LivesMinus(0);
	}

	public static void IndicateLives()
	{
		if (GetLives() >= ProgressManager.save.hearts_opened)
		{
			GameCore.uiManager.LivesText.text = GetLives().ToString();
		}
		else
		{
			GameCore.uiManager.LivesText.text = GetLives().ToString();
		}
	}

	public static void RestoreAll()
	{
		int missing = ProgressManager.save.hearts_opened - ProgressManager.save.hearts;
		if (missing < 0)
		{
			missing = 0;
		}
		Debug.Log("HEARTS: restored = " + missing);
		GameCore.uiManager.heartShopView.SetFullAllOpened();
		AddLives(missing);
	}

	/// <summary>
	/// Splits the stored time until full into the heart now filling and its progress. For example,
	/// with 6 slots, 1 heart, _time 2500 and HeartRestoreTime 1200: 2500/1200 = 2 gives
	/// restoringNum 4, 100 is left with about 0.917 progress, and restored = 4 - 1 - 1 = 2, so the
	/// count becomes 3 and the timer is set to 100.
	/// </summary>
	public static void RestorePartial(int _time)
	{
		int restoringNum = ProgressManager.save.hearts_opened - _time / ProgressManager.data.HeartRestoreTime;
		float heartTimeLeft = _time % ProgressManager.data.HeartRestoreTime;
		float restoringPercent = 1f - heartTimeLeft / ProgressManager.data.HeartRestoreTime;
		if (restoringNum <= 0)
		{
			restoringNum = 1;
		}
		if (restoringNum > ProgressManager.save.hearts_opened)
		{
			restoringNum = ProgressManager.save.hearts_opened;
		}
		GameCore.uiManager.heartShopView.SetRestoring(restoringNum, restoringPercent);
		int restored = restoringNum - ProgressManager.save.hearts - 1;
		if (restored < 0)
		{
			restored = 0;
		}
		AddLives(restored);
		SetReastoreTimer(heartTimeLeft);
	}
}
