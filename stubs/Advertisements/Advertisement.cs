// Stand-in for Unity Ads (UnityEngine.Advertisements): supported, ready once initialised; Show reports
// the video as finished on the next frame, as a real ad answers after it has played. Shows are
// recorded in Advertisement.sent.
using System;
using System.Collections.Generic;
using StandIns;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static readonly List<string> sent = new List<string>();

		public static bool isSupported
		{
			get { return true; }
		}

		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode = false)
		{
			isInitialized = !string.IsNullOrEmpty(gameId);
			Record("Initialize " + gameId + " testMode=" + testMode);
		}

		public static bool IsReady()
		{
			return isInitialized;
		}

		public static bool IsReady(string placementId)
		{
			return isInitialized && !string.IsNullOrEmpty(placementId);
		}

		public static void Show(string placementId, ShowOptions showOptions = null)
		{
			ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
			Record("Show " + placementId + " " + result);
			if (showOptions != null && showOptions.resultCallback != null)
			{
				StandInRunner.NextFrame(() => showOptions.resultCallback(result));
			}
		}

		static void Record(string line)
		{
			sent.Add(line);
			Debug.Log("Unity Ads stand-in: " + line);
		}
	}
}
