// Stand-in for the Chartboost SDK: caching never yields an ad, so nothing is shown and no event fires.
using System;

namespace ChartboostSDK
{
	public enum CBImpressionError
	{
		NoAdFound
	}

	public class CBLocation
	{
		public static readonly CBLocation Video = new CBLocation("Video");
		public static readonly CBLocation Interstitials = new CBLocation("Interstitials");

		readonly string name;

		CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public class Chartboost
	{
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;

		public static void cacheRewardedVideo(CBLocation location)
		{
		}

		public static void showRewardedVideo(CBLocation location)
		{
		}

		/// <summary>
		/// This stub always returns false, unlike the Chartboost SDK, which returns true once a
		/// rewarded video for the location has been cached.
		/// </summary>
		public static bool hasRewardedVideo(CBLocation location)
		{
			return false;
		}

		public static void cacheInterstitial(CBLocation location)
		{
		}

		public static void showInterstitial(CBLocation location)
		{
		}

		public static bool hasInterstitial(CBLocation location)
		{
			return false;
		}
	}
}
