// Stand-in for the AppLovin SDK: initialises, but never has a rewarded ad, so no event is sent.
using UnityEngine;

public static class AppLovin
{
	public static void SetSdkKey(string sdkKey)
	{
	}

	public static void InitializeSdk()
	{
		Debug.Log("AppLovin stand-in: InitializeSdk");
	}

	public static void SetUnityAdListener(string gameObjectName)
	{
	}

	public static void LoadRewardedInterstitial()
	{
	}

	public static bool IsIncentInterstitialReady()
	{
		return false;
	}

	public static void ShowRewardedInterstitial()
	{
	}
}
