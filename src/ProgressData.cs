/*
 * Holds tunable game settings that ProgressManager stores as a serialized progressData.dat and
 * loads at startup. When a loaded file leaves a field null, such as an array missing from it, the
 * loader puts back the default set here. Most tables are indexed by a level number, a level gap or
 * a difficulty step, and the last entry is reused once the index passes the end.
 */
using UnityEngine;

[System.Serializable]
public class ProgressData
{
	/// <summary>
	/// ProgressManager.OnStart lowers this to the number of saga map points, and level ups and
	/// scoring stop at it.
	/// </summary>
	public int maxLevel = 10000;

	public float difficultyDefault = 1f;

	/// <summary>
	/// Indexed by -difficultyNum when difficultyNum is negative. Index 0 is never read, because a
	/// zero difficultyNum uses difficultyDefault instead.
	/// </summary>
	public float[] difficultyMinus = new float[11]
	{
		1f, 0.9f, 0.8f, 0.7f, 0.65f, 0.6f, 0.55f, 0.5f, 0.45f, 0.4f,
		0.35f
	};

	/// <summary>
	/// Indexed by a positive difficultyNum. AddDifficulty caps the step at Length - 1.
	/// </summary>
	public float[] difficultyPlus = new float[11]
	{
		1f, 1.1f, 1.2f, 1.3f, 1.35f, 1.4f, 1.45f, 1.5f, 1.55f, 1.6f,
		1.65f
	};

	/// <summary>
	/// Indexed by the current level and multiplied by the difficulty factor in GetLevelUpPoints.
	/// Levels past the end reuse the last entry.
	/// </summary>
	public int[] levelPrice = new int[]
	{
		0, 100, 320, 640, 720, 960, 1280, 1920, 2560, 3840,
		5120, 7680, 10240, 10240, 10240, 15360, 5120, 7680, 10240, 15360,
		20480, 30720, 40960, 7680, 10240, 10240, 10240, 15360, 5120, 7680,
		10240, 10240, 15360, 20480, 7680, 10240, 10240, 10240, 15360, 5120,
		7680, 10240, 15360, 20480, 30720, 40960, 7680, 10240, 10240, 10240,
		15360, 5120, 7680, 10240, 15360, 20480, 30720, 7680, 10240, 10240,
		10240, 15360, 5120, 7680, 10240, 15360, 20480, 30720, 50000, 7680,
		10240, 10240, 10240, 15360, 5120, 7680, 10240, 15360, 20480, 30720,
		7680, 10240, 10240, 10240, 15360, 5120, 7680, 10240, 15360, 20480,
		30720, 50000, 7680, 10240, 10240, 10240, 15360, 5120, 7680, 10240,
		15360, 20480, 30720, 7680, 10240, 10240, 10240, 15360, 5120, 7680,
		10240, 15360, 20480, 30720, 50000, 7680, 10240, 10240, 10240, 15360,
		5120, 7680, 10240, 15360, 20480, 30720, 7680, 10240, 10240, 10240,
		15360, 5120, 7680, 10240, 15360, 20480, 30720, 50000, 7680, 10240,
		10240, 10240, 15360, 5120, 7680, 10240, 15360, 20480, 30720, 7680,
		10240, 10240, 10240, 15360, 5120, 7680, 10240, 15360, 20480, 30720,
		50000, 7680, 10240, 10240, 10240, 15360, 5120, 7680, 10240, 15360,
		20480, 30720, 7680, 10240, 10240, 10240, 15360, 5120, 7680, 10240,
		15360, 20480, 30720, 50000, 7680, 10240, 10240, 10240, 15360, 5120,
		7680, 10240, 15360, 20480, 30720, 7680, 10240, 10240, 10240, 15360,
		5120, 7680, 10240, 15360, 20480, 30720, 50000, 7680, 10240, 10240,
		10240, 15360, 5120, 7680, 10240, 15360, 20480, 30720, 7680, 10240,
		10240, 10240, 15360, 5120, 7680, 10240, 15360, 20480, 30720, 50000
	};

	/// <summary>
	/// Indexed by the gap between a given level and the player's level in GetCoinsNum. Gaps of 10
	/// or more get 5.
	/// </summary>
	public int[] coinsTimeDepthReward = new int[11]
	{
		0, 0, 0, 0, 1, 1, 1, 2, 3, 4,
		5
	};

	public int SaveCakePrice = 25;

	public int fbConnectReward = 25;

	/// <summary>
	/// AddDifficulty does nothing while the level is at or below this value.
	/// </summary>
	public int difficultyStartLevel = 3;

	/// <summary>
	/// Indexed by level gap in GetExpNum, in the same way as coinsTimeDepthReward.
	/// </summary>
	public int[] cakeDepthExp = new int[16]
	{
		0, 0, 0, 1, 1, 2, 2, 3, 6, 12,
		25, 50, 100, 200, 400, 800
	};

	public string marketIdIOS = "YOUR_APP_STORE_ID";

	public string marketIdAndroid = "com.calterex.fancycakes";

	public bool isUnityAnalytics = true;

	public bool isGoogleAnalytics = true;

	public bool isFacebookAnalytics = true;

	public bool isPlayFabAnalytics = true;

	public int freeCoinsMaxPerDay = 5;

	public int freeCoinsReward = 5;

	public int[] freeCoinsCooldowns = new int[5]
	{
		0, 300, 900, 1800, 2700
	};

	public int[] dailyGiftReward = new int[7]
	{
		1, 2, 3, 4, 5, 7, 10
	};

	public int RateUsLevelAppear = 7;

	public int[] RateUsLevelsAppear = new int[4]
	{
		6, 16, 23, 28
	};

	/// <summary>
	/// LivesControl uses this as the length of one heart's restore period on GameTimer.
	/// </summary>
	public int HeartRestoreTime = 1200;

	/// <summary>
	/// Gives the order in which AdManager rotates video requests. Entries are matched to ad service
	/// names without regard to case.
	/// </summary>
	public string[] AdsPriorityList = new string[6]
	{
		"AdColony", "Chartboost", "HeyZap", "UnityAds", "AppLovin", "InMobi"
	};

	public int[] hintsStartUnlockLevel = new int[8]
	{
		0, 5, 12, 21, 99999999, 99999999, 30, 45
	};

	public string linkRateUsIOS = "https://itunes.apple.com/app/idYOUR_APP_STORE_ID";

	public string linkShareGif = "https://itunes.apple.com/app/idYOUR_APP_STORE_ID";

	public string[] linkPicDownload;
}
