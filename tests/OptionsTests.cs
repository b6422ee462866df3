/*
 * Drives the game through its options dialog and the scenes around it: the shown id and version,
 * the sound and music toggles and their saving, clearing the board, the held reset, the Facebook
 * button, which clip plays where, and the Russian switch. One more test scans the game source for
 * clip names and localization terms that must exist. Each test sends command strings through a
 * GameRun's Do, reads values by dotted path with Get and reads screen text with Show. Tests of
 * saving quit and then open a second GameRun on the same DataDir and ServerFile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The options dialog, music and sounds, and the language switch, through the scenes as the host builds them.
/// </summary>
public class OptionsTests
{
	/// <summary>
	/// Appending a method name gives a whole command, such as "click OptionViewController
	/// OnOptionButton".
	/// </summary>
	const string Options = "click OptionViewController ";

	static string Music(GameRun game)
	{
		return (string)game.Get("MusicManager.Active._mainSource.clip.name");
	}

	static bool MusicPlays(GameRun game)
	{
		return (bool)game.Get("MusicManager.Active._mainSource.isPlaying");
	}

	static string LastSound(GameRun game)
	{
		return (string)game.Get("SoundManager.Active._mainSource.lastOneShot.name");
	}

	/// <summary>
	/// A device whose save stands at level 2, past the tutorial.
	/// </summary>
	static GameRun AtLevel2()
	{
		// Raising isWantToSave makes the game store level 2 during the wait. The returned run
		// reuses the first run's DataDir and ServerFile, so it starts from that save, and the
		// caller disposes it.
		using (GameRun first = new GameRun())
		{
			first.Set("ProgressManager.save.level", 2);
			first.Set("ProgressManager.isWantToSave", true);
			first.Do("wait 1", "quit");
			return new GameRun(first.DataDir, first.ServerFile);
		}
	}

	/// <summary>
	/// Plays on with the four swipes in turn, taking each level's reward and starting the next level,
	/// until the music is that clip.
	/// </summary>
	static void PlayUntilMusic(GameRun game, string clip)
	{
		// A reward panel leads to the next level, the saga map starts the saved level's point, and
		// anything else gets a swipe. n counts every turn, not only swipes, so at n = 6 the swipe
		// is "swipe up". The assert fails once 800 turns pass without the clip.
		string[] swipes = { "swipe down", "swipe left", "swipe up", "swipe right" };
		for (int n = 0; n < 800 && Music(game) != clip; n++)
		{
			string screen = game.Show();
			if (screen.Contains("/RewardPanel/"))
			{
				game.Do("click LevelUpControl OnNextLevelClick");
			}
			else if (screen.Contains("IsSagaView"))
			{
				game.Do("click SagaPoint" + game.Get("ProgressManager.save.level") + " OnPointPress", "click SagaView OnPressNewLevel");
			}
			else
			{
				game.Do(swipes[n % swipes.Length]);
			}
		}
		Assert.Equal(clip, Music(game));
	}

	static string SourceFolder()
	{
		// Walks up to the first ancestor holding src/Resources/I2Languages.csv. If none does,
		// GetDirectoryName gives null at the root and Path.Combine throws.
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "src", "Resources", "I2Languages.csv")))
		{
			dir = Path.GetDirectoryName(dir);
		}
		return Path.Combine(dir, "src");
	}

	[Fact]
	public void TheOptionsShowIdAndVersionAndTheSoundAndMusicTogglesAreSavedAndObeyed()
	{
		using (GameRun game = new GameRun())
		{
			string screen = game.Do("click StartView OnPlay", Options + "OnOptionButton", "show");
			Assert.Contains("OptionViewController/playFabID: User ID: " + game.Get("PlayFabManager.account.PlayFabId"), screen);
			Assert.Contains("OptionViewController/version: ver. " + game.Get("CurrentBundleVersion.build"), screen);
			Assert.True(MusicPlays(game));
			game.Do("click GameCore ButtonSound");
			Assert.Equal("button_click", LastSound(game));

			// Sound and then music are switched off before a saga point is pressed. The music must
			// stay stopped and no one-shot newer than the earlier button_click may play.
			game.Do(Options + "ButtonSoundClick", Options + "ButtonMusicClick", "click SagaPoint1 OnPointPress");
			Assert.False(MusicPlays(game));
			Assert.Equal("button_click", LastSound(game));
			Assert.True((bool)game.Get("GameCore.uiManager.optionView.soundToggle.off_icon.gameObject.activeSelf"));
			game.Do("quit");

			// The new run reads the muted state from the save. Turning both back on must restore
			// the saga background and the click sound.
			using (GameRun again = new GameRun(game.DataDir, game.ServerFile))
			{
				Assert.False((bool)again.Get("ProgressManager.save.isSound"));
				Assert.False(MusicPlays(again));
				again.Do("click StartView OnPlay", Options + "OnOptionButton");
				Assert.True((bool)again.Get("GameCore.uiManager.optionView.musicToggle.off_icon.gameObject.activeSelf"));
				again.Do(Options + "ButtonMusicClick", Options + "ButtonSoundClick", "click GameCore ButtonSound");
				Assert.True(MusicPlays(again));
				Assert.Equal("background_saga", Music(again));
				Assert.Equal("button_click", LastSound(again));
			}
		}
	}

	[Fact]
	public void ClearFieldEmptiesTheBoardAndClosesTheOptions()
	{
		using (GameRun game = new GameRun())
		{
			game.Do("click StartView OnPlay", "click SagaPoint1 OnPointPress", "click SagaView OnPressNewLevel", "click Tutorial EndStage0", "swipe right");
			Assert.Matches("[1-9]", game.Board());
			// The clear must close the dialog and leave no digit from 1 to 9 on the board parsed
			// from that screen.
			string screen = game.Do(Options + "OnOptionButton", Options + "ButtonClearField", "show");
			Assert.DoesNotContain("IsOptions", screen);
			Assert.DoesNotMatch("[1-9]", GameRun.BoardOf(screen));
		}
	}

	[Fact]
	public void OnlyTwoFullHoldsResetAllProgress()
	{
		using (GameRun game = AtLevel2())
		{
			game.Set("ProgressManager.save.money2", 5);
			// A hold acts only when two seconds pass between its start and its stop. A release
			// followed by the wait does nothing, so the short reset hold below leaves level 2 and
			// the money digit of 5 untouched.
			game.Do("click StartView OnPlay", Options + "OnOptionButton", Options + "StartHoldShowReset", Options + "StopHoldShowReset", "wait 2");
			Assert.False((bool)game.Get("GameCore.uiManager.optionView.ResetWindow.activeSelf"));
			game.Do(Options + "StartHoldShowReset", "wait 2", Options + "StopHoldShowReset");
			Assert.True((bool)game.Get("GameCore.uiManager.optionView.ResetWindow.activeSelf"));
			game.Do(Options + "StartHoldReset", Options + "StopHoldReset", "wait 2");
			Assert.Equal(2, game.Get("ProgressManager.save.level"));
			Assert.Equal(5, game.Get("ProgressManager.save.money2"));

			string screen = game.Do(Options + "StartHoldReset", "wait 2", Options + "StopHoldReset", "show");
			Assert.False((bool)game.Get("GameCore.uiManager.optionView.ResetWindow.activeSelf"));
			Assert.DoesNotContain("IsOptions", screen);
			Assert.Equal(1, game.Get("ProgressManager.save.level"));
			Assert.Contains("MoneyText: 0", screen);
		}
	}

	[Fact]
	public void FacebookConnectsAndLogOutAsksForAConfirmation()
	{
		using (GameRun game = new GameRun())
		{
			game.Do("click StartView OnPlay", Options + "OnOptionButton", Options + "ButtonFacebookClick", "wait 2");
			Assert.Contains("facebookText: LogOut", game.Show());
			game.Do(Options + "ButtonFacebookClick");
			Assert.True((bool)game.Get("GameCore.uiManager.optionView.ConfirmPanel.activeSelf"));
			game.Do(Options + "OnConfirmNoButton");
			Assert.False((bool)game.Get("GameCore.uiManager.optionView.ConfirmPanel.activeSelf"));
			Assert.Contains("facebookText: LogOut", game.Show());
		}
	}

	[Fact]
	public void TheMusicFollowsSagaFieldLevelCompleteAndNoValidMoves()
	{
		using (GameRun game = AtLevel2())
		{
			// The AtLevel2 save starts with the saga music, and the field music takes over one
			// second after the level begins.
			Assert.Equal("background_saga", Music(game));
			game.Do("click StartView OnPlay", "click DailyGiftView OnClaimClick", "click SagaPoint2 OnPointPress");
			Assert.Equal("background_saga", Music(game));
			game.Do("click SagaView OnPressNewLevel", "wait 1");
			Assert.Equal("background_game_field", Music(game));

			PlayUntilMusic(game, "level_complete");
			game.Do("wait 2");
			Assert.Equal("background_saga", Music(game));
			Assert.True(MusicPlays(game));

			// Unlike the return to the saga after level_complete, the music stops two seconds
			// after no_valid_moves and its one-shot.
			PlayUntilMusic(game, "no_valid_moves");
			Assert.True(MusicPlays(game));
			Assert.Equal("event_no_valid_move", LastSound(game));
			game.Do("wait 2");
			Assert.False(MusicPlays(game));
		}
	}

	[Fact]
	public void EveryClipAndTermTheCodeNamesIsInTheScenesAndTheTermTable()
	{
		string src = SourceFolder();
		string code = string.Join("\n", Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories)
			.Where(f => !f.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar)).Select(File.ReadAllText));
		using (GameRun game = new GameRun())
		{
			// A name counts as present when any clip's ToString text contains it, so matching is
			// by substring.
			Func<string, List<string>> clips = path => ((IEnumerable)game.Get(path)).Cast<object>().Select(c => c.ToString()).ToList();
			Dictionary<string, List<string>> lists = new Dictionary<string, List<string>>
			{
				{ "Sound", clips("SoundManager.Active.sounds") }, { "Music", clips("MusicManager.Active.backMusic") }
			};
			// These are sounds the code names other than as call literals: the SOUND_COVER
			// constant, the numbered combo sounds, and each quoted word in the first _clipnames =
			// { ... } initializer.
			List<string> sounds = new List<string> { (string)game.Get("Constants.SOUND_COVER") };
			sounds.AddRange(Enumerable.Range(1, 30).Select(i => "merge_combo_" + i).Concat(Enumerable.Range(1, 4).Select(i => "star_fly_combo_" + i)));
			sounds.AddRange(Regex.Matches(Regex.Match(code, "_clipnames = \\{[^}]*\\}").Value, "\"(\\w+)\"").Select(m => m.Groups[1].Value));
			List<string> missing = sounds.Where(s => !lists["Sound"].Any(c => c.Contains(s))).ToList();
			// The captured Sound or Music picks which list to search. A miss is recorded as that
			// word and the name, such as "Sound button_click".
			foreach (Match m in Regex.Matches(code, "(Sound|Music)Manager\\.Active\\.\\w+ ?\\(\\s*\"(\\w+)\"\\s*\\)"))
			{
				if (!lists[m.Groups[1].Value].Any(c => c.Contains(m.Groups[2].Value)))
				{
					missing.Add(m.Groups[1].Value + " " + m.Groups[2].Value);
				}
			}

			// The cake_name_ terms run from 0 up to the cake count inclusive, so three cakes need
			// cake_name_0 to cake_name_3.
			List<string> terms = Regex.Matches(code, "ScriptLocalization\\.Get ?\\(\\s*\"(\\w+)\"\\s*\\)").Select(m => m.Groups[1].Value).ToList();
			terms.AddRange(Enum.GetNames(game.Get("ProgressManager.save").GetType().Assembly.GetType("HintType")).SelectMany(t => new[] { "hint_name_" + t, "hint_desc_" + t }));
			terms.AddRange(Enumerable.Range(0, ((ICollection)game.Get("CakesManager.Instance.Cakes")).Count + 1).Select(i => "cake_name_" + i));
			// Lines after the header are split on every comma, and for a repeated key only its
			// first row counts. A term needs at least two values after its key, none of them empty
			// once quotes are trimmed.
			Dictionary<string, string[]> table = File.ReadAllLines(Path.Combine(src, "Resources", "I2Languages.csv")).Skip(1)
				.Select(l => l.Split(',')).GroupBy(r => r[0]).ToDictionary(g => g.Key, g => g.First());
			missing.AddRange(terms.Where(t => !table.ContainsKey(t) || table[t].Length < 3 || table[t].Skip(1).Any(v => v.Trim('"').Length == 0)));
			Assert.Empty(missing);
		}
	}

	[Fact]
	public void ChoosingRussianReloadsMainInRussianWithItsFontAndKeepsIt()
	{
		using (GameRun game = new GameRun())
		{
			// After the three-second reload, the start view must show exactly one level text under
			// GameView/TopPanel. It must also show the Russian loading text and use the Fira font.
			game.Do("click StartView OnPlay", Options + "OnOptionButton", Options + "ButtonLanguageClick", "click Language_Russian OnClick", "wait 3");
			string screen = game.Show();
			Assert.Contains("IsStartView", screen);
			Assert.Single(Regex.Matches(screen, "GameView/TopPanel/LevelText"));
			Assert.Equal("Загрузка 100%", game.Get("StartView.Instance.LoadText.text"));
			Assert.Equal("Fira", game.Get("GameCore.uiManager.optionView.version.font.name"));
			Assert.Equal("Fira", game.Get("StartView.Instance.LoadText.font.name"));
			screen = game.Do("click StartView OnPlay", "click SagaPoint1 OnPointPress", "show");
			Assert.Contains("snlLevel: Уровень 1", screen);
			game.Do("quit");

			using (GameRun again = new GameRun(game.DataDir, game.ServerFile))
			{
				Assert.Equal("Загрузка 100%", again.Get("StartView.Instance.LoadText.text"));
				Assert.Contains("currentLanguageText: Русский", again.Do("click StartView OnPlay", Options + "OnOptionButton", "show"));
			}
		}
	}
}
