/*
 * Heart shop panel that shows the lives held, the restore countdown, the paid refill and limited
 * speed-ups. UpdateShop runs when the base class opens the panel. It refreshes the counters and
 * shows only the opened heart slots. While some opened hearts are missing, it starts a coroutine
 * that redraws the restoring heart and the countdown every 0.2 seconds until the panel is
 * deactivated. Counts come from ProgressManager.save, where hearts is the current count and
 * hearts_opened the capacity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class HeartShopViewController : ShopViewController
{
    public List<HeartItem> hearts;
    public Text SpeedUpAmount;
    public Text RestoreAllPriceText;
    public Text RestoreTimer;
    public Button ButtonAddHeart;
    public Button ButtonSpeedUp;
    public Button ButtonAskFriends;
    public Button ButtonRestoreAll;
    public Button ButtonBuy;
    public Button ButtonSend;

    /// <summary>
    /// These are the speed-ups left for this instance. Each SpeedUp spends one, and the button is
    /// disabled at zero.
    /// </summary>
    int speedUpsCount = 8;
    int refillOneHeartPrice = 10;

    public override void ShopBuyItem(ShopItem item)
    {
        HeartGenerator.Instance.GenerateHeart(item.transform.position, item.amount);
    }

    public override void UpdateShop()
    {
        if (!gameObject.activeSelf) return;

        SpeedUpAmount.text = speedUpsCount.ToString();
        RestoreAllPriceText.text = GetRefillPrice().ToString();
        UpdateHearts();

        if (speedUpsCount <= 0) ButtonSpeedUp.interactable = false;

        if (ProgressManager.save.hearts < ProgressManager.save.hearts_opened)
        {
            ButtonAskFriends.gameObject.SetActive(true);
            ButtonRestoreAll.gameObject.SetActive(true);
            ButtonSend.gameObject.SetActive(false);
            StartCoroutine(UpdateShopCoroutine());
        }
        else
        {
            ButtonAskFriends.gameObject.SetActive(false);
            ButtonRestoreAll.gameObject.SetActive(false);
            ButtonSend.gameObject.SetActive(true);
            RestoreTimer.text = ScriptLocalization.Get("shop_hearts_timer_full");
        }
    }

    public void UpdateHearts()
    {
        for (int i = 0; i < hearts.Count; i++)
        {
            hearts[i].gameObject.SetActive(i < ProgressManager.save.hearts_opened);
        }
    }
    public void SetFullAllOpened()
    {
        LivesControl.isFull = true;
        for (int i = 0; i < ProgressManager.save.hearts_opened; i++)
        {
            hearts[i].SetFull();
        }
        for (int i = ProgressManager.save.hearts_opened; i < hearts.Count; i++)
        {
            hearts[i].SetBlocked();
        }
    }
    /// <summary>
    /// _restoring_num is 1-based and must be at least 1. With 5 opened slots and _restoring_num 3,
    /// slots 0 and 1 are full, slot 2 fills to the percent, slots 3 and 4 are empty, and any
    /// further slots are blocked.
    /// </summary>
    public void SetRestoring(int _restoring_num, float _restoring_percent)
    {
        LivesControl.isFull = false;
        for (int i = 0; i < _restoring_num-1; i++)
        {
            hearts[i].SetFull();
        }
        hearts[_restoring_num-1].SetRestoring(_restoring_percent);
        for (int i = _restoring_num; i < ProgressManager.save.hearts_opened; i++)
        {
            hearts[i].SetEmpty();
        }
        for (int i = ProgressManager.save.hearts_opened; i < hearts.Count; i++)
        {
            hearts[i].SetBlocked();
        }
    }

    public IEnumerator UpdateShopCoroutine()
    {
        while (gameObject.activeSelf)
        {
            UpdateTimer();
            yield return new WaitForSeconds(0.2f);
        }
    }
    public void UpdateTimer()
    {
        if (ProgressManager.save.hearts < ProgressManager.save.hearts_opened)
        {
            // The current count is the index of the first missing heart: with 2 hearts held, the
            // third slot (index 2) shows the restore progress.
            hearts[ProgressManager.save.hearts].SetRestoring(LivesControl.GetHeartRestoringPercent());
            RestoreTimer.text = ScriptLocalization.Get("shop_hearts_timer_restore") + " " + Constant.ConvertTimeHHMMSS(LivesControl.GetHeartRestoringTime());
        }
        else
        {
            RestoreTimer.text = ScriptLocalization.Get("shop_hearts_timer_full");
        }
    }

    public void OnSendClick()
    {
        GameCore.uiManager.friendsAskPanel.SetVisible(FriendsAskPanelType.send);
    }
    public void OnAskFriendsClick()
    {
        GameCore.uiManager.friendsAskPanel.SetVisible(FriendsAskPanelType.ask);
    }
    public void OnRestoreAllClick()
    {       
        // MoneyMinus reports whether the charge went through. If it did not, nothing else happens
        // and the shop stays open.
        if (MoneyControl.MoneyMinus(GetRefillPrice()))
        {
            Statistic.Instance.SendSpentMoney(GetRefillPrice(), "Hearts_Refill");
            LivesControl.RestoreAll();
            SetInVisible();
        }
    }
    public void SpeedUp()
    {
        speedUpsCount--;
        if (speedUpsCount <= 0) ButtonSpeedUp.interactable = false;
        // This cuts the running restore timer by an eighth of the full restore time, truncated, so
        // 600 gives 75.
        LivesControl.SpeedUpRestoreTimer((int)(0.125f * ProgressManager.data.HeartRestoreTime));
        SpeedUpAmount.text = speedUpsCount.ToString();
    }
    public int GetRefillPrice()
    {
        // The charge is per missing heart, but never less than one heart. With 5 opened and 2 held
        // it costs 3 × 10 = 30, and a full set still costs 10.
        int missing = ProgressManager.save.hearts_opened - ProgressManager.save.hearts;
        if (missing < 1) missing = 1;
        return refillOneHeartPrice * missing;
    }
}
