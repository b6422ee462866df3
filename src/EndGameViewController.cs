/*
 * Runs the end-of-game modal, which offers three choices: save the cake (free once through a promo
 * flag, otherwise paid in coins), go five moves back (free once through a promo flag, otherwise an
 * in-app purchase), or give up. SetViewVisible shows the modal, fills prices and labels from save
 * data through UpdateAll and plays "ShowEndView" forward. Hiding plays the same clip in reverse
 * and runs Hide after the clip's length. The shared isAnim flag stops a second choice from
 * starting once one animation is running, and it is cleared only when the view is hidden.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using PlayFab;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine.UI;

public class EndGameViewController : MonoBehaviour {

	public bool isAnim;
	public Text fiveMovesBackPriceText;
	public Animation mainAnim;
    public Image Mask;
    public Image LevelCake;
    public Text Title;
    public Text WastedText;
    public Text ButtonSaveCakeText;
    public Image ButtonSaveCakeImage;
    public Text	ButtonSaveCakePrice;
    public Button ButtonGiveUp;
    public Button ButtonSaveCake;
    public Button ButtonFiveMovesBack;

	public string fiveMovesBackID = "fancycakes.5movesback"; 
	public string fiveMovesBackPrice = "$0.99";
    public void SetViewVisible(bool _visible)
    {
        // The UI manager's IsEndView flag follows visibility in both directions, before any
        // animation starts.
        GameCore.uiManager.IsEndView = _visible;
        Title.gameObject.SetActive(_visible);
        WastedText.gameObject.SetActive(_visible);
        if (_visible)
        {
            gameObject.SetActive(_visible);
            Mask.gameObject.SetActive(_visible);
            ButtonGiveUp.gameObject.SetActive(_visible);
            ButtonSaveCake.gameObject.SetActive(_visible);
            ButtonFiveMovesBack.gameObject.SetActive(_visible);
            UpdateAll();
            mainAnim.PlayFromStart("ShowEndView");
            // Raises the money and lives panels above the modal while it is open; Hide puts both
            // back on "Grid".
            GameCore.uiManager.MoneyPanel.sortingLayerName = "Modal_Effects";
            GameCore.uiManager.LivesPanel.sortingLayerName = "Modal_Effects";
        }
        else
        {
            // Re-arms the button handlers for the next time the view is shown.
            isAnim = false;
            mainAnim.PlayFromEnd("ShowEndView");
            // Invoke goes by method name and waits the clip's length, so the object is turned off
            // only after the reverse animation ends; renaming Hide silently breaks this.
            Invoke("Hide", mainAnim["ShowEndView"].length);
        }
    }

    public void Hide()
    {
        mainAnim.Stop();
        gameObject.SetActive(false);
        GameCore.uiManager.MoneyPanel.sortingLayerName = "Grid";
        GameCore.uiManager.LivesPanel.sortingLayerName = "Grid";
    }

    public void UpdateAll()
    {
        // With the free promo the coin icon and price are hidden and only the "free" label shows;
        // otherwise the coin price from ProgressManager.data is displayed.
        if (ProgressManager.save.promoSaveCake)
        {
            ButtonSaveCakeImage.gameObject.SetActive(false);
            ButtonSaveCakePrice.gameObject.SetActive(false);
            ButtonSaveCakeText.text = ScriptLocalization.Get("endgame_button_save_free"); //"Free";
        }
        else
        {
            ButtonSaveCakeImage.gameObject.SetActive(true);
            ButtonSaveCakePrice.gameObject.SetActive(true);
            ButtonSaveCakePrice.text = ProgressManager.data.SaveCakePrice.ToString();
            ButtonSaveCakeText.text = ScriptLocalization.Get("endgame_button_save");
        }

        if (ProgressManager.save.promo5MovesBack)
        {
            fiveMovesBackPriceText.text = ScriptLocalization.Get("endgame_button_5_moves_back_free");
        }
        else 
        {
            fiveMovesBackPriceText.text = fiveMovesBackPrice;
        }
        // The cake picture comes from the grid's saveCakeLevel, so it shows the cake the player
        // would rescue.
        LevelCake.sprite = CakesManager.Instance.GetSpriteByLevel(Grid.Instance.saveCakeLevel);
    }

    /// <summary>
    /// Lowers difficulty by one and zeroes the score before the grid restart, which runs in a
    /// coroutine with zero delay.
    /// </summary>
    public void ClearField ()
	{
        ProgressManager.AddDifficulty(-1);
        ProgressManager.SetScore(0);
		StartCoroutine (ClearFieldAfter (0));
    }

    IEnumerator ClearFieldAfter (float time)
	{
		yield return new WaitForSeconds (time);
		Grid.Instance.RestartAll ();
		// The end-game timer is destroyed only if it exists, and its hint availability is then set
		// to 0 either way; SaveCakeAnimation does the same cleanup.
		Trigger endTimer = GameTimer.GetTimer (Constant.endGameTimerId);
		if (endTimer != null) {
			endTimer.DestroyTrigger();
		}
		GameTimer.SetHintAvailability (Constant.endGameTimerId.ToString(), 0);
    }

    IEnumerator SaveCakeAnimation ()
    {
        // Hides the title, text and all three buttons so that only the "SaveCake" animation is
        // visible.
        Title.gameObject.SetActive(false);
        WastedText.gameObject.SetActive(false);
        ButtonGiveUp.gameObject.SetActive(false);
        ButtonSaveCake.gameObject.SetActive(false);
        ButtonFiveMovesBack.gameObject.SetActive(false);
        mainAnim.PlayFromStart("SaveCake");
        Grid.Instance.SetGridLayerUp();
        SoundManager.Active.PlayClip("event_save_cake");
        // Waits the full clip length before clearing the timer and calling Grid.Restart(true), so
        // the restart happens after the animation.
        yield return new WaitForSeconds(mainAnim["SaveCake"].length);
        Trigger endTimer = GameTimer.GetTimer(Constant.endGameTimerId);
        if (endTimer != null)
        {
            endTimer.DestroyTrigger();
        }
        GameTimer.SetHintAvailability(Constant.endGameTimerId.ToString(), 0);
        Grid.Instance.Restart(true);
        Statistic.Instance.SendAfterEndGame("Save Cake");
    }

    IEnumerator ClickGiveUpAnimation()
    {
        // Zeroes the score, plays "GiveUp", then after a fixed 2 seconds swaps the saga view for
        // the retry view; isAnim stays true here.
        ProgressManager.SetScore(0);
        GameCore.uiManager.UpdateScoreTogether(1.5f);
        mainAnim.PlayFromStart("GiveUp");
        SoundManager.Active.PlayClip("event_give_up");
        yield return new WaitForSeconds(2.0f);
        GameCore.uiManager.sagaView.SetVisible(false);
        GameCore.uiManager.retryView.SetVisible(true);
        Statistic.Instance.SendAfterEndGame("Give Up");
    }

    public void OnClick5Back ()
    {
		if (isAnim) return;
		// The promo path uses up the flag, calls Grid.SaveField and persists the save, without
		// touching isAnim.
		if (ProgressManager.save.promo5MovesBack) {
			PlayFabManager.LogEvent ("Promo_Use_Five_Moves_Back");
            ProgressManager.save.promo5MovesBack = false;
            Grid.Instance.SaveField();
            ProgressManager.SaveData ();
        } else {
			// A paid attempt is skipped while another purchase is in progress; otherwise the price
			// label changes to a wait text, the purchase of fiveMovesBackID starts and the timeout
			// coroutine runs. This method only starts the purchase.
			if (!UnityIAPManager.inProcess) {
				PlayFabManager.LogEvent ("Try_Buy_Five_Moves_Back");
                fiveMovesBackPriceText.text = ScriptLocalization.Get("shop_coins_button_wait");
				UnityIAPManager.Instance.BuyProductID (fiveMovesBackID);
				StartCoroutine (UnityIAPManager.WaitTimeout ());
			}
        }
	}

    public void OnClickSaveCake()
    {
		if (isAnim)
			return;

        if (ProgressManager.save.promoSaveCake)
        {
            isAnim = true;
            StartCoroutine(SaveCakeAnimation());
            // The promo flag is cleared and saved right after the animation coroutine starts, so
            // the free save can be used once.
            ProgressManager.save.promoSaveCake = false;
            ProgressManager.SaveData();
            PlayFabManager.LogEvent("Promo_Use_Save_Cake");
        }
        else if (MoneyControl.MoneyMinus(ProgressManager.data.SaveCakePrice))
        {
            // Reached only when MoneyMinus returns true for the save price; otherwise the click
            // does nothing and isAnim stays false.
            isAnim = true;
            StartCoroutine(SaveCakeAnimation());
            Statistic.Instance.SendSpentMoney(ProgressManager.data.SaveCakePrice, "SaveCake");
        }
    }

    public void OnClickGiveUp()
    {
		if (isAnim)
			return;

		isAnim = true;
        StartCoroutine(ClickGiveUpAnimation());
    }
}
