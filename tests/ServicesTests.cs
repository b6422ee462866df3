/*
 * Checks the game's online services through GameRun: Facebook connect and log-out, the guest
 * PlayFab login and cloud save, which save wins between devices, the friends leaderboard, heart
 * requests, sharing, Game Center, analytics and offline play. Server-side results are read back by
 * parsing the JSON file at ServerFile, and service calls by searching the text from Log. Tests
 * with several devices give each run its own data folder but share one server file, so what one
 * run uploads the next one reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Loader;
using System.Text.Json;
using Xunit;

public class ServicesTests
{
	/// <summary>
	/// This is the Facebook id a plain connect signs in with, as the first test's facebookCurrentId
	/// check shows.
	/// </summary>
	private const string Me = "100000000000001";

	private static string Text(GameRun game, string path)
	{
		return (string)game.Get(path + ".text");
	}

	private static string Money(GameRun game)
	{
		return Text(game, "GameCore.uiManager.MoneyText");
	}

	// The stand-in server's account of a Facebook user, or with null of the guest.
	private static JsonElement Account(GameRun game, string facebookId)
	{
		// Takes the first account whose FacebookId is a string equal to the id. For a null id it
		// takes the first account whose FacebookId is not a string. First throws if nothing
		// matches, and Clone keeps the element usable after the document is disposed.
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(game.ServerFile)))
		{
			return doc.RootElement.GetProperty("Accounts").EnumerateObject().Select(p => p.Value)
				.First(a => a.GetProperty("FacebookId").ValueKind == JsonValueKind.String ? a.GetProperty("FacebookId").GetString() == facebookId : facebookId == null).Clone();
		}
	}

	private static string Cloud(GameRun game, string key)
	{
		// Reads Data.<key>.Value of Me's account as a string, such as the saveNum that the save
		// tests parse as a long.
		return Account(game, Me).GetProperty("Data").GetProperty(key).GetProperty("Value").GetString();
	}

	// A friend's device: signs in as that Facebook friend at the given level and quits.
	private static void FriendPlays(string server, string facebookId, int level)
	{
		using (GameRun friend = new GameRun(null, server))
		{
			// Sets the static LocalUserId in the Stubs assembly loaded beside this run's game
			// code, so the connect below signs in under the friend's id. The level is set before
			// the connect so it reaches the leaderboard.
			AssemblyLoadContext.GetLoadContext(friend.Get("ProgressManager.save").GetType().Assembly).Assemblies
				.First(a => a.GetName().Name == "Stubs").GetType("Facebook.Unity.FacebookStandIn").GetField("LocalUserId").SetValue(null, facebookId);
			friend.Set("ProgressManager.save.level", level);
			friend.Do("click StartView OnConnect");
		}
	}

	private static void ClaimDailyGift(GameRun game)
	{
		if (game.Show().Contains("IsDailyGiftView"))
		{
			game.Do("click DailyGiftView OnClaimClick", "wait 1");
		}
	}

	// From the start view: level 3 on the board.
	private static void PlayLevel3(GameRun game)
	{
		game.Set("ProgressManager.save.level", 3);
		game.Do("click StartView OnPlay");
		ClaimDailyGift(game);
		game.Do("click SagaPoint3 OnPointPress", "click SagaView OnPressNewLevel", "wait 1");
	}

	private static void SwipeUntil(GameRun game, Func<bool> done, int most = 40)
	{
		string[] ways = { "swipe left", "swipe down", "swipe right", "swipe up" };
		// done is checked before each swipe, so nothing is swiped when it already holds. Swiping
		// stops when done holds or after most swipes, and nothing is asserted here.
		for (int i = 0; i < most && !done(); i++)
		{
			game.Do(ways[i % 4]);
		}
	}

	[Fact]
	public void ConnectLinksPlayFabRefreshesTheViewsGivesTheGiftOnceAndLogOutFreezesTheCloudSave()
	{
		using (GameRun game = new GameRun())
		{
			// A connect from the start view must open the gift view, record Me as both the current
			// and a known id, and show Play. It must also link the server account to this run's
			// PlayFab id.
			game.Do("click StartView OnConnect");
			Assert.Contains("IsGiftView", game.Show());
			Assert.Equal(Me, game.Get("ProgressManager.save.facebookCurrentId"));
			Assert.Contains(Me, (List<string>)game.Get("ProgressManager.save.facebookIds"));
			Assert.True((bool)game.Get("StartView.Instance.ButtonPlay.gameObject.activeSelf"));
			JsonElement account = Account(game, Me);
			Assert.Equal(game.Get("PlayFabManager.PlayFabId"), account.GetProperty("PlayFabId").GetString());
			Assert.Equal("Sam Porter", account.GetProperty("DisplayName").GetString());
			// Two taps in one frame take the gift once.
			game.Tap("GameCore.uiManager.giftView", "OnTakeIt");
			game.Do("click GiftView OnTakeIt", "wait 2", "click StartView OnPlay", "click OptionViewController OnOptionButton");
			Assert.Equal("25", Money(game));
			Assert.Equal("LogOut", Text(game, "GameCore.uiManager.optionView.facebookText"));

			// A confirmed log-out turns the button back to Connect and stores "LogOut" as the
			// current id. It also marks the server account's name. Sixty-one seconds later the log
			// must show the user-data upload being skipped.
			game.Do("click OptionViewController ButtonFacebookClick", "click OptionViewController OnConfirmLogOutButton");
			Assert.Equal("Connect", Text(game, "GameCore.uiManager.optionView.facebookText"));
			Assert.Equal("You have logged out of Facebook.", Text(game, "GameCore.uiManager.errorView.info"));
			Assert.Equal("LogOut", game.Get("ProgressManager.save.facebookCurrentId"));
			Assert.EndsWith("(LogOut)", Account(game, Me).GetProperty("DisplayName").GetString());
			game.Do("wait 61");
			Assert.Contains("DONT SEND UserData - Account LogOut", game.Log());

			// Connecting again brings back LogOut without a second gift view, and the money stays
			// at 25.
			game.Do("click ErrorView OnOkClick", "click OptionViewController ButtonFacebookClick");
			Assert.Equal("LogOut", Text(game, "GameCore.uiManager.optionView.facebookText"));
			Assert.DoesNotContain("IsGiftView", game.Show());
			Assert.Equal("25", Money(game));
		}
	}

	[Fact]
	public void TheGuestLogsInWithTheDeviceIdGetsTheTitleDataAndKeepsSaveStatisticsAndEventsOnTheServer()
	{
		using (GameRun game = new GameRun())
		{
			// The guest account is matched with a null id. Its CustomId must equal the trimmed
			// device_id.txt from the data folder, and storeVersion comes from the title data.
			JsonElement guest = Account(game, null);
			Assert.Equal(game.Get("PlayFabManager.PlayFabId"), guest.GetProperty("PlayFabId").GetString());
			Assert.Equal(File.ReadAllText(Path.Combine(game.DataDir, "device_id.txt")).Trim(), guest.GetProperty("CustomId").GetString());
			Assert.Equal("2.8", game.Get("PlayFabManager.storeVersion"));

			PlayLevel3(game);
			game.Do("swipe left", "swipe down");
			// Uploads come at once, then at most one a minute.
			game.Do("wait 61");
			Assert.Equal("3", Account(game, null).GetProperty("Data").GetProperty("level").GetProperty("Value").GetString());
			// After the quit, the server must hold the Levels statistic of 3 and both the
			// level-start and send-to-background events.
			game.Do("quit");
			guest = Account(game, null);
			Assert.Equal(3, guest.GetProperty("Statistics").GetProperty("Levels").GetInt32());
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(game.ServerFile)))
			{
				List<string> events = doc.RootElement.GetProperty("Events").EnumerateArray().Select(e => e.GetProperty("EventName").GetString()).ToList();
				Assert.Contains("Start_Play_Level_3", events);
				Assert.Contains("GAME_Send_to_Background", events);
			}
		}
	}

	[Fact]
	public void ANewerCloudSaveWinsOnConnectAndAtTheStartOfADeviceSignedInBefore()
	{
		// Device A connects, plays level 3 and keeps its board and money. Device B starts in its
		// own folder with a lower saveNum than the cloud copy, so its connect must take A's level,
		// money and board.
		string server = Path.Combine(GameRun.NewFolder(), "server.json");
		string dirA = GameRun.NewFolder(), dirB = GameRun.NewFolder();
		string board, money;
		using (GameRun a = new GameRun(dirA, server))
		{
			a.Do("click StartView OnConnect", "click GiftView OnTakeIt", "wait 2");
			PlayLevel3(a);
			a.Do("swipe left", "swipe down", "swipe right", "wait 2");
			board = a.Board();
			money = Money(a);
		}
		using (GameRun b = new GameRun(dirB, server))
		{
			Assert.True(long.Parse(Cloud(b, "saveNum")) > (long)b.Get("ProgressManager.save.saveNum"));
			b.Do("click StartView OnConnect");
			Assert.Equal(3, b.Get("ProgressManager.save.level"));
			Assert.Equal("3", Text(b, "GameCore.uiManager.LevelText"));
			Assert.Equal(money, Money(b));
			Assert.Equal(board, b.Board());
			// The merged board plays on.
			b.Do("click StartView OnPlay");
			ClaimDailyGift(b);
			SwipeUntil(b, () => b.Board() != board, 4);
			Assert.NotEqual(board, b.Board());
		}
		// A, already signed in, plays five more swipes. B then starts without connecting and must
		// show A's new board, so the newer cloud save also wins at start.
		using (GameRun a = new GameRun(dirA, server))
		{
			a.Do("click StartView OnPlay");
			ClaimDailyGift(a);
			a.Do("swipe up", "swipe left", "swipe down", "swipe right", "swipe up", "wait 2");
			board = a.Board();
		}
		using (GameRun b = new GameRun(dirB, server))
		{
			Assert.Equal(board, b.Board());
		}
	}

	[Fact]
	public void AnOlderCloudSaveIsReplacedByTheLocalSave()
	{
		// A's connect makes a cloud save. B then plays level 3 locally until its saveNum passes
		// the cloud one. Connecting from the options must keep B's level and board and upload
		// level 3.
		string server = Path.Combine(GameRun.NewFolder(), "server.json");
		using (GameRun a = new GameRun(null, server))
		{
			a.Do("click StartView OnConnect");
		}
		using (GameRun b = new GameRun(null, server))
		{
			PlayLevel3(b);
			b.Do("swipe left", "swipe down", "swipe right", "swipe up", "wait 2");
			string board = b.Board();
			Assert.True(long.Parse(Cloud(b, "saveNum")) < (long)b.Get("ProgressManager.save.saveNum"));
			b.Do("click OptionViewController OnOptionButton", "click OptionViewController ButtonFacebookClick");
			Assert.Equal(3, b.Get("ProgressManager.save.level"));
			Assert.Equal(board, b.Board());
			Assert.Equal("3", Cloud(b, "level"));
		}
	}

	[Fact]
	public void TheSagaFriendsPanelShowsTheFriendsLevelsFromTheLeaderboard()
	{
		string server = Path.Combine(GameRun.NewFolder(), "server.json");
		FriendPlays(server, "100000000000003", 7);
		FriendPlays(server, "100000000000004", 11);
		using (GameRun game = new GameRun(null, server))
		{
			game.Do("click StartView OnConnect", "click GiftView OnTakeIt", "wait 2", "click StartView OnPlay", "click SagaPoint1 OnPointPress");
			string screen = game.Show();
			// Rows run from the highest level down, with this player last as You. The trailing
			// "\n" ends each value, so "2/level: Level 1" cannot be met by "Level 11".
			foreach (string row in new[] { "0/name: Clara Nov...", "0/level: Level 11", "1/name: Ben Carte...", "1/level: Level 7", "2/name: You", "2/level: Level 1" })
			{
				Assert.Contains("FriendsPanelRow" + row + "\n", screen);
			}
		}
	}

	[Fact]
	public void SendAndAskListTheInvitableFriendsRequestTheCheckedOnesAndCreditHearts()
	{
		using (GameRun game = new GameRun())
		{
			game.Do("click StartView OnPlay");
			game.Set("ProgressManager.save.hearts", 1);
			// Opened while logged out, then connected from its connect panel.
			game.Do("click HeartShopViewController SetVisible", "click HeartShopViewController OnSendClick");
			Assert.Contains("FriendsAskPanel/ConnectPanel", game.Show());
			game.Do("click SocialManager FacebookConnect", "click GiftView OnTakeIt", "wait 2");
			string screen = game.Show();
			Assert.Contains("AskFriend0/name: Anna Miller", screen);
			Assert.Contains("AskFriend4/name: Eva Lindqvist", screen);
			Assert.Contains("FriendsAskPanel/checkText: 5 friends selected", screen);

			// OnCheckAll with all five checked clears them, which disables the ask button.
			// Checking one friend enables it again, and asking that one id credits a heart.
			game.Do("click FriendsAskPanel OnCheckAll");
			Assert.False((bool)game.Get("GameCore.uiManager.friendsAskPanel.ButtonAskFriends.interactable"));
			game.Do("click AskFriend1 Check");
			Assert.True((bool)game.Get("GameCore.uiManager.friendsAskPanel.ButtonAskFriends.interactable"));
			game.Do("click FriendsAskPanel OnButtonAsk", "wait 2");
			Assert.Contains("AppRequest 1 \"Come play this great game!\" to 100000000000003\n", game.Log());
			Assert.Equal(2, game.Get("ProgressManager.save.hearts"));

			// Asking needs three friends a heart; all five are checked.
			game.Do("click HeartShopViewController OnAskFriendsClick", "click FriendsAskPanel OnButtonAsk", "wait 2");
			// The five ids go in one request. The asked-id list then holds six entries, with the
			// earlier id counted again, and the server's invite statistic is 6 as well.
			Assert.Contains("to 100000000000002,100000000000003,100000000000004,100000000000005,100000000000006\n", game.Log());
			Assert.Equal(3, game.Get("ProgressManager.save.hearts"));
			Assert.Equal(6, ((List<string>)game.Get("ProgressManager.save.facebookAskedIds")).Count);
			Assert.Equal(6, Account(game, Me).GetProperty("Statistics").GetProperty("Total Friends try invate").GetInt32());
		}
	}

	[Fact]
	public void TheLevelUpPostsTheScoreAndTheFeedGalleryAndLevelUpSharesPost()
	{
		using (GameRun game = new GameRun())
		{
			game.Do("click StartView OnConnect", "click GiftView OnTakeIt", "wait 2", "click SocialManager FeedShare");
			Assert.Contains("Facebook stand-in: FeedShare https://play.google.com/store/apps/details?id=" + game.Get("ProgressManager.data.marketIdAndroid"), game.Log());

			// Two cakes complete: the gallery opens on the second, which may be shared.
			game.Set("ProgressManager.save.maxCakeLevel", 7);
			game.Do("click GalleryView SetVisible");
			Assert.True((bool)game.Get("GameCore.uiManager.galleryView.buttonShare.interactable"));
			game.Do("click GalleryView OnShareClick", "click GalleryView SetInVisible");
			Assert.Contains("Share_Cake category=Social, action=Share_Cake, type=Share_Cake_1", game.Log());

			// One merge short of the level-up, played to the reward panel.
			PlayLevel3(game);
			// The level-up needs difficultyDefault times levelPrice[3] points. With 1.5 and 100
			// that is 150, so the score starts at 149 and the first merge ends the level.
			float points = (float)game.Get("ProgressManager.data.difficultyDefault") * ((int[])game.Get("ProgressManager.data.levelPrice"))[3];
			game.Set("ProgressManager.save.currentScore", (int)points - 1);
			SwipeUntil(game, () => (bool)game.Get("GameCore.isLvlUp"));
			// Six seconds later the score post must have succeeded and facebook_session.json must
			// map Me to 4.
			game.Do("wait 6");
			Assert.Contains("FACEBOOK: OnScore: {\"success\":true}", game.Log());
			Assert.Contains("\"" + Me + "\": 4", File.ReadAllText(Path.Combine(game.DataDir, "facebook_session.json")));

			// The reward panel's share takes the picture with SharePhoto.
			Assert.True((bool)game.Get("GameCore.uiManager.levelUp.shareFacebook.gameObject.activeSelf"));
			game.Do("click FacebookInGame SharePhoto");
			Assert.True(File.Exists(Path.Combine(game.DataDir, "sharePhoto.png")));
			string log = game.Log();
			Assert.Contains("Facebook stand-in: FeedShare", log.Substring(log.IndexOf("FACEBOOK: SharePhoto:")));
		}
	}

	[Fact]
	public void GameCenterSignsInOpensTheLeaderboardReportsAndSignsInAgainAtTheNextStart()
	{
		// game is declared outside the using so its Log can still be read after disposal, giving
		// the offset where the next run's text begins.
		GameRun game;
		using (game = new GameRun())
		{
			game.Do("click GameCenter OnGameCenterClick");
			Assert.Contains("Game Center stand-in: Authenticate\n", game.Log());
			Assert.Contains("Game Center stand-in: ShowLeaderboardUI\n", game.Log());
			Assert.True((bool)game.Get("ProgressManager.save.isGemeCenter"));
			PlayLevel3(game);
			SwipeUntil(game, () => (int)game.Get("ProgressManager.save.maxCombo") > 0);
			Assert.Contains("Game Center stand-in: ReportScore " + game.Get("GameCenter.comboboardId") + " 1\n", game.Log());
		}
		int length = game.Log().Length;
		using (GameRun again = new GameRun(game.DataDir, game.ServerFile))
		{
			// Only the text past the first run's length is checked, so the Authenticate line must
			// come from the second start.
			Assert.Contains("Game Center stand-in: Authenticate\n", again.Log().Substring(length));
		}
	}

	[Fact]
	public void StatisticKeepsItsDataFilesSendsTheEventsAndTheNativeShareCompletes()
	{
		// As above, the first run's log length is kept for the restart check.
		GameRun game;
		using (game = new GameRun())
		{
			Assert.Contains("AppsFlyer stand-in: setAppID " + game.Get("ProgressManager.data.marketIdAndroid"), game.Log());
			PlayLevel3(game);
			game.Do("swipe left", "swipe down", "swipe right", "wait 2");
			Assert.True(File.Exists(Path.Combine(game.DataDir, "LevelStatisticData.dat")));
			// Posting while not connected must send the Share_Not_conected event to all three
			// analytics services.
			game.Do("click SocialManager PostToFacebook");
			Assert.Matches("Diffusion stand-in: PostToFacebook #\\w+ https://", game.Log());
			foreach (string sent in new[] { "Unity Analytics stand-in: CustomEvent Share category=Social, action=Share, type=Share_Not_conected",
				"Facebook stand-in: LogAppEvent Share {\"category\":\"Social\",\"action\":\"Share\",\"type\":\"Share_Not_conected\"",
				"Google Analytics stand-in: Event Social / Share / Share_Not_conected" })
			{
				Assert.Contains(sent, game.Log());
			}
		}
		int length = game.Log().Length;
		using (GameRun again = new GameRun(game.DataDir, game.ServerFile))
		{
			// The pattern takes one digit from 2 to 9 or any two digits, so the reloaded statistic
			// must count at least two moves.
			Assert.Matches("LOAD STATISTIC SUCCESS! Moves = ([2-9]|\\d\\d)", again.Log().Substring(length));
		}
	}

	[Fact]
	public void OfflineNoServiceIsCalledConnectShowsTheErrorAndTheGamePlaysAndSaves()
	{
		string money;
		GameRun game;
		// With --offline, connecting shows the connection error, the game still plays, and no line
		// from these services may appear in the log.
		using (game = new GameRun(null, null, "--offline"))
		{
			game.Do("click StartView OnConnect");
			Assert.Contains("IsErrorView", game.Show());
			Assert.Equal("No internet connection. Please try again later.", Text(game, "GameCore.uiManager.errorView.info"));
			game.Do("click ErrorView OnOkClick");
			Assert.DoesNotContain("IsErrorView", game.Show());
			PlayLevel3(game);
			game.Do("swipe left", "swipe down", "swipe right", "wait 2");
			money = Money(game);
		}
		foreach (string service in new[] { "PlayFab stand-in", "Facebook stand-in", "Unity Analytics stand-in", "Google Analytics stand-in: Event" })
		{
			Assert.DoesNotContain(service, game.Log());
		}
		Assert.False(File.Exists(game.ServerFile));
		// An offline restart must restore the level, the money and the board from the local save
		// alone.
		using (GameRun again = new GameRun(game.DataDir, game.ServerFile, "--offline"))
		{
			Assert.Equal(3, again.Get("ProgressManager.save.level"));
			Assert.Equal(money, Money(again));
			Assert.Contains(" 3 ", again.Board());
		}
	}
}
