/*
 * Checks lives, the heart and coin shops, purchases, free coins, the daily gift, the rating and
 * update prompts, and the money limit through GameRun. GiveUp and PlayToTheEnd play level 12 to
 * the end view and give up, which loses a life. MoveBack rewrites stored times between runs, and
 * SetSaved forces a save before a run quits. Money and Lives parse the shown texts, so a
 * non-numeric text throws.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Loader;
using Xunit;

public class ShopTests
{
	private static int Money(GameRun game)
	{
		return int.Parse((string)game.Get("GameCore.uiManager.MoneyText.text"));
	}

	private static int Lives(GameRun game)
	{
		return int.Parse((string)game.Get("GameCore.uiManager.LivesText.text"));
	}

	private static bool Active(GameRun game, string path)
	{
		return (bool)game.Get(path + ".gameObject.activeSelf");
	}

	// Plays level 12 from a fresh start, with that many lives once it has begun, until the board is
	// full, then gives up.
	private static void GiveUp(GameRun game, int hearts = 3)
	{
		// The level is set before Play so point 12 is open, and the hearts are set once the level
		// has started. Giving up then takes one heart, so 3 becomes 2 and 1 becomes 0.
		game.Set("ProgressManager.save.level", 12);
		game.Do("click StartView OnPlay", "click DailyGiftView OnClaimClick", "wait 1", "click SagaPoint12 OnPointPress", "click SagaView OnPressNewLevel");
		game.Set("ProgressManager.save.hearts", hearts);
		PlayToTheEnd(game);
		game.Do("click EndGameViewController OnClickGiveUp", "wait 3");
	}

	private static void PlayToTheEnd(GameRun game)
	{
		// Plays up to 200 rounds of four swipes, ending with down on even rounds and up on odd
		// ones. The assert fails if the end view never appears.
		for (int i = 0; i < 200 && !game.Show().Contains("IsEndView"); i++)
		{
			game.Do("swipe left", "swipe down", "swipe right", i % 2 == 0 ? "swipe down" : "swipe up");
		}
		Assert.Contains("IsEndView", game.Show());
	}

	// Stands for time gone by between a quit and a new start: moves a stored PlayerPrefs time back.
	private static void MoveBack(string dataDir, string key, int seconds)
	{
		// Each line holds type, key and value, separated by tabs. An "i" value is an integer, so
		// 5000 moved back by 1200 becomes 3800. Any other value is parsed as an invariant-culture
		// date and moved back. Every line with the key is changed.
		string path = Path.Combine(dataDir, "PlayerPrefs.txt");
		string[] lines = File.ReadAllLines(path);
		for (int i = 0; i < lines.Length; i++)
		{
			string[] f = lines[i].Split('\t');
			if (f[1] == key)
			{
				f[2] = f[0] == "i" ? (int.Parse(f[2]) - seconds).ToString() : DateTime.Parse(f[2], CultureInfo.InvariantCulture).AddSeconds(-seconds).ToString(CultureInfo.InvariantCulture);
				lines[i] = string.Join("\t", f);
			}
		}
		File.WriteAllLines(path, lines);
	}

	// Sets a starting point and has the game write its save, as its next save would.
	private static void SetSaved(GameRun game, string path, object value)
	{
		game.Set(path, value);
		game.Set("ProgressManager.isWantToSave", true);
		game.Do("wait 0.1");
	}

	[Fact]
	public void GivingUpCostsALifeWhichRefillsAfterTheRestoreTimeOfPlay()
	{
		using (GameRun game = new GameRun())
		{
			GiveUp(game);
			Assert.Contains("IsRetryView", game.Show());
			// Two lives remain, and the timer starts just under 20 minutes. A retry starts the
			// level without another loss, and 1200 seconds later the third life is back.
			Assert.Equal(2, Lives(game));
			Assert.StartsWith("Next life in 19m:5", (string)game.Get("GameCore.uiManager.retryView.TimerText.text"));
			game.Do("click RetryViewController OnClickRetry");
			string screen = game.Show();
			Assert.DoesNotContain("IsRetryView", screen);
			Assert.DoesNotContain("IsEndView", screen);
			Assert.Equal(2, Lives(game));
			game.Do("wait 1200");
			Assert.Equal(3, Lives(game));
			// Opened again with all lives there, the retry view says so until the new loss a second later.
			PlayToTheEnd(game);
			game.Do("click EndGameViewController OnClickGiveUp", "wait 1.5");
			Assert.Contains("IsRetryView", game.Show());
			Assert.Equal("Lives are full", game.Get("GameCore.uiManager.retryView.TimerText.text"));
		}
	}

	[Fact]
	public void LivesRefillAcrossAQuitFromTheStoredTime()
	{
		string data, server;
		using (GameRun game = new GameRun())
		{
			data = game.DataDir;
			server = game.ServerFile;
			GiveUp(game);
			Assert.Equal(2, Lives(game));
		}
		using (GameRun game = new GameRun(data, server))
		{
			// The second run still shows two lives. Once HintUnlockDateTime_101 is moved back 1200
			// seconds, the third run counts the refill.
			Assert.Equal(2, Lives(game));
		}
		MoveBack(data, "HintUnlockDateTime_101", 1200);
		using (GameRun game = new GameRun(data, server))
		{
			Assert.Equal(3, Lives(game));
		}
	}

	[Fact]
	public void WithNoLivesALevelCannotStartAndTheHeartShopOpens()
	{
		using (GameRun game = new GameRun())
		{
			GiveUp(game, 1);
			Assert.Equal(0, Lives(game));
			game.Do("click RetryViewController OnClickRetry");
			string retry = game.Show();
			// At zero lives, Retry opens the heart shop over the retry view. Starting from the
			// saga map also opens the shop instead of the level.
			Assert.Contains("IsShop", retry);
			Assert.Contains("IsRetryView", retry);
			game.Do("click HeartShopViewController SetInVisible", "click RetryViewController SetInVisible", "click SagaPoint12 OnPointPress", "click SagaView OnPressNewLevel");
			string screen = game.Show();
			Assert.Contains("IsShop", screen);
			Assert.Contains("IsSagaView", screen);
			Assert.Equal(0, Lives(game));
		}
	}

	[Fact]
	public void TheHeartShopSpeedsUpAndRestoresAllForCoinsOpeningTheCoinShopWhenTheyAreShort()
	{
		using (GameRun game = new GameRun())
		{
			GiveUp(game);
			game.Do("click HeartShopViewController SetVisible");
			// Short of the price of 10, restore-all opens the coin shop and changes nothing. After
			// the free 100-coin pack it succeeds, so 4 coins become 104 and then 94, which is
			// coins + 90, and the heart shop closes.
			Assert.Equal("10", (string)game.Get("GameCore.uiManager.heartShopView.RestoreAllPriceText.text"));
			Assert.StartsWith("Next life in 19m:5", (string)game.Get("GameCore.uiManager.heartShopView.RestoreTimer.text"));
			game.Do("click HeartShopViewController SpeedUp");
			Assert.StartsWith("Next life in 17m:2", (string)game.Get("GameCore.uiManager.heartShopView.RestoreTimer.text"));
			Assert.Equal("7", (string)game.Get("GameCore.uiManager.heartShopView.SpeedUpAmount.text"));
			int coins = Money(game);
			Assert.True(coins < 10);
			game.Do("click HeartShopViewController OnRestoreAllClick");
			Assert.True(Active(game, "GameCore.uiManager.coinsShopView"));
			Assert.Equal(coins, Money(game));
			Assert.Equal(2, Lives(game));
			game.Do("click ShopItem0 BuyItem", "wait 1", "click CoinsShopViewController SetInVisible");
			game.Do("click HeartShopViewController OnRestoreAllClick");
			Assert.Equal(coins + 90, Money(game));
			Assert.Equal(3, Lives(game));
			Assert.False(Active(game, "GameCore.uiManager.heartShopView"));
		}
	}

	[Fact]
	public void TheFirstCoinPackIsFreeAndAPaidPackIsLeftUnpaid()
	{
		using (GameRun game = new GameRun())
		{
			game.Do("click CoinsShopViewController SetVisible");
			// Opened again while it closes, the shop stays open.
			game.Tap("GameCore.uiManager.coinsShopView", "SetInVisible");
			game.Tap("GameCore.uiManager.coinsShopView", "SetVisible");
			game.Do("wait 1");
			Assert.Contains("IsShop", game.Show());
			Assert.Contains("ShopItem0/price_label: Free", game.Show());
			// The free pack's coins count up: just after buying the money lies between 1 and 99,
			// and a second later it is 100.
			game.Do("click ShopItem0 BuyItem");
			Assert.InRange(Money(game), 1, 99);
			game.Do("wait 1");
			Assert.Equal(100, Money(game));
			Assert.False((bool)game.Get("ProgressManager.save.isBonusPurchase"));
			Assert.DoesNotContain("ShopItem0/price_label: Free", game.Show());
			game.Do("click ShopItem1 BuyItem");
			Assert.Contains("ShopItem1/price_label: Wait...", game.Show());
			game.Do("wait 4");
			Assert.DoesNotContain("ShopItem1/price_label: Wait...", game.Show());
			Assert.Equal(100, Money(game));
			Assert.Equal(0, (int)game.Get("ProgressManager.save.purchaseTotal"));
		}
	}

	[Fact]
	public void AnApprovedPurchaseWhoseReceiptIsRefusedGrantsNothing()
	{
		using (GameRun game = new GameRun())
		{
			// Calls ApproveNextPurchase on TestStore in the Stubs assembly beside the game code.
			// The approved purchase's receipt is then refused, and no coins or purchase total are
			// added.
			AssemblyLoadContext.GetLoadContext(game.Get("GameCore.uiManager").GetType().Assembly).Assemblies
				.First(a => a.GetName().Name == "Stubs").GetType("UnityEngine.Purchasing.TestStore").GetMethod("ApproveNextPurchase").Invoke(null, null);
			game.Do("click CoinsShopViewController SetVisible", "click ShopItem2 BuyItem", "wait 4");
			Assert.Contains("Invalid receipt, not unlocking content", game.Log());
			Assert.Equal(0, Money(game));
			Assert.Equal(0, (int)game.Get("ProgressManager.save.purchaseTotal"));
		}
	}

	[Fact]
	public void GetFreeCoinsInTheShopPlaysAVideoPaysItsCoinsAndWaits()
	{
		using (GameRun game = new GameRun())
		{
			// The video pays 5 coins at once, and the shop's free-coins button then waits just
			// under five minutes.
			game.Do("click CoinsShopViewController SetVisible", "click CoinsShopViewController GetFreeCoins", "wait 1");
			Assert.Equal(5, Money(game));
			string screen = game.Show();
			Assert.Contains("freeCoinsButtonText: Wait...", screen);
			Assert.Contains("freeCoinsDesc: Free coins in 04m:5", screen);
		}
	}

	[Fact]
	public void TheFreeCoinsButtonFromLevelSixPaysAVideoAndComesBackAfterItsCooldown()
	{
		string data, server;
		using (GameRun game = new GameRun())
		{
			data = game.DataDir;
			server = game.ServerFile;
			// The main-screen button is hidden at a fresh start, and level 6 is saved so the next
			// run shows it. Watching the video pays 5 coins and hides the button for 300 seconds.
			Assert.False(Active(game, "FreeCoinsManager.Instance.buttonOnMain"));
			SetSaved(game, "ProgressManager.save.level", 6);
		}
		using (GameRun game = new GameRun(data, server))
		{
			Assert.True(Active(game, "FreeCoinsManager.Instance.buttonOnMain"));
			game.Do("click FreeCoinsView SetVisible");
			Assert.Contains("rewardText: +5", game.Show());
			game.Do("click FreeCoinsView OnButtonWatch", "wait 2");
			Assert.Equal(5, Money(game));
			Assert.DoesNotContain("IsFreeCoinsView", game.Show());
			Assert.False(Active(game, "FreeCoinsManager.Instance.buttonOnMain"));
			game.Do("wait 300");
			Assert.True(Active(game, "FreeCoinsManager.Instance.buttonOnMain"));
		}
	}

	[Fact]
	public void TheDailyGiftOpensADayAfterTheLastClaimAndMovesTheStreakOn()
	{
		string data, server;
		using (GameRun game = new GameRun())
		{
			data = game.DataDir;
			server = game.ServerFile;
			// At level 2 the gift offers 1 coin, and a second run the same day shows no gift.
			// Moving the timestamp back 86400 seconds, one day, makes the next gift offer 2,
			// taking the money from 1 to 3.
			SetSaved(game, "ProgressManager.save.level", 2);
			game.Do("click StartView OnPlay");
			Assert.Contains("RewardButtonText: 1", game.Show());
			game.Do("click DailyGiftView OnClaimClick", "wait 1");
			Assert.Equal(1, Money(game));
			Assert.DoesNotContain("IsDailyGiftView", game.Show());
		}
		using (GameRun game = new GameRun(data, server))
		{
			game.Do("click StartView OnPlay");
			Assert.DoesNotContain("IsDailyGiftView", game.Show());
		}
		MoveBack(data, "dailyGift_lastDayTimestamp", 86400);
		using (GameRun game = new GameRun(data, server))
		{
			game.Do("click StartView OnPlay");
			Assert.Contains("RewardButtonText: 2", game.Show());
			game.Do("click DailyGiftView OnClaimClick", "wait 1");
			Assert.Equal(3, Money(game));
			Assert.Equal(2, (int)game.Get("ProgressManager.save.dailyGiftDay"));
		}
	}

	[Fact]
	public void RateUsAtLevelSixPaysEachStarOnceAndRateOpensTheStore()
	{
		using (GameRun game = new GameRun())
		{
			game.Set("ProgressManager.save.level", 6);
			game.Do("click StartView OnPlay", "click DailyGiftView OnClaimClick", "wait 1", "click SagaPoint6 OnPointPress", "click SagaView OnPressNewLevel");
			// Level 6 is played to its reward panel within 200 rounds, and moving on opens the
			// rating view five seconds later.
			for (int i = 0; i < 200 && !Active(game, "GameCore.uiManager.levelUp.RewardPanel"); i++)
			{
				game.Do("swipe left", "swipe down", "swipe right", "swipe down");
			}
			game.Do("click LevelUpControl OnNextLevelClick", "wait 5");
			Assert.Contains("IsRateUsView", game.Show());
			int coins = Money(game);
			// The first star choice pays its count, here 3 coins, and a later choice pays nothing.
			// Rate adds 10 more, coins + 13 in all.
			game.Do("click RateUsView OnStarClick 3", "wait 2");
			Assert.Equal(coins + 3, Money(game));
			game.Do("click RateUsView OnStarClick 2", "wait 2");
			Assert.Equal(coins + 3, Money(game));
			game.Do("click RateUsView OnButtonRate", "wait 5");
			Assert.Equal(coins + 13, Money(game));
			Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", game.Log());
			Assert.DoesNotContain("IsRateUsView", game.Show());
		}
	}

	[Fact]
	public void ClosingRateUsWithNoStarStopsItForGood()
	{
		string data, server;
		using (GameRun game = new GameRun())
		{
			data = game.DataDir;
			server = game.ServerFile;
			game.Do("click RateUsView SetVisible");
			Assert.Contains("IsRateUsView", game.Show());
			// Closing with no star is saved, so the next run's SetVisible shows nothing.
			game.Do("click RateUsView OnButtonClose");
			Assert.DoesNotContain("IsRateUsView", game.Show());
		}
		using (GameRun game = new GameRun(data, server))
		{
			game.Do("click RateUsView SetVisible");
			Assert.DoesNotContain("IsRateUsView", game.Show());
		}
	}

	[Fact]
	public void TheUpdatePromptShowsForANewerStoreVersion()
	{
		string file = Path.Combine(AppContext.BaseDirectory, "StandIns", "title_data.json");
		string titleData = File.ReadAllText(file);
		try
		{
			// Newer by its minor part, 10 after 8.
			File.WriteAllText(file, titleData.Replace("\"storeVersion\": \"2.8\"", "\"storeVersion\": \"2.10\""));
			string data, server;
			using (GameRun game = new GameRun())
			{
				data = game.DataDir;
				server = game.ServerFile;
				Assert.True(Active(game, "GameCore.uiManager.updateView"));
				// Later hides the prompt without paying, and the next start shows it again. Update
				// pays 25, opens the store and hides the prompt.
				game.Do("click UpdateView OnLater");
				Assert.False(Active(game, "GameCore.uiManager.updateView"));
				Assert.Equal(0, Money(game));
			}
			using (GameRun game = new GameRun(data, server))
			{
				Assert.True(Active(game, "GameCore.uiManager.updateView"));
				game.Do("click UpdateView OnUpdate", "wait 1");
				Assert.Equal(25, Money(game));
				Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", game.Log());
				Assert.False(Active(game, "GameCore.uiManager.updateView"));
			}
		}
		finally
		{
			File.WriteAllText(file, titleData);
		}
		using (GameRun game = new GameRun())
		{
			Assert.False(Active(game, "GameCore.uiManager.updateView"));
		}
	}

	[Fact]
	public void MoneyKeepsToFiveDigits()
	{
		using (GameRun game = new GameRun())
		{
			// money0 to money3 are set to 9 before the free pack. The asserts expect 99999 shown
			// and money4 at 9, the largest five-digit amount.
			foreach (string digit in new[] { "money0", "money1", "money2", "money3" })
			{
				game.Set("ProgressManager.save." + digit, 9);
			}
			game.Do("click CoinsShopViewController SetVisible", "click ShopItem0 BuyItem", "wait 1");
			Assert.Equal(99999, Money(game));
			Assert.Equal(9, (int)game.Get("ProgressManager.save.money4"));
		}
	}
}
