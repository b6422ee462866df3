// Stand-in for the Heyzap ads SDK: starts, but never has an ad, so no listener is ever called.
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public static void Start(string publisherId, int options)
		{
			Debug.Log("Heyzap stand-in: Start " + publisherId + " " + options);
		}

		public static void ShowMediationTestSuite()
		{
			Debug.Log("Heyzap stand-in: ShowMediationTestSuite");
		}
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		public static void Fetch()
		{
		}

		public static void Show()
		{
		}

		public static bool IsAvailable()
		{
			return false;
		}

		public static void SetDisplayListener(AdDisplayListener listener)
		{
		}
	}

	public static class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		public static void Fetch()
		{
		}

		public static void Show()
		{
		}

		public static bool IsAvailable()
		{
			return false;
		}
	}
}
