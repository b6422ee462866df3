/*
 * Picks and shows ads from several networks and sends the results back to game rewards. After
 * startup, InitAllAds fills the shared static AdsServices list. Video requests rotate through the
 * priority list stored in ProgressManager.data, starting after the last network used, which is
 * kept in PlayerPrefs across sessions. Interstitials use a queue that is built from the networks
 * ready at the moment it is found empty, sorted by priority, and consumed from the front one show
 * at a time. The network SDKs call back into the static VideoFinished, VideoSkip, VideoFail and
 * InterstitialClosed methods, which read lastRewardType to decide the reward.
 */
using System;
using System.Runtime.CompilerServices;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ads
{
	internal class AdManager : MonoBehaviour
	{
		/// <summary>
		/// Name of the network that took the last video request. GetNextAd starts after it, and
		/// ShowVideoAd writes it to PlayerPrefs each time it changes.
		/// </summary>
		public static string lastWachedAd = string.Empty;

		private static AdManager _instance;

		public static bool isInit = false;

		/// <summary>
		/// The value "current_country" means no lookup has succeeded yet. GetCountry tests for it
		/// before fetching.
		/// </summary>
		public static string current_country = "current_country";

		/// <summary>
		/// Set by ShowVideoAd before a video is shown. VideoFinished later uses it to choose which
		/// reward to grant, so a new request overwrites the pending reward type.
		/// </summary>
		private static AdRewardType lastRewardType;

		private static List<IAds> AdsServices = new List<IAds>();

		private static List<IAds> VideoAdsList = new List<IAds>();

		private static List<IAds> InterstitialAdsList = new List<IAds>();

		public static string gameId_HeyZap = "YOUR_HEYZAP_PUBLISHER_ID";

		public static string gameId_UnityAds = "YOUR_UNITYADS_GAME_ID";

		public static string gameId_AdColony = "YOUR_ADCOLONY_APP_ID";

		public static string zoneId_AdColony = "YOUR_ADCOLONY_ZONE_ID";

		public static string gameId_InMobi = "YOUR_INMOBI_ACCOUNT_ID";

		public static string gameId_AppLovin = "YOUR_APPLOVIN_SDK_KEY";

		public Ad_AdColony ad_adcolony;

		public Ad_UnityAds ad_unityads;

		public Ad_Chartboost ad_chartboost;

		public Ad_HeyZap ad_heyzap;

		public Ad_InMobi ad_inmobi;

		public Ad_AppLovin ad_applovin;

		public static bool enableTestMode;

		public static AdManager Instance
		{
			get
			{
				return _instance;
			}
		}

		/// <summary>
		/// Fetches the country over HTTP only while the sentinel is still in place. On an exception
		/// it only logs, so the sentinel stays and a later call tries again. The download is
		/// synchronous and blocks the caller until it returns or fails.
		/// </summary>
		public static void GetCountry()
		{
			if (current_country == "current_country")
			{
				try
				{
					current_country = new WebClient().DownloadString("http://api.hostip.info/country.php");
					Log("GetCountry = " + current_country);
				}
				catch (Exception ex)
				{
					Log(ex.Message);
				}
			}
		}

		private void Awake()
		{
			// The static instance and the saved rotation point are set in Awake, so they are ready
			// before any Start method calls into this class.
			_instance = GetComponent<AdManager>();
			lastWachedAd = PlayerPrefs.GetString("admanager_lastWachedAd", string.Empty);
		}

		private void Start()
		{
			GetCountry();
			InitAllAds();
		}

		private IEnumerator WaitClose()
		{
			yield return new WaitForSeconds(3f);
			switch (lastRewardType)
			{
			case AdRewardType.freeCoins:
				break;
			case AdRewardType.freeHint:
				break;
			}
		}

		public void InitAllAds()
		{
			// Nothing is registered while the last connection test failed. AdsServices then stays
			// empty, and every lookup by name returns null.
			if (ConnectionTest.lastResult)
			{
				isInit = true;
				AdsServices.Add(ad_unityads);
				foreach (IAds adsService in AdsServices)
				{
					adsService.Init();
					Log(adsService.GetName() + " Init...");
				}
			}
		}

		/// <summary>
		/// Returns the service after lastWachedAd in the priority list and wraps to the first
		/// entry. With the default list, lastWachedAd "InMobi" at index 5 gives 6, which is not
		/// below 6, so it returns "AdColony". The match against the list is case-sensitive. It
		/// returns null for an empty list, for an unknown lastWachedAd, or when the chosen name has
		/// no registered service.
		/// </summary>
		public static IAds GetNextAd()
		{
			if (ProgressManager.data.AdsPriorityList == null || ProgressManager.data.AdsPriorityList.Length == 0)
			{
				LogError("AdsPriorityList null or Empty");
				return null;
			}
			if (string.IsNullOrEmpty(lastWachedAd))
			{
				return GetAdFromList(ProgressManager.data.AdsPriorityList[0], AdsServices);
			}
			for (int i = 0; i < ProgressManager.data.AdsPriorityList.Length; i++)
			{
				if (lastWachedAd == ProgressManager.data.AdsPriorityList[i])
				{
					if (i + 1 < ProgressManager.data.AdsPriorityList.Length)
					{
						return GetAdFromList(ProgressManager.data.AdsPriorityList[i + 1], AdsServices);
					}
					return GetAdFromList(ProgressManager.data.AdsPriorityList[0], AdsServices);
				}
			}
			LogError("No lastWachedAd found with name = " + lastWachedAd);
			return null;
		}

		/// <summary>
		/// Matches names case-insensitively and returns the first service whose GetName equals the
		/// name.
		/// </summary>
		public static IAds GetAdFromList(string name, List<IAds> list)
		{
			foreach (IAds item in list)
			{
				if (item.GetName().ToLower() == name.ToLower())
				{
					return item;
				}
			}
			LogError("No Ads found with name = " + name);
			return null;
		}

		public void ShowVideoTest()
		{
			ShowVideoAd(AdRewardType.none);
		}

		public void MediationTest()
		{
			Heyzap.HeyzapAds.ShowMediationTestSuite();
		}

		/// <summary>
		/// Shows the first ready video found by rotation and mutes the music until a finish, skip
		/// or fail callback turns it back on. If no network is ready, it shows the ads error view.
		/// </summary>
		public static void ShowVideoAd(AdRewardType _type)
		{
			if (!ConnectionTest.IsInternetConnectionByUnity())
			{
				GameCore.uiManager.errorView.ShowConnectionError();
				return;
			}
			lastRewardType = _type;
			// Tries at most one time per list entry. lastWachedAd moves forward even when a
			// network is not ready, so each pass tries the next one. With no list, one pass lets
			// GetNextAd's null send it to any ready network.
			for (int i = 0; i < (ProgressManager.data.AdsPriorityList == null ? 1 : ProgressManager.data.AdsPriorityList.Length); i++)
			{
				IAds nextAd = GetNextAd();
				if (nextAd == null)
				{
					foreach (IAds adsService in AdsServices)
					{
						if (adsService.GetVideoReady())
						{
							lastWachedAd = adsService.GetName();
							PlayerPrefs.SetString("admanager_lastWachedAd", lastWachedAd);
							Log("+ YES - " + adsService.GetName() + " video ready");
							MusicManager.Active.Mute(true);
							adsService.ShowVideoAds();
							return;
						}
					}
					// Clearing the saved name makes the next GetNextAd start again from the head
					// of the priority list.
					lastWachedAd = string.Empty;
					PlayerPrefs.SetString("admanager_lastWachedAd", lastWachedAd);
				}
				else
				{
					// This is saved before the readiness check, so a network that is not ready
					// still counts as tried and the next pass moves on.
					lastWachedAd = nextAd.GetName();
					PlayerPrefs.SetString("admanager_lastWachedAd", lastWachedAd);
					if (nextAd.GetVideoReady())
					{
						Log("+ YES - " + nextAd.GetName() + " video ready");
						MusicManager.Active.Mute(true);
						nextAd.ShowVideoAds();
						return;
					}
					Log("- NO - " + nextAd.GetName() + " video ready");
				}
			}
			Log("NO VideoAds");
			GameCore.uiManager.errorView.ShowAdsError();
		}

		/// <summary>
		/// Only a completed video grants the reward stored in lastRewardType. Skip and fail only
		/// unmute the music.
		/// </summary>
		public static void VideoFinished()
		{
			Log("Video Shown");
			switch (lastRewardType)
			{
			case AdRewardType.freeCoins:
				FreeCoinsManager.Instance.FreeCoinsReward();
				break;
			case AdRewardType.freeHint:
				GameCore.uiManager.hintModal.FreeHintReward();
				break;
			}
			MusicManager.Active.Mute(false);
			Statistic.Instance.SendWatchedAds("Video Shown");
		}

		public static void VideoSkip()
		{
			Log("Video Skip");
			switch (lastRewardType)
			{
			case AdRewardType.freeCoins:
				break;
			case AdRewardType.freeHint:
				break;
			}
			MusicManager.Active.Mute(false);
		}

		public static void VideoFail()
		{
			Log("Video Fail");
			switch (lastRewardType)
			{
			case AdRewardType.freeCoins:
				break;
			case AdRewardType.freeHint:
				break;
			}
			MusicManager.Active.Mute(false);
		}

		/// <summary>
		/// Sorts in place, ascending by interstitial priority. List.Sort is not stable, so the
		/// order of networks with equal priority, such as the default 100, is not fixed.
		/// </summary>
		public static List<IAds> SortedInterstitialList()
		{
			Log(" SortedInterstitialList...");
			InterstitialAdsList.Sort(delegate(IAds p, IAds q)
			{
				return p.GetInterstitialPriority().CompareTo(q.GetInterstitialPriority());
			});
			return InterstitialAdsList;
		}

		/// <summary>
		/// Builds the queue again only when it is empty, using only the networks ready right now.
		/// It then shows the head through GetInterstitialAd. That call recurses back here only when
		/// the queue is empty, and this method calls it only when the queue is not empty, so the
		/// two cannot loop.
		/// </summary>
		private static bool CheckAvailableInterstitialAd()
		{
			if (InterstitialAdsList.Count == 0)
			{
				Log("CHECK Available Interstitial Ads!");
				foreach (IAds adsService in AdsServices)
				{
					if (adsService.GetInterstitialReady())
					{
						InterstitialAdsList.Add(adsService);
						Log("+ YES: " + adsService.GetName() + " InterstitialAds");
					}
					else
					{
						Log("- NO : " + adsService.GetName() + " InterstitialAds");
					}
				}
			}
			InterstitialAdsList = SortedInterstitialList();
			Debug.Log("InterstitialList.Count = " + InterstitialAdsList.Count);
			if (InterstitialAdsList.Count > 0)
			{
				return GetInterstitialAd();
			}
			return false;
		}

		private static bool GetInterstitialAd()
		{
			if (InterstitialAdsList.Count == 0)
			{
				Log("No Interstitial Ads! Check again!");
				return CheckAvailableInterstitialAd();
			}
			// The result is fixed before the show and the removal, so it reports whether a show
			// was attempted and not what the queue holds afterwards.
			bool result = InterstitialAdsList.Count > 0;
			if (InterstitialAdsList.Count > 0)
			{
				IAds firstAd = InterstitialAdsList[0];
				Log("Show interstitial - " + firstAd.GetName());
				foreach (IAds adsService in AdsServices)
				{
					if (adsService.GetName() == firstAd.GetName())
					{
						adsService.ShowInterstitalAds();
						// Removing the shown network moves the next one to the head for the
						// following request. When the queue empties, the next call rebuilds it.
						InterstitialAdsList.Remove(adsService);
					}
				}
			}
			return result;
		}

		public static void ShowInterstitialAd()
		{
			if (GetInterstitialAd())
			{
				Log("InterstitialAd");
			}
			else
			{
				Log("NO InterstitialAds");
			}
		}

		public static void ClickOnInterstitial()
		{
			Log("CLICK On Interstitial");
		}

		public static void InterstitialClosed()
		{
			Log("CLOSED Interstitial");
			switch (lastRewardType)
			{
			case AdRewardType.freeCoins:
				break;
			case AdRewardType.freeHint:
				break;
			}
			Statistic.Instance.SendWatchedAds("Interstitial Closed");
		}

		public static void Log(string massage)
		{
			Debug.Log("AdManager: " + massage);
		}

		public static void LogError(string massage)
		{
			Debug.LogError("AdManager: " + massage);
		}
	}
}
