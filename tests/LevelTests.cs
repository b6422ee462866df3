/*
 * Plays levels, the tutorial, the saga map, the gallery, timed visitors and level-ups through host
 * commands, and checks the game's statics by reflection. PlayLevel prepares a save level and
 * enters its board. SwipeUntil plays moves until a condition holds. The other helpers read saga
 * points, board levels, UI state and ProgressManager's static methods. Each test uses its own
 * GameRun, so statics start fresh every time.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// Opens the saga at the given level (set before Play, as a save would hold it), claims the daily
	/// gift a level above 1 brings, and starts that level from its point.
	/// </summary>
	private static void PlayLevel(GameRun game, int level)
	{
		// The level must be set before OnPlay, so the saga opens at that level as it would for a
		// loaded save.
		game.Set("ProgressManager.save.level", level);
		game.Do("click StartView OnPlay", "wait 1");
		if (level > 1)
		{
			// Only levels above 1 bring the daily gift, and it has to be claimed before the saga
			// point can be pressed.
			game.Do("click DailyGiftView OnClaimClick", "wait 1");
		}
		game.Do("click SagaPoint" + level + " OnPointPress", "click SagaView OnPressNewLevel", "wait 1");
	}

	private static bool SwipeUntil(GameRun game, Func<bool> done)
	{
		// The cycle never swipes up. The condition is checked before every swipe, and there are at
		// most 40 swipes; the result is the condition's value after the last one.
		string[] ways = { "left", "down", "right", "down" };
		for (int i = 0; i < 40 && !done(); i++)
		{
			game.Do("swipe " + ways[i % 4]);
		}
		return done();
	}

	private static int[] Levels(GameRun game)
	{
		// Every number on the four board rows in reading order, so index 4 * row + column; the
		// tests use 16 cells.
		return Regex.Matches(game.Board(), @"\d+").Cast<Match>().Select(m => int.Parse(m.Value)).ToArray();
	}

	private static object Property(object o, string name)
	{
		return o.GetType().GetProperty(name).GetValue(o);
	}

	private static string Position(object rect)
	{
		// Positions are compared as the strings their ToString gives.
		return Property(rect, "anchoredPosition").ToString();
	}

	private static string State(GameRun game)
	{
		return game.Get("ProgressManager.save.gameState").ToString();
	}

	private static bool Active(GameRun game, string path)
	{
		return (bool)game.Get(path + ".activeSelf");
	}

	private static object Field(object o, string name)
	{
		return o.GetType().GetField(name).GetValue(o);
	}

	private static string[] PointStates(GameRun game)
	{
		return ((IList)game.Get("GameCore.uiManager.sagaView.points")).Cast<object>().Select(p => Field(p, "state").ToString()).ToArray();
	}

	private static object Call(GameRun game, string method, params object[] args)
	{
		// ProgressManager is looked up in the assembly of an object taken from this run. The
		// static methods therefore act on this run's load context and its statics. Unlike
		// GameRun's calls, exceptions arrive wrapped in TargetInvocationException.
		Type manager = game.Get("ProgressManager.data").GetType().Assembly.GetType("ProgressManager");
		return manager.GetMethod(method).Invoke(null, args);
	}

	private static int Count(string text, string part)
	{
		// Counts literal, non-overlapping occurrences; Escape keeps characters such as "!" from
		// being read as pattern syntax.
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	[Fact]
	public void FirstStartTeachesRightUpLeftThenACompleteCakeLevelsUpToTheNewCakeMessage()
	{
		using (GameRun game = new GameRun())
		{
			Assert.Contains("IsSagaView", game.Do("click StartView OnPlay", "show"));
			game.Do("click SagaPoint1 OnPointPress");
			Assert.True(Active(game, "GameCore.uiManager.sagaView.sagaNextLevelPanel"));
			game.Do("click SagaView OnPressNewLevel", "wait 2", "click Tutorial EndStage0", "wait 2");
			// EndStage0 hands play to the board in tutorial state. The board must not move on left
			// or up, and the stage stays 1 until the taught swipe is made.
			Assert.Equal("tutorial", State(game));
			string board = game.Board();
			game.Do("swipe left", "swipe up");
			Assert.Equal(board, game.Board());
			Assert.Equal(1, game.Get("ProgressManager.save.tutorialStage"));
			game.Do("swipe right", "wait 2", "swipe up", "wait 2", "swipe left", "wait 2");
			Assert.Equal(4, game.Get("ProgressManager.save.tutorialStage"));
			game.Do("swipe down");
			Assert.True(Active(game, "GameCore.tutorial.MergeTutorial.gameObject"));
			game.Do("click Tutorial EndStage5", "wait 1", "swipe up");
			// The swipes in the order right, up, left take the stage to 4; down brings up the
			// merge tutorial; after EndStage5 and one swipe up the stage is 7 and play is in
			// mainScene.
			Assert.Equal(7, game.Get("ProgressManager.save.tutorialStage"));
			Assert.Equal("mainScene", State(game));

			// At level 1 only a complete cake levels up; level 2 then opens with the new-cake message.
			Assert.True(SwipeUntil(game, () => State(game) == "levelUp"));
			game.Do("wait 4", "click LevelUpControl OnNextLevelClick", "wait 3", "click DailyGiftView OnClaimClick", "wait 3");
			Assert.True(Active(game, "GameCore.uiManager.sagaView.sagaNextLevelPanel"));
			game.Do("click SagaView OnPressNewLevel", "wait 3");
			Assert.Equal(2, game.Get("ProgressManager.save.level"));
			Assert.True(Active(game, "GameCore.tutorial.NewCakeTutorial.gameObject"));
			Assert.Contains("IsTutorial", game.Show());
			game.Do("click Tutorial EndNewCakeTutorial");
			Assert.DoesNotContain("IsTutorial", game.Show());
		}
	}

	[Fact]
	public void TheSagaMapMarksPointsByTheLevelAndHasAPointPerLevelUpToTheCap()
	{
		using (GameRun game = new GameRun())
		{
			game.Set("ProgressManager.save.level", 4);
			string screen = game.Do("click StartView OnPlay", "show");
			string[] states = PointStates(game);
			// The saga has one point per level up to maxLevel, 30 here.
			Assert.Equal(30, states.Length);
			Assert.Equal(states.Length, game.Get("ProgressManager.data.maxLevel"));
			// At level 4, points 1 to 3 are passed, point 4 is enabled and all the rest are
			// disabled; only point 4 prints its level label.
			Assert.Equal(new[] { "passed", "passed", "passed", "enable" }, states.Take(4));
			Assert.All(states.Skip(4), state => Assert.Equal("disable", state));
			Assert.Contains("SagaPoint4/Level: 4", screen);
			Assert.DoesNotContain("SagaPoint5/Level", screen);
			object point4 = ((IList)game.Get("GameCore.uiManager.sagaView.points"))[3];
			// The player marker sits on point 4, index 3 in the list.
			Assert.Equal(Position(Field(point4, "rect")), Position(game.Get("GameCore.uiManager.sagaView.Player")));
		}
	}

	[Fact]
	public void AMergePastTheTopLayerBoxesTheNewCakeAndFliesAStarToTheTopPanel()
	{
		using (GameRun game = new GameRun())
		{
			// Level 2 with the first cake's three layers reached: the next new layer starts cake 2.
			game.Set("ProgressManager.save.maxCakeLevel", 3);
			PlayLevel(game, 2);
			Assert.True(SwipeUntil(game, () => Active(game, "GameCore.animationEffects.CakeBox")));
			Assert.Contains("GridInfoText: New cake!", game.Show());
			game.Do("wait 3");
			Assert.Equal(4, game.Get("ProgressManager.save.maxCakeLevel"));
			Assert.Contains(4, Levels(game));
			Assert.Equal("cake_2_layer_1", game.Get("GameCore.uiManager.LevelCake.sprite.name"));
			Assert.Equal(0.75f, (float)game.Get("GameCore.uiManager.LevelStar1.fillAmount"), 3);
			Assert.Equal(0f, (float)game.Get("GameCore.uiManager.LevelStar2.fillAmount"));
		}
	}

	/// <summary>
	/// At level 2 the progress message comes at 15% of the level's points and the level-up message
	/// at 60%. The crossing merge here also completes the first cake, so the message comes late and
	/// its button is pressed at once: the board must stay free afterwards.
	/// </summary>
	[Theory]
	[InlineData(7, 47, "ProgresTutorial")]
	[InlineData(8, 191, "LevelUpTutorial")]
	public void LevelTwoShowsItsProgressMessagesAndTheirButtonFreesTheBoard(int stage, int score, string message)
	{
		using (GameRun game = new GameRun())
		{
			game.Set("ProgressManager.save.maxCakeLevel", 2);
			game.Set("ProgressManager.save.tutorialStage", stage);
			PlayLevel(game, 2);
			// The score is set after the board opens, just short of the level's threshold, so one
			// merge crosses it.
			game.Set("ProgressManager.save.currentScore", score);
			Func<bool> shown = () => Active(game, "GameCore.tutorial." + message + ".gameObject");
			Assert.True(SwipeUntil(game, () =>
			{
				// After each swipe, up to 15 waits of 0.1 s give the late message time to appear
				// before the next swipe.
				for (int i = 0; i < 15 && !shown(); i++)
				{
					game.Do("wait 0.1");
				}
				return shown();
			}));
			// The shown message holds the field locked; pressing its button advances the stage by
			// one and must free the field.
			Assert.True((bool)game.Get("GameCore.lockField"));
			game.Do("click Tutorial EndStage" + stage);
			Assert.Equal(stage + 1, game.Get("ProgressManager.save.tutorialStage"));
			Assert.False((bool)game.Get("GameCore.lockField"));
		}
	}

	[Fact]
	public void TheGalleryShowsTheCakesReachedAndSelectsTheLast()
	{
		using (GameRun game = new GameRun())
		{
			game.Do("click StartView OnPlay");
			// The second cake's last layer is the highest reached.
			game.Set("ProgressManager.save.maxCakeLevel", 7);
			string screen = game.Do("click GalleryView SetVisible", "show");
			Assert.Contains("IsGalleryView", screen);
			Assert.Contains("GalleryView/CakeName: Chocolate Layer Cake", screen);
			IList cakes = (IList)game.Get("GameCore.uiManager.galleryView.galleryCakes");
			// With cakes one and two reached, only the first two gallery cakes are active, and the
			// scroll snaps to the second.
			Assert.Equal(new[] { true, true, false }, cakes.Cast<object>().Take(3).Select(c => (bool)Property(Property(c, "gameObject"), "activeSelf")));
			Assert.Equal("GalleryCake2", game.Get("GameCore.uiManager.galleryView.scrollRect.snapToElement.name"));
			Assert.DoesNotContain("IsGalleryView", game.Do("click GalleryView SetInVisible", "show"));
		}
	}

	[Fact]
	public void TheSpiderAndSantaComeOnTheirTimersAndAClickChasesTheSpiderOff()
	{
		using (GameRun game = new GameRun())
		{
			Func<string, int, bool> logged = (line, times) =>
			{
				// Waits in steps of 0.25 s, at most 400 of them (100 s of game time), until the
				// line has been logged the given number of times.
				for (int i = 0; i < 400 && Count(game.Log(), line) < times; i++)
				{
					game.Do("wait 0.25");
				}
				return Count(game.Log(), line) >= times;
			};
			// Looking: from half-way down until it has climbed up again.
			Assert.True(logged("SPIDER Down!!!", 1));
			game.Do("wait 0.75");
			// Only the log written after the click is searched for its button sound.
			int seen = game.Log().Length;
			game.Do("click Spider OnClick");
			Assert.Contains("PlayClip button_click", game.Log().Substring(seen));
			// The click starts a second mission, and 19 more seconds pass without a steal; the
			// steal comes only on a later mission.
			Assert.Equal(2, Count(game.Log(), "SPIDER StartNewMission!!!"));
			game.Do("wait 19");
			Assert.DoesNotContain("SPIDER Stole!!!", game.Log());
			// Stealing: the candy drops.
			Assert.True(logged("SPIDER Stole!!!", 1));
			game.Do("click Spider OnClick");
			Assert.Contains("PlayClip spider_screem", game.Log());
			Assert.Contains("PlayClip spider_drop_candy", game.Log());
			Assert.True(logged("SANTA GO!!!", 1));
			// The bells are looked for only after Santa's start line.
			Assert.Contains("PlayClip christmas_bells", game.Log().Substring(game.Log().IndexOf("SANTA GO!!!")));
		}
	}

	[Fact]
	public void TheLevelUpPointsStartTheShineCoinRainAndSagaThenNewLevelRaisesTheLowestCakes()
	{
		using (GameRun game = new GameRun())
		{
			// A level-3 player whose board holds cakes of levels 9 and 10, one merge short of level 4.
			PlayLevel(game, 9);
			game.Set("ProgressManager.save.level", 3);
			game.Set("ProgressManager.save.maxCakeLevel", 30);
			game.Set("ProgressManager.save.currentScore", 639);
			string money = (string)game.Get("GameCore.uiManager.MoneyText.text");
			Assert.True(SwipeUntil(game, () => State(game) == "levelUp"));
			Assert.True((bool)game.Get("GameCore.isLvlUp"));
			Assert.True(Active(game, "GameCore.uiManager.levelUp.shine"));
			game.Do("wait 4");
			Assert.True(Active(game, "GameCore.uiManager.levelUp.RewardPanel"));
			// The reward text has a leading "+"; the shown coins must go up by exactly the reward.
			int coins = int.Parse(((string)game.Get("GameCore.uiManager.levelUp.RewardCoinsText.text")).TrimStart('+'));
			Assert.True(coins > 0);
			Assert.Equal((int.Parse(money) + coins).ToString(), game.Get("GameCore.uiManager.MoneyText.text"));

			string screen = game.Do("click LevelUpControl OnNextLevelClick", "wait 3", "show");
			Assert.Contains("IsSagaView", screen);
			// Points 3 to 5 after levelling up to 4: passed, enabled, disabled.
			Assert.Equal(new[] { "passed", "enable", "disable" }, PointStates(game).Skip(2).Take(3));
			object point4 = ((IList)game.Get("GameCore.uiManager.sagaView.points"))[3];
			Assert.Equal(Position(Field(point4, "rect")), Position(game.Get("GameCore.uiManager.sagaView.Player")));

			int[] before = Levels(game);
			game.Do("click SagaView OnPressNewLevel", "wait 3");
			Assert.Equal(4, game.Get("ProgressManager.save.level"));
			Assert.Equal(1, game.Get("ProgressManager.save.difficultyNum"));
			int[] after = Levels(game);
			Assert.Contains(3, before);
			// Only cells of level 3 become 4; every other cell keeps its level.
			Assert.All(Enumerable.Range(0, 16), i => Assert.Equal(before[i] == 3 ? 4 : before[i], after[i]));
			Assert.False((bool)game.Get("GameCore.lockField") || (bool)game.Get("GameCore.isLvlUp"));
			Assert.Equal("mainScene", State(game));
		}
	}

	[Fact]
	public void LevelUpPointsScaleWithTheClampedDifficultyAndTheScoreStopsAtTheCap()
	{
		using (GameRun game = new GameRun())
		{
			game.Set("ProgressManager.save.level", 5);
			// At difficulty 0, level 5 needs 960 points; difficulty 3 scales this by 1.3 and
			// difficulty -2 by 0.8.
			Assert.Equal(960f, (float)Call(game, "GetLevelUpPoints", 5));
			game.Set("ProgressManager.save.difficultyNum", 3);
			Assert.Equal(1.3f * 960f, (float)Call(game, "GetLevelUpPoints", 5), 2);
			game.Set("ProgressManager.save.difficultyNum", -2);
			Assert.Equal(0.8f * 960f, (float)Call(game, "GetLevelUpPoints", 5), 2);
			// An asked value of 100000 is used as 50000 before the 0.8 scale.
			Assert.Equal(0.8f * 50000f, (float)Call(game, "GetLevelUpPoints", 100000), 2);

			// AddDifficulty keeps difficultyNum within -10 to 10: +20 gives 10 and then -30 gives
			// -10. LevelUp then raises -10 to -8.
			Call(game, "AddDifficulty", 20);
			Assert.Equal(10, game.Get("ProgressManager.save.difficultyNum"));
			Call(game, "AddDifficulty", -30);
			Assert.Equal(-10, game.Get("ProgressManager.save.difficultyNum"));
			Call(game, "LevelUp");
			Assert.Equal(-8, game.Get("ProgressManager.save.difficultyNum"));
			game.Set("ProgressManager.save.level", 3);
			// With the level set to 3, adding 1 leaves the difficulty at -8.
			Call(game, "AddDifficulty", 1);
			Assert.Equal(-8, game.Get("ProgressManager.save.difficultyNum"));

			Call(game, "AddScore", 50);
			Assert.Equal(50, game.Get("ProgressManager.save.currentScore"));
			// At level 30, the cap, score is not added and LevelUp leaves the level at 30.
			game.Set("ProgressManager.save.level", 30);
			Call(game, "AddScore", 50);
			Assert.Equal(0, game.Get("ProgressManager.save.currentScore"));
			Call(game, "LevelUp");
			Assert.Equal(30, game.Get("ProgressManager.save.level"));
		}
	}
}
