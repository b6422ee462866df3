/*
 * Keeps two move records, one for the current level and one cumulative, loads both from binary
 * files in Start and writes both back after every move through UpdateInGameStats. Each move adds
 * direction counts, elapsed time, per-cell level offsets and the region holding the highest cell.
 * SendLevelStatsEvent turns the level record into ratios, picks a player type and sends the
 * results. SendCustom fans events out to Unity, Facebook and Google Analytics according to
 * ProgressManager flags, and sends nothing when the last connection test failed. Most other Send
 * methods also log PlayFab events and push running totals to leaderboards.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Reflection;
using System.Linq;
using UnityEngine.Analytics;
using PlayFabAnalytics;
using MiniJSON;
using Facebook.Unity;

[Serializable]
public class StatisticData {
	public int movesUp;
	public int movesDown;
	public int movesLeft;
	public int movesRight;
	public int movesTotal = 1;
	public float movesTimeTotal;
	/// <summary>
	/// Sized from Constant.curGridx and curGridy when the record is built; UpdateStatistic indexes
	/// it by the positions in the move's cell lists, so those lists must fit inside it.
	/// </summary>
	public int[,] cellsLevels = new int[Constant.curGridx, Constant.curGridy];
	public int cellOnGrid;

	public int inCornerLeftUp;
	public int inCornerRightUp;
	public int inCornerLeftDown;
	public int inCornerRightDown;
	public int inCenter;
	/// <summary>
	/// Set on totalStatistic by SendLevelStatsEvent and reported to PlayFab as its integer value.
	/// </summary>
	public PlayerType type;

	public int hintUsedTotal;
	public int watchedAdTotal;
	public int invatedFriendsTotal;
	public int joinedFriendsTotal;
	public int spentCoinsTotal;
}

public class Statistic : MonoBehaviour {
	/// <summary>
	/// setSaveFileName selects one of these two names before each CoreSaver load or save, since
	/// CoreSaver holds a single current path.
	/// </summary>
	private string totalStatisticFileName = "TotalStatisticData.dat";
	private string levelStatisticFileName = "LevelStatisticData.dat";

	public GoogleAnalyticsV4 googleAnalytics;

	/// <summary>
	/// Assigned in Awake, so Instance is null before this component has woken.
	/// </summary>
	private static Statistic _instance;
	public static Statistic Instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// Real time of the previous move; 0 means no move has been timed yet, so the first move adds
	/// no time.
	/// </summary>
	private float lastTime = 0.0f;
	private StatisticData totalStatistic;
	private StatisticData levelStatistic;

	private void Awake() {
		// GetComponent returns this same component; googleAnalytics must be assigned, and its
		// bundle fields are filled before OnAwake is called.
		_instance = GetComponent<Statistic> ();
		googleAnalytics.bundleIdentifier = CurrentBundleVersion.bundleId;
		googleAnalytics.bundleVersion = CurrentBundleVersion.build;
		googleAnalytics.OnAwake ();
	}

	// Use this for initialization
	void Start () {
		//Load Statistic
		totalStatistic = LoadStatistic (totalStatisticFileName);
		// LoadStatistic never returns null, so both records are usable after Start.
		levelStatistic = LoadStatistic (levelStatisticFileName);
		Debug.Log(" STATISTIC! totalStatistic = "+totalStatistic);
		Debug.Log(" STATISTIC! levelStatistic = "+levelStatistic);
	}

	//Loading Binary Game Statistic Data
	public StatisticData LoadStatistic(string saveFileName) {
		//Load data
		CoreSaver.setSaveFileName (saveFileName);
		StatisticData _defaultStat = new StatisticData();
		if (File.Exists (CoreSaver.savePath)) {
			try {
				StatisticData _result = CoreSaver.LoadBinaryData <StatisticData> ();
				if (_result != null) {
					Debug.Log("LOAD STATISTIC SUCCESS! Moves = "+_result.movesTotal);
					//Compare Result with Default Values
					FieldInfo[] _fields = _result.GetType ().GetFields ();
					foreach (FieldInfo _f in _fields) {
						object _newVal = _f.GetValue (_defaultStat);
						object _val = _f.GetValue (_result);
						if (_val == null) {
							Debug.LogError (_f.Name+" [old = "+_val+"] [new = "+_newVal+"]");
							_f.SetValue (_result, _newVal);
						}
					}
					return _result;
				}
			} catch (Exception _ex) {
				// The exception is only logged; control falls through to the new default record
				// below.
				Debug.LogError("Error LOAD STATISTIC! "+_ex.Message);
			}
		}

		//Default Data
		Debug.LogError("CANT LOAD STATISTIC! CREATING NEW STATISTIC...");
		return new StatisticData();
	}

	//Saving Binary Game Statistic Data
	public void SaveStatistic() {
		// Writes the level record first and the total record second, leaving CoreSaver pointed at
		// the total file afterwards.
		CoreSaver.setSaveFileName (levelStatisticFileName);
		CoreSaver.SaveBinaryData (levelStatistic);
		CoreSaver.setSaveFileName (totalStatisticFileName);
		CoreSaver.SaveBinaryData (totalStatistic);
	}

	/// <summary>
	/// Applies one move to both records, then saves both to disk, so every move costs two file
	/// writes.
	/// </summary>
	public void UpdateInGameStats(MoveDirection _move, List<List<Cell>> _cells) {
		// Both records time the move from the same last move.
		float _lastTime = lastTime;
		// UpdateStatistic overwrites lastTime with the current time; restoring it lets the total
		// record measure from the same previous move, e.g. moves at 10.0s and 12.5s add 2.5 to
		// both records.
		UpdateStatistic (levelStatistic, _move, _cells);
		lastTime = _lastTime;
		UpdateStatistic (totalStatistic, _move, _cells);
		SaveStatistic ();
	}
	//player statistic moves
	private void UpdateStatistic(StatisticData _stat, MoveDirection _move, List<List<Cell>> _cells) {
		_stat.movesTotal++;
		// A direction outside these four still counts in movesTotal but in no direction field.
		switch (_move) {
		case MoveDirection.down:
			_stat.movesDown++;
			break;
		case MoveDirection.up:
			_stat.movesUp++;
			break;
		case MoveDirection.left:
			_stat.movesLeft++;
			break;
		case MoveDirection.right:
			_stat.movesRight++;
			break;
		}

		// lastTime is shared by both level and total records; UpdateInGameStats gives each call
		// the same start.
		if (lastTime != 0.0f) {
			// Example: previous move at 10.0s and this call at 12.5s adds 2.5 seconds.
			_stat.movesTimeTotal += (Time.realtimeSinceStartup - lastTime);
		}
		lastTime = Time.realtimeSinceStartup;

		// For each occupied cell, adds its level minus the player's current level at that
		// position, and counts it in cellOnGrid; e.g. a level 5 cell while save.level is 3 adds 2.
		// Both sums grow across moves.
		for (int i = 0; i < _cells.Count; i++) {
			for (int j = 0; j < _cells [i].Count; j++) {
				if (_cells [i] [j].level > 0) {
					_stat.cellsLevels [i, j] += (_cells [i] [j].level - ProgressManager.save.level);
					_stat.cellOnGrid++;
				}
			}
		}

		//Place
		List<Cell> mergedCells = new List<Cell>();
		foreach(List<Cell> row in _cells) {
			foreach(Cell _c in row) {
				mergedCells.Add(_c);
			}
		}
		// Needs at least one cell, since Last throws on an empty list; OrderBy is stable, so among
		// equal highest levels the one latest in row order wins.
		Vector2 _maxL = mergedCells.OrderBy(x => x.level).ToList().Last().LogicPos;
		// Each corner region is a corner of the 4x4 coordinates plus its two neighbours; e.g. a
		// highest cell at (3,1) counts as inCornerRightUp, while (1,1) or (2,2) fall to inCenter.
		if (_maxL == new Vector2 (0, 0) || _maxL == new Vector2 (0, 1) || _maxL == new Vector2 (1, 0)) {
			_stat.inCornerLeftUp++;
		} else if (_maxL == new Vector2 (2, 0) || _maxL == new Vector2 (3, 0) || _maxL == new Vector2 (3, 1)) {
			_stat.inCornerRightUp++;
		} else if (_maxL == new Vector2 (3, 2) || _maxL == new Vector2 (3, 3) || _maxL == new Vector2 (2, 3)) {
			_stat.inCornerRightDown++;
		} else if (_maxL == new Vector2 (0, 2) || _maxL == new Vector2 (0, 3) || _maxL == new Vector2 (1, 3)) {
			_stat.inCornerLeftDown++;
		} else {
			_stat.inCenter++;
		}
	}

	/// <summary>
	/// Only the level record is replaced; totals carry on, and both are written at once.
	/// </summary>
	public void ResetLevelStats() {
		levelStatistic = new StatisticData ();
		SaveStatistic ();
	}

	public void SendLevelStatsEvent() {
		// All ratios divide by movesTotal, which includes its starting 1; e.g. 5 left moves with
		// movesTotal 21 give about 0.24.
		float _left = (float)levelStatistic.movesLeft/(float)levelStatistic.movesTotal;
		float _right = (float)levelStatistic.movesRight/(float)levelStatistic.movesTotal;
		float _up = (float)levelStatistic.movesUp/(float)levelStatistic.movesTotal;
		float _down = (float)levelStatistic.movesDown/(float)levelStatistic.movesTotal;
		float _cornerLeftUp = (float)levelStatistic.inCornerLeftUp/(float)levelStatistic.movesTotal;
		float _cornerLeftDown = (float)levelStatistic.inCornerLeftDown/(float)levelStatistic.movesTotal;
		float _cornerRightUp = (float)levelStatistic.inCornerRightUp/(float)levelStatistic.movesTotal;
		float _cornerRightDown = (float)levelStatistic.inCornerRightDown/(float)levelStatistic.movesTotal;

		PlayerType _type = PlayerType.None;
		// Snake wins if over 90% of moves ended with the highest cell in one corner; otherwise
		// Deer needs each direction above 10%; anything else is Racoon, so None never remains.
		// Example: directions 0.5, 0.3, 0.15, 0.04 give Racoon.
		if (_cornerLeftUp > 0.9f || _cornerLeftDown > 0.9f || _cornerRightUp > 0.9f || _cornerRightDown > 0.9f) {
			_type = PlayerType.Snake;
		} else if (_left > 0.1f && _right > 0.1f && _up > 0.1f && _down > 0.1f) {
			_type = PlayerType.Deer;
		} else {
			_type = PlayerType.Racoon;
		}
		Debug.Log ("Player Type: slides - "+_left+" | "+_right+" | "+_up+" | "+_down);
		Debug.Log ("Player Type: corners - "+_cornerLeftUp+" | "+_cornerLeftDown+" | "+_cornerRightUp+" | "+_cornerRightDown);
		Debug.Log ("Player Type: "+_type);
		// Changed in memory only; it reaches disk with the next SaveStatistic.
		totalStatistic.type = _type;

		SendCustom ("Player Type", "Level_"+ ProgressManager.save.level, _type.ToString(), 1);

		// Milliseconds per move; e.g. 30 seconds over movesTotal 60 gives 500.
		int _timePer = (int)(1000 * levelStatistic.movesTimeTotal / levelStatistic.movesTotal);
		SendCustom ("InGame", "Time per Move (ms)", "Level_"+ ProgressManager.save.level, _timePer);

		// Sends one event per grid position, labelled from 1, so a 4x4 grid sends 16 events.
		for (int i = 0; i < levelStatistic.cellsLevels.GetLength (0); i++) {
			for (int j = 0; j < levelStatistic.cellsLevels.GetLength (1); j++) {
				string _desc = "Cell ("+(i+1)+" "+(j+1)+")";
				SendCustom ("InGame", "Cells Levels", _desc, levelStatistic.cellsLevels [i, j]);
			}	
		}

		SendCustom ("InGame", "Cells on Grid", "Level_"+ ProgressManager.save.level, levelStatistic.cellOnGrid);
	}

	/// <summary>
	/// The rank value is PlayerType as an integer, with the mapping spelled out in the statistic
	/// name.
	/// </summary>
	public List<PlayFab.ClientModels.StatisticUpdate> GetStatisticsParams() {
		return new List<PlayFab.ClientModels.StatisticUpdate> {
			new PlayFab.ClientModels.StatisticUpdate {
				StatisticName = "Levels", Value = ProgressManager.save.level
			},
			new PlayFab.ClientModels.StatisticUpdate {
				StatisticName = "Cakes", Value = ProgressManager.save.maxCakeLevel
			},
			new PlayFab.ClientModels.StatisticUpdate {
				StatisticName = "Rank (none-0,deer-1,racoon-2,snake-3)", Value = (int)totalStatistic.type
			}
		};
	}

	/// <summary>
	/// Reads current progress, money and lives at call time.
	/// </summary>
	public static Dictionary<string, object> GetDefaultParams() {
		Dictionary<string, object> _params = new Dictionary<string, object> () {
			{ "level", ProgressManager.save.level },
			{ "max_cake_level", ProgressManager.save.maxCakeLevel },
			{ "coins", MoneyControl.GetMoney() },
			{ "hearts", LivesControl.GetLives() }
		};
		return _params;
	}

	/// <summary>
	/// Unity and Facebook get the action as event name with all four values as parameters; Google
	/// gets category, action, label and value. PlayFab is not sent from here.
	/// </summary>
	public void SendCustom(string _category, string _action, string _desc, int _value) {
		if (!ConnectionTest.lastResult) { return; }
		Dictionary<string, object> eventData = new Dictionary<string, object> () {
			{ "category", _category }, { "action", _action },
			{ "type", _desc },
			{ "value", _value }
		};
		if (ProgressManager.data.isUnityAnalytics) {
			Analytics.CustomEvent(_action, eventData);
		}
		if (ProgressManager.data.isFacebookAnalytics) {
			FB.LogAppEvent(_action, null, eventData);
		}
		if (ProgressManager.data.isGoogleAnalytics) {
			googleAnalytics.LogEvent(
				new EventHitBuilder()
				.SetEventCategory(_category)
				.SetEventAction(_action)
				.SetEventLabel(_desc)
				.SetEventValue(_value)
			);
		}
	}

	public void SendLevelComplete() {
		// The event names are sent exactly as spelled here and in PlayFabManager.LogEvent.
		SendCustom ("InGame", "LevelComlete", "Level_"+ ProgressManager.save.level, ProgressManager.save.level);
		PlayFabManager.LogEvent ("Level_Comlete_"+ ProgressManager.save.level);
		PlayFabManager.UpdateUserStatistics ();
	}

	public void SendLevelExperience(int _exp) {
		SendCustom ("InGame", "Experience", "Level_"+ ProgressManager.save.level, _exp);
	}

	public void SendLevelDifficulty() {
		// The label gets a plus sign only when positive: 2 becomes "+2", -1 stays "-1", 0 stays
		// "0".
		SendCustom ("Difficulty", "Level_"+ ProgressManager.save.level, 
			(ProgressManager.save.difficultyNum > 0 ? "+" : string.Empty)+ProgressManager.save.difficultyNum, 
			ProgressManager.save.difficultyNum);
	}

	public void SendUseHint(string _hint) {
		// Running totals such as this one are kept in memory and saved with the next
		// SaveStatistic, after a move or a level reset.
		totalStatistic.hintUsedTotal++;
		SendCustom ("Hints", "Hint Used", _hint, 1);
		SendCustom ("Hints", "Level_"+ ProgressManager.save.level, _hint, 1);
		PlayFabManager.LogEvent ("Hint_Used_"+_hint);
		PlayFabManager.UpdateLeaderBoard ("Total Hints used", totalStatistic.hintUsedTotal);
	}

	public void SendEndGame() {
		// Sent as a whole percentage of the points needed to level up; e.g. a ratio of 0.75
		// becomes 75.
		float _percent = ProgressManager.save.currentScore / ProgressManager.GetLevelUpPoints (ProgressManager.save.level);
		SendCustom ("InGame", "End Game", "Level_"+ ProgressManager.save.level, (int)(100.0f * _percent));
		PlayFabManager.LogEvent ("End_Game");
	}

	public void SendAfterEndGame(string _desc) {
		// The value sent is the hearts count at call time.
		SendCustom ("InGame", "After End Game", _desc, ProgressManager.save.hearts);
		PlayFabManager.LogEvent ("After_End_Game_"+_desc);
	}

	public void SendLostHeart() {
		SendCustom ("InGame", "Lost Heart", "Level_"+ ProgressManager.save.level, ProgressManager.save.hearts);
	}

	public void SendAskFriends(int num) {
		// Adds every invited friend, so one call with num 3 raises the total by 3.
		totalStatistic.invatedFriendsTotal += num;
		SendCustom ("Social", "Friends", "Asked", num);
		PlayFabManager.LogEvent ("Friends_Asked_"+ num);
		PlayFabManager.UpdateLeaderBoard ("Total Friends try invate", totalStatistic.invatedFriendsTotal);
	}

	public void SendFriendsAdded() {
		totalStatistic.joinedFriendsTotal++;
		SendCustom ("Social", "Friends", "Added", 1);
		PlayFabManager.LogEvent ("Friends_Added_1");
		PlayFabManager.UpdateLeaderBoard ("Total Friends joined", totalStatistic.joinedFriendsTotal);
	}

	public void SendRateUs(int num) {
		SendCustom ("Social", "RateUs", "Rate", num);
		// Two events per rating: one under the common "Rate" label and one under a label per
		// rating value.
		SendCustom ("Social", "RateUs", "Rate_"+num, num);
		PlayFabManager.LogEvent ("Rate_Us_"+num);
	}

	public void SendDontRateUs(int num) {
		SendCustom ("Social", "RateUs", "Close", num);
		SendCustom ("Social", "RateUs", "Close_"+num, num);
		PlayFabManager.LogEvent ("Close_Rate_Us_"+num);
	}

	public void SendClickRateUsStar(int num) {
		// Each star click is sent with value 1 and the star number in the label.
		SendCustom ("Social", "RateUs", "StarClick_"+num, 1);
		PlayFabManager.LogEvent ("Star_Click_"+num);
	}

	public void SendSharePost() {
		// Plain and cake shares log the same PlayFab events, so only the SendCustom action tells
		// them apart.
		SendCustom ("Social", "Share", "Share_Post", 1);
		PlayFabManager.LogEvent ("Share_to_Facebook");
	}

	public void SendShareNonConnected() {
		SendCustom ("Social", "Share", "Share_Not_conected", 1);
		PlayFabManager.LogEvent ("Share_Not_conected");
	}

	public void SendShareCancel() {
		SendCustom ("Social", "Share", "Cansel_Share", 1);
		PlayFabManager.LogEvent ("Cansel_Share");
	}

	public void SendShareCakePost(int num) {
		// The cake number goes into the label, while the value is always 1.
		SendCustom ("Social", "Share_Cake", "Share_Cake_"+num, 1);
		PlayFabManager.LogEvent ("Share_to_Facebook");
	}

	public void SendShareCakeNonConnected() {
		SendCustom ("Social", "Share_Cake", "Share_Not_conected", 1);
		PlayFabManager.LogEvent ("Share_Not_conected");
	}

	public void SendShareCakeCancel() {
		SendCustom ("Social", "Share_Cake", "Cansel_Share", 1);
		PlayFabManager.LogEvent ("Cansel_Share");
	}

	public void SendSpentMoney(int _amount, string _product) {
		// Adds the amount to the spent total, then pushes the new total to the leaderboard.
		totalStatistic.spentCoinsTotal += _amount;
		SendCustom ("Money", "SpentCoins", _product, _amount);
		PlayFabManager.LogEvent ("Spent_Coins_"+_product);
		PlayFabManager.UpdateLeaderBoard ("Total Coins spent", totalStatistic.spentCoinsTotal);
	}

	public void SendWatchedAds(string _type) {
		// Counts one ad per call, whatever its type.
		totalStatistic.watchedAdTotal++;
		SendCustom ("Money", "Watched Ads", _type, 1);
		PlayFabManager.LogEvent ("Watched_Ads_"+_type);
		PlayFabManager.UpdateLeaderBoard ("Total Watched Ads", totalStatistic.watchedAdTotal);
	}

	/// <summary>
	/// Builds its own parameters instead of using SendCustom, using Facebook's tutorial completion
	/// keys, and also logs to PlayFab when enabled; _status becomes "1" or "0" for Facebook and 1
	/// or 0 for Google.
	/// </summary>
	public void SendTutorialEvent(string _step, string _desc, bool _status = true) {
		if (!ConnectionTest.lastResult) { return; }
		//facebook
		string _category = "Tutorial";
		Dictionary<string, object> _params =  new Dictionary<string, object>{
			{ "fb_content_id", _step },
			{ "fb_description", _desc },
			{ "fb_success", (_status ? "1" : "0")}
		};

		if (ProgressManager.data.isUnityAnalytics) {
			Analytics.CustomEvent(_category, _params);
		}
		if (ProgressManager.data.isPlayFabAnalytics) {
			PlayFabManager.LogEvent (_category+"_"+_step);
		}
		if (ProgressManager.data.isFacebookAnalytics) {
			FB.LogAppEvent("fb_mobile_tutorial_completion", null, _params);
		}
		if (ProgressManager.data.isGoogleAnalytics) {
			googleAnalytics.LogEvent(
				new EventHitBuilder()
				.SetEventCategory(_category)
				.SetEventAction(_step)
				.SetEventLabel(_desc)
				.SetEventValue(_status ? 1 : 0)
			);
		}
	}

	/// <summary>
	/// Unity receives the exact decimal amount; the other services get it as float, and Google
	/// event values truncate it to a whole number, e.g. 4.99 becomes 4.
	/// </summary>
	public void SendPurchase(decimal _amount, string _curency, string _productid, string _receipt = null, string _signature = null) {
		if (!ConnectionTest.lastResult) { return; }
		//facebook
		string _cat = "Money";
		string _af = "Purchase";
		string _lvl = "Level_"+ ProgressManager.save.level;
		float _amt = (float)_amount;
		Dictionary<string, object> _params =  new Dictionary<string, object>{
			{ "fb_content_id", _af },
			{ "fb_content_type", _productid },
			{ "fb_num_items", _amt },
			{ "fb_currency", _curency }
		};

		if (ProgressManager.data.isUnityAnalytics) {
			Analytics.Transaction (_productid, _amount, _curency, _receipt, _signature);
		}
		if (ProgressManager.data.isPlayFabAnalytics) {
			PlayFabManager.LogEvent (_af+"_"+ _productid);
		}
		if (ProgressManager.data.isFacebookAnalytics) {
			FB.LogPurchase(_amt, _curency, _params);
		}
		if (ProgressManager.data.isGoogleAnalytics) {
			// The product id is used as transaction ID, with tax and shipping sent as zero.
			googleAnalytics.LogTransaction (new TransactionHitBuilder ()
				.SetTransactionID (_productid)
				.SetAffiliation (_af)
				.SetRevenue (_amt)
				.SetTax (0d)
				.SetShipping (0d)
				.SetCurrencyCode (_curency));
			googleAnalytics.LogEvent(
				new EventHitBuilder()
				.SetEventCategory(_cat)
				.SetEventAction(_af)
				.SetEventLabel(_productid)
				.SetEventValue((long)_amt)
			);
			googleAnalytics.LogEvent(
				new EventHitBuilder()
				.SetEventCategory(_af)
				.SetEventAction(_lvl)
				.SetEventLabel(_productid)
				.SetEventValue((long)_amt)
			);
			//Buyers Statistic
			if (PlayFabManager.isLogin) {
				if (FB.IsLoggedIn) {
					googleAnalytics.LogEvent (
						new EventHitBuilder ()
						.SetEventCategory (_af)
						.SetEventAction (_productid)
						.SetEventLabel (FacebookInGame.Instance.mySelf.name 
							+ " fb_id=" + FacebookInGame.Instance.mySelf.id 
							+ " (" + PlayFabManager.account.PlayFabId + ")")
						.SetEventValue (1)
					);
				} else {
					googleAnalytics.LogEvent (
						new EventHitBuilder ()
						.SetEventCategory (_af)
						.SetEventAction (_productid)
						.SetEventLabel ("None (" + PlayFabManager.PlayFabId + ")")
						.SetEventValue (1)
					);
				}
			}
		}
	}
}
