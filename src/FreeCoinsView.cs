/*
 * Modal that offers free coins for watching a video. SetVisible and SetInVisible are guarded by
 * isVisible; they play ModalOpen forward or backward and keep GameCore.uiManager.IsFreeCoinsView
 * in step. OnButtonWatch shows the ad and schedules a redraw in 4 s.
 * FreeCoinsManager.FreeCoinsReward calls OnTakeIt instead when the shop is closed, and OnTakeIt
 * flies the coins and then closes.
 */
using UnityEngine;
using System.Collections;

public class FreeCoinsView : MonoBehaviour 
{
	public bool isVisible;
	public Animation animation;
	public UnityEngine.UI.Button buttonWatch;
	public UnityEngine.UI.Button buttonTakeIt;
	public UnityEngine.UI.Text buttonWatchText;
	public UnityEngine.UI.Text rewardText;
	public UnityEngine.UI.Image rewardImage;

	public void SetVisible()
	{
		if (!isVisible) {
			isVisible = true;
			GameCore.uiManager.IsFreeCoinsView = true;
			// Cancels a Hide still pending from a close, which would otherwise deactivate the
			// reopened modal.
			CancelInvoke ("Hide");
			gameObject.SetActive (true);
			animation.PlayFromStart ("ModalOpen");
			SoundManager.Active.PlayClip ("slide_in");
			UpdateView();
		}
	}

	public void SetInVisible()
	{
		if (isVisible) {
			isVisible = false;
			SoundManager.Active.PlayClip ("slide_out");
			animation.PlayFromEnd ("ModalOpen");
			Invoke ("Hide", animation ["ModalOpen"].length);
		}
	}

	public void Hide()
	{
		GameCore.uiManager.IsFreeCoinsView = false;
		gameObject.SetActive (false);
	}

	public void UpdateView()
	{
		if (FreeCoinsManager.Instance.CheckAvailibility ()) {
			buttonWatchText.text = I2.Loc.ScriptLocalization.Get ("shop_coins_free_button");
			buttonWatch.gameObject.SetActive (true);
		} else {
			buttonWatch.gameObject.SetActive (false);
		}
		rewardText.text = "+" + ProgressManager.data.freeCoinsReward;
	}

	public void OnButtonClose()
	{
		FreeCoinsManager.Instance.ShowFreeCoinsButton (false);
		SetInVisible ();
		PlayFabManager.LogEvent ("Dont_Want_Ad_Close_it");
	}

	public void OnButtonWatch()
	{
		if (FreeCoinsManager.Instance.CheckAvailibility ()) {
			Ads.AdManager.ShowVideoAd (Ads.AdRewardType.freeCoins);
			buttonWatchText.text = I2.Loc.ScriptLocalization.Get ("shop_coins_button_wait");
			StartCoroutine (UpdateViewDelay ());
		}
	}

	public void OnTakeIt()
	{
		// Stops a pending UpdateViewDelay, which would otherwise show the watch button again
		// during the gift.
		StopAllCoroutines ();
		buttonWatch.gameObject.SetActive (false);
		StartCoroutine (TakeGift ());
	}

	public IEnumerator TakeGift()
	{
		// Waits 0.5 s, launches the coins, waits another 0.5 s, then closes.
		yield return new WaitForSeconds(0.5f);
		CoinGenerator.Instance.GenerateCoin (rewardImage.transform.position,ProgressManager.data.freeCoinsReward);
		yield return new WaitForSeconds(0.5f);
		SetInVisible ();
	}

	public IEnumerator UpdateViewDelay()
	{
		yield return new WaitForSeconds (4f);
		UpdateView ();
	}
}
