using UnityEngine;
using System;
using Heyzap;

namespace Ads
{
	/// <summary>
	/// Adapter for Heyzap. Display listeners receive a state string and dispatch on exact matches,
	/// and each state is tested by its own if.
	/// </summary>
	public class Ad_HeyZap : AdBase, IAds
	{		

		/// <summary>
		/// For interstitials, "hide" reports a close and "click" reports a click. All other states
		/// only log.
		/// </summary>
		Heyzap.HZInterstitialAd.AdDisplayListener heyZapInterstitialListener = (adState, adTag) => {

			//Displayed interstitial ad downloaded from the Internet
			if (adState.Equals("show")) {
			}

			//HZInterstitialAd is dismissed
			if (adState.Equals("hide")) {
				AdManager.Log("CLOSE: HeyZap InterstitialAd");
				AdManager.InterstitialClosed();
			}

			//Clicked on interstitial ad downloaded from the Internet
			if (adState.Equals("click")) {
				AdManager.Log("CLICK: HeyZap InterstitialAd");
				AdManager.ClickOnInterstitial();
			}

			//Interstitial ad failed to show event
			if (adState.Equals("failed")) {
				AdManager.Log("FAIL: HeyZap InterstitialAd");
			}

			//HZInterstitialAd ad units were not available
			//Can trigger from show() and fetch()
			if (adState.Equals("available")) {
				AdManager.Log("AVAILABLE: HeyZap InterstitialAd");
			}

			//No ad units were available from the server	
			if (adState.Equals("fetched_failed")) {
				AdManager.Log("FAIL FETCH: HeyZap InterstitialAd");
			}				
		};

		/// <summary>
		/// For rewarded video, "failed" and "fetch_failed" report a failure,
		/// "incentivized_result_complete" a finished video and "incentivized_result_incomplete" a
		/// skip. The remaining states only log.
		/// </summary>
		Heyzap.HZIncentivizedAd.AdDisplayListener heyZapRewardVideoListener = (adState, adTag) => {

			//Displayed reward video ad downloaded from the Internet
			if (adState.Equals("show")) {
				AdManager.Log("SHOW: HeyZap RewardVideo");
			}

			//HZIncentivizedAd is dismissed
			if (adState.Equals("hide")) {
				AdManager.Log("CLOSE: HeyZap RewardVideo");
			}

			//Clicked on  reward video ad downloaded from the Internet
			if (adState.Equals("click")) {
				AdManager.Log("CLICK: HeyZap RewardVideo");
			}

			//Reward video ad failed to show event
			if (adState.Equals("failed")) {
				AdManager.Log("FAIL: HeyZap RewardVideo");
				AdManager.VideoFail();
			}

			//HZIncentivizedAd ad units were not available
			//Can trigger from show() and fetch()
			if (adState.Equals("available")) {
				AdManager.Log("AVAILABLE: HeyZap RewardVideo");
			}

			//No ad units were available from the server
			//Can only trigger from fetch()
			if (adState.Equals("fetch_failed")) {
				AdManager.Log("FAIL FETCH: HeyZap RewardVideo");
				AdManager.VideoFail();
			}

			//User completed HZIncentivizedAd unit
			if (adState.Equals("incentivized_result_complete")) {
				AdManager.Log("COMPLETE: HeyZap RewardVideo");
				AdManager.VideoFinished();
			}

			//User did not completed HZIncentivizedAd unit
			if (adState.Equals("incentivized_result_incomplete")) {
				AdManager.Log("SKIP: HeyZap RewardVideo");
				AdManager.VideoSkip();
			}
		};

		public Ad_HeyZap ()
		{
		}

		public void Init()
		{
			adName = "HeyZap";
			Heyzap.HeyzapAds.Start(AdManager.gameId_HeyZap, 32);
			// Set right after Start returns, without waiting for any callback.
			initSuccsess = true;

			Heyzap.HZIncentivizedAd.Fetch (); // This fetches a rewarded ad from Heyzap.
			// Rewarded results reach the ad manager only through this listener.
			Heyzap.HZIncentivizedAd.SetDisplayListener(heyZapRewardVideoListener);
		}

		public void ShowVideoAds() {
			if (GetVideoReady()) {
				Heyzap.HZIncentivizedAd.Show();
			}
		}

		public void ShowInterstitalAds() {
			if (GetInterstitialReady()) {
				Heyzap.HZInterstitialAd.Show();
			}
		}

		/// <summary>
		/// Triggers a fetch when nothing is available, so this call may still return false until
		/// the fetch completes.
		/// </summary>
		public bool GetVideoReady() {
			if (!Heyzap.HZIncentivizedAd.IsAvailable())
				Heyzap.HZIncentivizedAd.Fetch();

			return Heyzap.HZIncentivizedAd.IsAvailable();
		}

		public bool GetInterstitialReady() {
			if (!Heyzap.HZInterstitialAd.IsAvailable())
				Heyzap.HZInterstitialAd.Fetch();

			return Heyzap.HZInterstitialAd.IsAvailable();
		}


		#region Event's AD

		public void EnableEvents() {
		}

		public void DisableEvents() {

		}

		#endregion
	}
}
