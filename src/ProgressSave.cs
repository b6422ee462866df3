/*
 * Holds the player's serialized progress. ProgressManager writes it to SaveData.dat and, on load,
 * fills any null field from a fresh instance.
 */
using System.Collections.Generic;

[System.Serializable]
public class ProgressSave
{
	/// <summary>
	/// RealSaveAll increments this on each write to disk.
	/// </summary>
	public long saveNum = 1L;

	public int level = 1;

	public int maxCakeLevel = 1;

	public int currentScore;

	public int gameScore;

	public List<int> hintsAvailibility;

	public List<int> hintsUnlockLevel;

	public List<int> cellLevels;

	public int difficultyNum;

	public int experience;

	public int maxCombo;

	public int dailyGiftDay;

	/// <summary>
	/// Together with money1 to money4, stores the coin balance as decimal digits, with this one the
	/// most significant. MoneyControl resets any digit outside 0 to 9.
	/// </summary>
	public int money0;

	public int money1;

	public int money2;

	public int money3;

	public int money4;

	public int purchaseTotal;

	public int hearts;

	public bool isForceUpdate;

	/// <summary>
	/// LivesControl keeps this between 3 and 6, and it caps hearts.
	/// </summary>
	public int hearts_opened = 3;

	public bool isSound = true;

	public bool isMusic = true;

	public int tutorialStage = -1;

	public int freeCoinsAvailable = -1;

	public GameState gameState;

	public bool isBonusPurchase = true;

	public bool promoPack1 = true;

	public bool promoPack2;

	public bool promoPack3;

	public bool promoPack4;

	public bool promoPack5;

	public bool promoSaveCake = true;

	public bool promo5MovesBack = true;

	public bool isFacebookBonus = true;

	public bool isGemeCenter;

	public string facebookCurrentId = string.Empty;

	public List<string> facebookIds = new List<string>();

	public List<string> facebookAskedIds = new List<string>();
}
