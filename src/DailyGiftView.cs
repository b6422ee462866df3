/*
 * Runs the daily gift dialog. Init compares the stored claim timestamp with the current one and
 * either continues the streak, restarts it at day 0, or keeps the dialog hidden. SetActiveGift
 * fills every slot and opens the dialog one second later. A claim pays the current day's reward,
 * then advances and caps the saved day, stores a new timestamp and closes the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class DailyGiftView : MonoBehaviour {
    int lastDayTimestamp;

    public Animation animation;

    public Text RewardButtonText;

    public List<DailyElement> dailyGifts;



    /// <summary>
    /// Cleared on claim and when no gift is due, so OnClaimClick pays nothing more until
    /// SetActiveGift runs again.
    /// </summary>
    bool isGift = true;

    public void SetVisible() {
        // The flag blocks a second Show while one is already scheduled or open.
        if (!GameCore.uiManager.IsDailyGiftView) {
            GameCore.uiManager.IsDailyGiftView = true;

            Invoke("Show", 1.0f);

        }
    }

    public void Show() {
        this.gameObject.SetActive(true);
        animation.PlayFromStart("ModalOpen");
        SoundManager.Active.PlayClip("slide_in");
    }

    public void SetInVisible() {
        if (GameCore.uiManager.IsDailyGiftView) {
            GameCore.uiManager.IsDailyGiftView = false;

            SoundManager.Active.PlayClip("slide_out");
            animation.PlayFromEnd("ModalOpen");
            Invoke("Hide", animation["ModalOpen"].length);
        }
    }

    public void Hide() {
        GameCore.uiManager.IsDailyGiftView = false;
        this.gameObject.SetActive(false);
    }

	public void Init () {
        Debug.Log("DAILY GIFT: init...");
        lastDayTimestamp = PlayerPrefs.GetInt("dailyGift_lastDayTimestamp", 0);
        int currDayTimestamp = GameTimer.getTimeStamp();
        // Example: last 1000 and current 90000 give a gap of 89000. That is at least 86400, so a
        // gift is due, and under 172800, so the saved day is kept. A gap of 172800 or more resets
        // the streak to day 0.
        if (currDayTimestamp - lastDayTimestamp >= 86400) {
            Debug.Log("DAILY GIFT: currDayTimestamp = " + currDayTimestamp);
            Debug.Log("DAILY GIFT: lastDayTimestamp = " + lastDayTimestamp);
            Debug.Log("DAILY GIFT: activeDayNumber = " + ProgressManager.save.dailyGiftDay);

            if (currDayTimestamp - lastDayTimestamp < 172800) {
                SetActiveGift(ProgressManager.save.dailyGiftDay);
                
            } else {
                ProgressManager.save.dailyGiftDay = 0;
                SetActiveGift(0);
            }
        } else {
            isGift = false;
            if (this.gameObject.activeSelf)
                Hide();
        }
	}

    public int GetRewardForDay(int i) {
        if (i < 0)
            i = 0;

        // Days past the reward table reuse its last entry and negative days use the first, so any
        // day index reads a valid reward.
        if (i >= ProgressManager.data.dailyGiftReward.Length)
            i = ProgressManager.data.dailyGiftReward.Length - 1;
        
        return ProgressManager.data.dailyGiftReward[i];
    } 


    public void SetActiveGift(int number) {
        isGift = true;

        for (int i = 0; i < dailyGifts.Count; i++) {

            dailyGifts[i].reward = GetRewardForDay(i);
            // The seventh slot, index 6, gets a plus sign on its label.
            dailyGifts[i].giftText.text = I2.Loc.ScriptLocalization.Get("daily_gift_day") + (i + 1) + ((i == 6) ? "+" : string.Empty);
            if (i == number) {
                dailyGifts[i].SetActiveState();
            }
            else if (i < number) {
                dailyGifts[i].SetPassedState();
            }
            else {
                dailyGifts[i].SetFutureState();
            }
        }
        RewardButtonText.text = GetRewardForDay(number).ToString();

        SetVisible();
    }

    public void OnClaimClick() {
        if (isGift) {
            isGift = false;
            StartCoroutine(Rewarding());
        }
    }
      
    IEnumerator Rewarding() {
        CoinGenerator.Instance.GenerateCoin(RewardButtonText.gameObject.transform.position, GetRewardForDay(ProgressManager.save.dailyGiftDay));

        ProgressManager.save.dailyGiftDay += 1;
        // The day stops at the last slot, so later claims keep paying that slot's reward.
        if (ProgressManager.save.dailyGiftDay >= dailyGifts.Count) ProgressManager.save.dailyGiftDay = dailyGifts.Count - 1;
        lastDayTimestamp = GameTimer.getCurrentDayTimeStamp();
        PlayerPrefs.SetInt("dailyGift_lastDayTimestamp", lastDayTimestamp);

        yield return new WaitForSeconds(0.5f);
        SetInVisible();
    }
}
