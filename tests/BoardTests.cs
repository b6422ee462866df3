/*
 * Tests of the 4x4 board, played through GameRun: moves, merges, score and undo, the end view with
 * its save-cake, five-moves-back, give-up and timer paths, and what survives a quit. Most tests
 * build a board with SaveBoard, which quits a first run, writes the board through the game's
 * CoreSaver and returns the data folder and server file. Play then starts a new run on those two
 * and clicks past the start view and the daily gift. Boards are written rows top to bottom, but
 * the game's cells are indexed column first, so SaveBoard and Board both transpose. Game state is
 * read and written by dotted paths and plain reflection.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

public class BoardTests
{
	// Rows top to bottom. No pair anywhere; Left and Up move nothing, and Right leaves no move.
	static readonly int[] EndBoard = { 5, 6, 5, 6, 6, 5, 6, 5, 5, 6, 5, 6, 7, 8, 7, 0 };

	/// <summary>
	/// A first start quits, then writes a level-3 board (rows top to bottom) with the game's own saver;
	/// returns the data folder and the server file.
	/// </summary>
	static string[] SaveBoard(int[] rows, int maxCakeLevel = 10)
	{
		using (GameRun game = new GameRun())
		{
			game.Do("quit");
			game.Set("ProgressManager.save.level", 3);
			game.Set("ProgressManager.save.maxCakeLevel", maxCakeLevel);
			game.Set("ProgressManager.save.gameState", State(game, "mainScene"));
			// cellLevels is column-major: entry i = 1 takes rows[1 % 4 * 4 + 1 / 4] = rows[4], the
			// first cake of the second row.
			game.Set("ProgressManager.save.cellLevels", Enumerable.Range(0, 16).Select(i => rows[i % 4 * 4 + i / 4]).ToList());
			object save = game.Get("ProgressManager.save");
			// CoreSaver is looked up in the assembly of the save object; both methods are static,
			// so they are invoked with a null target, and the file name is set before the save is
			// written.
			Type saver = save.GetType().Assembly.GetType("CoreSaver");
			saver.GetMethod("setSaveFileName").Invoke(null, new object[] { "SaveData.dat" });
			saver.GetMethod("SaveBinaryData").Invoke(null, new[] { save });
			return new[] { game.DataDir, game.ServerFile };
		}
	}

	/// <summary>
	/// A new start on a saved board, past the start view and the daily gift.
	/// </summary>
	static GameRun Play(string[] saved, params string[] options)
	{
		GameRun game = new GameRun(saved[0], saved[1], options);
		game.Do("click StartView OnPlay", "click DailyGiftView OnClaimClick");
		return game;
	}

	static GameRun AtTheEndView()
	{
		GameRun game = Play(SaveBoard(EndBoard));
		// On EndBoard, Right moves cakes but leaves no move after it; the two-second wait lets the
		// end view open.
		game.Do("key Right", "wait 2");
		return game;
	}

	static object State(GameRun game, string name)
	{
		// Parsing against the type of the current gameState yields a value of the game's own enum,
		// so Set stores the right type and Assert.Equal compares like with like.
		return Enum.Parse(game.Get("ProgressManager.save.gameState").GetType(), name);
	}

	static object Field(object o, string name)
	{
		// Only public instance fields are found: for any other name GetField returns null and the
		// call throws.
		return o.GetType().GetField(name).GetValue(o);
	}

	// Cake levels, rows top to bottom.
	static int[] Board(GameRun game)
	{
		IList cells = (IList)game.Get("Grid.Instance.Cells");
		// cells[column][row]: k = 6 is row 1, column 2, so it reads cells[2][1], the third cake of
		// the second row.
		return Enumerable.Range(0, 16).Select(k => (int)Field(((IList)cells[k % 4])[k / 4], "level")).ToArray();
	}

	// Cells whose cake is drawn.
	static int Shown(GameRun game)
	{
		// Counts the start cells whose LayerCakeMesh object is active itself; an inactive parent
		// does not lower the count.
		return ((IEnumerable)game.Get("Grid.Instance.startCells")).Cast<object>().Select(c => Field(c, "LayerCakeMesh"))
			.Select(mesh => mesh.GetType().GetProperty("gameObject").GetValue(mesh))
			.Count(go => (bool)go.GetType().GetProperty("activeSelf").GetValue(go));
	}

	// The end-game timer's hour passes at once, and three seconds of play follow.
	static void RunOutTheEndTimer(GameRun game)
	{
		// Key 0 is the timer the end view starts; the last test reads its interval as close to an
		// hour.
		object timer = ((IDictionary)game.Get("GameTimer._timers"))[0];
		timer.GetType().GetField("interval").SetValue(timer, 1f);
		game.Do("wait 3");
	}

	static float Bar(GameRun game)
	{
		return (float)game.Get("GameCore.uiManager.levelBar.curPercent");
	}

	static int Undo(GameRun game)
	{
		return ((IList)game.Get("Grid.Instance.backMoves.LevelQueue")).Count;
	}

	[Fact]
	public void SwipesAndArrowKeysMoveMergeScoreAndAddACake()
	{
		using (GameRun game = Play(SaveBoard(new[] { 3, 3, 7, 8, 6, 5, 6, 5, 5, 6, 5, 6, 5, 7, 8, 7 })))
		{
			// The two 3s of the top row merge into a 4, the 7 and 8 slide after it, and the new 3
			// lands in the cell freed at the end of that row.
			game.Do("swipe left");
			Assert.Equal(new[] { 4, 7, 8, 3, 6, 5, 6, 5, 5, 6, 5, 6, 5, 7, 8, 7 }, Board(game));
			// The merge into a 4 scores 4 and starts the combo at 1.
			Assert.Equal(4, game.Get("ProgressManager.save.currentScore"));
			Assert.Equal(1, game.Get("Cell.combo"));
			float bar = Bar(game);
			Assert.True(bar > 0);
			// Down merges the two 5s at the foot of the first column into a 6, shifts the 4 and 6
			// down and puts the new 3 at its top; no other column holds a pair.
			game.Do("key Down");
			Assert.Equal(new[] { 3, 7, 8, 3, 4, 5, 6, 5, 6, 6, 5, 6, 6, 7, 8, 7 }, Board(game));
			// The merge into a 6 adds 16 to the 4 already scored.
			Assert.Equal(4 + 16, game.Get("ProgressManager.save.currentScore"));
			Assert.Equal(2, game.Get("Cell.combo"));
			Assert.Equal(2, Undo(game));
			Assert.True(Bar(game) > bar);
			// No cell is empty, so all 16 cakes are drawn.
			Assert.Equal(16, Shown(game));
			// Both bars end at the score's share of the level, and the label shows the game score.
			game.Do("wait 2");
			Assert.Equal((float)game.Get("GameCore.uiManager.levelBar2.curPercent"), Bar(game));
			Assert.Equal(game.Get("ProgressManager.save.gameScore").ToString(), game.Get("GameCore.uiManager.ScoreText.text"));
		}
	}

	[Fact]
	public void ATileMergesOnceAMove()
	{
		using (GameRun game = Play(SaveBoard(new[] { 4, 3, 3, 4, 5, 6, 5, 6, 6, 5, 6, 5, 5, 6, 5, 6 })))
		{
			game.Do("key Left");
			// The 3s merge into a 4 beside the first 4; had that new 4 merged again in the same
			// move, the row would not start with three 4s.
			Assert.Equal(new[] { 4, 4, 4, 3 }, Board(game).Take(4));
		}
	}

	[Fact]
	public void LevelsPastTheLastLayerWrapAroundAndARecordOfNoCakeLeavesTheStarsEmpty()
	{
		// The scene's cakes hold 64 layers, so two 127s merge into the last layer again.
		using (GameRun game = Play(SaveBoard(new[] { 127, 127, 0, 0, 5, 6, 5, 6, 6, 5, 6, 5, 5, 6, 5, 6 }, 127)))
		{
			game.Do("key Left", "wait 5");
			// 128 is past the last of the 64 layers, yet it is kept as the level and raises the
			// record.
			Assert.Equal(128, Board(game)[0]);
			Assert.Equal(128, game.Get("ProgressManager.save.maxCakeLevel"));
			Assert.DoesNotContain("Exception", game.Log());
		}
		// A record of 0 means no cake was ever made; the first star must read empty and nothing
		// may throw.
		using (GameRun game = Play(SaveBoard(EndBoard, 0)))
		{
			game.Do("wait 1");
			Assert.Equal(0f, game.Get("GameCore.uiManager.LevelStar1.fillAmount"));
			Assert.DoesNotContain("Exception", game.Log());
		}
	}

	[Fact]
	public void AMoveThatMovesNothingChangesNothingAndRecordsNoUndo()
	{
		using (GameRun game = Play(SaveBoard(EndBoard)))
		{
			game.Do("key Left", "swipe up");
			// Neither Left nor Up moves a cake on EndBoard, so the board stays as saved and the
			// score stays 0.
			Assert.Equal(EndBoard, Board(game));
			Assert.Equal(0, Undo(game));
			Assert.Equal(0, game.Get("ProgressManager.save.currentScore"));
			// Right still has a move, so the end view must stay shut.
			Assert.DoesNotContain("IsEndView", game.Show());
		}
	}

	[Fact]
	public void TheLastOfTwoFreeCellsCanGetTheNewCake()
	{
		string[] saved = SaveBoard(new[] { 5, 6, 5, 6, 6, 5, 6, 5, 5, 6, 5, 6, 0, 7, 8, 0 });
		bool first = false, last = false;
		// Right slides the 7 and 8 to the end of the bottom row, freeing cells 12 and 13; over
		// seeds 1 to 6 the new 3 must land in each at least once.
		for (int seed = 1; seed <= 6; seed++)
		{
			// Each seed gets its own copy of the data folder, so every run starts from the same
			// untouched save.
			string copy = GameRun.NewFolder();
			foreach (string file in Directory.GetFiles(saved[0]))
			{
				File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
			}
			using (GameRun game = Play(new[] { copy, saved[1] }, "--seed", seed.ToString()))
			{
				game.Do("key Right");
				int[] board = Board(game);
				first |= board[12] == 3;
				last |= board[13] == 3;
			}
		}
		Assert.True(first && last);
	}

	[Fact]
	public void WithNoMoveLeftTheBoardEmptiesAndTheEndViewOpens()
	{
		using (GameRun game = AtTheEndView())
		{
			Assert.Contains("IsEndView", game.Show());
			Assert.Equal(0, Shown(game));
			Assert.Equal(State(game, "endGame"), game.Get("ProgressManager.save.gameState"));
			// 8 is the highest cake on EndBoard, the one the end view offers to save.
			Assert.Equal(8, game.Get("Grid.Instance.saveCakeLevel"));
		}
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void SaveCakeRestartsWithTheTopCakeFreeOrForCoinsAndStopsTheEndTimer(bool promo)
	{
		using (GameRun game = AtTheEndView())
		{
			game.Set("ProgressManager.save.promoSaveCake", promo);
			game.Set("ProgressManager.save.money3", 3);
			game.Set("ProgressManager.save.money4", 0);
			game.Do("click EndGameViewController OnClickSaveCake", "wait 2");
			int[] board = Board(game);
			// The saved 8 sits in the first cell with one new 3 beside it: 1 + 1 + 14 empty cells
			// make 16, and 2 cakes are drawn.
			Assert.Equal(8, board[0]);
			Assert.Equal(1, board.Count(l => l == 3));
			Assert.Equal(14, board.Count(l => l == 0));
			Assert.Equal(2, Shown(game));
			Assert.DoesNotContain("IsEndView", game.Show());
			// With the promo both balances stay as set; without it money3 drops from 3 to 0 and
			// money4 rises from 0 to 5.
			Assert.Equal(promo ? 3 : 0, game.Get("ProgressManager.save.money3"));
			Assert.Equal(promo ? 0 : 5, game.Get("ProgressManager.save.money4"));
			Assert.False((bool)game.Get("ProgressManager.save.promoSaveCake"));
			// The save stopped the end timer, so running it out must not log its trigger.
			RunOutTheEndTimer(game);
			Assert.DoesNotContain("Trigered!", game.Log());
		}
	}

	[Fact]
	public void FreeFiveMovesBackBringsTheBoardBackAndKeepsItOverARestart()
	{
		string[] saved;
		using (GameRun game = AtTheEndView())
		{
			game.Do("click EndGameViewController OnClick5Back", "wait 2");
			Assert.Equal(EndBoard, Board(game));
			// EndBoard has one empty cell, hence 15 drawn cakes.
			Assert.Equal(15, Shown(game));
			Assert.DoesNotContain("IsEndView", game.Show());
			Assert.False((bool)game.Get("ProgressManager.save.promo5MovesBack"));
			game.Do("quit");
			saved = new[] { game.DataDir, game.ServerFile };
		}
		using (GameRun game = Play(saved))
		{
			game.Do("wait 2");
			Assert.Equal(EndBoard, Board(game));
			Assert.DoesNotContain("IsEndView", game.Show());
			// The undo history from before the board brought back is gone: a back hint undoes the last move.
			game.Set("ProgressManager.save.money2", 1);
			game.Do("click HintItem_back OnClick", "click HintViewController OnButtonBuyBundle", "click HintViewController HintClose", "key Down");
			// down is the board after the one move played on the board brought back; the undo
			// after Left must return to exactly it.
			int[] down = Board(game);
			game.Do("key Left", "click HintItem_back OnClick", "click HintViewController OnButtonUse", "wait 2");
			Assert.Equal(down, Board(game));
		}
	}

	[Fact]
	public void PaidFiveMovesBackGoesToTheStoreWhichDeclinesAndGrantsNothing()
	{
		using (GameRun game = AtTheEndView())
		{
			game.Set("ProgressManager.save.promo5MovesBack", false);
			int[] end = Board(game);
			game.Do("click EndGameViewController OnClick5Back", "wait 5");
			// No free promo is left, so the button starts a purchase, which is declined; the
			// board, the end view and the endGame state all stay.
			Assert.Contains("InitiatePurchase " + game.Get("GameCore.uiManager.endGameView.fiveMovesBackID") + " declined", game.Log());
			Assert.Equal(end, Board(game));
			Assert.Contains("IsEndView", game.Show());
			Assert.Equal(State(game, "endGame"), game.Get("ProgressManager.save.gameState"));
		}
	}

	[Fact]
	public void GiveUpZeroesTheScoreOpensTheRetryAndRetryRestarts()
	{
		using (GameRun game = AtTheEndView())
		{
			game.Set("ProgressManager.save.currentScore", 10);
			game.Do("click EndGameViewController OnClickGiveUp", "wait 2");
			Assert.Equal(0, game.Get("ProgressManager.save.currentScore"));
			string screen = game.Show();
			Assert.Contains("IsSagaView", screen);
			Assert.Contains("IsRetryView", screen);
			game.Do("click RetryViewController OnClickRetry", "wait 1");
			// The restarted board holds only empty cells and 3s, four of them.
			Assert.Equal(new[] { 0, 3 }, Board(game).Distinct().OrderBy(l => l));
			Assert.Equal(4, Board(game).Count(l => l == 3));
			Assert.Equal(0, Undo(game));
			// The screen text must start with an empty views line, so no view is left open.
			Assert.StartsWith("views: " + Environment.NewLine, game.Show());
		}
	}

	[Fact]
	public void ClearFieldInTheOptionsRestartsTheBoard()
	{
		using (GameRun game = Play(SaveBoard(new[] { 3, 3, 7, 8, 6, 5, 6, 5, 5, 6, 5, 6, 5, 7, 8, 7 })))
		{
			game.Do("key Left", "click OptionViewController ButtonClearField", "wait 1");
			// As after a retry, the board restarts with four 3s and 12 empty cells, the score goes
			// back to 0 and the undo history is dropped.
			Assert.Equal(4, Board(game).Count(l => l == 3));
			Assert.Equal(12, Board(game).Count(l => l == 0));
			Assert.Equal(0, game.Get("ProgressManager.save.currentScore"));
			Assert.Equal(0, Undo(game));
		}
	}

	[Fact]
	public void TheBoardScoreAndUndoHistorySurviveAQuit()
	{
		string[] saved;
		int[] board;
		using (GameRun game = Play(SaveBoard(new[] { 4, 3, 3, 4, 5, 6, 5, 6, 6, 5, 6, 5, 5, 6, 5, 6 })))
		{
			game.Do("key Left", "quit");
			// The board is read after the quit, so it is the board the quit saved.
			board = Board(game);
			saved = new[] { game.DataDir, game.ServerFile };
		}
		using (GameRun game = Play(saved))
		{
			Assert.Equal(board, Board(game));
			Assert.Equal(4, game.Get("ProgressManager.save.currentScore"));
			Assert.Equal(1, Undo(game));
		}
	}

	[Fact]
	public void AQuitRightAfterALevelUpKeepsTheRaisedCakes()
	{
		string[] saved;
		int[] board;
		// A level-3 board one merge short of level 4, whose new level raises its 3s.
		using (GameRun game = Play(SaveBoard(new[] { 4, 4, 0, 0, 0, 0, 0, 0, 0, 0, 0, 3, 0, 0, 3, 0 })))
		{
			game.Set("ProgressManager.save.currentScore", 639);
			game.Do("key Left", "wait 4", "click LevelUpControl OnNextLevelClick", "wait 3", "click SagaView OnPressNewLevel", "wait 3");
			board = Board(game);
			Assert.Equal(4, game.Get("ProgressManager.save.level"));
			// No 3 is left, so the raised board is the one that must come back after the quit.
			Assert.DoesNotContain(3, board);
			game.Do("quit");
			saved = new[] { game.DataDir, game.ServerFile };
		}
		using (GameRun game = Play(saved))
		{
			Assert.Equal(board, Board(game));
		}
	}

	[Fact]
	public void TheEndViewTimerSavesTheCakeInPlayAndStartsAFullHourAgainWhenItRanOutWhileClosed()
	{
		string[] saved;
		using (GameRun game = AtTheEndView())
		{
			game.Do("quit");
			saved = new[] { game.DataDir, game.ServerFile };
		}
		// The timer keeps its end in PlayerPrefs; the player comes back a minute after it.
		string prefs = Path.Combine(saved[0], "PlayerPrefs.txt");
		string[] lines = File.ReadAllLines(prefs);
		// Each PlayerPrefs.txt line is type, key and value split by tabs; s marks a string.
		int i = Array.FindIndex(lines, l => l.StartsWith("s\tHintUnlockDateTime_0\t"));
		DateTime end = DateTime.Parse(lines[i].Split('\t')[2], CultureInfo.InvariantCulture);
		// The end lies about an hour ahead, less the few seconds already played.
		Assert.InRange((end - DateTime.UtcNow).TotalMinutes, 55, 61);
		// The date text has no tab, newline or backslash, so it can be written as is without the
		// escaping PlayerPrefs uses.
		lines[i] = "s\tHintUnlockDateTime_0\t" + DateTime.UtcNow.AddSeconds(-60).ToString(CultureInfo.InvariantCulture);
		File.WriteAllLines(prefs, lines);
		using (GameRun game = new GameRun(saved[0], saved[1]))
		{
			// Only the start view is clicked, then the end view is looked for again.
			game.Do("click StartView OnPlay", "wait 3");
			Assert.Contains("IsEndView", game.Show());
			// The interval is back near 3600 seconds: a new full hour started, not the minute-old
			// end.
			Assert.InRange((float)Field(((IDictionary)game.Get("GameTimer._timers"))[0], "interval"), 3590, 3600);
			RunOutTheEndTimer(game);
			Assert.Contains("Trigered!", game.Log());
			Assert.DoesNotContain("IsEndView", game.Show());
			// When the timer runs out the top cake is saved: the 8 comes back in the first cell
			// with one new cake, 2 drawn.
			Assert.Equal(8, Board(game)[0]);
			Assert.Equal(2, Shown(game));
		}
	}
}
