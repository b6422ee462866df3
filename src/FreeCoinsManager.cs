/*
 * Tracks how many rewarded-video coin grants remain and when the next one is allowed, and shows or
 * hides the main-screen button. Init runs on Start and on resume. It refills the count when it is
 * unset or freeCoinsCooldown seconds have passed since the last video, then restores a pending
 * GameTimer countdown and sets the button. FreeCoinsReward lowers the count, starts the next
 * cooldown from freeCoinsCooldowns, stamps the time and routes the coins to the open view.
 * GameTimer calls OnTimerEnds to reshow the button.
 */
using UnityEngine;
using System.Collections;

public class FreeCoinsManager : MonoBehaviour {

	private static FreeCoinsManager _instance;

	public Animation animation;
	public UnityEngine.UI.Button buttonOnMain;

	/// <summary>
	/// NonSerialized, so inspector values are ignored and these fields keep 102 and 6. The id, as a
	/// string, is also the availability key given to GameTimer.
	/// </summary>
	[System.NonSerialized]
	public int freeCoinsTimerId = 102;
	[System.NonSerialized]
	public int freeCoinsUnlockLevel = 6;
	public int freeCoinsCooldown = 21600;

	public static FreeCoinsManager Instance
	{
		get { return  _instance; }
	}
	
	void Awake()
	{
		_instance = GetComponent<FreeCoinsManager>();
	}

	void Start () 
	{
		Init ();
	}

	private void Init()
	{
		// A negative count is treated as unset and is filled with the daily maximum.
		if (ProgressManager.save.freeCoinsAvailable < 0) {
			ProgressManager.save.freeCoinsAvailable = ProgressManager.data.freeCoinsMaxPerDay;
		}

		int lastTime = PlayerPrefs.GetInt ("free_coins_video_timestamp", 0);
		Debug.Log ("FreeCoins Video Last time: " + (GameTimer.getTimeStamp () - lastTime));
		// With no stored timestamp, lastTime is 0 and the difference is the current timestamp
		// itself. A video watched 25200 s ago passes the 21600 s default and refills the count.
		if ((GameTimer.getTimeStamp () - lastTime) >= freeCoinsCooldown) {
			ProgressManager.save.freeCoinsAvailable = ProgressManager.data.freeCoinsMaxPerDay;
		}

		if (GameTimer.GetHintAvailability (freeCoinsTimerId.ToString ()))
		{
			ShowFreeCoinsButton (CheckAvailibility ());
		} else {
			long _time = GameTimer.GetHintAvailabilityTime (freeCoinsTimerId.ToString ());
			// Only a stored wait between 0 and 315360000 s (3650 days) restores a countdown; any
			// other value falls back to the count check.
			if (_time > 0 && _time < 315360000) {
				// An existing timer gets its interval reset rather than a second timer being added
				// under the same id.
				if (GameTimer.GetTimer(freeCoinsTimerId) == null)
				{
					GameTimer.AddTimer (freeCoinsTimerId, _time, OnTimerEnds);
					GameTimer.SetHintAvailability (freeCoinsTimerId.ToString(),_time);
				}
				else
				{
					GameTimer.GetTimer(freeCoinsTimerId).interval = _time;
				}
				ShowFreeCoinsButton(false);
			}
			else
				ShowFreeCoinsButton (CheckAvailibility ());
		}
		Debug.Log ("FreeCoins Available: " + GameTimer.GetHintAvailability (freeCoinsTimerId.ToString ()));
		Debug.Log ("FreeCoins AvailableNum: " + ProgressManager.save.freeCoinsAvailable + "/" + ProgressManager.data.freeCoinsMaxPerDay);
		Debug.Log ("FreeCoins Timer: " + GameTimer.GetHintAvailabilityTime (freeCoinsTimerId.ToString ()));

		ProgressManager.SaveData ();
	}

	void OnApplicationPause(bool pause) 
	{
		// Runs Init again on resume, so time spent in the background counts toward the refill and
		// the countdown.
		if (!pause)
			Init ();
	}

	public void OnTimerEnds(object sender, System.EventArgs eventargs, int number)
	{
		ShowFreeCoinsButton ( CheckAvailibility ());
		if (GameCore.uiManager.coinsShopView.isVisible)
			GameCore.uiManager.coinsShopView.UpdateFreeCoinsPanel();
	}

	public bool CheckAvailibility()
	{
		// Checks only the count. The cooldown is checked separately through GetTimeToFreeCoins.
		return ProgressManager.save.freeCoinsAvailable > 0;
	}

	public float GetTimeToFreeCoins()
	{
		if (GameTimer.GetTimer (freeCoinsTimerId) != null)
			return GameTimer.GetTimer (freeCoinsTimerId).interval;
		else
		return 0;
	}

	public void FreeCoinsReward()
	{
		// The count is clamped at zero. With the daily maximum of 3 and 2 left, watched = 1, so
		// freeCoinsCooldowns[1] is used as the next wait.
		ProgressManager.save.freeCoinsAvailable--;
		if (ProgressManager.save.freeCoinsAvailable <= 0) {
			ProgressManager.save.freeCoinsAvailable = 0;
		} else {
			int watched = ProgressManager.data.freeCoinsMaxPerDay - ProgressManager.save.freeCoinsAvailable;
			// When watched reaches the length of freeCoinsCooldowns, no timer starts and only the
			// count limits further videos.
			if (watched < ProgressManager.data.freeCoinsCooldowns.Length)
			{
				GameTimer.SetHintAvailability(freeCoinsTimerId.ToString(),ProgressManager.data.freeCoinsCooldowns[watched]);
				GameTimer.AddTimer (freeCoinsTimerId, ProgressManager.data.freeCoinsCooldowns[watched], OnTimerEnds);
			}
		}
		// Stamped on every reward, so Init measures the refill period from the most recent video.
		PlayerPrefs.SetInt ("free_coins_video_timestamp", GameTimer.getTimeStamp ());

		ShowFreeCoinsButton (false);
		if (GameCore.uiManager.coinsShopView.isVisible)
			GameCore.uiManager.coinsShopView.FreeCoinsReward ();
		else
			GameCore.uiManager.freeCoinsView.OnTakeIt ();
		ProgressManager.SaveData ();
	}

	public void ShowFreeCoinsButton(bool _visible)
	{
		// The main-screen button appears only for players at or above the unlock level who have
		// never paid, and only when no cooldown timer is running (OnTimerEnds comes while the ended
		// timer still holds its last interval, at or just below zero).
		if (_visible && GetTimeToFreeCoins() <= 0 && ProgressManager.save.level >= freeCoinsUnlockLevel && ProgressManager.save.purchaseTotal == 0) 
		{
			StartCoroutine(ShowAnimated());
		}
		else 
		{
			buttonOnMain.gameObject.SetActive(false);
		}
	}

	public IEnumerator ShowAnimated()
	{
		// Only a hidden button is shown, so repeated calls do not restart the show animation.
		if (!buttonOnMain.gameObject.activeSelf)
		{
			buttonOnMain.gameObject.SetActive (true);
			animation.PlayFromStart ("FreeCoinsButtonShow");
			yield return new WaitForSeconds(animation["FreeCoinsButtonShow"].length);
			animation.PlayFromStart ("FreeCoinsButtonIdle");
		}
	}

	public IEnumerator HideAnimated()
	{
		animation.PlayFromStart ("FreeCoinsButtonHide");
		yield return new WaitForSeconds(animation["FreeCoinsButtonHide"].length);

		Hashtable hash = new Hashtable ();
		hash.Add ("position", CoinGenerator.Instance.CoinsTarget.transform.position);
		hash.Add ("time", 0.5f);
		hash.Add ("easetype", iTween.EaseType.easeInOutSine);
		iTween.MoveTo (buttonOnMain.gameObject, hash);
		yield return new WaitForSeconds(0.5f);
		animation.PlayFromStart ("FreeCoinsButtonBlick");
		yield return new WaitForSeconds(animation["FreeCoinsButtonBlick"].length);
		buttonOnMain.gameObject.SetActive(false);
	}

	public void OnPress()
	{
		Debug.LogError ("OnPress");
		animation.PlayForward ("FreeCoinsButtonPress");
	}
	
	public void OnRelease()
	{
		Debug.LogError ("OnRelease");
		animation.PlayBackward ("FreeCoinsButtonPress");
		Invoke ("PlayIdle",animation["FreeCoinsButtonPress"].length);
	}

	public void PlayIdle()
	{
		animation.PlayFromStart ("FreeCoinsButtonIdle");
	}
}
