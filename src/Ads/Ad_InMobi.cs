/*
 * Presents InMobi as an IAds provider whose two readiness checks always return false, so
 * ShowVideoAds never shows an ad and ShowInterstitalAds is empty. Init sets the name and calls
 * EnableEvents, which subscribes nothing. The interstitial handlers log, and they map receive or
 * present errors to AdManager.VideoFail and reward completion to AdManager.VideoFinished.
 */
using UnityEngine;
using System.Collections.Generic; 

namespace Ads
{
	public class Ad_InMobi : AdBase, IAds
	{
		
		private long placementId = 1466508149807;

		public Ad_InMobi ()
		{
		}

		public void Init()
		{
			adName = "InMobi";

			Dictionary<string, string> request = new Dictionary<string, string>();
			request.Add ("gender", "GENDER_FEMALE");

			EnableEvents();
		}

		#region Function For Show AD

		public void ShowVideoAds() {	
			if (GetVideoReady()) {
			}
		}

		public void ShowInterstitalAds() {	

		}

		/// <summary>
		/// ShowVideoAds depends on this value, so while it returns false no show path runs.
		/// </summary>
		public bool GetVideoReady() {
			return false;
		}

		public bool GetInterstitialReady() {
			return false;
		}

		#endregion

		#region Event's InMobi

		public void EnableEvents() {
		
		}

		public void DisableEvents() {

		}

		void interstitialDidReceiveAdEvent() 
		{
			Log("LOAD Video");
		}

		/// <summary>
		/// A failure to receive an ad is reported as a video failure, not an interstitial failure.
		/// </summary>
		void interstitialDidFailToReceiveAdWithErrorEvent( string error ) 
		{
			Log("FAIL to ReceiveAd: " + error);
			AdManager.VideoFail();
		}

		void interstitialWillPresentScreenEvent() 
		{
			Log("WillPresentScreenEvent");
		}

		void interstitialDidPresentScreenEvent() 
		{
			Log("DidPresentScreenEvent");
		}

		void interstitialWillDismissScreenEvent() 
		{
			Log("WillDismissScreenEvent");
		}

		void interstitialDidDismissScreenEvent() 
		{
			Log("DidDismissScreenEvent");
		}

		void interstitialWillLeaveApplicationEvent() 
		{
			Log("WillLeaveApplicationEvent");
		}

		void interstitialDidInteractEvent( Dictionary<string, object> param ) 
		{
			AdManager.Log("Interact " + param);
		}

		/// <summary>
		/// Presentation errors are also reported to AdManager as a video failure.
		/// </summary>
		void interstitialDidFailToPresentScreenWithErrorEvent( string error ) 
		{
			Log("FAIL to Present: " + error);
			AdManager.VideoFail();
		}

		/// <summary>
		/// Reward completion counts as a finished video, and the contents of param are ignored.
		/// </summary>
		void interstitialRewardActionCompletedWithRewardsEvent( Dictionary<string, object> param ) 
		{
			Log("FINISHED Video");
			AdManager.VideoFinished();
		}

		#endregion
	}

}
