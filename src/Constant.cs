/*
 * Holds shared static state for a tile game whose cell levels are shown as data sizes, together
 * with the helpers that load, save and format that state. Init fills the per-level lookup arrays
 * and session counters from PlayerPrefs, using built-in defaults for missing keys. Those arrays
 * stay null until Init runs, so it must run before anything reads them. SaveScore and SaveGrid
 * write the score, the highest level and every cell of the shared Grid back under fixed key names.
 * The Convert helpers turn levels, scores and second counts into display text, scaling by powers
 * of two or 1024.
 */
using System;
using System.Text;
using System.Timers;
using UnityEngine;

public static class Constant
{
	public static string bundleId = "com.jalnotia.sio2048";
	public static float bundleVersion = 1.12f;
	public static string fuseBoxxUserID = null;
	public const int maxGridx = 20;
	public const int maxGridy = 20;
	public const int curGridx = 4;
	public const int curGridy = 4;
	public static int curMaxLevel;
	public static int maxCellLevel;
	public static string CellPrefabName = "Cell_ipad";
	public const float scaleInsideCell = 0.85f;
	/// <summary>
	/// Never assigned in this class, so it keeps the default zero vector until other code sets it.
	/// </summary>
	public static Vector2 outerEdgeSize;
	public static float gridOfset;
	public const int startElementsNumber = 4;
	public const int maxFontSize = 500;
	public const int maxTextLenght = 8;
	public static float fontcoef = 0.09f;
	public static float cellHeightCoef;
	public static float curScore;
	public static float startCapacity;
	public static string ViewName;
	/// <summary>
	/// Float, but initVariables loads it with PlayerPrefs.GetInt, so the stored value is read back
	/// as a whole number.
	/// </summary>
	public static float timeSpent = 0f;
	public static int sessionNum;
	public static int endGameCooldownTime = 86400;
	public static int endGameTimerId = 0;
	public static int capacityTutorialCount = 0;
	public static Vector2 tmpPos;
	/// <summary>
	/// Unlike textColors, this array is not filled by Init, so it stays null until other code
	/// assigns it.
	/// </summary>
	public static Color[] colors;
	public static Color[] textColors;
	public static string[] Figures;
	public static string[] texts;
	public static float[] textSizeCoefs;
	public static float[] Score;
	public static float[] recomendedFontSize;
	public static float[] Modifier;
	public static Color colorOrange = new Color(0.9f, 0.556f, 0.094f, 1f);
	public static Color colorGray = new Color(0.588f, 0.596f, 0.607f, 1f);
	private static System.Timers.Timer aTimer;
	private static int arrowCounter;
	public static float ratio;
	public static int preLevel;
	public static float preCapacity;
	public static int curRank;
	public static int collected2048;
	public static int collected4096;
	public static int endGameCount;
	public static int hintDuobleId = 77;
	public static int hintDuobleTime = 60;
	public static int saveFeildPrice = 10;
	/// <summary>
	/// A cache only: the missionCounter getter overwrites it from PlayerPrefs on every read, so
	/// writing this field directly has no lasting effect.
	/// </summary>
	private static float _missionCounter;
	private static float _byteEnergyCurValue;

	public static float missionCounter
	{
		// Each read queries PlayerPrefs and returns 0 when the key has never been set.
		get
		{
			Constant._missionCounter = PlayerPrefs.GetFloat("missionCounter", 0f);
			return Constant._missionCounter;
		}
		// Stores in PlayerPrefs first and then mirrors the value into the field, so the next get
		// returns the same number.
		set
		{
			PlayerPrefs.SetFloat("missionCounter", value);
			Constant._missionCounter = value;
		}
	}

	public static float byteEnergyCurValue
	{
		// Like missionCounter, every read goes back to PlayerPrefs, with 0 as the default.
		get
		{
			Constant._byteEnergyCurValue = PlayerPrefs.GetFloat("byteEnergyCurValue", 0f);
			return Constant._byteEnergyCurValue;
		}
		set
		{
			PlayerPrefs.SetFloat("byteEnergyCurValue", value);
			Constant._byteEnergyCurValue = value;
		}
	}

	/// <summary>
	/// initVariables runs first because it loads curMaxLevel and curScore, which SaveScore later
	/// writes back. ProgressManager.save must already exist when Init reaches the level check.
	/// </summary>
	public static void Init()
	{
		Constant.initVariables();
		Constant.initTextColors();
		Constant.initTexts();
		Constant.initTextSizeKoefs();
		Constant.initScore();
		Constant.initRecomendedSize();
		// A stored level of 0 is raised to 1, so callers can treat level 1 as the lowest starting
		// level.
		if (ProgressManager.save.level == 0)
		{
			ProgressManager.save.level = 1;
		}
		Constant.fuseBoxxUserID = null;
		Constant.curRank = PlayerPrefs.GetInt("curRank", 0);
		Constant.collected2048 = PlayerPrefs.GetInt("collected2048", 0);
		Constant.collected4096 = PlayerPrefs.GetInt("collected4096", 0);
		Constant.endGameCount = PlayerPrefs.GetInt("endGameCount", 0);
	}

	/// <summary>
	/// Maps 1 to 6 to fixed labels and 7 to "BOOSTER". Any other number, including 0 and negatives,
	/// yields "NotDeffined".
	/// </summary>
	public static string GetHintName(int hintType)
	{
		if (hintType != 7)
		{
			switch (hintType)
			{
			case 1:
				return "UNDO";
			case 2:
				return "CREATE";
			case 3:
				return "DELETE";
			case 4:
				return "DRIP CELL";
			case 5:
				return "SWAP";
			case 6:
				return "LVL-UP CELL";
			}
			return "NotDeffined";
		}
		return "BOOSTER";
	}

	/// <summary>
	/// Inverse of GetHintName. The comparisons are exact and case-sensitive, and null,
	/// "NotDeffined" and any unknown string all give 0, so GetHintNumber(GetHintName(n)) returns n
	/// only for 1 to 7.
	/// </summary>
	public static int GetHintNumber(string hintName)
	{
		if (hintName != null)
		{
			if (!(hintName == "UNDO"))
			{
				if (!(hintName == "CREATE"))
				{
					if (!(hintName == "DELETE"))
					{
						if (!(hintName == "DRIP CELL"))
						{
							if (!(hintName == "SWAP"))
							{
								if (hintName == "LVL-UP CELL")
								{
									return 6;
								}
								if (hintName == "BOOSTER")
								{
									return 7;
								}
							}
							else
							{
								return 5;
							}
						}
						else
						{
							return 4;
						}
					}
					else
					{
						return 3;
					}
				}
				else
				{
					return 2;
				}
			}
			else
			{
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Runs SaveScore before SaveGrid. Both only stage values in PlayerPrefs and leave flushing to
	/// Unity's own save points.
	/// </summary>
	public static void SaveAll()
	{
		Constant.SaveScore();
		Constant.SaveGrid();
	}

	/// <summary>
	/// Grid.Cells is a list of rows and each row's own Count bounds the inner loop. The cell at row
	/// 2, column 3, for example, is stored under "cellLevel_2_3".
	/// </summary>
	public static void SaveGrid()
	{
		Grid grid = Grid.Instance;
		for (int i = 0; i < grid.Cells.Count; i++)
		{
			for (int j = 0; j < grid.Cells[i].Count; j++)
			{
				PlayerPrefs.SetInt("cellLevel_" + i + "_" + j, grid.Cells[i][j].level);
			}
		}
		// The back-move counter is saved alongside the cells so an undo count survives a reload of
		// the grid.
		PlayerPrefs.SetInt("backMoveCounter", grid.backMovesCounter);
	}

	public static void SaveScore()
	{
		PlayerPrefs.SetFloat("curScore", Constant.curScore);
		PlayerPrefs.SetInt("curMaxLevel", Constant.curMaxLevel);
	}

	private static void initRecomendedSize()
	{
		// Nine fixed entries, indices 0 to 8. Unlike the other tables, these are not overridable
		// from PlayerPrefs.
		Constant.recomendedFontSize = new float[9];
		Constant.recomendedFontSize[0] = 1f;
		Constant.recomendedFontSize[1] = 1.5f;
		Constant.recomendedFontSize[2] = 1.25f;
		Constant.recomendedFontSize[3] = 1f;
		Constant.recomendedFontSize[4] = 0.9f;
		Constant.recomendedFontSize[5] = 0.8f;
		Constant.recomendedFontSize[6] = 0.72f;
		Constant.recomendedFontSize[7] = 0.65f;
		Constant.recomendedFontSize[8] = 0.57f;
	}

	private static void initScore()
	{
		// Thirteen entries. The default for index n is 2^n for n from 1 to 12, for example
		// Score[11] = 2048, and Score[0] = 0. A stored "score_n" key replaces the default.
		Constant.Score = new float[13];
		Constant.Score[0] = PlayerPrefs.GetFloat("score_0", 0f);
		Constant.Score[1] = PlayerPrefs.GetFloat("score_1", 2f);
		Constant.Score[2] = PlayerPrefs.GetFloat("score_2", 4f);
		Constant.Score[3] = PlayerPrefs.GetFloat("score_3", 8f);
		Constant.Score[4] = PlayerPrefs.GetFloat("score_4", 16f);
		Constant.Score[5] = PlayerPrefs.GetFloat("score_5", 32f);
		Constant.Score[6] = PlayerPrefs.GetFloat("score_6", 64f);
		Constant.Score[7] = PlayerPrefs.GetFloat("score_7", 128f);
		Constant.Score[8] = PlayerPrefs.GetFloat("score_8", 256f);
		Constant.Score[9] = PlayerPrefs.GetFloat("score_9", 512f);
		Constant.Score[10] = PlayerPrefs.GetFloat("score_10", 1024f);
		Constant.Score[11] = PlayerPrefs.GetFloat("score_11", 2048f);
		Constant.Score[12] = PlayerPrefs.GetFloat("score_12", 4096f);
	}

	private static void initTextColors()
	{
		// Fourteen entries, one more than texts, Score and textSizeCoefs. All are fixed opaque
		// colors and none is read from PlayerPrefs.
		Constant.textColors = new Color[14];
		Constant.textColors[0] = new Color(1f, 1f, 1f, 1f);
		Constant.textColors[1] = new Color(0.043f, 0.255f, 0.267f, 1f);
		Constant.textColors[2] = new Color(0.043f, 0.255f, 0.267f, 1f);
		Constant.textColors[3] = new Color(0.043f, 0.255f, 0.267f, 1f);
		Constant.textColors[4] = new Color(1f, 1f, 1f, 1f);
		Constant.textColors[5] = new Color(1f, 1f, 1f, 1f);
		Constant.textColors[6] = new Color(1f, 1f, 1f, 1f);
		Constant.textColors[7] = new Color(0.043f, 0.255f, 0.267f, 1f);
		Constant.textColors[8] = new Color(0.043f, 0.255f, 0.267f, 1f);
		Constant.textColors[9] = new Color(0.043f, 0.255f, 0.267f, 1f);
		Constant.textColors[10] = new Color(1f, 1f, 1f, 1f);
		Constant.textColors[11] = new Color(1f, 1f, 1f, 1f);
		Constant.textColors[12] = new Color(1f, 1f, 1f, 1f);
		Constant.textColors[13] = new Color(1f, 1f, 1f, 1f);
	}

	private static void initTextSizeKoefs()
	{
		// Thirteen per-level multipliers. Levels 1 to 3 default to 1.25 and levels 10 to 12 to
		// 0.9, and a stored "textSize_n" overrides any of them.
		Constant.textSizeCoefs = new float[13];
		Constant.textSizeCoefs[0] = PlayerPrefs.GetFloat("textSize_0", 1f);
		Constant.textSizeCoefs[1] = PlayerPrefs.GetFloat("textSize_1", 1.25f);
		Constant.textSizeCoefs[2] = PlayerPrefs.GetFloat("textSize_2", 1.25f);
		Constant.textSizeCoefs[3] = PlayerPrefs.GetFloat("textSize_3", 1.25f);
		Constant.textSizeCoefs[4] = PlayerPrefs.GetFloat("textSize_4", 1f);
		Constant.textSizeCoefs[5] = PlayerPrefs.GetFloat("textSize_5", 1f);
		Constant.textSizeCoefs[6] = PlayerPrefs.GetFloat("textSize_6", 1f);
		Constant.textSizeCoefs[7] = PlayerPrefs.GetFloat("textSize_7", 1f);
		Constant.textSizeCoefs[8] = PlayerPrefs.GetFloat("textSize_8", 1f);
		Constant.textSizeCoefs[9] = PlayerPrefs.GetFloat("textSize_9", 1f);
		Constant.textSizeCoefs[10] = PlayerPrefs.GetFloat("textSize_10", 0.9f);
		Constant.textSizeCoefs[11] = PlayerPrefs.GetFloat("textSize_11", 0.9f);
		Constant.textSizeCoefs[12] = PlayerPrefs.GetFloat("textSize_12", 0.9f);
	}

	private static void initTexts()
	{
		// Default label for level n is the decimal string of 2^n, such as "512" at index 9. Index
		// 0 defaults to the empty string.
		Constant.texts = new string[13];
		Constant.texts[0] = PlayerPrefs.GetString("text_0", string.Empty);
		Constant.texts[1] = PlayerPrefs.GetString("text_1", "2");
		Constant.texts[2] = PlayerPrefs.GetString("text_2", "4");
		Constant.texts[3] = PlayerPrefs.GetString("text_3", "8");
		Constant.texts[4] = PlayerPrefs.GetString("text_4", "16");
		Constant.texts[5] = PlayerPrefs.GetString("text_5", "32");
		Constant.texts[6] = PlayerPrefs.GetString("text_6", "64");
		Constant.texts[7] = PlayerPrefs.GetString("text_7", "128");
		Constant.texts[8] = PlayerPrefs.GetString("text_8", "256");
		Constant.texts[9] = PlayerPrefs.GetString("text_9", "512");
		Constant.texts[10] = PlayerPrefs.GetString("text_10", "1024");
		Constant.texts[11] = PlayerPrefs.GetString("text_11", "2048");
		Constant.texts[12] = PlayerPrefs.GetString("text_12", "4096");
	}

	private static void initVariables()
	{
		// (-1, -1) lies outside any grid index, so the position starts in a state that cannot
		// match a real cell.
		Constant.tmpPos = new Vector2(-1f, -1f);
		Constant.maxCellLevel = 1000;
		Constant.cellHeightCoef = 1f;
		Constant.startCapacity = 1024f;
		HintsManager.hintTypeNumber = 0;
		// A fresh install starts with curMaxLevel 2.
		Constant.curMaxLevel = PlayerPrefs.GetInt("curMaxLevel", 2);
		Constant.curScore = PlayerPrefs.GetFloat("curScore", 0f);
		Constant.timeSpent = PlayerPrefs.GetInt("timeSpent", 0);
		Constant.sessionNum = PlayerPrefs.GetInt("sessionNum", 0);
		// The incremented session number is only held in memory here and is not written back to
		// PlayerPrefs in this class.
		Constant.sessionNum++;
		Constant.capacityTutorialCount = PlayerPrefs.GetInt("capacityTutorialCount", 0);
		Debug.Log("Game session start! SessionNum=" + Constant.sessionNum);
	}

	/// <summary>
	/// The exponent is level mod 10, so the number cycles every ten levels. Level 13 gives "8" and
	/// level 10 gives "1". Negative levels give an empty string.
	/// </summary>
	public static string ConvertLevelToText(int level)
	{
		if (level < 0)
		{
			return string.Empty;
		}
		return ((int)Mathf.Pow(2f, level % 10)).ToString();
	}

	/// <summary>
	/// Same number as ConvertLevelToText plus a unit picked by the level's decade. Level 23 gives
	/// "8MB", level 9 gives "512", and every level from 110 up uses "βB".
	/// </summary>
	public static string ConvertLevel(int level, bool bytes)
	{
		if (level < 0)
		{
			return string.Empty;
		}
		int value = (int)Mathf.Pow(2f, level % 10);
		if (level >= 110)
		{
			return value.ToString() + "βB";
		}
		if (level >= 100)
		{
			return value.ToString() + "αB";
		}
		if (level >= 90)
		{
			return value.ToString() + "XB";
		}
		if (level >= 80)
		{
			return value.ToString() + "YB";
		}
		if (level >= 70)
		{
			return value.ToString() + "ZB";
		}
		if (level >= 60)
		{
			return value.ToString() + "EB";
		}
		if (level >= 50)
		{
			return value.ToString() + "PB";
		}
		if (level >= 40)
		{
			return value.ToString() + "TB";
		}
		if (level >= 30)
		{
			return value.ToString() + "GB";
		}
		if (level >= 20)
		{
			return value.ToString() + "MB";
		}
		if (level >= 10)
		{
			return value.ToString() + "KB";
		}
		return value.ToString();
	}

	/// <summary>
	/// Returns only the unit for the level's decade. Levels 0 to 9 give "Byte" and negative levels
	/// give the empty string.
	/// </summary>
	public static string ConvertLevelToBytes(int level)
	{
		if (level >= 110)
		{
			return "βB";
		}
		if (level >= 100)
		{
			return "αB";
		}
		if (level >= 90)
		{
			return "XB";
		}
		if (level >= 80)
		{
			return "YB";
		}
		if (level >= 70)
		{
			return "ZB";
		}
		if (level >= 60)
		{
			return "EB";
		}
		if (level >= 50)
		{
			return "PB";
		}
		if (level >= 40)
		{
			return "TB";
		}
		if (level >= 30)
		{
			return "GB";
		}
		if (level >= 20)
		{
			return "MB";
		}
		if (level >= 10)
		{
			return "KB";
		}
		if (level >= 0)
		{
			return "Byte";
		}
		return string.Empty;
	}

	/// <summary>
	/// Picks the largest power-of-1024 unit not above score, divides by it and rounds to two
	/// decimals. 150000 becomes 146.48 KB, and because that is at least 100 it is re-rounded to one
	/// decimal, giving "146.5 KB". Values of 1000 or more become whole numbers, so 1048575 yields
	/// "1024 KB".
	/// </summary>
	public static string ConvertNumberToStringByte(float score)
	{
		float value = 0f;
		string unit = string.Empty;
		if (score >= Mathf.Pow(2f, 110f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 110f)) / 100f;
			unit = " βB";
		}
		else if (score >= Mathf.Pow(2f, 100f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 100f)) / 100f;
			unit = " αB";
		}
		else if (score >= Mathf.Pow(2f, 90f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 90f)) / 100f;
			unit = " XB";
		}
		else if (score >= Mathf.Pow(2f, 80f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 80f)) / 100f;
			unit = " YB";
		}
		else if (score >= Mathf.Pow(2f, 70f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 70f)) / 100f;
			unit = " ZB";
		}
		else if (score >= Mathf.Pow(2f, 60f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 60f)) / 100f;
			unit = " EB";
		}
		else if (score >= Mathf.Pow(2f, 50f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 50f)) / 100f;
			unit = " PB";
		}
		else if (score >= Mathf.Pow(2f, 40f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 40f)) / 100f;
			unit = " TB";
		}
		else if (score >= Mathf.Pow(2f, 30f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 30f)) / 100f;
			unit = " GB";
		}
		else if (score >= 1048576f)
		{
			value = Mathf.Round(score * 100f / 1048576f) / 100f;
			unit = " MB";
		}
		else if (score >= 1024f)
		{
			value = Mathf.Round(score * 100f / 1024f) / 100f;
			unit = " KB";
		}
		else
		{
			value = Mathf.Ceil(score);
			unit = " Bytes";
		}
		if (value >= 1000f)
		{
			value = Mathf.Round(value);
		}
		else if (value >= 100f)
		{
			value = Mathf.Round(value * 10f) / 10f;
		}
		// float.ToString follows the current culture, so the decimal separator can differ between
		// devices.
		return value.ToString() + unit;
	}

	/// <summary>
	/// Identical to ConvertNumberToStringByte except below 1024, where it keeps two decimals.
	/// </summary>
	public static string ConvertNumberToStringByteForShop(float score)
	{
		float value = 0f;
		string unit = string.Empty;
		if (score >= Mathf.Pow(2f, 110f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 110f)) / 100f;
			unit = " βB";
		}
		else if (score >= Mathf.Pow(2f, 100f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 100f)) / 100f;
			unit = " αB";
		}
		else if (score >= Mathf.Pow(2f, 90f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 90f)) / 100f;
			unit = " XB";
		}
		else if (score >= Mathf.Pow(2f, 80f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 80f)) / 100f;
			unit = " YB";
		}
		else if (score >= Mathf.Pow(2f, 70f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 70f)) / 100f;
			unit = " ZB";
		}
		else if (score >= Mathf.Pow(2f, 60f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 60f)) / 100f;
			unit = " EB";
		}
		else if (score >= Mathf.Pow(2f, 50f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 50f)) / 100f;
			unit = " PB";
		}
		else if (score >= Mathf.Pow(2f, 40f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 40f)) / 100f;
			unit = " TB";
		}
		else if (score >= Mathf.Pow(2f, 30f))
		{
			value = Mathf.Round(score * 100f / Mathf.Pow(2f, 30f)) / 100f;
			unit = " GB";
		}
		else if (score >= 1048576f)
		{
			value = Mathf.Round(score * 100f / 1048576f) / 100f;
			unit = " MB";
		}
		else if (score >= 1024f)
		{
			value = Mathf.Round(score * 100f / 1024f) / 100f;
			unit = " KB";
		}
		else
		{
			// Rounds up at the second decimal, so 3.201 is shown as "3.21 B".
			value = Mathf.Ceil(score * 100f) / 100f;
			unit = " B";
		}
		if (value >= 1000f)
		{
			value = Mathf.Round(value);
		}
		else if (value >= 100f)
		{
			value = Mathf.Round(value * 10f) / 10f;
		}
		return value.ToString() + unit;
	}

	/// <summary>
	/// Below 2^30 the score is truncated to an int. Above that, the result is rounded down to a
	/// multiple of 1024, 2^20, 2^30 or 2^40 depending on the range, and each quotient stays below
	/// 2^30, so the int cast cannot overflow.
	/// </summary>
	public static long ConvertFloatToLong(float score)
	{
		int units = 0;
		long result = 0L;
		if (score >= Mathf.Pow(2f, 30f))
		{
			// In float, 2^63 minus 1 rounds to 2^63 itself, so this test is effectively score >=
			// 2^63 and saturates at long.MaxValue.
			if (score >= Mathf.Pow(2f, 63f) - 1f)
			{
				return long.MaxValue;
			}
			if (score >= Mathf.Pow(2f, 60f))
			{
				units = (int)(score / 1099511627776L);
				return (long)units * 1024L * 1024L * 1024L * 1024L;
			}
			if (score >= Mathf.Pow(2f, 50f))
			{
				units = (int)(score / 1073741824);
				return (long)units * 1024L * 1024L * 1024L;
			}
			if (score >= Mathf.Pow(2f, 40f))
			{
				units = (int)(score / 1048576f);
				return (long)units * 1024L * 1024L;
			}
			if (score >= Mathf.Pow(2f, 30f))
			{
				// Example: score 3 * 2^30 + 500 keeps only whole units of 1024, so the result is 3
				// * 2^30, within float precision.
				units = (int)(score / 1024f);
				return (long)units * 1024L;
			}
			return result;
		}
		else
		{
			units = (int)score;
			result = units;
		}
		return result;
	}

	public static string ConvertTimeHHMMSS(long time)
	{
		// The division is done in long before FloorToInt takes it as a float, so hours are already
		// whole. FloorToInt changes nothing for non-negative input.
		long hours = Mathf.FloorToInt(time / 3600L);
		long minutes = Mathf.FloorToInt((time - hours * 3600L) / 60L);
		// With time 3725, hours is 1, minutes is 2 and seconds is 5, giving "1h:02m:05s". With 125
		// the hours part is omitted, giving "02m:05s". Hours are never zero-padded.
		long seconds = time - hours * 3600L - minutes * 60L;
		string hoursText = hours.ToString();
		string minutesText = minutes.ToString();
		string secondsText = seconds.ToString();
		if (minutes < 10L)
		{
			minutesText = "0" + minutes;
		}
		if (seconds < 10L)
		{
			secondsText = "0" + seconds;
		}
		if (hours > 0L)
		{
			return hoursText + "h:" + minutesText + "m:" + secondsText + "s";
		}
		return minutesText + "m:" + secondsText + "s";
	}

	/// <summary>
	/// Uses the same split as ConvertTimeHHMMSS but drops the seconds, truncating rather than
	/// rounding. 3725 gives "1h:02m" and 59 gives "0h:00m".
	/// </summary>
	public static string ConvertTimeHHMM(long time)
	{
		long hours = Mathf.FloorToInt(time / 3600L);
		long minutes = Mathf.FloorToInt((time - hours * 3600L) / 60L);
		long seconds = time - hours * 3600L - minutes * 60L;
		string hoursText = hours.ToString();
		string minutesText = minutes.ToString();
		string secondsText = seconds.ToString();
		if (minutes < 10L)
		{
			minutesText = "0" + minutes;
		}
		if (seconds < 10L)
		{
			secondsText = "0" + seconds;
		}
		if (hours > 0L)
		{
			return hoursText + "h:" + minutesText + "m";
		}
		return "0h:" + minutesText + "m";
	}

	/// <summary>
	/// Returns a fixed 3600, and GetVideoReduceTimeValue derives its value from this one.
	/// </summary>
	public static int GetBannerReduceTimeValue()
	{
		return 3600;
	}

	public static int GetVideoReduceTimeValue()
	{
		// Three times the banner value, which is 10800.
		return Constant.GetBannerReduceTimeValue() * 3;
	}

	public static void ShowMoneyOnWeb(int money)
	{
		// Application.ExternalCall invokes the function named "setMoney" in the hosting web page,
		// passing money as its only argument.
		Application.ExternalCall("setMoney", new object[]
		{
			money
		});
	}
}
