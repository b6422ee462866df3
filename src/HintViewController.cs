/*
 * Drives a modal panel for one hint. ShowHintMenu picks the hint and its timer by index, and
 * SetHintViewVisible turns the panel on, lays out its texts and buttons through SetViewByState,
 * and plays the open clip. Each hint state shows its own set of buttons. The button handlers
 * charge money through MoneyControl and hand the result to the hints manager. In cooldown a
 * coroutine refreshes the timer text and coin price every tenth of a second while the UI manager's
 * IsHintView flag stays set. Closing plays the open clip backwards and turns the object off once
 * the clip's length has passed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HintViewController : MonoBehaviour
{
	public Animation animation;

	public bool isVisible;

	/// <summary>
	/// Set while ReduceHintTimeDelay counts the timer text down, so that UpdateHintMenu does not
	/// overwrite that text with the real timer value.
	/// </summary>
	private bool isAnim;

	private int hintNumber;

	private HintItem hint;

	/// <summary>
	/// Taken from GameTimer for the shown hint and may be null. When it is null, GetHintCoinsPrice
	/// falls back to the hint's own CoinsPrice and UpdateTimer does nothing.
	/// </summary>
	private Trigger timer;

	/// <summary>
	/// Handle of the running UpdateHintMenu loop, kept so that a new cooldown layout stops the old
	/// loop rather than running two of them.
	/// </summary>
	private Coroutine updater;

	public bool hintLvlUpUsed;

	public Text hintName;

	public Text hintDesc;

	public Text hintInfo;

	public Text hintBuyPrice;

	public Text hintBuyBundlePrice;

	public Text hintUnlockPrice;

	public Text hintWatchAdText;

	public Text hintUseText;

	public Image hintTutorialPic;

	public Image hintIcon;

	public Image hintLock;

	public Image hintTimer;

	public Button HintButtonCantUse;

	public Button HintButtonUse;

	public Button HintButtonWatchAd;

	public Button HintButtonBuy;

	public Button HintButtonUnlock;

	public Button HintButtonBuyBundle;

	public void ShowHintMenu(int hintId)
	{
		// The index, hint and timer must all be set before SetHintViewVisible, because
		// SetViewByState reads this.hint to fill the panel.
		this.hintNumber = hintId;
		this.hint = GameCore.hintsManager.hints[hintId];
		this.timer = GameTimer.GetTimer(this.hintNumber);
		this.SetHintViewVisible();
	}

	public bool GetHintViewVisible()
	{
		return base.gameObject.active;
	}

	public void SetHintViewVisible()
	{
		// Calls made while the panel is already open do nothing, so the layout and open animation
		// run once per opening.
		if (!this.isVisible)
		{
			this.isVisible = true;
			GameCore.uiManager.IsHintView = true;
			// A close still under way must not hide the panel opened again.
			base.CancelInvoke("Hide");
			base.gameObject.SetActive(true);
			this.SetViewByState(this.hint.state);
			this.animation.PlayFromStart("ModalOpen");
			SoundManager.Active.PlayClip("slide_in");
			// Both the hint's canvas and the money panel sort on the modal layer while the panel
			// is open, and closing returns them to the Grid layer.
			this.hint.canvas.sortingLayerName = "Modal_Effects";
			GameCore.uiManager.MoneyPanel.sortingLayerName = "Modal_Effects";
		}
	}

	public void SetHintViewInVisible()
	{
		if (this.isVisible)
		{
			this.isVisible = false;
			GameCore.uiManager.IsHintView = false;
			SoundManager.Active.PlayClip("slide_out");
			this.animation.PlayFromEnd("ModalOpen");
			// Turning the object off is delayed by the clip length, so the reverse animation
			// finishes before the panel disappears.
			base.Invoke("Hide", this.animation["ModalOpen"].length);
			this.hint.canvas.sortingLayerName = "Grid";
			GameCore.uiManager.MoneyPanel.sortingLayerName = "Grid";
		}
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
		GameCore.uiManager.IsHintView = false;
	}

	public void SetViewByState(HintState _state)
	{
		// Keys are built from the enum name, so the type back reads hint_name_back and
		// hint_desc_back.
		this.hintName.text = I2.Loc.ScriptLocalization.Get("hint_name_" + this.hint.type.ToString());
		this.hintDesc.text = I2.Loc.ScriptLocalization.Get("hint_desc_" + this.hint.type.ToString());
		this.hintIcon.sprite = this.hint.iconPicture;
		this.hintIcon.color = new Color(1f, 1f, 1f, 1f);
		this.hintTutorialPic.sprite = this.hint.tutorialPicture;
		switch (_state)
		{
		case HintState.hidden:
			// A hidden hint closes the panel instead of laying out buttons.
			this.SetHintViewInVisible();
			break;
		case HintState.locked:
			this.hintIcon.color = new Color(1f, 1f, 1f, 1f);
			this.hintInfo.text = I2.Loc.ScriptLocalization.Get("hint_text_need_level") + " " + this.hint.GetUnlockLevel();
			this.hintUnlockPrice.text = this.hint.UnlockPrice.ToString();
			this.hintLock.gameObject.SetActive(true);
			this.hintTimer.gameObject.SetActive(false);
			this.HintButtonUse.gameObject.SetActive(false);
			this.HintButtonCantUse.gameObject.SetActive(false);
			this.HintButtonWatchAd.gameObject.SetActive(false);
			this.HintButtonBuy.gameObject.SetActive(false);
			this.HintButtonBuyBundle.gameObject.SetActive(false);
			this.HintButtonUnlock.gameObject.SetActive(true);
			break;
		case HintState.available:
			this.hintInfo.text = string.Empty;
			this.hintBuyBundlePrice.text = this.hint.BundlePrice.ToString();
			this.CheckForExceptions();
			this.hintLock.gameObject.SetActive(false);
			this.hintTimer.gameObject.SetActive(false);
			this.HintButtonUse.gameObject.SetActive(true);
			this.HintButtonWatchAd.gameObject.SetActive(false);
			this.HintButtonBuy.gameObject.SetActive(false);
			this.HintButtonBuyBundle.gameObject.SetActive(false);
			this.HintButtonUnlock.gameObject.SetActive(false);
			break;
		case HintState.cooldown:
			// Stopping the earlier loop keeps two coroutines from writing the same texts when the
			// view is laid out again.
			if (this.updater != null)
			{
				base.StopCoroutine(this.updater);
			}
			this.updater = base.StartCoroutine(this.UpdateHintMenu());
			this.SetDefaultWatchAdButton();
			this.hintLock.gameObject.SetActive(false);
			this.hintTimer.gameObject.SetActive(true);
			this.HintButtonUse.gameObject.SetActive(false);
			this.HintButtonWatchAd.gameObject.SetActive(true);
			this.HintButtonBuyBundle.gameObject.SetActive(false);
			this.HintButtonUnlock.gameObject.SetActive(false);
			break;
		case HintState.empty:
		{
			this.hintInfo.text = string.Empty;
			this.hintBuyPrice.text = this.GetHintCoinsPrice(this.hintNumber).ToString();
			this.hintBuyBundlePrice.text = this.hint.BundlePrice.ToString();
			this.CheckForExceptions();
			this.hintLock.gameObject.SetActive(false);
			this.hintTimer.gameObject.SetActive(false);
			this.HintButtonUse.gameObject.SetActive(false);
			this.HintButtonWatchAd.gameObject.SetActive(false);
			this.HintButtonBuyBundle.gameObject.SetActive(true);
			this.HintButtonUnlock.gameObject.SetActive(false);
			break;
		}
		}
	}

	private IEnumerator UpdateHintMenu()
	{
		// Runs until the panel closes, since SetHintViewInVisible and Hide clear IsHintView;
		// reopening in cooldown starts a fresh loop.
		while (GameCore.uiManager.IsHintView)
		{
			if (!this.isAnim)
			{
				this.UpdateTimer();
			}
			// The price is refreshed on every pass because, with a timer, it depends on the
			// remaining interval.
			this.hintBuyPrice.text = this.GetHintCoinsPrice(this.hintNumber).ToString();
			yield return new WaitForSeconds(0.1f);
		}
	}

	public void UpdateTimer()
	{
		if (this.timer != null)
		{
			// The interval is cut to whole seconds before it is formatted.
			this.SetTimerText((int)this.timer.interval);
		}
	}

	public void HintClose()
	{
		this.SetHintViewInVisible();
	}

	public void OnButtonUnlock()
	{
		// The hint is unlocked and the spend reported only when MoneyMinus returns true.
		if (MoneyControl.MoneyMinus(this.hint.UnlockPrice))
		{
			Statistic.Instance.SendSpentMoney(this.hint.UnlockPrice, "Hint_Unlock_" + this.hint.type);
			GameCore.hintsManager.UnlockHint(this.hintNumber, 3);
		}
	}

	public void OnButtonUse()
	{
		// Use needs the player level to reach the unlock level and a positive availability. The
		// panel closes before the manager starts the hint.
		if (ProgressManager.save.level >= this.hint.GetUnlockLevel() && this.hint.GetAvailability() > 0)
		{
			this.SetHintViewInVisible();
			// The index is cast straight to HintType, so hint indices and enum values must line
			// up.
			GameCore.hintsManager.HintWantToUse((HintType)this.hintNumber);
		}
	}

	public void OnButtonBuy()
	{
		if (MoneyControl.MoneyMinus(this.GetHintCoinsPrice(this.hintNumber)))
		{
			Statistic.Instance.SendSpentMoney(this.GetHintCoinsPrice(this.hintNumber), "Hint_Buy_" + this.hint.type);
			GameCore.hintsManager.UnlockHint(this.hintNumber, 1);
		}
	}

	public void OnButtonBuyBundle()
	{
		if (MoneyControl.MoneyMinus(this.hint.BundlePrice))
		{
			Statistic.Instance.SendSpentMoney(this.hint.BundlePrice, "Hint_Bundle_" + this.hint.type);
			GameCore.hintsManager.UnlockHint(this.hintNumber, this.hint.NumInBundle);
		}
	}

	public void OnButtonWatchAd()
	{
		if (GameCore.hintsManager.CheckIsFreeHint())
		{
			// The button text turns to a wait message. UpdateWatchAdButtonDelay restores it after
			// 4 seconds, and FreeHintReward also restores it.
			Ads.AdManager.ShowVideoAd(Ads.AdRewardType.freeHint);
			this.hintWatchAdText.text = I2.Loc.ScriptLocalization.Get("hint_text_wait");
			base.StartCoroutine(this.UpdateWatchAdButtonDelay());
		}
	}

	private IEnumerator UpdateWatchAdButtonDelay()
	{
		yield return new WaitForSeconds(4f);
		this.SetDefaultWatchAdButton();
	}

	public void FreeHintReward()
	{
		base.StopCoroutine("UpdateWatchAdButtonDelay");
		// Grants the ad reward to the shown hint and restores the button text.
		GameCore.hintsManager.RewardFreeHints(this.hintNumber);
		this.SetDefaultWatchAdButton();
	}

	public void SetDefaultWatchAdButton()
	{
		this.hintWatchAdText.text = I2.Loc.ScriptLocalization.Get("hint_text_watch_ad");
	}

	public int GetHintCoinsPrice(int hintNumber)
	{
		if (this.timer != null)
		{
			// With a timer, the price is one coin per started 1800 seconds. An interval of 4000
			// gives (int)2.22 + 1 = 3, and anything under 1800 costs 1.
			return (int)(this.timer.interval / 1800f) + 1;
		}
		return this.hint.CoinsPrice;
	}

	public void SetTimerText(int _time)
	{
		this.hintInfo.text = I2.Loc.ScriptLocalization.Get("hint_text_on_timer") + " " + Constant.ConvertTimeHHMMSS(_time);
	}

	public void SetUseButtonActive()
	{
		this.hintUseText.text = I2.Loc.ScriptLocalization.Get("hint_button_use");
		this.HintButtonUse.gameObject.SetActive(true);
		this.HintButtonCantUse.gameObject.SetActive(false);
	}

	public void SetUseButtonInActive()
	{
		this.HintButtonUse.gameObject.SetActive(false);
		this.HintButtonCantUse.gameObject.SetActive(true);
	}

	/// <summary>
	/// Shows either Use or CantUse, depending on whether the hint can act on the current grid. back
	/// needs stored moves, creator needs an empty cell, and deletor and swap need IsThereMoreCell
	/// to pass with 1 or 2. Every other type is usable.
	/// </summary>
	private void CheckForExceptions()
	{
		if (this.hint.type == HintType.back)
		{
			// The counter is first synced to the queue length, so the check below uses the real
			// number of stored moves.
			if (Grid.Instance.backMovesCounter != Grid.Instance.backMoves.LevelQueue.Count)
			{
				Grid.Instance.backMovesCounter = Grid.Instance.backMoves.LevelQueue.Count;
			}
			if (Grid.Instance.backMovesCounter > 0)
			{
				this.SetUseButtonActive();
			}
			else
			{
				this.SetUseButtonInActive();
			}
		}
		else if (this.hint.type == HintType.creator)
		{
			if (Grid.Instance.IsAnyEmptyCell())
			{
				this.SetUseButtonActive();
			}
			else
			{
				this.SetUseButtonInActive();
			}
		}
		else if (this.hint.type == HintType.deletor)
		{
			if (Grid.Instance.IsThereMoreCell(1))
			{
				this.SetUseButtonActive();
			}
			else
			{
				this.SetUseButtonInActive();
			}
		}
		else if (this.hint.type == HintType.swap)
		{
			if (Grid.Instance.IsThereMoreCell(2))
			{
				this.SetUseButtonActive();
			}
			else
			{
				this.SetUseButtonInActive();
			}
		}
		else
		{
			this.SetUseButtonActive();
		}
	}

	public void ReduceHintTime(int time)
	{
		// The countdown animation lasts one second in total.
		base.StartCoroutine(this.ReduceHintTimeDelay(1f, time));
	}

	private IEnumerator ReduceHintTimeDelay(float sec, int reduceTime)
	{
		this.SetDefaultWatchAdButton();
		this.isAnim = true;
		// Only the shown value counts down here, and the timer itself changes after the 50 steps.
		// For example, reduceTime 600 gives steps of 12 seconds, each shown for 0.02 seconds and
		// clamped at zero.
		float _time = this.timer.interval;
		float _delta = reduceTime / 50f;
		this.hintInfo.GetComponent<Animation>().Play("TimerReducing");
		for (int i = 0; i < 50; i++)
		{
			_time -= _delta;
			if (_time < 0f)
			{
				_time = 0f;
			}
			this.SetTimerText((int)_time);
			yield return new WaitForSeconds(sec / 50f);
		}
		// Clearing the flag lets UpdateHintMenu show the real timer again.
		this.isAnim = false;
		if (this.timer != null)
		{
			this.timer.interval -= reduceTime;
			if (this.timer.interval < 0f)
			{
				this.timer.interval = 0f;
			}
			// The reduced interval is stored under the hint index written as a string key.
			GameTimer.SetHintAvailability(this.hintNumber.ToString(), (int)this.timer.interval);
		}
	}

	private void OnApplicationPause(bool pause)
	{
		// Resets the Watch Ad text when the app pauses with the panel open, so a wait message does
		// not stay on the button.
		if (pause && GameCore.uiManager.IsHintView)
		{
			this.SetDefaultWatchAdButton();
		}
	}
}
