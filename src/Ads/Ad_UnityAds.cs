/*
 * Wraps Unity Ads for rewarded video. Init starts a coroutine that checks the game id, platform
 * support and existing initialization. It then initializes with AdManager's test-mode flag and
 * polls every half second until the SDK reports it is initialized and ready. ShowVideoAds shows
 * the "rewardedVideo" placement, and HandleShowResult maps finished, skipped or failed to
 * AdManager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

namespace Ads
{
	public class Ad_UnityAds : AdBase, IAds
	{		
		public Ad_UnityAds ()
		{
		}

		public void Init()
		{
			adName= "UnityAds";

			EnableEvents();
			// Init returns at once, and initialization continues inside the coroutine.
			StartCoroutine(Start());
		
		}

		private IEnumerator Start()
		{
			string gameId = AdManager.gameId_UnityAds;
			// The checks run in order, and Initialize is called only when the id is present, the
			// platform is supported and the SDK is not yet initialized.
			if (string.IsNullOrEmpty(gameId)){
				Log("Failed to initialize Unity Ads. Game ID is null or empty.");
			}
			else if (!Advertisement.isSupported){
				Log("Unable to initialize Unity Ads. Platform not supported.");
			}
			else if (Advertisement.isInitialized){
				Log("Unity Ads is already initialized.");
			}
			else
			{
				Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.", gameId, AdManager.enableTestMode ? "enabled" : "disabled"));
				Advertisement.Initialize (gameId, AdManager.enableTestMode);
			}

			// The loop waits until both conditions hold, checking once every 0.5 seconds.
			while (!Advertisement.isInitialized || !Advertisement.IsReady())
			{
				yield return new WaitForSeconds(.5f);
			}

			Log("Is Initialized = " + Advertisement.isInitialized);

		}

		#region Function For Show AD

		public void ShowVideoAds() {	
			if (GetVideoReady()) {
				ShowOptions options = new ShowOptions (){ resultCallback = HandleShowResult };
				Advertisement.Show ("rewardedVideo",options);
			}
		}

		public void ShowInterstitalAds() {	
		}

		public bool GetVideoReady() {
			return Advertisement.IsReady("rewardedVideo");
		}

		public bool GetInterstitialReady() {
			return false;
		}

		#endregion

		#region Event's Unity Ads

		public void EnableEvents() {
		}

		public void DisableEvents() {
		}

		/// <summary>
		/// Each ShowResult maps to exactly one AdManager call: Finished to VideoFinished, Skipped
		/// to VideoSkip and Failed to VideoFail.
		/// </summary>
		private void HandleShowResult(ShowResult result){
			switch (result) {
			case ShowResult.Finished:
				Log ("FINISHED");
				AdManager.VideoFinished();
				break;
			case ShowResult.Skipped:
				Log ("SKIPPED");
				AdManager.VideoSkip();
				break;
			case ShowResult.Failed:
				Log ("FAIL");
				AdManager.VideoFail();
				break;
			}
		}

		#endregion
	}
}
