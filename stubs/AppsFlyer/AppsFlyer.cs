// Stand-in for the AppsFlyer plugin: records each call in AppsFlyer.sent and logs it; no
// attribution data exists, so no conversion data is ever sent back.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
	public static readonly List<string> sent = new List<string>();

	public static void init(string devKey)
	{
		Record("init " + devKey);
	}

	public static void setIsDebug(bool shouldEnable)
	{
		Record("setIsDebug " + shouldEnable);
	}

	public static void setAppID(string appleAppId)
	{
		Record("setAppID " + appleAppId);
	}

	public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
	{
		Record("loadConversionData " + callbackObject + " " + callbackMethod + " " + callbackFailedMethod);
	}

	static void Record(string line)
	{
		sent.Add(line);
		Debug.Log("AppsFlyer stand-in: " + line);
	}
}
