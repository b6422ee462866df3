/*
 * Base component that holds one ad network's settings and readiness flags. The flags and
 * priorities are written elsewhere and read through these getters. Log prefixes the network's
 * adName and sends the text through AdManager's shared log.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ads
{
	public class AdBase : MonoBehaviour
	{
		[HideInInspector]
		public string adName;

		[HideInInspector]
		public bool initSuccsess;

		[HideInInspector]
		public bool isVideoReady;

		[HideInInspector]
		public bool isInterstitialReady;

		/// <summary>
		/// A lower value sorts earlier in AdManager's interstitial queue, and every network starts
		/// level at 100.
		/// </summary>
		[HideInInspector]
		public int interstitialPriority = 100;

		[HideInInspector]
		public int videoPriority = 100;

		[HideInInspector]
		public List<string> CountriesBlacklisted = new List<string>();

		public string GetName()
		{
			return adName;
		}

		public bool inBlackList(string country)
		{
			return CountriesBlacklisted.Contains(AdManager.current_country);
		}

		public int GetInterstitialPriority()
		{
			return interstitialPriority;
		}

		public int GetVideoPriority()
		{
			return videoPriority;
		}

		public void Log(string text)
		{
			AdManager.Log(adName + " - " + text);
		}
	}
}
