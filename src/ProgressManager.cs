/*
 * Holds the player's save and the game settings in static fields, and provides scoring, level,
 * difficulty and reward lookups on top of them. Init must run before any other member reads save
 * or data. OnStart then caps maxLevel to the map. Callers only mark the save as changed through
 * SaveData. RealSaveAll does the actual writing when the flag is set. CoreSaver keeps one current
 * file name, so each load or save sets the name first.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class ProgressManager
{
	private static string saveFileName = "SaveData.dat";

	private static string dataFileName = "progressData.dat";

	public static bool isWantToSave;

	public static ProgressSave save;

	public static ProgressData data;

	public static void Init()
	{
		save = LoadSave();
		data = LoadGameData();
	}

	public static void OnStart()
	{
		// Hints load after Init has filled save and data. Capping maxLevel needs the saga view to
		// be built already.
		GameCore.hintsManager.LoadHintsSave();
		data.maxLevel = Mathf.Min(data.maxLevel, GetMaxLevel());
	}

	public static int GetMaxLevel()
	{
		int cakesNumber = CakesManager.Instance.GetLayersNumber() + 1;
		int count = GameCore.uiManager.sagaView.points.Count;
		Debug.LogError("_cakesNumber = " + cakesNumber);
		Debug.LogError("_sagaPoints = " + count);
		Debug.LogError("data.maxLevel = " + data.maxLevel);
		return count;
	}

	/// <summary>
	/// Multiplies the price for the level by the difficulty factor. For example, level 2 at
	/// difficulty 0 gives 1 × 320 = 320, and at difficultyNum -3 gives 0.7 × 320 = 224.
	/// </summary>
	public static float GetLevelUpPoints(int level)
	{
		if (level < data.levelPrice.Length)
		{
			return GetDifficulty() * data.levelPrice[level];
		}
		return GetDifficulty() * data.levelPrice[data.levelPrice.Length - 1];
	}

	/// <summary>
	/// gameScore always accumulates and is clamped at 0. On level 1 the current score does not
	/// move, but SetScore still runs to refresh the UI and mark the save.
	/// </summary>
	public static int AddScore(int points)
	{
		save.gameScore += points;
		if (save.gameScore < 0)
		{
			save.gameScore = 0;
		}
		if (save.level == 1)
		{
			points = 0;
		}
		return SetScore(save.currentScore + points);
	}

	/// <summary>
	/// At or above maxLevel every score becomes 0.
	/// </summary>
	public static int SetScore(int points)
	{
		if (save.level >= data.maxLevel)
		{
			points = 0;
		}
		save.currentScore = points;
		if (save.currentScore < 0)
		{
			save.currentScore = 0;
		}
		if (save.level == 1)
		{
			GameCore.uiManager.UpdateScoreTogether(2f);
		}
		else
		{
			GameCore.uiManager.UpdateScore(1f);
		}
		SaveData();
		return save.currentScore;
	}

	/// <summary>
	/// A negative difficulty climbs by 2 per level and otherwise by 1. For example, -3 goes to -1.
	/// The UI refresh runs even when the level is capped.
	/// </summary>
	public static int LevelUp()
	{
		if (save.level < data.maxLevel)
		{
			save.currentScore = 0;
			save.level++;
			if (save.difficultyNum < 0)
			{
				AddDifficulty(2);
			}
			else
			{
				AddDifficulty(1);
			}
			SaveData();
		}
		GameCore.uiManager.UpdateScoreImmidiately();
		GameCore.uiManager.UpdateLevelText();
		return save.level;
	}

	/// <summary>
	/// Looks up the reward by level gap and reuses the last entry past the end. For example, a gap
	/// of 12 gives 5.
	/// </summary>
	public static int GetCoinsNum(int _level)
	{
		int levelGap = _level - save.level;
		if (levelGap < data.coinsTimeDepthReward.Length)
		{
			return data.coinsTimeDepthReward[levelGap];
		}
		if (levelGap >= data.coinsTimeDepthReward.Length)
		{
			return data.coinsTimeDepthReward[data.coinsTimeDepthReward.Length - 1];
		}
		return 0;
	}

	public static int GetExpNum(int _level)
	{
		int levelGap = _level - save.level;
		if (levelGap < data.cakeDepthExp.Length)
		{
			return data.cakeDepthExp[levelGap];
		}
		if (levelGap >= data.cakeDepthExp.Length)
		{
			return data.cakeDepthExp[data.cakeDepthExp.Length - 1];
		}
		return 0;
	}

	public static ProgressSave LoadSave()
	{
		// savePath depends on the current file name, so it must be set before the File.Exists
		// check.
		CoreSaver.setSaveFileName(saveFileName);
		ProgressSave defaultSave = new ProgressSave();
		if (File.Exists(CoreSaver.savePath))
		{
			try
			{
				ProgressSave loadedSave = CoreSaver.LoadBinaryData<ProgressSave>();
				if (loadedSave != null)
				{
					Debug.Log("LOAD SAVE SUCCESS! Level = " + loadedSave.level);
					// Only fields that load as null, such as lists missing from the file, take the
					// defaults from a fresh ProgressSave. Value-type fields keep whatever was
					// loaded.
					FieldInfo[] fields = loadedSave.GetType().GetFields();
					foreach (FieldInfo fieldInfo in fields)
					{
						if (fieldInfo.GetValue(loadedSave) == null)
						{
							Debug.LogError(fieldInfo.Name + " [old = " + fieldInfo.GetValue(loadedSave)+ "] [new = " + fieldInfo.GetValue(defaultSave)+ "]");
							fieldInfo.SetValue(loadedSave, fieldInfo.GetValue(defaultSave));
						}
					}
					return loadedSave;
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error LOAD SAVE! " + ex.Message);
			}
		}
		// Reached when the file is missing, the loader returns null, or it throws. In each case a
		// fresh save is used.
		Debug.LogError("CANT LOAD SAVE! CREATING NEW SAVE...");
		return new ProgressSave();
	}

	/// <summary>
	/// Only sets the dirty flag. Many changes in a row therefore lead to a single write in
	/// RealSaveAll.
	/// </summary>
	public static void SaveData()
	{
		isWantToSave = true;
	}

	public static void RealSaveAll()
	{
		if (isWantToSave)
		{
			isWantToSave = false;
			save.saveNum++;
			Grid.Instance.SaveGrid();
			if (PlayFabManager.isLogin)
			{
				PlayFabManager.Instance.UpdateUserData();
			}
			GameCore.hintsManager.SaveHints();
			// This line resets the shared CoreSaver file name. Without it, the save could go to
			// whichever file was named last, such as the game data file.
			CoreSaver.setSaveFileName(saveFileName);
			CoreSaver.SaveBinaryData(save);
		}
	}

	public static ProgressData LoadGameData()
	{
		CoreSaver.setSaveFileName(dataFileName);
		ProgressData defaultData = new ProgressData();
		if (File.Exists(CoreSaver.savePath))
		{
			// Unlike LoadSave, this has no try/catch, so an exception while reading goes to the
			// caller.
			ProgressData loadedData = CoreSaver.LoadBinaryData<ProgressData>();
			if (loadedData != null)
			{
				Debug.Log("LOAD GAME DATA SUCCESS!");
				FieldInfo[] fields = loadedData.GetType().GetFields();
				foreach (FieldInfo fieldInfo in fields)
				{
					if (fieldInfo.GetValue(loadedData) == null)
					{
						Debug.LogError(fieldInfo.Name + " [old = " + fieldInfo.GetValue(loadedData) + "] [new = " + fieldInfo.GetValue(defaultData) + "]");
						fieldInfo.SetValue(loadedData, fieldInfo.GetValue(defaultData));
					}
				}
				return loadedData;
			}
		}
		Debug.LogError("CANT LOAD GAME DATA! CREATING NEW DATA FILE...");
		return new ProgressData();
	}

	public static void SaveGameData()
	{
		CoreSaver.setSaveFileName(dataFileName);
		CoreSaver.SaveBinaryData(data);
	}

	/// <summary>
	/// Maps difficultyNum to a factor. Negative steps index difficultyMinus by their absolute
	/// value, positive steps index difficultyPlus, and both use the last entry past the end. Zero
	/// gives difficultyDefault.
	/// </summary>
	public static float GetDifficulty()
	{
		if (save.difficultyNum < 0)
		{
			if (-save.difficultyNum < data.difficultyMinus.Length)
			{
				return data.difficultyMinus[-save.difficultyNum];
			}
			return data.difficultyMinus[data.difficultyMinus.Length - 1];
		}
		if (save.difficultyNum > 0)
		{
			if (save.difficultyNum < data.difficultyPlus.Length)
			{
				return data.difficultyPlus[save.difficultyNum];
			}
			return data.difficultyPlus[data.difficultyPlus.Length - 1];
		}
		return data.difficultyDefault;
	}

	/// <summary>
	/// Clamps the result to ±(Length - 1) of the matching table. For example, 9 + 2 = 11 becomes
	/// 10.
	/// </summary>
	public static void AddDifficulty(int _step)
	{
		if (save.level <= data.difficultyStartLevel)
		{
			return;
		}
		save.difficultyNum += _step;
		if (save.difficultyNum < 0 && -save.difficultyNum >= data.difficultyMinus.Length)
		{
			save.difficultyNum = -(data.difficultyMinus.Length - 1);
		}
		if (save.difficultyNum > 0 && save.difficultyNum >= data.difficultyPlus.Length)
		{
			save.difficultyNum = data.difficultyPlus.Length - 1;
		}
		SaveData();
	}

	/// <summary>
	/// Stores _id as the current id and returns true if it was recorded before. A new id is added
	/// to the list and marks the save as changed.
	/// </summary>
	public static bool CheckIsFacebookId(string _id)
	{
		if (save.facebookCurrentId != _id)
		{
			save.facebookCurrentId = _id;
		}
		foreach (string facebookId in save.facebookIds)
		{
			if (facebookId == _id)
			{
				return true;
			}
		}
		save.facebookIds.Add(_id);
		SaveData();
		return false;
	}
}
