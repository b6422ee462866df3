namespace Ads
{
	/// <summary>
	/// What AdManager asks of each ad network adapter; AdBase supplies GetName and the two priorities.
	/// </summary>
	public interface IAds
	{
		void Init();
		string GetName();
		bool GetVideoReady();
		void ShowVideoAds();
		bool GetInterstitialReady();
		void ShowInterstitalAds();
		int GetVideoPriority();
		int GetInterstitialPriority();
	}

	/// <summary>
	/// What a finished rewarded video pays for.
	/// </summary>
	public enum AdRewardType { none, freeCoins, freeHint }
}
