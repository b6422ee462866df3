/*
 * On Start, initializes AppsFlyer with devKey and the debug flag, sets the app ID from
 * ProgressManager data, then requests conversion data callbacks.
 */
using UnityEngine;
using PlayFabAnalytics;

public class AppsFlyerManager : MonoBehaviour {
	public bool isDebug = false;
	public string devKey = "YOUR_APPSFLYER_DEV_KEY";

	private void Start () {
		AppsFlyer.init(devKey);
		AppsFlyer.setIsDebug(isDebug);
		AppsFlyer.setAppID(ProgressManager.data.marketIdAndroid);
		AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
	}
}
