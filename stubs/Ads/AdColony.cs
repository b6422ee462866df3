// Stand-in for the AdColony SDK (AdColony and its ADCVideoZoneType): configures, but no video zone
// ever has an ad, so no delegate is called.
using UnityEngine;

public enum ADCVideoZoneType
{
	V4VC
}

public static class AdColony
{
	public delegate void AdAvailabilityChangeDelegate(bool available, string zoneId);

	public delegate void VideoStartedDelegate();

	public delegate void VideoFinishedDelegate(bool adShown);

	public delegate void V4VCResultDelegate(bool success, string name, int amount);

	public static AdAvailabilityChangeDelegate OnAdAvailabilityChange;
	public static VideoStartedDelegate OnVideoStarted;
	public static VideoFinishedDelegate OnVideoFinished;
	public static V4VCResultDelegate OnV4VCResult;

	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
		Debug.Log("AdColony stand-in: Configure " + appId + " zones " + string.Join(",", zoneIds));
	}

	public static bool ShowV4VC(bool popup, string zoneId)
	{
		return false;
	}

	public static bool IsV4VCAvailable(string zoneId)
	{
		return false;
	}
}
