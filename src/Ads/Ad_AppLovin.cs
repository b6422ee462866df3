/*
 * Wraps the AppLovin SDK for rewarded video. Init sets the SDK key, initializes the SDK, registers
 * the listener name and preloads a rewarded ad. Readiness checks reload on a miss.
 * onAppLovinEventReceived matches event strings by substring and forwards finish or failure to
 * AdManager.
 */
using UnityEngine;
using System;
using MiniJSON;

namespace Ads
{
	public class Ad_AppLovin : AdBase, IAds
	{		


		public Ad_AppLovin ()
		{
		}

		public void Init()
		{
			adName = "AppLovin";
			EnableEvents();

			AppLovin.SetSdkKey(AdManager.gameId_AppLovin);
			AppLovin.InitializeSdk();
			AppLovin.SetUnityAdListener ("AppLovin");
			AppLovin.LoadRewardedInterstitial ();
		}

		public void ShowVideoAds() {
			Log("Is Ready Rewarded Video = "+AppLovin.IsIncentInterstitialReady ());
			if (GetVideoReady()) {
				AppLovin.ShowRewardedInterstitial();
			}
		}

		public void ShowInterstitalAds() {	

		}

		/// <summary>
		/// A miss starts a load and then re-checks, so the first call can return false while a
		/// later call returns true.
		/// </summary>
		public bool GetVideoReady() {
			if (!AppLovin.IsIncentInterstitialReady ())
				AppLovin.LoadRewardedInterstitial ();

			return AppLovin.IsIncentInterstitialReady ();
		}

		public bool GetInterstitialReady() {
			return false;
		}

		public void EnableEvents() {
          
		}

		public void DisableEvents() {

		}

		/// <summary>
		/// The branches test substrings in order, and only the first match runs.
		/// </summary>
		void onAppLovinEventReceived(string ev){
			
			if (ev.Contains ("REWARDAPPROVEDINFO")) {
				Log("FINISHED Reward Video");
				AdManager.VideoFinished();
			}
			else if (ev.Contains ("LOADEDREWARDED")) {
				Log("LOAD Reward Video");
			}
			else if (ev.Contains ("LOADREWARDEDFAILED")) {
				Log("FAIL Load  Reward Video");
				AdManager.VideoFail();
			}
			else if (ev.Contains ("HIDDENREWARDED")) {
				Log("CLOSED Reward Video");
				// Reloading after the ad is hidden means the next ShowVideoAds call can find a
				// ready ad.
				AppLovin.LoadRewardedInterstitial ();
			}
		}
	}
}
