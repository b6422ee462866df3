/*
 * Keeps the playing field as a column-indexed grid of Cell objects (Cells[x][y]) plus a parallel
 * grid of background cells, and runs a merge game on it. Move slides and merges tile levels in one
 * of four directions, records undo data and hands the moved cells to MoveCellsAnimation, whose
 * timed coroutine ends in MoveCellComplete; there score, combos, new cake levels, level-up, the
 * next random tile and saving are handled. Undo goes through BackToPrevios, which replays the
 * stored move backwards with previosMove set, so MoveCellComplete takes its restore branch and
 * pops the newest entry from each backMoves list. backMovesCounter and the five backMoves lists
 * are shared by Move, SaveMove, MoveCellComplete, BackToPrevios and SaveFieldSteps and have to
 * stay in step. When no empty cell and no equal neighbours remain, EndGame clears the field and
 * starts a timer whose expiry restarts the session with the highest tile kept.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;


/// <summary>
/// Attached to the grid object; the cells it manages are taken from the preset startCells and
/// startBackCells arrays, not instantiated.
/// </summary>
public class  Grid : MonoBehaviour  
{
	/// <summary>
	/// Set in Awake; Instance returns null before that.
	/// </summary>
	private static Grid _instance;
	
	/// Singleton realization
	public static Grid Instance
	{
		get
		{
			return _instance;
		}
	}
	/// Define the grid size of the field
	private static Vector2 _size = new Vector2(Constant.curGridx, Constant.curGridy);
	/// Define the grid size of the field in case of autodetecting all these parameters by script code
	public static Vector2 Size
	{
		
		get
		{
			return _size;
		} 
		set
		{
			_size = value;
		}
	}
	/// Define the size of thr square cell
	
	private static Vector2 _cellSize;
	/// <summary>
	/// Copied from CellSize when Centroid places cell (0,0), then used as the collider size of
	/// every front cell.
	/// </summary>
	private Vector2 CellRealSize;
	
	/// <summary>
	/// Filled only by optimalCellSize and zero until that runs.
	/// </summary>
	public static Vector2 CellSize
	{
		
		get
		{
			return _cellSize;
		}
	}
	
	/// Grid offset
	private static Vector2 _sizeOffset;
	
	/// number of moves kept for going back
	public static int maxBackMoves = 20;
	
	/// List of Cells representing the field
	private List<List<Cell>> _cells = new List<List<Cell>>();
	/// <summary>
	/// The outer index is the column x (0 to Size.x - 1) and the inner index the row y, as Create
	/// builds them; a set visible flag marks an occupied cell and level holds the tile value.
	/// </summary>
	public List<List<Cell>> Cells
	{
		get
		{
			return _cells;
		}
		set
		{
			_cells = value;
		}
	}
	
	/// List of Cells levels representing the field in prevoius move
	private List<List<int>> _previoscells;
	/// <summary>
	/// Level snapshot taken by Move and SaveMoveHint before the field changes; the same list object
	/// is pushed into backMoves.LevelQueue, and BackToPrevios drops this reference afterwards.
	/// </summary>
	public List<List<int>> PreviosCellsLevels
	{
		get
		{
			return _previoscells;
		}
		set
		{
			_previoscells = value;
		}
	}
	
	///tip save
	private List<List<int>> nextCellsLevels = new List<List<int>>();
	
	/// To save last move for animation and statistic
	public MoveDirection lastMove;
	
	///transparent back cells
	private List<List<Cell>> _backCells = new List<List<Cell>>();
	
	///transparent back cells
	public List<List<Cell>> backCells
	{
		get
		{
			return _backCells;
		}
		set
		{
			_backCells = value;
		}
	}
	
	/// back game button logic
	public BackMovesLists backMoves = new BackMovesLists();
	
	/// tile balls from prefs
	public List<Sprite> NewTiles = new List<Sprite>();
	
	/// tile Border from prefs
	public List<Color> TilesColors = new List<Color>();
	
	/// grid itself
	public BoxCollider2D collider;
	
	/// to restore recent back position 
	private bool previosMove = false;
	
	///back moves counter between sessions
	public int backMovesCounter = 0;
	
	///back moves file name
	public string backMovesFileName = "backMoves.dat";
	
	/// bottom tiles, turn to battle mode tiles
	public Cell[] startCells;
	
	/// transperent back tiles
	public Cell[] startBackCells;
	
	/// bordered tile sprite
	public Sprite BorederedTiles;
	
	/// transperent back tiles sprite
	public Sprite backCell1;
	/// transperent back tiles sprite
	public Sprite backCell2;

	/// адаптер для пересохранения уровня
	public int saveCakeLevel;
	
	/// настройки сортинга
	public SortInLayer sortInLayer;
	
	/// sort delegat
	private static Func<Cell, int> hf;
	
	/// set grid size
	public void SetSize (Vector2 vec)
	{
		// Only changes the static Size; AddRow, AddColumn, RemoveRow and RemoveColumn call this
		// first and then resize the Cells and backCells lists themselves.
		Size = vec;
	}
	
	///Singleton realization
	/// Getting of grid is enabled from any method without link transfer
	private void Awake() 
	{
		// Called before anything else in this component, ahead of Start, which reads Constant grid
		// values through Create.
		Constant.Init();
		// The component on this same object, so Instance refers to this Grid.
		_instance = GetComponent<Grid>();

		collider = GetComponent<BoxCollider2D>();
	}

	/// Use this for initialization. At start level main domains of operation are loaded and created
	public void Start ()
	{
		GameCore.uiManager.SetViewPositions();
		// Must come before Create, because Create ends in Centroid, which positions cells from the
		// size and offset set here.
		optimalCellSize();
		sortInLayer.SetLayer ();
		
		Create();
		Debug.Log ("FrameRate = " + Application.targetFrameRate);
	}
	
	/// check depth achievements
	public void FindNewMerge ()
	{
		// The depth passed on is the gap between the highest cake level reached and the current
		// level; maxCakeLevel 9 at level 4 gives 5.
		int myachievment = ProgressManager.save.maxCakeLevel - ProgressManager.save.level;
		SocialServicesHelper.CheckAchievementsDepth (myachievment);
	}

	/// send merge to rankbar
	public void SendMergeEvent (int level)
	{
		// The rank total only grows here and is written to PlayerPrefs on each call, so it lasts
		// across sessions until Reset sets it to 0.
		Constant.curRank += level;
		PlayerPrefs.SetInt("curRank", Constant.curRank);
	}

	/// move animation
	public void MoveCellsAnimation (List<CellLight> cells, List<CellLight> targets, float time, bool random)
	{
		// cells[i] moves to targets[i], so both lists need the same length and order; the field
		// stays locked until MoveCellComplete or MovingNothing releases it, and the static Cell
		// counters start fresh for this move.
		GameCore.lockField = true;
		Cell.random = random;
		Cell.points = 0;
		Cell.movedCurrent = 0;
		Cell.movedCount = cells.Count;
		
		// A normal move that shifted nothing goes to MovingNothing; an undo goes on even with no
		// cells, so MoveCellComplete's restore branch still runs after the delay.
		if (cells.Count <= 0 && !previosMove)
		{
			StartCoroutine ("MovingNothing");
			return;
		}
		
		// All target positions are read before any cell starts moving, so a target that is itself
		// in the moving list gives the place where it stood at the start.
		List<Vector3> targetPositions = new List<Vector3> ();
		foreach (CellLight targetCell in targets)
		{
			targetPositions.Add (new Vector3 (targetCell.getExistRealCell ().transform.position.x, targetCell.getExistRealCell ().transform.position.y, targetCell.getExistRealCell ().transform.position.z));
		}
		
		Debug.Log ("START MOVING " + cells.Count + " Cells");
		for (int i = 0; i < cells.Count; i++)
		{
			Cell cell = cells [i].getExistRealCell ();
			// Each moving cell is reset to normal scale with its shine layer hidden before the
			// slide starts.
			cell.transform.localScale = new Vector3 (1, 1, 1);
			cell.LayerShine.gameObject.SetActive (false);
			cell.MoveToPosition (targetPositions [i], time);
			cell.target = targets [i];
			cell.DeformCellAnimation ();
		}
		// Started by name so StopCoroutine with the same name at the top of MoveCellComplete can
		// cancel it; with the 0.1 second time Move uses, completion runs 0.2 seconds later.
		StartCoroutine ("MoveCellCompleteHard", time);
	}

	/// movement when there is nothing to move
	public IEnumerator MovingNothing ()
	{   
		Debug.Log ("END MOVING NOTHING");
		
		// Nothing changed, so the field is unlocked at once; the end-of-game check still runs,
		// since a full field with no equal neighbours also ends up here.
		GameCore.lockField = false;
		if (!MovesAvailable () && !GameCore.uiManager.IsEndView && !GameCore.isLvlUp)
		{
			StartCoroutine (EndOfGameDelay ());
		}
		
		// The deform animation on every cell and the blocked sound start two frames after the
		// unlock.
		yield return null;
		yield return null;
		
		foreach (List<Cell> cellrow in Cells)
		{
			foreach (Cell cell in cellrow)
			{
				cell.DeformCellAnimation ();
			}
		}
		
		// A move that shifts nothing breaks the combo chain.
		Cell.combo = 0;
		SoundManager.Active.PlayClip ("cake_move_block");
	}
	
	/// Animation completion
	public IEnumerator MoveCellCompleteHard (float time)
	{
		// Waits the slide time plus a 0.1 second margin before completing the move.
		yield return new WaitForSeconds (time + 0.1f);
			
		Debug.Log ("MOVES NOT ENDED!!! TRYING HARD...");
		StartCoroutine (MoveCellComplete ());
	}

	/// <summary>
	/// Animation completion.
	/// Recalculation of the score and level, new cake rampage complete
	/// </summary>
	public IEnumerator MoveCellComplete ()
	{
		// Cancels the pending MoveCellCompleteHard so completion does not run a second time for
		// the same move.
		StopCoroutine ("MoveCellCompleteHard");
		// previosMove is true only while an undo started in BackToPre is being completed; that
		// case is the else branch below.
		if (!previosMove)
		{
			List<CellLight> newmerged = new List<CellLight>();
			foreach (List<Cell> cellrow in Cells)
			{
				foreach (Cell cell in cellrow)
				{
					// A cell that slid away snaps back to its grid slot, and ChangeLevel then
					// redraws it with the level Move already wrote, so the logic state set before
					// the animation becomes visible here.
					if (cell.isAtTheEndPosition)
					{
						cell.isAtTheEndPosition = false;
						cell.transform.position = cell.StartPosition;
					}
					
					cell.ChangeLevel(cell.level);
					// A merged cell scores 2 to the power of (cell level - player level + 1): at
					// level 3 a merge into level 5 adds 2^3 = 8 points. The rank only counts
					// merges up to maxCakeLevel.
					if (cell.merged)
					{
						cell.merged = false;
						cell.PlayMergeCellAnimation ();
						if (cell.level <= ProgressManager.save.maxCakeLevel)
						{   
							UpdateRank (cell.level);
						}
						
						Cell.points += (int)Mathf.Pow (2, cell.level - ProgressManager.save.level + 1);
						newmerged.Add (cell.ToCellLight());
					}
				}
			}
			
			// combo counts consecutive moves with at least one merge; a move without a merge
			// resets it to 0 in the else branch.
			if (newmerged.Count > 0)
			{
				Cell.combo++;
			
				// For combos 1 to 30 each step plays merge_combo_N, and every fifth step also
				// shows the combo text and logs an event; at 5 an extra merge_combo_6 clip is
				// played first.
				if (Cell.combo > 0 && Cell.combo <= 30)
				{
				if (Cell.combo % 5 == 0)
				{
						// присказки каждые 5
						if (Cell.combo == 5)
						{
							SoundManager.Active.PlayClip ("merge_combo_6");
						}
						
						SoundManager.Active.PlayClip ("merge_combo_" + Cell.combo);
					
					GameCore.animationEffects.InfoText (ScriptLocalization.Get("main_text_combo") + " x" + Cell.combo);
						PlayFabManager.LogEvent ("Combo_x" + Cell.combo);
				}
				else 
				{
						// числовая выверка
						SoundManager.Active.PlayClip ("merge_combo_" + Cell.combo);
					}
				}
				else if (Cell.combo > 30)
				{
					// Above 30 the clips cycle: multiples of five replay merge_combo_30 with the
					// text, other steps play merge_combo_26 to merge_combo_29, so combo 33 plays
					// merge_combo_28.
					if (Cell.combo % 5 == 0)
					{
						// присказки каждые 5 после 30-ки
						SoundManager.Active.PlayClip ("merge_combo_30");
						GameCore.animationEffects.InfoText (ScriptLocalization.Get("main_text_combo") + " x" + Cell.combo);
						PlayFabManager.LogEvent ("Combo_x" + Cell.combo);
					}
					else
					{
						// числовая выверка
						SoundManager.Active.PlayClip ("merge_combo_" + (25+Cell.combo%5));
					}
				}
				
				if (Cell.combo > ProgressManager.save.maxCombo)
				{
					ProgressManager.save.maxCombo = Cell.combo;
					GameCenter.ReportScore(ProgressManager.save.maxCombo, GameCenter.comboboardId);
				}
			}
			else 
			{
				SoundManager.Active.PlayClip ("cake_moves");
				Cell.combo = 0;
			}
						
			// Adds the points summed in the loop above and saves the score before the cake checks,
			// which can yield for several seconds.
			ProgressManager.AddScore (Cell.points);
			Constant.SaveScore ();
			
			// Cells whose level passes the highest cake level reached are new records.
			// maxCakeLevel is updated per cell, so a second cell in the same move only counts if
			// it is higher still. The coroutine yields inside this loop, so cake sequences play
			// one after another while the field stays locked.
			foreach (List<Cell> cellrow in Cells)
			{
				foreach (Cell cell in cellrow)
				{
					if (cell.level > ProgressManager.save.maxCakeLevel)
					{
						// The layer type of the new level picks the sequence: first runs the box
						// and throw animations, middle adds a sound, last marks the cake complete.
						CakeLayerType _type = CakesManager.Instance.GetLayerType (cell.level);

						if (_type == CakeLayerType.first)
						{
							// The cell is lowered by one level here for the boxing sequence and
							// raised by one after the throw animation.
							cell.ChangeLevel (cell.level - 1);
							GameCore.animationEffects.InfoText (ScriptLocalization.Get ("main_text_new_cake"));
							SoundManager.Active.PlayClip ("voice_new_cake_event_fantastic");
							GameCore.animationEffects.CakeBox.SetActive (true);
							GameCore.animationEffects.CakeBox.transform.position = cell.gameObject.transform.position;
							GameCore.animationEffects.CakeBoxMesh.SetSprite (CakesManager.Instance.GetSpriteByLevel (cell.level));
							GameCore.animationEffects.CakeBoxAnimation.Play ("CakeBoxing");
							yield return new WaitForSeconds (0.1f);
							cell.SetEmptyCellState ();
							yield return new WaitForSeconds (GameCore.animationEffects.CakeBoxAnimation ["CakeBoxing"].length);
							GameCore.animationEffects.CakeBox.SetActive (false);
							// The tutorial cake index is row-major from the logic position, x + y
							// * curGridx; where curGridx is 4, cell (2,1) gives 6.
							GameCore.tutorial.SetVisibleCake ((int)(cell.LogicPos.x + cell.LogicPos.y * Constant.curGridx), cell.level + 1);
							GameCore.tutorial.Alice.gameObject.SetActive (true);
							GameCore.tutorial.Alice.Play ("throw");
							yield return new WaitForSeconds (GameCore.tutorial.Alice ["throw"].length);
							cell.ChangeLevel (cell.level + 1);
							GameCore.tutorial.Alice.gameObject.SetActive (false);
							
							PlayFabManager.LogEvent ("InGame_New_Cake");
						}

						StarGenerator.Instance.GenerateStar (cell.gameObject.transform.position, CakesManager.Instance.GetLayerNumInCake (cell.level));
						// Updated before the last-layer branch, which looks up the completed cake
						// through maxCakeLevel.
						ProgressManager.save.maxCakeLevel = cell.level;
						
						if (_type == CakeLayerType.middle)
						{
							yield return new WaitForSeconds (0.2f);
							SoundManager.Active.PlayRandomGoodSound ();
						}

						if (_type == CakeLayerType.last)
						{
							GameCore.animationEffects.InfoText (ScriptLocalization.Get ("main_text_cake_complete"));
							SoundManager.Active.PlayClip ("voice_final_cake_event_super_cake");
                            
                            yield return new WaitForSeconds(1f);
							SoundManager.Active.PlayClip ("event_final_cake_shine");
							GameCore.uiManager.LevelCakeBack.Play ("Level_Cake_Shine");
							yield return new WaitForSeconds (GameCore.uiManager.LevelCakeBack ["Level_Cake_Shine"].length);

							// Cake complete achievement
							
							GameCenter.ReportAchievement (100, GameCenter.achievementCakeId + CakesManager.Instance.GetCakeByLevel (cell.level).Number);

							PlayFabManager.LogEvent ("InGame_Cake_Comlete_" + CakesManager.Instance.GetCakeByLevel (ProgressManager.save.maxCakeLevel).Number);

							// On level 1, completing a cake sets the score to one above
							// GetLevelUpPoints for that level, the value the level-up check after
							// this loop compares against.
							if (ProgressManager.save.level == 1)
							{
								ProgressManager.SetScore ((int)ProgressManager.GetLevelUpPoints(ProgressManager.save.level)+1);
							}
						}

						// The sequence pauses for as long as the gallery view is open.
						while (GameCore.uiManager.IsGalleryView)
						{
							yield return null;
						}
						Debug.Log ("CAKE COMPLETE!!!!");
					}
				}
			}
			
			// Reaching the level's point threshold saves the levelUp state, locks the field, sets
			// isLvlUp and clears the combo.
			if (ProgressManager.save.currentScore >= ProgressManager.GetLevelUpPoints(ProgressManager.save.level))
			{
				ProgressManager.save.gameState = GameState.levelUp;
				ProgressManager.SaveData ();
				
				GameCore.lockField = true;
				GameCore.isLvlUp = true;
				
				Cell.combo = 0; // there is no combo after level complete
				
				
				GameCore.uiManager.levelUp.StartShine ();		
				
				SoundManager.Active.PlayClip (string.Empty);
				MusicManager.Active.PlayClip ("level_complete");
				// StartSagaMusic is invoked by name once the level-complete clip has finished.
				Invoke ("StartSagaMusic", MusicManager.Active.GetClipByName ("level_complete").length);
				GameCenter.ReportScore (ProgressManager.save.level+1, GameCenter.leaderboardId);
				Statistic.Instance.SendLevelComplete ();
				Statistic.Instance.SendLevelDifficulty ();
				Statistic.Instance.SendLevelStatsEvent ();
				Statistic.Instance.ResetLevelStats ();
			}
			
			// Only a player move that shifted at least one cell outside the tutorial stores its
			// merged list, spawns a tile, steps the counter and saves the grid. Move already
			// pushed PreCells, NextCells and LevelQueue for this move and ShowNewRandomCell pushes
			// NewCell, so the lists grow together when a free cell exists.
			if (Cell.movedCount > 0 && Cell.random && ProgressManager.save.gameState != GameState.tutorial)
			{
				Extension.AddRemoveFirst (backMoves.MergedCells, newmerged, maxBackMoves);
				ShowNewRandomCell ();
				// With that step the counter matches the number of stored entries, which
				// BackToPrevios uses when it decrements and indexes.
				backMovesCounter++;
				SaveGrid ();
				Statistic.Instance.UpdateInGameStats (lastMove, Cells);
			}
		}
		else 
		{   
			// Undo branch: every cell snaps home and takes its level from
			// LevelQueue[backMovesCounter], the snapshot Move took before the undone move;
			// BackToPrevios has already lowered the counter to that entry.
			for (int i = 0; i < Cells.Count; i++)
			{
				for (int j = 0; j < Cells [i].Count; j++)
				{
					if (Cells [i] [j].isAtTheEndPosition)
					{
						Cells [i] [j].isAtTheEndPosition = false;
						Cells [i] [j].transform.position = Cells [i] [j].StartPosition;
					}
					Cells [i] [j].ChangeLevel (backMoves.LevelQueue [backMovesCounter] [i] [j]);
				}
			}
			
			// The background cells that showed merged tiles during the undo go back to level 0.
			foreach (List<Cell> cellrow in backCells)
			{
				foreach (Cell cell in cellrow)
				{
					if (cell.level > 0)
					{
						cell.ChangeLevel (0);
					}
				}
			}
			
			// Clears the undo flag and drops the newest entry from every list, so the lists shrink
			// in step with the counter BackToPrevios lowered.
			previosMove = false;
			Extension.RemoveLast (backMoves.NewCell);
			Extension.RemoveLast (backMoves.MergedCells);
			Extension.RemoveLast (backMoves.NextCells);
			Extension.RemoveLast (backMoves.PreCells);
			Extension.RemoveLast (backMoves.LevelQueue);
			Debug.Log ("REMOVE LAST");
		}
		
		// Checked after both branches; IsEndView and isLvlUp keep the end sequence from starting
		// twice or during a level-up.
		if (!MovesAvailable () && !GameCore.uiManager.IsEndView && !GameCore.isLvlUp)
		{
			StartCoroutine (EndOfGameDelay ());
		}
		
		Debug.Log ("END MOVING");
		Debug.Log ("backMovesCounter = " + backMovesCounter);
		Debug.Log ("MergedCells = " + backMoves.MergedCells.Count);
		Debug.Log ("PreCells = " + backMoves.PreCells.Count);
		Debug.Log ("NextCells = " + backMoves.NextCells.Count);
		Debug.Log ("NewCell = " + backMoves.NewCell.Count);
		Debug.Log ("LevelQueue = " + backMoves.LevelQueue.Count);
		// In the tutorial state the field is left locked here.
		if (ProgressManager.save.gameState != GameState.tutorial)
		{
			GameCore.lockField = false;
		}
		
		GameCore.tutorial.CheckProgressTutorial ();
		
		GameCore.hintsManager.CheckIdleAnimation ();
		// At level 5, while the back hint is still hidden, its unlock animation and the hint panel
		// are shown after each move.
		if (ProgressManager.save.level == 5 && !GameCore.hintsManager.hints [(int)HintType.back].gameObject.activeSelf)
		{
			GameCore.hintsManager.CheckHintUnlockAnimation ();
			GameCore.hintsManager.ShowHintPanel (true);
		}

		yield return null;
	}

	/// if no available moves - player loosing
	public IEnumerator EndOfGameDelay ()
	{
		// Set before the delay so checks made during the half second do not start a second end
		// sequence.
		GameCore.uiManager.IsEndView = true;
		yield return new WaitForSeconds (0.5f);
		EndGame (true);
	}

	/// generator of new tiles
	private void ShowNewRandomCell ()
	{
		// Gives the current level most of the time and the next one sometimes: at level 6 the
		// range is 5.2 to 6.2, values up to 6 round up to 6, values above 6 round up to 7. At
		// level 4 or below the spawn is always the current level.
		int level = Mathf.CeilToInt (UnityEngine.Random.Range (ProgressManager.save.level - 0.8f, ProgressManager.save.level + 0.2f));
		
		if (ProgressManager.save.level <= 4)
		{
			level = ProgressManager.save.level;
		}
		
		Vector2 targetPos = getRandomCellPos ();
		// (-1, -1) means no free cell; then nothing spawns and no NewCell entry is recorded.
		if (targetPos.x != -1 && targetPos.y != -1)
		{
			// Adding 0.1 before the cast keeps a float such as 2.9999 from truncating to the index
			// below.
			Cells [(int)(targetPos.x + 0.1f)] [(int)(targetPos.y + 0.1f)].AppearCell (level);
			Extension.AddRemoveFirst (backMoves.NewCell, Cells [(int)(targetPos.x + 0.1f)] [(int)(targetPos.y + 0.1f)].ToCellLight (), maxBackMoves);
		}
	}

	/// choose random place to create tile
	public Vector2 getRandomCellPos ()
	{
		List<int> freePositions = FindFreeLogicPos ();
		if (freePositions.Count > 0)
		{
			// Range(int, int) excludes the maximum, so every free slot in the list can be picked.
			int index = freePositions [UnityEngine.Random.Range (0, freePositions.Count)];
			// Cells.Count is the column count, so with 4 columns index 9 gives x = 1 and y = 2;
			// the integer division already truncates, so CeilToInt leaves y unchanged.
			int x = index % Cells.Count;
			int y = Mathf.CeilToInt (index / Cells.Count);
			return new Vector2 (x, y);
		}
		return new Vector2 (-1, -1);
	}

	/// blick empty cells
	public void StartBlickEmptyCells()
	{
		// backCells and Cells are indexed in parallel, so the background tile under each empty
		// front cell blinks.
		for (int i = 0; i < backCells.Count; i++)
		{
			for (int j = 0; j < backCells [i].Count; j++)
			{
				if (Cells[i][j].level <= 0)
				{
					backCells[i][j].PlayBackAlfaChangeAnimation();
				}
			}
		}
	}

	/// blick not empty cells
	public void StartBlickNotEmptyCells()
	{
		for (int i = 0; i < backCells.Count; i++)
		{
			for (int j = 0; j < backCells[i].Count; j++)
			{
				if (Cells[i][j].level > 0)
				{
					backCells[i][j].PlayBackAlfaChangeAnimation();
				}
			}
		}
	}

	/// float cell
	public void StartChangeCellAlfaAnimation (int i, int j)
	{
		// The bounds Constant.curGridx and curGridy are fixed here and do not follow Size.
		if (i + 1 < Constant.curGridx && Cells [i + 1] [j].level > 0)
		{
			// Lights up each occupied orthogonal neighbour of cell (i, j); each bound check keeps
			// its lookup inside the lists.
			Cells [i + 1] [j].PlayAlfaChangeAnimation ();
		}
		if (i - 1 >= 0 && Cells [i - 1] [j].level > 0)
		{
			Cells [i - 1] [j].PlayAlfaChangeAnimation ();
		}
		if (j + 1 < Constant.curGridy && Cells [i] [j + 1].level > 0)
		{
			Cells [i] [j + 1].PlayAlfaChangeAnimation ();
		}
		if (j - 1 >= 0 && Cells [i] [j - 1].level > 0)
		{
			Cells [i] [j - 1].PlayAlfaChangeAnimation ();
		}
	}

	/// float superiors cells
	public void StartRegressionAnimation ()
	{
		foreach (List<Cell> cellrow in Cells)
		{
			foreach (Cell cell in cellrow)
			{
				// Only tiles above the current player level pulse.
				if (cell.level > ProgressManager.save.level)
				{
					cell.PlayAlfaChangeAnimation ();
				}
			}
		}
	}

	/// float all cells
	public void StartSwapAnimation ()
	{
		foreach (List<Cell> cellrow in Cells)
		{
			foreach (Cell cell in cellrow)
			{
				if (cell.level > 0)
				{
					cell.PlayAlfaChangeAnimation ();
				}
			}
		}
	}

	/// stop float
	public void StopChangeCellAnimation ()
	{
		foreach (List<Cell> cellrow in Cells)
		{
			foreach (Cell cell in cellrow)
			{
				cell.StopAlfaChangeAnimation ();
			}
		}
	}

	/// stop back hint and restore cell levels
	public void StopUseBackHint()
	{
		// nextCellsLevels must have the same shape as Cells or the indexing throws; before any
		// BackToPrevios it is an empty list.
		for (int i = 0; i < Cells.Count; i++)
		{
			for (int j = 0; j < Cells [i].Count; j++)
			{
				// This restores the levels that BackToPrevios kept in nextCellsLevels before its undo.
				Cells[i][j].level = nextCellsLevels[i][j];
				Cells[i][j].ChangeLevel(Cells[i][j].level);
			}
		}
		
		// Front cells then fade back in.
		StopBackCellsAnimation();
	}

	/// provides normal appearance of the cells after performing the tip
	public void StopBackCellsAnimation()
	{
		foreach(List<Cell> cellrow in Cells)
		{
			foreach(Cell cell in cellrow)
			{
				cell.PlayFadeInAnimation();
			}
		}
	}

	/// stop simultaneous blinkers on cells
	public void StopBlickAllCells ()
	{
		// Stops the blink that StartBlickEmptyCells and StartBlickNotEmptyCells start on
		// background cells.
		foreach (List<Cell> cellrow in backCells)
		{
			foreach (Cell cell in cellrow)
			{
				cell.StopBackAlfaChangeAnimation ();
			}
		}
		foreach (List<Cell> cellrow in backCells)
		{
			foreach (Cell cell in cellrow)
			{
				cell.StopBackAlfaChangeAnimation ();
			}
		}
	}

	/// stop delete cell animation
	public void StopDeleteCellAnimation ()
	{
		// Stops the background alpha animation on the front cells, not on backCells.
		foreach (List<Cell> cellrow in Cells)
		{
			foreach (Cell cell in cellrow)
			{
				cell.StopBackAlfaChangeAnimation ();
			}
		}
	}
	
	/// stop float cells on
	public void StopRegressionAnimation ()
	{
		foreach (List<Cell> cellrow in Cells)
		{
			foreach (Cell cell in cellrow)
			{
				cell.StopAlfaChangeAnimation ();
			}
		}
	}

	/// stop float cells
	public void StopSwapAnimation ()
	{
		foreach (List<Cell> cellrow in Cells)
		{
			foreach (Cell cell in cellrow)
			{
				cell.StopAlfaChangeAnimation ();
			}
		}
	}
	
	/// flag merge
	public void MergeReset ()
	{
		// Clears every merged flag, so the next Move can merge into any cell again, and restores
		// normal scale.
		foreach (List<Cell> cellrow in Cells)
		{
			foreach (Cell cell in cellrow)
			{
				cell.merged = false;
				cell.transform.localScale = new Vector3 (1, 1, 1);
			}
		}
	}

	/// save states for tips
	public void SaveMoveHint (CellLight _newCell = null)
	{
		// Snapshots the levels and stores an undo entry with no moved or merged cells; undoing it
		// moves nothing, DeleteNewRandomCell removes _newCell if one was given, and
		// MoveCellComplete's undo branch restores this snapshot.
		PreviosCellsLevels = new List<List<int>> ();
		for (int i = 0; i < Cells.Count; i++)
		{
			List<int> row = new List<int> ();
			for (int j = 0; j < Cells [i].Count; j++)
			{
				row.Add (Cells [i] [j].level);
			}
			PreviosCellsLevels.Add (row);
		}
		SaveMove (new List<CellLight> (), new List<CellLight> (), new List<CellLight> (), _newCell, PreviosCellsLevels);
	}

	/// save moves for ends back hinntings
	public void SaveMove (List<CellLight> _mergedCells, List<CellLight> _preCells, List<CellLight> _nextCells, CellLight _newCells, List<List<int>> _levelQueue)
	{
		// The counter is capped at maxBackMoves - 1, so with maxBackMoves 20 it stays at 19 once
		// the history is full.
		backMovesCounter++;
		if (backMovesCounter >= maxBackMoves)
		{
			backMovesCounter = maxBackMoves - 1;
		}
		Extension.AddRemoveFirst (backMoves.MergedCells, _mergedCells, maxBackMoves);
		Extension.AddRemoveFirst (backMoves.PreCells, _preCells, maxBackMoves);
		Extension.AddRemoveFirst (backMoves.NextCells, _nextCells, maxBackMoves);
		Extension.AddRemoveFirst (backMoves.NewCell, _newCells, maxBackMoves);
		Extension.AddRemoveFirst (backMoves.LevelQueue, _levelQueue, maxBackMoves);
		
		Debug.Log ("backMovesCounter = " + backMovesCounter);
		Debug.Log ("MergedCells = " + backMoves.MergedCells.Count);
		Debug.Log ("PreCells = " + backMoves.PreCells.Count);
		Debug.Log ("NextCells = " + backMoves.NextCells.Count);
		Debug.Log ("NewCell = " + backMoves.NewCell.Count);
		Debug.Log ("LevelQueue = " + backMoves.LevelQueue.Count);
	}
	
	/// clear saves
	public void ClearSavedMoves ()
	{
		// With the counter at 0 a later BackToPrevios logs an error and undoes nothing.
		backMovesCounter = 0;
		backMoves.MergedCells.Clear ();
		backMoves.PreCells.Clear ();
		backMoves.NextCells.Clear ();
		backMoves.NewCell.Clear ();
		backMoves.LevelQueue.Clear ();
		
		Debug.Log ("backMovesCounter = " + backMovesCounter);
		Debug.Log ("MergedCells = " + backMoves.MergedCells.Count);
		Debug.Log ("PreCells = " + backMoves.PreCells.Count);
		Debug.Log ("NextCells = " + backMoves.NextCells.Count);
		Debug.Log ("NewCell = " + backMoves.NewCell.Count);
		Debug.Log ("LevelQueue = " + backMoves.LevelQueue.Count);
	}

	/// load grid from saved progress
	public void LoadGrid ()
	{
		Debug.Log ("LoadGrid by ProgressManager..." + ProgressManager.save.cellLevels.ToStringExt());
		for (int i = 0; i < Cells.Count; i ++)
		{
			for (int j = 0; j < Cells [i].Count; j ++)
			{
				// Saved levels are read from a flat list at curGridy * i + j, the order SaveGrid
				// writes when each column holds curGridy cells; cells past its end get 0. Only the
				// level field is set, so cells are redrawn later, as Centroid does in Create.
				int tile = Constant.curGridy * i + j;
				if (tile < ProgressManager.save.cellLevels.Count)
				{
					Cells [i] [j].level = ProgressManager.save.cellLevels [tile]; 
				}
				else
				{
					Cells [i] [j].level = 0; 
				}
			}
		}
	}

	/// save grid
	public void SaveGrid ()
	{
		// Writes a new flat list column by column, x outer and y inner, replacing the previous
		// save.
		ProgressManager.save.cellLevels = new List<int> ();
		for (int i = 0; i < Cells.Count; i ++)
		{
			for (int j = 0; j < Cells [i].Count; j ++)
			{
				ProgressManager.save.cellLevels.Add (Cells [i] [j].level);
			}
		}
		Debug.Log ("SaveGrid = " + ProgressManager.save.cellLevels.ToStringExt());
	}

	/// move and shift cells
	public void Move (int dx, int dy)
	{
		// The direction is named from the delta; y grows downward on screen, so dy = -1 is up.
		if (dx == -1 && dy == 0)
		{
			lastMove = MoveDirection.left;
		}
		if (dx == 1 && dy == 0)
		{
			lastMove = MoveDirection.right;
		}
		if (dx == 0 && dy == -1)
		{
			lastMove = MoveDirection.up;
		}
		if (dx == 0 && dy == 1)
		{
			lastMove = MoveDirection.down;
		}
		// In the tutorial a move the tutorial does not accept is dropped before anything locks or
		// changes.
		if (ProgressManager.save.gameState == GameState.tutorial)
		{
			if (!GameCore.tutorial.CheckTutorialMove (lastMove))
			{
				return;
			}
		}
		
		GameCore.lockField = true;
		// Snapshot of all levels before the move; it becomes the LevelQueue entry an undo
		// restores.
		PreviosCellsLevels = new List<List<int>> ();
		for (int i = 0; i < Cells.Count; i ++)
		{
			List<int> row = new List<int> ();
			for (int j = 0; j < Cells [i].Count; j ++)
			{
				row.Add (Cells [i] [j].level);
			}
			PreviosCellsLevels.Add (row);
		}
		// Cells are walked from the side they move toward: for dx = 1 on a 4-wide field x runs -3
		// to 0 and Math.Abs gives columns 3, 2, 1, 0, while dx = -1 or 0 gives 0 to 3. Leading
		// tiles settle first and block those behind.
		Vector2 from = new Vector2 (0.0f, 0.0f);
		Vector2 to = new Vector2 (Size.x - 1, Size.y - 1);
		
		
		if (dx == 1)
		{
			from.x = -(Size.x - 1);
			to.x = 0;
		}
		
		if (dy == 1)
		{
			from.y = -(Size.y - 1);
			to.y = 0;
		}

		List<CellLight> from_list = new List<CellLight> ();
		List<CellLight> to_list = new List<CellLight> ();
		for (int x = (int)from.x; x <= to.x; x ++)
		{
			for (int y = (int)from.y; y <= to.y; y ++)
			{
				int cx = Math.Abs (x);
				int cy = Math.Abs (y);
				if (Cells [cx] [cy].visible)
				{
					Cell c = Cells [cx] [cy];
					Cell target = Cells [cx] [cy];
					Cell neighbour = null;
					int i = 0;
					bool blocked = false;
					// Walk in the move direction: target ends at the furthest empty cell,
					// neighbour at the first occupied cell, or at the last empty one when the wall
					// is reached; a cell already at the wall keeps neighbour null.
					while (!blocked && IndexInRange (cx + dx * (i + 1), cy + dy * (i + 1)))
					{
						i++;
						neighbour = Cells [cx + dx * i] [cy + dy * i];
						if (!neighbour.visible)
						{
							target = neighbour;
						} 
						else
						{
							blocked = true;
						}
					}
					// A tile that can slide merges into the blocking neighbour if levels match and
					// that neighbour has not merged this move, else it slides to target. Moving
					// left with levels 1, 1, 1 at x = 0..2: x = 1 merges into x = 0, which becomes
					// 2 and is flagged, then x = 2 slides to x = 1 and cannot merge, giving 2, 1,
					// empty.
					if (c.LogicPos != target.LogicPos)
					// move
					{
						if (c.level == neighbour.level && !neighbour.merged)
						// merge
						{
							target = neighbour;
							// The level rises at once, but the cell's look changes only in
							// MoveCellComplete after the animation.
							target.level = c.level + 1;
							target.visible = true;
							target.merged = true;
							c.level = 0;
							c.visible = false;
						}
						else
						// move
						{
							target.level = c.level;
							target.visible = true;
							
							c.level = 0; 
							c.visible = false; 
						}
						// The source snapshot is taken after the source was emptied; each pair
						// drives both the slide and the later undo replay.
						from_list.Add(c.ToCellLight());
						to_list.Add(target.ToCellLight());
					}
					else
					// move or merge
					if (neighbour != null && c.level == neighbour.level && !neighbour.merged)
					// merge
					{	
						target = neighbour;
						target.level = c.level + 1;
						target.visible = true;
						target.merged = true;
						
						c.level = 0; 
						c.visible = false;
						
						from_list.Add(c.ToCellLight());
						to_list.Add(target.ToCellLight());
					}
				}
			}
		}
		
		// Undo data is pushed only when something moved, matching the movedCount check in
		// MoveCellComplete, which adds MergedCells and NewCell for the same move.
		if (from_list.Count > 0)
		{
			if (backMovesCounter >= maxBackMoves)
			{
				backMovesCounter = maxBackMoves - 1;
			}
			Extension.AddRemoveFirst (backMoves.PreCells, from_list, maxBackMoves);
			Extension.AddRemoveFirst (backMoves.NextCells, to_list, maxBackMoves);
			Extension.AddRemoveFirst (backMoves.LevelQueue, PreviosCellsLevels, maxBackMoves);
		}
		
		// Called even when nothing moved; empty lists end in MovingNothing instead of
		// MoveCellComplete.
		MoveCellsAnimation (from_list, to_list, 0.1f, true);
		
		foreach (List<Cell> cellrow in Cells)
		{
			foreach (Cell cell in cellrow)
			{
				cell.ResetBandingAnimation ();
			}
		}
	}

	/// free moves availability
	public bool MovesAvailable ()
	{
		// Play goes on while any cell is empty or any two orthogonal neighbours share a level.
		return FreeCellsAvailable () || CellMatchesAvailable ();
	}

	/// any cells available
	public bool FreeCellsAvailable ()
	{
		foreach (List<Cell> cellrow in Cells)
		{
			foreach (Cell cell in cellrow)
			{
				if (cell.visible == false)
				{
					return true;
				}
			}
		}
		return false;
	}


	/// available cells
	public bool CellMatchesAvailable ()
	{
		for (int i = 0; i < Cells.Count; i ++)
		{
			for (int j = 0; j < Cells [i].Count; j ++)
			{
				// Each cell is compared with all four neighbours, so every pair is checked from
				// both sides.
				if (IndexInRange (i - 1, j))
				{
					if (Cells [i] [j].level == Cells [i - 1] [j].level)
					{
						return true;
					}
				}
				if (IndexInRange (i + 1, j))
				{
					if (Cells [i] [j].level == Cells [i + 1] [j].level)
					{
						return true;
					}
				}
				if (IndexInRange (i, j - 1))
				{
					if (Cells [i] [j].level == Cells [i] [j - 1].level)
					{
						return true;
					}
				}
				if (IndexInRange (i, j + 1))
				{
					if (Cells [i] [j].level == Cells [i] [j + 1].level)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// search for free cell
	public List<int> FindFreeLogicPos ()		
	{
		List <int> result = new List <int> ();
		for (int i = 0; i < Cells.Count; i ++)
		{
			for (int j = 0; j < Cells [i].Count; j ++)
			{
				if (Cells [i] [j].visible == false)
				{
					// Encodes the slot as i + j * Cells.Count, which getRandomCellPos decodes with
					// % and / by the same count.
					result.Add (i + j * Cells.Count);
				}
			}
		}
		return result;
	}

	/// search for empty cells
	public bool IsAnyEmptyCell ()
	{
		foreach (List<Cell> cellrow in Cells)
		{
			foreach (Cell cell in cellrow)
			{
				// Tests level 0, not the visible flag that FreeCellsAvailable uses.
				if (cell.level == 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// search for more than one cell
	public bool IsThereMoreCell (int num)
	{
		int count = 0;
		foreach (List<Cell> cellrow in Cells)
		{
			foreach (Cell cell in cellrow)
			{
				if (cell.level > 0)
				{
					count++;
					// Returns as soon as more than num tiles are found; num = 1 is true on the
					// second tile.
					if (count > num)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// inarea cell position
	public bool IndexInRange (int x, int y)
	{
		// Bounds follow Size, not the list counts, so both must stay in step when rows or columns
		// change.
		if (x < 0 || x >= Size.x || y < 0 || y >= Size.y)
		{
			return false;
		}
		return true;
	}

	/// level up
	public void LevelUp ()
	{
		Debug.Log ("Grid LevelUp!");
		
		// State is saved as mainScene and the undo history is cleared before the max-level check,
		// so both happen even when the level cannot rise.
		ProgressManager.save.gameState = GameState.mainScene;
		ProgressManager.SaveData ();
		
		ClearSavedMoves ();
		
		// Stops any Animation on the grid's direct children.
		foreach (Transform tr in transform)
		{
			if (tr.GetComponent<Animation> () != null)
			{
				tr.GetComponent<Animation> ().Stop ();
			}
		}
		
		if (ProgressManager.save.level < ProgressManager.data.maxLevel)
		{
			GameCore.lockField = true;
			GameCore.isLvlUp = true;
			
			ProgressManager.LevelUp ();
			
			SocialServicesHelper.ReportScoreToLeaderboard (ProgressManager.save.level, "LEADERBOARD_LEVEL_ID");
		}
		else
		{
			Debug.Log ("Level UP impossible: UPDATE please!");
			return;
		}
		
		foreach (List<Cell> cellrow in Cells)
		{
			foreach (Cell cell in cellrow)
			{
				// After the level rises, every cell at or above the new level is redrawn.
				if (cell.level >= ProgressManager.save.level)
				{
					cell.ChangeLevel (cell.level);
				}
			}
		}
		
		PlayLevelUpAnimation ();
		GameCore.tutorial.CheckProgressTutorial ();
	}

	/// <summary>
	/// Undoes the newest stored move: lowers the counter to index that entry, removes the tile
	/// spawned after it, shows merged tiles split again, then replays NextCells back to PreCells
	/// through BackToPre. With an empty history the counter drops below 0, an error is logged and
	/// nothing changes.
	/// </summary>
	public void BackToPrevios ()
	{
		backMovesCounter--;
		
		if (backMovesCounter < 0)
		{
			Debug.LogError ("BACK MOVES SAVE FAIL: backMovesCounter=" + backMovesCounter + "/" + backMoves.MergedCells.Count);
			backMovesCounter = 0;
		}
		else
		{
			// The levels before the undo are kept, so StopUseBackHint can put them back.
			nextCellsLevels = Cells.Select (row => row.Select (cell => cell.level).ToList ()).ToList ();
			StartCoroutine (DeleteNewRandomCell ());
			
			// Each merged cell drops one level and the background cell at its position shows that
			// lower level too, so two tiles appear during the replay; the stored entry's level is
			// then raised by one.
			foreach (CellLight cellLight in backMoves.MergedCells[backMovesCounter])
			{
				cellLight.getExistRealCell ().ChangeLevel (cellLight.level - 1);
				backCells [(int)cellLight.LogicPosX] [(int)cellLight.LogicPosY].ChangeLevel(cellLight.level - 1);
				cellLight.level += 1;
			}
			
			// DeleteNewRandomCell and BackToPre run side by side from the same frame.
			StartCoroutine (BackToPre ());
			
			PreviosCellsLevels = null;
		}
	}

	/// back to preview step
	private IEnumerator BackToPre ()
	{   
		// Set before MoveCellsAnimation so an undo with no moved cells still reaches
		// MoveCellComplete's restore branch; random false keeps the spawn block out of this path.
		previosMove = true;
		MoveCellsAnimation (backMoves.NextCells [backMovesCounter], backMoves.PreCells [backMovesCounter], 0.5f, false);
		
		yield return new WaitForSeconds (0.5f);
		
		Debug.Log ("backMovesCounter = " + backMovesCounter);
		Debug.Log ("MergedCells = " + backMoves.MergedCells.Count);
		Debug.Log ("PreCells = " + backMoves.PreCells.Count);        
		Debug.Log ("NextCells = " + backMoves.NextCells.Count);
		Debug.Log ("NewCell = " + backMoves.NewCell.Count);
		Debug.Log ("LevelQueue = " + backMoves.LevelQueue.Count);
	}

	/// delete prev random cell
	private IEnumerator DeleteNewRandomCell ()
	{
		// A NewCell entry can be null, as when SaveMoveHint gets no new cell, and then nothing is
		// deleted; otherwise the coroutine waits frame by frame until the delete animation stops,
		// then finishes it.
		if (backMoves.NewCell [backMovesCounter] != null)
		{
			backMoves.NewCell [backMovesCounter].getExistRealCell ().PlayCellDeleteAnimation ();
			while (backMoves.NewCell [backMovesCounter].getExistRealCell ().animation.isPlaying)
			{
				yield return null;
			}
			backMoves.NewCell [backMovesCounter].getExistRealCell ().FinishDeleteAnimation ();
		}
	}

	/// start over
	public void Reset ()
	{
		// Resets progress, money, lives, session counters and their PlayerPrefs values to starting
		// state, then goes through RestartAll.
		ProgressManager.save = new ProgressSave ();
		MoneyControl.SetMoney (0);
		LivesControl.RestoreAll ();

		Constant.timeSpent = 0;
		PlayerPrefs.SetInt ("timeSpent", 0);

		Constant.sessionNum = 1;
		PlayerPrefs.SetInt ("sessionNum", 1);
		
		Constant.curRank = 0;
		PlayerPrefs.SetInt ("curRank", 0);
		
		PlayerPrefs.SetInt ("IdleArrowShow", 1);
		
		PlayerPrefs.SetInt ("ShopEnabled", 0);

		Constant.capacityTutorialCount = 0;
		PlayerPrefs.SetInt ("capacityTutorialCount", 0);
		
		Constant.preLevel = 1;
		PlayerPrefs.SetInt ("preLevel", 1);
		Constant.preCapacity = Constant.startCapacity;
		PlayerPrefs.SetFloat ("preCapacity", Constant.startCapacity);
		
		GameCore.hintsManager.SetDefaultSave ();
		// Hint ids 1 to 7 get availability 0 and any running timer destroyed.
		for (int i = 1; i < 8; i++)
		{
			GameTimer.SetHintAvailability ((i).ToString (), 0);
			if (GameTimer.GetTimer (i) != null)
			{
				GameTimer.GetTimer (i).DestroyTrigger ();
			}
		}
		GameCore.hintsManager.init ();
		GameCore.hintsManager.Hide ();
		RestartAll ();
	}

	/// start aaagain
	public void RestartAll ()
	{
		// The score goes to 0 and the UI is refreshed before a restart that keeps no cake.
		ProgressManager.SetScore (0);
		GameCore.uiManager.UpdateAllUI ();
		Restart (false);
	}

	/// reboot of game session. new level or cake saving
	public void Restart (bool saveCake)
	{
		// EndGame(false) restores layers and music and records saveCakeLevel as the highest level
		// on the field before RestartDelay clears it.
		Cell.points = 0;
		EndGame (false);
		GameCore.uiManager.endGameView.Hide ();
		StartCoroutine (RestartDelay (saveCake));
	}

	/// restart game with delaying
	public IEnumerator RestartDelay (bool saveCake)
	{
		// DeleteAll with time 0 finishes every cell without waiting; StartCoroutine runs it up to
		// its first yield, so the field is already cleared when this coroutine goes on.
		GameCore.lockField = true;
		StartCoroutine (DeleteAll (saveCake, 0.0f));
		
		if (!saveCake)
		{   
			yield return new WaitForSeconds (0.5f);
			// Level 1 returns to the tutorial start view; other levels seed startElementsNumber
			// random tiles.
			if (ProgressManager.save.level == 1)
			{
				Debug.Log ("Grid - RESET!");
				ProgressManager.save.gameState = GameState.tutorial;
				StartView.Instance.SetVisible ();
			}
			else
			{
				Debug.Log ("Grid - GIVE UP!");
				for (int i = 0; i < Constant.startElementsNumber; i++)
				{
					ShowNewRandomCell ();
				}
				ProgressManager.save.gameState = GameState.mainScene;
			}
		}
		else
		{
			Debug.Log ("Grid - SAVE CAKE!");
			// With saveCake the kept tile goes to cell (0,0) and one random tile follows.
			Cells [0] [0].ChangeLevel (saveCakeLevel);
			yield return new WaitForSeconds (0.3f);
			ShowNewRandomCell ();
			ProgressManager.save.gameState = GameState.mainScene;
		}	

		// The field is unlocked and the undo history cleared before saving, so a restart cannot be
		// undone.
		GameCore.lockField = false;

		ClearSavedMoves ();
		ProgressManager.SaveData ();
	}

	/// complete removal of all tiles
	public IEnumerator DeleteAll (bool saveCake, float _time)
	{
		List<Cell> allCells = new List<Cell> ();
		foreach (List<Cell> cellrow in Cells)
		{
			foreach (Cell cell in cellrow)
			{
				allCells.Add (cell);
			}
		}
		
		// Cells are removed from the lowest level up; OrderBy keeps list order for equal levels.
		List<Cell> sortedCells = allCells.OrderBy (x => x.level).ToList ();
		
		for (int i = 0; i < sortedCells.Count; i++)
		{
			// With a positive time each cell plays its delete animation and, unless saveCake, the
			// loop waits that time between cells, so 16 cells at 0.07 seconds take about 1.1
			// seconds; with 0 each cell is finished at once.
			if (_time > 0)
			{
				sortedCells [i].PlayCellDeleteAnimation ();
			}
			else
			{
				sortedCells [i].FinishDeleteAnimation ();
			}
			if (!saveCake && _time > 0)
			{
				yield return new WaitForSeconds (_time);
			}
		}
		yield return new WaitForSeconds (_time);
	}

	/// end session
	public void EndGame (bool is_end)
	{   
		if (is_end)
		{
			// End of game: level bars move above the end view, endGame is saved, the field is
			// cleared cell by cell and the restart timer is set.
			SetGridLayerDown();

			ProgressManager.save.gameState = GameState.endGame;
			ProgressManager.SaveData ();
			
			SoundManager.Active.PlayClip ("event_no_valid_move");
			MusicManager.Active.PlayClip ("no_valid_moves");
			// Background music stops by name once the no-moves clip has played.
			Invoke ("StopBackgroundMusic", MusicManager.Active.GetClipByName ("no_valid_moves").length);
			StartCoroutine (DeleteAll (false, 0.07f));
			Statistic.Instance.SendEndGame ();
			SetEndGameTimer ();
			
		}
		else
		{
			SetGridLayerUp();
			StartBackgroundMusic ();
		}
		
		List<Cell> allCells = new List<Cell> ();
		foreach (List<Cell> cellrow in Cells)
		{
			foreach (Cell cell in cellrow)
			{
				allCells.Add (cell);
			}
		}
		
		// saveCakeLevel is rewritten on every call with the highest level, the last after the
		// ascending sort.
		List<Cell> sortedCells = allCells.OrderBy (x => x.level).ToList ();
		saveCakeLevel = sortedCells [sortedCells.Count - 1].level;
		
		// The hint panel and the end view are switched to opposite states.
		GameCore.hintsManager.ShowHintPanel (!is_end);
		GameCore.uiManager.endGameView.SetViewVisible (is_end);
	}

	
	/// <summary>
	/// Replaces any running end-game timer. If GetHintAvailability is true for its id, a new timer
	/// with GetFixEndGameTimer's value starts and that value is stored; otherwise the timer is
	/// rebuilt from GetHintAvailabilityTime for the id. Either way EndGameTimeTriggered runs when
	/// it fires.
	/// </summary>
	public void SetEndGameTimer ()
	{
		if (GameTimer.GetTimer (Constant.endGameTimerId) != null)
		{
			GameTimer.GetTimer (Constant.endGameTimerId).DestroyTrigger ();
			GameTimer.SetHintAvailability (Constant.endGameTimerId.ToString (), 0);
		}
		if (GameTimer.GetHintAvailability (Constant.endGameTimerId.ToString ()))
		{	
			GameTimer.AddTimer (Constant.endGameTimerId, GetFixEndGameTimer (), EndGameTimeTriggered);
			GameTimer.SetHintAvailability (Constant.endGameTimerId.ToString (), GetFixEndGameTimer ());
		}
		else
		{
			GameTimer.AddTimer (Constant.endGameTimerId, GameTimer.GetHintAvailabilityTime (Constant.endGameTimerId.ToString ()) , EndGameTimeTriggered);

		}
	}
	
    /// music
	public void StopBackgroundMusic ()
	{

        MusicManager.Active.Stop();

	}

	/// music methods
	public void StartBackgroundMusic ()
	{
        MusicManager.Active.PlayClip ("background_game_field");

	}

	/// music methods
	public void StartSagaMusic ()
	{
		MusicManager.Active.PlayClip ("background_saga");
	}
	
	/// <summary>
	/// Chooses the timer value from the share of the level's points reached: up to 0.1 gives 3600,
	/// up to 0.3 gives 21600, up to 0.5 gives 43200, up to 0.7 gives 57600, up to 0.9 gives 72000,
	/// above that 86400; a share of 0.4 gives 43200.
	/// </summary>
	public int GetFixEndGameTimer ()
	{
		float ballPercentage = ProgressManager.save.currentScore / ProgressManager.GetLevelUpPoints(ProgressManager.save.level);
		
		if (ballPercentage <= 0.1f)
		{
			return 3600;
		}
		else if (ballPercentage <= 0.3f)
		{
			return 21600;
		}
		else if (ballPercentage <= 0.5f)
		{
			return 43200;
		}
		else if (ballPercentage <= 0.7f)
		{
			return 57600;
		}
		else if (ballPercentage <= 0.9f)
		{
			return 72000;
		}
		else 
		{
			return 86400;
		}
	}

	/// restart game field
	public void EndGameTimeTriggered (object sender, EventArgs eventargs, int number)
	{
		// Fired by the end-game timer; it only starts the delayed save-and-restart.
		Debug.Log ("Trigered!");
		EndGameSaveProgress();
	}

	/// restart game field after a delay
	public void EndGameSaveProgress ()
	{
		StartCoroutine (EndGameSaveDelay ());
	}

	/// restart game field
	public IEnumerator EndGameSaveDelay ()
	{
		// Waits half a second, removes the timer and clears its stored availability, hides the end
		// view and restarts keeping the highest tile.
		yield return new WaitForSeconds (0.5f);
		Trigger endTimer = GameTimer.GetTimer (Constant.endGameTimerId);
		if (endTimer != null)
		{
			endTimer.DestroyTrigger ();
		}
		
		GameTimer.SetHintAvailability (Constant.endGameTimerId.ToString (), 0);
		
		GameCore.uiManager.endGameView.SetViewVisible (false);
		
		Restart (true);
	}
	
	/// saving the game field
	public void SaveField ()
	{
		// Flags the end view as animating, then runs the rescue steps as a coroutine.
		GameCore.uiManager.endGameView.isAnim = true;
		StartCoroutine (SaveFieldSteps ());
	}

	/// saving the game field
	public IEnumerator SaveFieldSteps ()
	{
		// Difficulty drops by one and the field returns to its normal game state before the back
		// animation plays.
		ProgressManager.AddDifficulty (-1);
		EndGame (false);
		
		yield return new WaitForSeconds (0.5f);
		SoundManager.Active.PlayClip ("event_five_moves_back");
		GameCore.hintsManager.animationManager.GetAnimationItemByType (HintType.back).Play ();
		
		yield return new WaitForSeconds (0.5f);
		
		Trigger endTimer = GameTimer.GetTimer (Constant.endGameTimerId);
		if (endTimer != null)
		{
			endTimer.DestroyTrigger ();
		}
		
		GameTimer.SetHintAvailability (Constant.endGameTimerId.ToString (), 0);
		
		// The field is rebuilt from LevelQueue[0], the oldest snapshot kept, which is up to
		// maxBackMoves moves back. Every undo entry is for a move after it, so the history is then
		// cleared and the counter restarts at 0.
		backMovesCounter = 0;
		
		
		for (int i = 0; i < Cells.Count; i++)
		{
			for (int j = 0; j < Cells[i].Count; j++)
			{
				// Needs at least one LevelQueue entry; each cell takes its level from that
				// snapshot and appears with it.
				Cells [i] [j].level = backMoves.LevelQueue [0] [i] [j];
				Cells [i] [j].AppearCell (Cells [i] [j].level);
			}
		}
		ClearSavedMoves ();
		ProgressManager.save.gameState = GameState.mainScene;
		ProgressManager.SaveData ();
		
		Statistic.Instance.SendAfterEndGame ("Five Moves Back");
	}

	/// save back moves
	public void SaveBackMoves (BackMovesLists back_list)
	{
		Debug.Log ("SAVING BACK MOVES");
		// Save and load share CoreSaver's file name, so it is set before each call.
		CoreSaver.setSaveFileName (backMovesFileName);
		CoreSaver.SaveBinaryData (back_list);
	}

	/// load back moves
	public BackMovesLists LoadBackMoves ()
	{
		CoreSaver.setSaveFileName (backMovesFileName);
		if (File.Exists (CoreSaver.savePath))
		{
			BackMovesLists movesList = CoreSaver.LoadBinaryData<BackMovesLists> ();
			if (movesList != null)
			{
				// On success the counter is set to the number of stored snapshots; a missing or
				// unreadable file gives empty lists and a counter of 0.
				backMovesCounter = movesList.LevelQueue.Count;
				Debug.Log ("LOAD BACK MOVES SUCCESS! Moves available: " + backMovesCounter);
				return movesList;
			}
		}
		
		Debug.LogError ("CANT LOAD NEW BACK MOVES..");
		backMovesCounter = 0;
		return new BackMovesLists ();
	}

	/// level bars above the grid
	public void SetGridLayerUp()
	{
		// Sorting orders used during play; SetGridLayerDown raises the same three by seven.
		GameCore.uiManager.levelBar.canvas.sortingOrder = 3;
		GameCore.uiManager.levelBar2.canvas.sortingOrder = 4;
		GameCore.uiManager.levelPanel.sortingOrder = 4;
	}

	/// level bars above the end game view
	public void SetGridLayerDown()
	{
		GameCore.uiManager.levelBar.canvas.sortingOrder = 10;
		GameCore.uiManager.levelBar2.canvas.sortingOrder = 11;
		GameCore.uiManager.levelPanel.sortingOrder = 11;
	}

	/// grid size calculation
	public void optimalCellSize()
	{	
		// Cell size is 0.232 of the grid's RectTransform size, so a 1000-unit-wide rect gives 232;
		// the offset is fixed whatever that size is.
		_cellSize = (GetComponent<RectTransform> ()).sizeDelta * 232 / 1000;
		_sizeOffset = new Vector2 (-369, -253);
	}

	/// shift and set cells and backcells to grid
	public void Centroid ()
	{
		for (int i = 0; i < Cells.Count; i ++)
		{
			for (int j = 0; j < Cells [i].Count; j ++)
			{
				
				// x = i * (CellSize.x + 14) + offset.x and y = -(j * (CellSize.y + 14) +
				// offset.y), so rows go downward; with a cell size of 232, cell (1,0) lands at
				// (-123, 253) and cell (0,1) at (-369, 7).
				Vector2 pos = new Vector2 (i * (CellSize.x + 14) + _sizeOffset.x, -(j * (CellSize.y + 14) + _sizeOffset.y)); 
				Cells [i] [j].GetComponent<RectTransform> ().anchoredPosition = pos;
				Cells [i] [j].GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
				
				if (i == 0 && j == 0)
				{
					CellRealSize = CellSize;
				}

				
				// Every front collider takes the size recorded from cell (0,0).
				BoxCollider2D cellCollider = (BoxCollider2D)Cells [i] [j].GetComponent<Collider2D> ();
				cellCollider.size = CellRealSize;
				// StartPosition is captured after placement; MoveCellComplete snaps moved cells
				// back to it.
				Cells [i] [j].StartPosition = Cells [i] [j].transform.position;
				Cells [i] [j].ChangeLevel (Cells [i] [j].level);


			}
		}


		
		for (int i = 0; i < backCells.Count; i ++)
		{
			for (int j = 0; j < backCells [i].Count; j ++)
			{

				BoxCollider2D backCollider = (BoxCollider2D)backCells [i] [j].GetComponent<Collider2D> ();
				// Background cells get a zero-size collider, so only front cells have a hit area.
				backCollider.size = new Vector2 (0, 0);
				
				Vector2 pos = new Vector2 (i * (CellSize.x + 14) + _sizeOffset.x, -(j * (CellSize.y + 14) + _sizeOffset.y)); 
				backCells [i] [j].GetComponent<RectTransform> ().anchoredPosition = pos;
				backCells [i] [j].GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
				backCells [i] [j].StartPosition = backCells [i] [j].transform.position;
				backCells [i] [j].ChangeLevel (backCells [i] [j].level);

			}
		}
	}

	public void CentroidByteText (Cell cell)
	{
		Vector2 realcellsize = CellRealSize;
	}

	/// create grid
	public void Create()
	{
		// Background cells are set up first, column by column, then the front cells, both from the
		// preset arrays.
		backCells = new List<List<Cell>>();
		for (int i = 0; i < Size.x; i ++)
		{
			List<Cell> row = new List<Cell> ();
			for (int j = 0; j < Size.y; j ++)
			{
				row.Add (CreateBackCell (i, j));
			}
			backCells.Add (row);
		}
		
		Cells = new List<List<Cell>> ();
		for (int i = 0; i < Size.x; i ++)
		{
			List<Cell> row = new List<Cell> ();
			for (int j = 0; j < Size.y; j ++)
			{
				row.Add (CreateCell (i, j));
			}
			Cells.Add (row);
		}
		// Levels come from the saved list when there is one, otherwise from PlayerPrefs keys
		// cellLevel_i_j with 0 as default.
		if (ProgressManager.save.cellLevels == null)
		{
			Debug.Log ("LoadGrid by PlayerPrefs...");
			for (int i = 0; i < Cells.Count; i ++)
			{
				for (int j = 0; j < Cells [i].Count; j ++)
				{
					int level = PlayerPrefs.GetInt ("cellLevel_" + i + "_" + j, 0);
					Cells [i] [j].level = level;
				}
			}
		}
		else
		{
			LoadGrid ();
		}
		
		backMoves = LoadBackMoves ();
		// This PlayerPrefs value replaces the counter LoadBackMoves just set.
		backMovesCounter = PlayerPrefs.GetInt ("backMoveCounter", 0);
		
		// level0 check
		bool isLevel0 = true;
		// If no cell has reached the current level, the undo history is cleared and the grid saved
		// as it stands.
		for (int i = 0; i < Cells.Count; i++)
		{
			for (int j = 0; j < Cells [i].Count; j++)
			{
				if (Cells [i] [j].level >= ProgressManager.save.level)
				{
					isLevel0 = false;
				}
			}
		}
		if (isLevel0)
		{
			ClearSavedMoves ();
			SaveGrid ();
		}
		
		// Layout comes last and redraws each cell with its loaded level.
		Centroid ();
	}

	/// levelup animation
	private void PlayLevelUpAnimation ()
	{
		GetComponent<Animation> ().Play ("AppearShineGrid");
	}

	/// shining grid start
	private void StartShineAnimation ()
	{
		StartCoroutine (PlayCellUpdateAnimation ());
	}

	/// shining grid stop
	private IEnumerator FinishShineAnimation ()
	{
		Debug.Log ("Finish levelUp");
		// Ends the level-up lock by releasing the field, the level-up flag and the top buttons.
		GameCore.lockField = false;
		GameCore.isLvlUp = false;
		GameCore.uiManager.LockTopButtons = false;

		yield return null;
	}

	/// shining animation play
	public IEnumerator PlayCellUpdateAnimation ()
	{
		foreach (List<Cell> cellrow in Cells)
		{
			foreach (Cell cell in cellrow)
			{
				// A star flies from the level-up element to each tile one below the new level,
				// skipping level 0.
				if (cell.level == ProgressManager.save.level - 1 && cell.level != 0)
				{
					StarGenerator.Instance.GenerateStarToCell (GameCore.uiManager.levelUp.gameObject.transform.position, cell);
				}
			}
		}

		// Если хинт работал - то к чему лишние секунды...
		if (GameCore.uiManager.hintModal.hintLvlUpUsed)
		{
			// When the flag is set it is only cleared, and the unlock in FinishShineAnimation, the
			// save and the checks below are all skipped.
			GameCore.uiManager.hintModal.hintLvlUpUsed = false;
		}
		else
		{		
		// wait
		StartCoroutine (FinishShineAnimation ());
		// FinishShineAnimation runs up to its yield at once, so the field is unlocked before this
		// save and the two-second wait.
		ProgressManager.SaveData ();

		yield return new WaitForSeconds (2.0f);

		// After two seconds, hint unlock animations run except at level 5, the new-cake tutorial
		// starts at level 2, and the free-coins button appears from its unlock level on.
		if (ProgressManager.save.level != 5)
		{
			GameCore.hintsManager.CheckHintUnlockAnimation ();
		}
		
		if (ProgressManager.save.level == 2)
		{
			GameCore.tutorial.StartNewCakeTutorial ();
		}
		
		if (ProgressManager.save.level >= FreeCoinsManager.Instance.freeCoinsUnlockLevel)
		{
			FreeCoinsManager.Instance.ShowFreeCoinsButton (FreeCoinsManager.Instance.CheckAvailibility ());
			}
		}
		
		yield return new WaitForSeconds (1.0f);
	}

	/// remake grid at start
	public void Recreate()
	{
		// Cell size is recomputed before the grids are rebuilt, as in Start.
		optimalCellSize ();
		Create();
	}

	/// remove grid
	public void DeleteGrid ()
	{
		// Destroys every child except the three named backgrounds; Destroy takes effect at the end
		// of the frame.
		foreach (Transform child in transform)
		{
			if (child.name == "Back_ip4")
			{
				continue;
			}
			if (child.name == "Back_ip5")
			{
				continue;
			}
			if (child.name == "Back_ipad")
			{
				continue;
			}
			GameObject.Destroy (child.gameObject);
		}
	}

	/// add row for grid
	public void AddRow ()
	{
		// The 16 preset cells hold at most four rows; CreateCell has no slot past them.
		if (Size.y >= Constant.curGridy)
		{
			return;
		}
		// grid resize and centralize
		SetSize (new Vector2 (Size.x, Size.y + 1));
		optimalCellSize ();
		
		//create row
		for (int i = 0; i < Size.x; i++)
		{
			// After the resize the new row index is Size.y - 1; one front cell is appended to
			// every column, then one background cell.
			Cells [i].Add (CreateCell (i, (int)(Size.y - 1)));
		}		
		for (int i = 0; i < Size.x; i++)
		{
			backCells [i].Add (CreateBackCell (i, (int)(Size.y - 1)));
		}
		Centroid ();
	}

	/// add collumn for grid
	public void AddColumn ()
	{
		// The 16 preset cells hold at most four columns; CreateCell has no slot past them.
		if (Size.x >= Constant.curGridx)
		{
			return;
		}
		// grid resize and centralize
		SetSize (new Vector2 (Size.x + 1, Size.y));
		optimalCellSize ();
		
		//create collumn
		List<Cell> row = new List<Cell> ();
		// A new column list of Size.y cells at x = Size.x - 1 is appended to each grid.
		for (int i = 0; i < Size.y; i++)
		{
			row.Add (CreateCell ((int)(Size.x - 1), i));
		}
		Cells.Add (row);
		
		row = new List<Cell> ();
		for (int i = 0; i < Size.y; i++)
		{
			row.Add (CreateBackCell ((int)(Size.x - 1), i));
		}
		backCells.Add (row);
		Centroid ();
	}

	/// remove row for grid
	public void RemoveRow ()
	{
		// grid resize
		SetSize (new Vector2 (Size.x, Size.y - 1));
		optimalCellSize ();
		
		//remove row
		for (int i = 0; i < Size.x; i++)
		{
			// After the resize Size.y is the index of the row being removed; GameObject.Find
			// returns the first active object in the scene with that name.
			GameObject.Destroy (GameObject.Find (Cells [i] [(int)Size.y].name));
			Cells [i].RemoveAt ((int)Size.y);
		}
		for (int i = 0; i < Size.x; i++)
		{
			GameObject.Destroy (GameObject.Find (backCells [i] [(int)Size.y].name));
			backCells [i].RemoveAt ((int)Size.y);
		}
		
		Centroid ();
	}
	
	/// remove collumn for grid
	public void RemoveColumn ()
	{
		// grid resize and remove
		SetSize (new Vector2 (Size.x - 1, Size.y));
		optimalCellSize ();
		
		for (int i = 0; i < Size.y; i++)
		{
			// Size.x now indexes the column being removed, and its whole list is dropped after its
			// objects are destroyed.
			GameObject.Destroy (GameObject.Find (Cells [(int)Size.x] [i].name));
		}
		Cells.RemoveAt ((int)Size.x);

		for (int i = 0; i < Size.y; i++)
		{
			GameObject.Destroy (GameObject.Find (backCells [(int)Size.x] [i].name));
		}
		backCells.RemoveAt ((int)Size.x);
		
		Centroid ();
	}

	/// get cells from grid
	public Cell CreateCell (int x, int y)
	{
		// Each prefab slot is x*4 + y, so there are 16 preset cells, and AddRow and AddColumn keep
		// the field within 4x4.
		Cell cell = startCells [x * Constant.curGridy + y];
		// Reuses the preset object: activates it, marks it empty and sets its logic position; its
		// level is left as it was.
		cell.gameObject.SetActive (true);
		cell.visible = false;
		cell.LogicPos = new Vector2 (x, y);
		return cell;
	}
	
	/// get transparent cells from grid
	public Cell CreateBackCell (int x, int y)
	{
		Cell cell = startBackCells [x * Constant.curGridy + y];
		cell.gameObject.SetActive (true);
		cell.visible = false;
		cell.backcell = true;
		cell.LogicPos = new Vector2 (x, y);
		// Background sprites alternate in a checkerboard: (0,0) and (1,1) get backCell1, (1,0)
		// gets backCell2.
		if ((x + y) % 2 == 0)
		{
			cell.LayerBack.sprite = backCell1;
		}
		else
		{
			cell.LayerBack.sprite = backCell2;
		}
		return cell;
	}

	/// get to void node
	public void SetVoidState ()
	{
	}

	/// return to normal state
	public void SetNormalState ()
	{
	}

	/// rate setting after a successful fusion
	public void UpdateRank(int level)
	{
		// The rank step depends on how far the merged level is above the player level: at level 3
		// a merge into 7 is a gap of 4 and adds 6. Gaps of 6 or more also play a sound, 10 and 11
		// also count and report the collected2048 and collected4096 totals, and a gap outside 1 to
		// 12 adds nothing.
		switch(level - ProgressManager.save.level)
		{
		case 1:
			SendMergeEvent (1);
			break;
		case 2:
			SendMergeEvent (2);
			break;
		case 3:
			SendMergeEvent (4);
			break;
		case 4:
			SendMergeEvent (6);
			break;
		case 5:
			SendMergeEvent (10);
			break;
		case 6:
			SendMergeEvent (15);
			SoundManager.Active.PlayRandomGoodSound ();
			break;
		case 7:
			SendMergeEvent (30);
			SoundManager.Active.PlayRandomGoodSound ();
			break;
		case 8:
			SendMergeEvent (100);
			SoundManager.Active.PlayRandomGoodSound ();
			break;
		case 9:
			SendMergeEvent (500);
			SoundManager.Active.PlayRandomGoodSound ();
			break;
		case 10:
			Constant.collected2048 ++;
			PlayerPrefs.SetInt ("collected2048", Constant.collected2048);
			SocialServicesHelper.ReportScoreToLeaderboard (PlayerPrefs.GetInt ("collected2048"), "LEADERBOARD_2048_ID");
			SendMergeEvent (1000);
			SoundManager.Active.PlayGoodSound ("voice_unbelievable");
			break;
		case 11:
			Constant.collected4096 ++;
			PlayerPrefs.SetInt ("collected4096", Constant.collected4096);
			SocialServicesHelper.ReportScoreToLeaderboard (PlayerPrefs.GetInt ("collected4096"), "LEADERBOARD_4096_ID");
			SendMergeEvent (2000);
			SoundManager.Active.PlayGoodSound ("voice_impossible");
			break;
		case 12:
			SendMergeEvent (3000);
			SoundManager.Active.PlayGoodSound ("voice_impossible");
			break;
		case 13:
			break;
		}
	}
}
