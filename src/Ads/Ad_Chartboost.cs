/*
 * Wraps Chartboost for rewarded video at CBLocation.Video and interstitials at
 * CBLocation.Interstitials. Init caches a rewarded video and subscribes handlers to the SDK's
 * static events. Readiness checks start caching on a miss. The handlers branch on location, set
 * the isInterstitialReady and isVideoReady flags inherited from AdBase, report outcomes to
 * AdManager, and re-cache interstitials after they are used. DisableEvents removes the handlers
 * that EnableEvents added with +=.
 */
using UnityEngine;

using ChartboostSDK;

namespace Ads
{
	public class Ad_Chartboost : AdBase, IAds
	{		


		public Ad_Chartboost ()
		{
		}

		public void Init()
		{
			adName = "Chartboost";

			// Caching starts at init so that a rewarded video may already be available on the
			// first show.
			Chartboost.cacheRewardedVideo (CBLocation.Video);

			EnableEvents();
		}			

		public void ShowVideoAds() {
			if (GetVideoReady()) {
				Chartboost.showRewardedVideo (CBLocation.Video);
			}
		}

		public void ShowInterstitalAds() {	
			if (GetInterstitialReady()) {
				Chartboost.showInterstitial (CBLocation.Interstitials);
			}
		}

		/// <summary>
		/// A miss starts caching and then re-checks, so the first call may return false until the
		/// SDK finishes caching.
		/// </summary>
		public bool GetVideoReady() {
			if (!Chartboost.hasRewardedVideo (CBLocation.Video))
				Chartboost.cacheRewardedVideo (CBLocation.Video);

		
			return Chartboost.hasRewardedVideo (CBLocation.Video);
		}

		/// <summary>
		/// This follows the same cache-on-miss pattern as GetVideoReady, at the interstitial
		/// location.
		/// </summary>
		public bool GetInterstitialReady() {			
			
			if (!Chartboost.hasInterstitial (CBLocation.Interstitials))
				Chartboost.cacheInterstitial (CBLocation.Interstitials);
						
			return Chartboost.hasInterstitial (CBLocation.Interstitials);
		}

		public void EnableEvents() {
			//Listen to interstital's events
			Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitialEvent;
			Chartboost.didCacheInterstitial += didCacheInterstitialEvent;
			Chartboost.didDisplayInterstitial += didShowInterstitialEvent;
			Chartboost.didClickInterstitial += didClickInterstitial;
			Chartboost.didCloseInterstitial += didCloseInterstitial;

			//Listen to video's events
			Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
			Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
			Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
		}

		public void DisableEvents() {
			//Listen to interstital's events
			Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitialEvent;
			Chartboost.didCacheInterstitial -= didCacheInterstitialEvent;
			Chartboost.didDisplayInterstitial -= didShowInterstitialEvent;
			Chartboost.didClickInterstitial -= didClickInterstitial;
			Chartboost.didCloseInterstitial -= didCloseInterstitial;

			//Listen to video's events
			Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
		}

		#region Event's AD

		//Interstitial's events
		void didFailToLoadInterstitialEvent(CBLocation location, CBImpressionError error) {
			// The same event can carry either location, so each location's readiness flag is
			// updated separately.
			if (location == CBLocation.Interstitials) {
				Log("FAIL Load Interstitial - " + error);
				isInterstitialReady = false;
			} 
			if (location == CBLocation.Video) {
				Log("FAIL Load  Video" + error);
				isVideoReady = false;
			}
		}

		void didCacheInterstitialEvent(CBLocation location) {
			if (location == CBLocation.Interstitials) {
				Log("LOAD Interstitial");
				isInterstitialReady = true;
			}
			if (location == CBLocation.Video) {
				Log("LOAD Video");
				isVideoReady = true;

			}
		}

		void didShowInterstitialEvent(CBLocation location) {
			if (location == CBLocation.Interstitials) {
				Log("SHOW Interstitial");
			} 
			if (location == CBLocation.Video) {
				Log("SHOW Video");
			}
		}

		/// <summary>
		/// A click is reported as both a click and a close, and a fresh interstitial is cached for
		/// next time.
		/// </summary>
		void didClickInterstitial(CBLocation location) {
			Log("CLICK InterstitialAd");
			AdManager.ClickOnInterstitial();
			AdManager.InterstitialClosed ();
			Chartboost.cacheInterstitial (CBLocation.Interstitials);
		}

		/// <summary>
		/// Closing an interstitial re-caches the next one, while closing at the Video location
		/// counts as a finished video.
		/// </summary>
		void didCloseInterstitial(CBLocation location) {

			if (location == CBLocation.Interstitials) {
				AdManager.Log("FINISHED Interstitial");
				AdManager.InterstitialClosed();
				Chartboost.cacheInterstitial(CBLocation.Interstitials);
			} 

			if (location == CBLocation.Video) {
                AdManager.Log("FINISHED Video");
				AdManager.VideoFinished();
			}
		}

		//Video's events
		void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
			// Only failures at the Video location reach AdManager as a video failure.
			if (location == CBLocation.Video) {
				Log("FAIL To Load Rewarded Video - " + error);
				AdManager.VideoFail ();
			} 
		}


		void didCacheRewardedVideo(CBLocation location) {
			if (location == CBLocation.Interstitials) {
				AdManager.Log("LOAD Rewarded Video");
			}

			if (location == CBLocation.Video) {
				AdManager.Log("LOAD Rewarded Video");
			}
		}

		/// <summary>
		/// For rewarded video, a close is what AdManager receives as a finished video.
		/// </summary>
		void didCloseRewardedVideo(CBLocation location) {
			
			if (location == CBLocation.Video) {
				AdManager.Log("FINISHED Reward Video");
				AdManager.VideoFinished();
			}
		}




		#endregion
	}
}
