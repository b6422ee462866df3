/*
 * Stores the coin balance as five separate decimal digit fields in the save, with money0 the most
 * significant. GetMoney joins the digits into a number and SetMoney splits a number back into
 * them. A digit outside 0 to 9 is reset to 0 when read, so the balance always stays between 0 and
 * 99999. Each write marks the save as changed and refreshes the coin text.
 */
using UnityEngine;
using UnityEngine.UI;

public static class MoneyControl
{
	public static int GetMoney()
	{
		if (ProgressManager.save.money0 > 9 || ProgressManager.save.money0 < 0)
		{
			ProgressManager.save.money0 = 0;
		}
		if (ProgressManager.save.money1 > 9 || ProgressManager.save.money1 < 0)
		{
			ProgressManager.save.money1 = 0;
		}
		if (ProgressManager.save.money2 > 9 || ProgressManager.save.money2 < 0)
		{
			ProgressManager.save.money2 = 0;
		}
		if (ProgressManager.save.money3 > 9 || ProgressManager.save.money3 < 0)
		{
			ProgressManager.save.money3 = 0;
		}
		if (ProgressManager.save.money4 > 9 || ProgressManager.save.money4 < 0)
		{
			ProgressManager.save.money4 = 0;
		}
		return 10000 * ProgressManager.save.money0 + 1000 * ProgressManager.save.money1 + 100 * ProgressManager.save.money2 + 10 * ProgressManager.save.money3 + ProgressManager.save.money4;
	}

	/// <summary>
	/// Clamps to between 0 and 99999 and then takes out one decimal digit at a time. For example,
	/// 12345 gives 1, 2, 3, 4, 5.
	/// </summary>
	public static void SetMoney(int money)
	{
		if (money > 99999)
		{
			money = 99999;
		}
		if (money < 0)
		{
			money = 0;
		}
		int digit0 = money / 10000;
		int digit1 = (money - 10000 * digit0) / 1000;
		int digit2 = (money - 10000 * digit0 - 1000 * digit1) / 100;
		int digit3 = (money - 10000 * digit0 - 1000 * digit1 - 100 * digit2) / 10;
		int digit4 = money - 10000 * digit0 - 1000 * digit1 - 100 * digit2 - 10 * digit3;
		ProgressManager.save.money0 = digit0;
		ProgressManager.save.money1 = digit1;
		ProgressManager.save.money2 = digit2;
		ProgressManager.save.money3 = digit3;
		ProgressManager.save.money4 = digit4;
		ProgressManager.SaveData();
		IndicateMoney();
	}

	public static void AddMoney(int newmoney)
	{
		if (newmoney <= 99999 || newmoney > 0)
		{
			int money = GetMoney();
			money += newmoney;
			SetMoney(money);
		}
	}

	/// <summary>
	/// Fails without changing anything, and opens the coin shop, when the balance is below the
	/// price.
	/// </summary>
	public static bool MoneyMinus(int price)
	{
		int remaining = GetMoney() - price;
		if (remaining >= 0)
		{
			SetMoney(remaining);
			return true;
		}
		GameCore.uiManager.coinsShopView.SetVisible();
		return false;
	}

	public static void IndicateMoney()
	{
		GameCore.uiManager.MoneyText.text = GetMoney().ToString();
	}
}
