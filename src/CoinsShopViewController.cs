/*
 * Runs the coins shop screen: pack labels and promos, the rewarded-video free coins panel, the
 * Facebook panel and purchases. Purchases go through UnityIAPManager, and CheckBuyItems matches a
 * receipt to an item. GenerateCoin then flies the pack's coins, doubling them once per promo
 * through UsePromo, or adds a life slot, and then redraws. For free coins, GetFreeCoins shows an
 * ad. FreeCoinsManager then calls FreeCoinsReward here when the shop is visible. Update keeps the
 * countdown text current each frame while the cooldown timer runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class CoinsShopViewController : ShopViewController 
{

	public UnityEngine.UI.ScrollRect shopScrollRect;
	public List<ShopItem> shopItems;

	public UnityEngine.UI.Text freeCoinsText;
	public UnityEngine.UI.Text freeCoinsDesc;
	public UnityEngine.UI.Text freeCoinsButtonText;
	public UnityEngine.UI.Button freeCoinsButton;
	public UnityEngine.UI.Image freeCoinsPicture;

	public Animation arrowShop;

	public Animation shopItemsFacebook;
	public RectTransform shopPanelFacebook;

	public void Update()
	{
		// Only the waiting state is refreshed here. Once the time reaches zero the text stays
		// until UpdateFreeCoinsPanel runs, which OnTimerEnds does while the shop is visible. The
		// cast drops fractions, so 90.7 s is shown as 90.
		if (FreeCoinsManager.Instance.GetTimeToFreeCoins() > 0)
		{
			freeCoinsDesc.text = I2.Loc.ScriptLocalization.Get("shop_coins_free_desc_wait") + " " + Constant.ConvertTimeHHMMSS((int)FreeCoinsManager.Instance.GetTimeToFreeCoins());
			freeCoinsButtonText.text = I2.Loc.ScriptLocalization.Get("shop_coins_button_wait");
			freeCoinsButton.interactable = false;
		}
	}

		
	public override void UpdateShop()
	{
		if (GameCore.tutorial.ShopTutorial.gameObject.activeSelf)
			GameCore.tutorial.HideShopTutorial();

		// Slots 0 to 6 are read by index, so with fewer than seven items none of the labels is
		// touched. Slots 0 to 4 follow promo flags, slot 5 is plain, and slot 6 shows only while
		// hearts_opened is below heartsMaxNum.
		if (shopItems.Count >= 7) 
		{
			// A pending bonus purchase makes slot 0 free: the list scrolls to the top, the promo
			// badge hides and the arrow points at it.
			if (ProgressManager.save.isBonusPurchase) {
				shopScrollRect.verticalNormalizedPosition = 1;
				shopItems [0].promo.SetActive (false);
				shopItems [0].price_label.text = I2.Loc.ScriptLocalization.Get("shop_coins_button_free");
				arrowShop.gameObject.SetActive(true);
			} else {
				shopItems [0].promo.SetActive (ProgressManager.save.promoPack1);
				if (ProgressManager.save.promoPack1)
					shopItems [0].desc_label.text = I2.Loc.ScriptLocalization.Get("shop_coins_double_message");
			}
			
			if (ProgressManager.save.promoPack2)
				shopItems [1].desc_label.text = I2.Loc.ScriptLocalization.Get("shop_coins_double_message");
			else
				shopItems [1].desc_label.text = I2.Loc.ScriptLocalization.Get("shop_coins_economy_2");			
			
			if (ProgressManager.save.promoPack3)
				shopItems [2].desc_label.text = I2.Loc.ScriptLocalization.Get("shop_coins_double_message");
			else
				shopItems [2].desc_label.text = I2.Loc.ScriptLocalization.Get("shop_coins_economy_3");
			
			if (ProgressManager.save.promoPack4)
				shopItems [3].desc_label.text = I2.Loc.ScriptLocalization.Get("shop_coins_double_message");
			else 
				shopItems [3].desc_label.text = I2.Loc.ScriptLocalization.Get("shop_coins_economy_4");
			
			
			if (ProgressManager.save.promoPack5)
				shopItems [4].desc_label.text = I2.Loc.ScriptLocalization.Get("shop_coins_double_message");
			else 
				shopItems [4].desc_label.text = I2.Loc.ScriptLocalization.Get("shop_coins_economy_5");

			shopItems [5].desc_label.text = I2.Loc.ScriptLocalization.Get("shop_coins_economy_6");

			shopItems[6].gameObject.SetActive(ProgressManager.save.hearts_opened < LivesControl.heartsMaxNum);
		}

		UpdateFreeCoinsPanel ();

		UpdateFacebookPanel ();
	}

	/// <summary>
	/// Three states: videos left with a cooldown running shows the wait time and disables the
	/// button; videos left with no cooldown enables it; no videos left shows the no-ads text with
	/// the button disabled.
	/// </summary>
	public void UpdateFreeCoinsPanel()
	{
		if (FreeCoinsManager.Instance.CheckAvailibility ()) {
			if (FreeCoinsManager.Instance.GetTimeToFreeCoins () > 0) {
				freeCoinsDesc.text = I2.Loc.ScriptLocalization.Get ("shop_coins_free_desc_wait") + " " + Constant.ConvertTimeHHMMSS ((int)FreeCoinsManager.Instance.GetTimeToFreeCoins ());
				freeCoinsButtonText.text = I2.Loc.ScriptLocalization.Get ("shop_coins_button_wait");
				freeCoinsButton.interactable = false;
			} else {
				freeCoinsDesc.text = I2.Loc.ScriptLocalization.Get ("shop_coins_free_button");
				freeCoinsButtonText.text = I2.Loc.ScriptLocalization.Get ("shop_coins_free_button");
				freeCoinsButton.interactable = true;
			}
		} else {
			freeCoinsDesc.text = I2.Loc.ScriptLocalization.Get("shop_coins_free_desc_noads");
			freeCoinsButtonText.text = I2.Loc.ScriptLocalization.Get("shop_coins_free_button_noads");
			freeCoinsButton.interactable = false;
		}
	}

	public void UpdateFacebookPanel()
	{
		shopItemsFacebook.gameObject.SetActive (!Facebook.Unity.FB.IsLoggedIn);
		shopPanelFacebook.anchoredPosition = new Vector2 (0, 0);
	}
	
	public void FacebookConnected() 
	{
		shopItemsFacebook.Play ("PanelHide");
		// FacebookHide runs by name once PanelHide has finished; it then scrolls the list to the
		// bottom.
		this.Invoke ("FacebookHide", shopItemsFacebook ["PanelHide"].length);
	}

	public void FacebookHide()
	{
		shopItemsFacebook.gameObject.SetActive (false);
		shopScrollRect.verticalNormalizedPosition = 0;
	}

	public void GetFreeCoins()
	{
		if (FreeCoinsManager.Instance.CheckAvailibility ()) {
			// The button is locked at once. Started by name so FreeCoinsReward can cancel it; if
			// no reward arrives within 4 s, the panel is redrawn from the manager's state.
			Ads.AdManager.ShowVideoAd (Ads.AdRewardType.freeCoins);
			freeCoinsButtonText.text = I2.Loc.ScriptLocalization.Get("shop_coins_button_wait");
			freeCoinsButton.interactable = false;
			StartCoroutine ("UpdateShopDelay");
		}
	}

	public IEnumerator UpdateShopDelay()
	{
		yield return new WaitForSeconds (4f);
		UpdateFreeCoinsPanel ();
	}

	public void FreeCoinsReward()
	{
		// Cancels the pending redraw first, so the panel is redrawn once, after the count has
		// already been lowered.
		StopCoroutine ("UpdateShopDelay");
		CoinGenerator.Instance.GenerateCoin (freeCoinsPicture.transform.position, ProgressManager.data.freeCoinsReward);
		UpdateFreeCoinsPanel ();
	}

	public void GenerateCoin(ShopItem item)
	{
		// Slot 6 is matched by id and gives life slots instead of coins.
		if (item.id == shopItems [6].id) {
			LivesControl.AddLifeSlot(item.picture.transform.position, item.amount);
		} else if (UsePromo (item.id)) {
			// Coins fly in packs of 25. A promo pack of 100 becomes 200, which is eight coins of
			// 25.
			CoinGenerator.Instance.GenerateManyCoins (item.picture.transform.position, 2 * item.amount,25);
		} else {
			CoinGenerator.Instance.GenerateManyCoins (item.picture.transform.position, item.amount,25);
		}
		// Redrawn because UsePromo may have cleared a flag or the bonus purchase.
		UpdateShop ();
	}

	public void TempSlotPlus()
	{
		LivesControl.AddLifeSlot (shopItems [6].picture.transform.position, 1);
	}

	public void TempSlotMinus()
	{
		LivesControl.RemoveLifeSlot (1);
	}

	/// <summary>
	/// Consumes a promo: the first purchase of a flagged pack returns true and clears its flag, so
	/// only that purchase is doubled. For slot 0, a pending bonus purchase takes precedence; it is
	/// cleared and the pack is not doubled. The flags are changed in ProgressManager.save, but
	/// nothing is saved here.
	/// </summary>
	public bool UsePromo(string _id)
	{
		if (shopItems.Count >= 5) {
			
			if (_id == shopItems [0].id) {
				if (ProgressManager.save.isBonusPurchase) {
					ProgressManager.save.isBonusPurchase = false;
					return false;
				} else if (ProgressManager.save.promoPack1) {
					ProgressManager.save.promoPack1 = false;
					return true;
				}
			} else if (_id == shopItems [1].id) {
				if (ProgressManager.save.promoPack2) {
					ProgressManager.save.promoPack2 = false;
					return true;
				}
			} else if (_id == shopItems [2].id) {
				if (ProgressManager.save.promoPack3) {
					ProgressManager.save.promoPack3 = false;
					return true;
				}
			} else if (_id == shopItems [3].id) {
				if (ProgressManager.save.promoPack4) {
					ProgressManager.save.promoPack4 = false;
					return true;
				}
			} else if (_id == shopItems [4].id) {
				if (ProgressManager.save.promoPack5) {
					ProgressManager.save.promoPack5 = false;
					return true;
				}
			}
			
		}
		
		return false;
	}

	public override void ShopBuyItem(ShopItem shopItem)
	{
		// A free bonus pack skips the store. GenerateCoin clears isBonusPurchase through UsePromo,
		// so the next tap on slot 0 goes to the store.
		if (shopItem.id == shopItems [0].id && ProgressManager.save.isBonusPurchase) 
		{
			PlayFabManager.LogEvent ("Promo_Free_" + shopItem.id);
			arrowShop.gameObject.SetActive(false);
			GenerateCoin (shopItem);
			UnityIAPManager.UpdatePrices();
		} 
		else if (!UnityIAPManager.inProcess) 
		{
			PlayFabManager.LogEvent ("Try_Buy_" + shopItem.id);
			shopItem.price_label.text = I2.Loc.ScriptLocalization.Get("shop_coins_button_wait");
			UnityIAPManager.Instance.BuyProductID (shopItem.id);
			StartCoroutine(UnityIAPManager.WaitTimeout());
		}
	}

	public void UpdatePrices(ProductCollection productList)
	{
		foreach (ShopItem shopItem in shopItems) 
		{
			// The store's localized price is shown when the product is known; otherwise the item's
			// own price text is used.
			Product product = productList.WithID(shopItem.id);
			if(product != null)
			{
				shopItem.price_label.text = product.metadata.localizedPriceString;
			}else
			{
				shopItem.price_label.text = shopItem.price;
			}
		}
	}

	public void CheckBuyItems(IPurchaseReceipt product)
	{
		// Every item whose id matches is awarded. StopAllCoroutines then also ends any pending
		// UpdateShopDelay.
		foreach (ShopItem shopItem in shopItems) 
		{
			if (product.productID == shopItem.id)
			{
				GenerateCoin(shopItem);
			}

		}
		StopAllCoroutines();
	}
}
