/*
 * Drives the hint bar through the host's text commands and reads results back by reflection. Hint
 * state and count come from GameCore.hintsManager.hints, coins from the MoneyText line of `show`,
 * and cell levels from the board rows. StartAt writes a save in one run and then opens a second
 * run on the same folders, so the bar is built from that save. Each test then buys, unlocks or
 * uses hints through the click sequences in Use and Buy, and checks the board, the modal and the
 * counts.
 */
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class HintTests
{
	/// <summary>
	/// A save at that level with that many hundreds of coins, started again (so the hint bar is drawn
	/// at that level) and played into a new board of the level. The cakes reached match the level, so
	/// the first move finds no new cake.
	/// </summary>
	static GameRun StartAt(int level, int hundreds)
	{
		// The first run sets the save fields, raises isWantToSave and runs a short wait before its
		// Dispose quits, so the values are in the data folder when the second run reads it. For
		// example, StartAt(12, 1) gives level 12, money2 1 and maxCakeLevel 13.
		string data, server;
		using (GameRun first = new GameRun())
		{
			first.Set("ProgressManager.save.level", level);
			first.Set("ProgressManager.save.money2", hundreds);
			first.Set("ProgressManager.save.maxCakeLevel", level + 1);
			first.Set("ProgressManager.isWantToSave", true);
			first.Do("wait 0.1");
			data = first.DataDir;
			server = first.ServerFile;
		}
		// The second run gets the first run's data and server paths, so it starts as a new launch
		// on the same device.
		GameRun game = new GameRun(data, server);
		game.Do(NewBoard(level));
		return game;
	}

	static string[] NewBoard(int level)
	{
		// Plays from the start screen, claims the daily gift, lets two seconds pass, then presses
		// the level's saga point and starts a new board there.
		return new[] { "click StartView OnPlay", "click DailyGiftView OnClaimClick", "wait 2", "click SagaPoint" + level + " OnPointPress", "click SagaView OnPressNewLevel" };
	}

	static string[] Use(string hint)
	{
		// Opens the hint's modal and presses its use button; any cell taps the hint needs come as
		// separate commands afterwards.
		return new[] { "click HintItem_" + hint + " OnClick", "click HintViewController OnButtonUse" };
	}

	static string[] Buy(string hint, string button)
	{
		// The button is either OnButtonBuyBundle or OnButtonUnlock, and the modal is closed
		// afterwards so the next command reaches the board.
		return new[] { "click HintItem_" + hint + " OnClick", "click HintViewController " + button, "click HintViewController HintClose" };
	}

	static object Hint(GameRun game, string type)
	{
		// Matches on the string form of each hint's type field; First throws when no hint has that
		// type.
		return ((IList)game.Get("GameCore.hintsManager.hints")).Cast<object>().First(h => h.GetType().GetField("type").GetValue(h).ToString() == type);
	}

	static string State(GameRun game, string type)
	{
		object hint = Hint(game, type);
		return hint.GetType().GetField("state").GetValue(hint).ToString();
	}

	static int Count(GameRun game, string type)
	{
		object hint = Hint(game, type);
		return (int)hint.GetType().GetMethod("GetAvailability").Invoke(hint, null);
	}

	static int Cell(string board, int x, int y)
	{
		// Row y of the board, then the x-th number in it, with runs of spaces skipped. Cell(board,
		// 1, 0) is the second number of the top row.
		return int.Parse(board.Split('\n')[y].Split(' ', System.StringSplitOptions.RemoveEmptyEntries)[x]);
	}

	static int Money(GameRun game)
	{
		// If `show` prints no MoneyText line, the group is empty and int.Parse throws.
		return int.Parse(Regex.Match(game.Show(), @"MoneyText: (\d+)").Groups[1].Value);
	}

	[Fact]
	public void AtLevelFiveTheFirstMovePlaysBlickWhoseEventGivesThreeBacksAndFreesTheBoard()
	{
		using (GameRun game = new GameRun())
		{
			// As a player coming from level 4: the bar was drawn below back's level.
			game.Set("ProgressManager.save.level", 5);
			game.Set("ProgressManager.save.maxCakeLevel", 6);
			// The save is set here instead of through StartAt, so the bar is the one drawn at
			// start, before level 5 applies.
			game.Do(NewBoard(5));
			Assert.Equal("hidden", State(game, "back"));
			string board = game.Board();
			game.Do("swipe left");
			Assert.NotEqual(board, game.Board());
			// Right after the swipe the field is locked. The wait lets the hint event play its
			// unlock clip and add three backs; the second swipe then proves the lock was released.
			Assert.True((bool)game.Get("GameCore.lockField"));
			game.Do("wait 1");
			Assert.Contains("PlayClip hint_unlock", game.Log());
			Assert.Contains("HintItem_back/quantity/quantityText: 3", game.Show());
			Assert.Equal("available", State(game, "back"));
			board = game.Board();
			game.Do("swipe right");
			Assert.NotEqual(board, game.Board());
		}
	}

	[Fact]
	public void TheBarShowsEachHintByLevelAndTheModalShowsItsState()
	{
		using (GameRun game = StartAt(12, 1))
		{
			Assert.Equal(new[] { "empty", "empty", "locked", "hidden", "hidden", "hidden", "hidden" },
				new[] { "back", "creator", "deletor", "swap", "levelUp", "horizontal_deletor", "vertical_deletor" }.Select(h => State(game, h)));
			// Creator is empty here, so its modal offers only the bundle: no use text and no
			// unlock price.
			string creator = game.Do("click HintItem_creator OnClick", "show", "click HintViewController HintClose");
			Assert.Contains("IsHintView", creator);
			Assert.Contains("hintName: New Layer", creator);
			Assert.Contains("hintBuyBundlePrice: 35", creator);
			Assert.DoesNotContain("hintUseText", creator);
			Assert.DoesNotContain("hintUnlockPrice", creator);
			// Opened again while it closes, the modal stays open.
			game.Do("click HintItem_creator OnClick");
			// Both taps run with no frame in between, so the modal is shown again before its
			// closing can finish.
			game.Tap("GameCore.uiManager.hintModal", "SetHintViewInVisible");
			game.Tap("GameCore.uiManager.hintModal", "SetHintViewVisible");
			game.Do("wait 1");
			Assert.Contains("IsHintView", game.Show());
			game.Do("click HintViewController HintClose");
			// Back with no move to undo shows "can't use"; the locked deletor after it must not.
			game.Do("click HintItem_back OnClick", "click HintViewController HintClose");
			string deletor = game.Do("click HintItem_deletor OnClick", "show");
			Assert.Contains("hintInfo: Unlocks at level 21", deletor);
			Assert.Contains("hintUnlockPrice: 50", deletor);
			Assert.DoesNotContain("hintBuyBundlePrice", deletor);
			Assert.False((bool)game.Get("GameCore.uiManager.hintModal.HintButtonCantUse.gameObject.activeSelf"));
			game.Do("click HintViewController HintClose");
			// A hidden hint opens no modal at all.
			Assert.DoesNotContain("IsHintView", game.Do("click HintItem_swap OnClick", "show"));
		}
	}

	[Fact]
	public void UnlockAndBundlePayCoinsAndAddHintsAndTooFewCoinsOpenTheCoinShop()
	{
		using (GameRun game = StartAt(12, 1))
		{
			int coins = Money(game);
			// Unlocking deletor costs 50 and gives three uses; the creator bundle costs 35, hence
			// coins - 85 overall.
			string unlocked = game.Do("click HintItem_deletor OnClick", "click HintViewController OnButtonUnlock", "show");
			Assert.Contains("HintItem_deletor/quantity/quantityText: 3", unlocked);
			Assert.Contains("hintUseText: Use", unlocked);
			game.Do("click HintViewController HintClose");
			game.Do(Buy("creator", "OnButtonBuyBundle"));
			Assert.Equal(3, Count(game, "creator"));
			Assert.Equal(coins - 50 - 35, Money(game));
			// With the coins left, the back bundle opens the coin shop instead: no coins are taken
			// and back stays at 0.
			string shop = game.Do("click HintItem_back OnClick", "click HintViewController OnButtonBuyBundle", "show");
			Assert.Contains("IsShop", shop);
			Assert.Equal(coins - 85, Money(game));
			Assert.Equal(0, Count(game, "back"));
		}
	}

	[Fact]
	public void EachCellHintChangesTheTappedCellsTakesOneUseAndTheCountsComeBackOnTheNextStart()
	{
		GameRun game = StartAt(30, 3);
		using (game)
		{
			game.Do(Buy("creator", "OnButtonBuyBundle"));
			game.Do(Buy("deletor", "OnButtonBuyBundle"));
			game.Do(Buy("swap", "OnButtonBuyBundle"));
			game.Do(Buy("levelUp", "OnButtonUnlock"));
			string board = game.Board();
			// The top row's second cell starts empty, and creator fills it with a cake at the
			// level, 30.
			Assert.Equal(0, Cell(board, 1, 0));
			game.Do(Use("creator"));
			game.Do("tap 1 0", "wait 1");
			Assert.Equal(30, Cell(game.Board(), 1, 0));
			Assert.True(Cell(board, 3, 3) > 0);
			game.Do(Use("deletor"));
			game.Do("tap 3 3");
			Assert.Equal(0, Cell(game.Board(), 3, 3));
			// The swap check needs two cells of different levels, otherwise a swap would look like
			// no change.
			Assert.NotEqual(Cell(board, 0, 0), Cell(board, 3, 1));
			game.Do(Use("swap"));
			game.Do("tap 0 0", "tap 3 1", "wait 1");
			Assert.Equal(Cell(board, 3, 1), Cell(game.Board(), 0, 0));
			Assert.Equal(Cell(board, 0, 0), Cell(game.Board(), 3, 1));
			game.Do(Use("levelUp"));
			game.Do("tap 2 3", "wait 1");
			Assert.Equal(Cell(board, 2, 3) + 1, Cell(game.Board(), 2, 3));
			Assert.False((bool)game.Get("GameCore.lockField"));
			// Each hint began with three uses and one was used, so each count is 2.
			Assert.Equal(new[] { 2, 2, 2, 2 }, new[] { "creator", "deletor", "swap", "levelUp" }.Select(h => Count(game, h)));
		}
		using (GameRun again = new GameRun(game.DataDir, game.ServerFile))
		{
			// A new run on the same folders reads the counts back from the save.
			Assert.Equal(new[] { 2, 2, 2, 2 }, new[] { "creator", "deletor", "swap", "levelUp" }.Select(h => Count(again, h)));
			Assert.Equal("available", State(again, "swap"));
		}
	}

	[Fact]
	public void BackUndoesTheLastMoveRestoringTheLevelsOfTheMoveBefore()
	{
		using (GameRun game = StartAt(30, 3))
		{
			game.Do(Buy("back", "OnButtonBuyBundle"));
			string board = game.Board();
			game.Do("swipe right");
			// At level 30 this swipe merges into a 31 in the bottom-right cell; back must restore
			// the whole board as it was before the swipe.
			Assert.Equal(31, Cell(game.Board(), 3, 3));
			game.Do(Use("back"));
			game.Do("wait 2");
			Assert.Equal(board, game.Board());
			Assert.Equal(2, Count(game, "back"));
			Assert.False((bool)game.Get("GameCore.lockField"));
		}
	}

	[Fact]
	public void AHintThatCannotApplyLeavesTheBoardPlayable()
	{
		using (GameRun game = StartAt(12, 1))
		{
			// Undo with no move made: the modal offers "can't use"; pressing it must not hold the board.
			game.Do("click HintItem_back OnClick", "click HintViewController OnButtonBuyBundle");
			// Back has nothing to undo, so the modal shows its can't-use button after the bundle
			// is bought.
			Assert.True((bool)game.Get("GameCore.uiManager.hintModal.HintButtonCantUse.gameObject.activeSelf"));
			game.Do("click HintViewController OnButtonUse");
			string board = game.Board();
			game.Do("swipe left");
			Assert.NotEqual(board, game.Board());
			// The use press spent nothing: all three bought backs remain.
			Assert.Equal(3, Count(game, "back"));
		}
	}

	[Fact]
	public void TheLastUseLeavesTheHintEmptyAndItsCountNeverGoesBelowZero()
	{
		using (GameRun game = StartAt(12, 1))
		{
			game.Do(Buy("back", "OnButtonBuyBundle"));
			// Each pass makes a move and then undoes it, using up one of the three backs.
			for (int i = 0; i < 3; i++)
			{
				game.Do("swipe left");
				game.Do(Use("back"));
				game.Do("wait 2");
			}
			Assert.Equal("empty", State(game, "back"));
			game.Do("swipe left");
			string board = game.Board();
			game.Do(Use("back"));
			game.Do("wait 2");
			// With the count at 0, the use press leaves the board and the count unchanged.
			Assert.Equal(board, game.Board());
			Assert.Equal(0, Count(game, "back"));
		}
	}
}
