/*
 * Runs the modal shown after a failed level. It draws the hearts row and the restore timer from
 * saved progress, animates the loss of a heart, and lets the player retry or opens the heart shop.
 * SetVisible activates the view before calling UpdateContent, because UpdateContent does nothing
 * while the object is inactive. While hearts are missing, a coroutine redraws the row and timer
 * every half second until the view is deactivated. LostAHeart stops that coroutine and plays the
 * loss, then UpdateContent starts it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class RetryViewController : MonoBehaviour
{
	public Animation animation;
	public Text TimerText;

	public List<HeartItem> hearts;

	public void SetVisible (bool _lostHeat = false)
	{
		GameCore.uiManager.IsRetryView = true;

		gameObject.SetActive (true);
		animation.PlayFromStart ("ModalOpen");

		UpdateContent ();

		if (_lostHeat) {
			GameCore.uiManager.retryView.LostAHeart ();
		}

		GameCore.uiManager.friendsPanel.SetVisible ();
	}

	public void SetInVisible ()
	{
		animation.PlayFromEnd ("ModalOpen");
		// Hide deactivates the view only after the reversed opening clip has played out.
		Invoke ("Hide", animation ["ModalOpen"].length);

		GameCore.uiManager.friendsPanel.SetInVisible ();
	}

	public void Hide ()
	{
		GameCore.uiManager.IsRetryView = false;

		gameObject.SetActive (false);							
	}

	public void UpdateContent ()
	{
		if (!gameObject.activeSelf)
			return;

		for (int i = 0; i < hearts.Count; i++) {
			hearts [i].gameObject.SetActive (i < ProgressManager.save.hearts_opened);
		}

		if (ProgressManager.save.hearts < ProgressManager.save.hearts_opened) {
			
			SetRestoring (ProgressManager.save.hearts + 1, LivesControl.GetHeartRestoringPercent ());
			StartCoroutine (UpdateShopCoroutine ());
		}
		else {
			UpdateTimer ();
		}
	}

	public void SetFullAllOpened ()
	{
		LivesControl.isFull = true;

		for (int i = 0; i < ProgressManager.save.hearts_opened; i++) {
			hearts [i].SetFull ();
		}

		for (int j = ProgressManager.save.hearts_opened; j < hearts.Count; j++) {
			hearts [j].SetBlocked ();
		}
	}

	/// <summary>
	/// Example: with 5 hearts opened and 2 remaining, SetRestoring(3) fills indices 0 and 1, sets
	/// index 2 to the restore percent, empties indices 3 and 4 and blocks the rest.
	/// </summary>
	public void SetRestoring (int _restoring_num, float _restoring_percent)
	{
		LivesControl.isFull = false;

		for (int i = 0; i < _restoring_num - 1; i++) {
			hearts [i].SetFull ();
		}

		hearts [_restoring_num - 1].SetRestoring (_restoring_percent);

		for (int i = _restoring_num; i < ProgressManager.save.hearts_opened; i++) {
			hearts [i].SetEmpty ();
		}

		for (int j = ProgressManager.save.hearts_opened; j < hearts.Count; j++) {
			hearts [j].SetBlocked ();
		}
	}

	public IEnumerator UpdateShopCoroutine ()
	{
		while (gameObject.activeSelf) {
			UpdateTimer ();

			yield return new WaitForSeconds (0.5f);
		}
	}

	public void UpdateTimer ()
	{
		if (ProgressManager.save.hearts < ProgressManager.save.hearts_opened) {
			SetRestoring (ProgressManager.save.hearts + 1, LivesControl.GetHeartRestoringPercent ());
			TimerText.text = I2.Loc.ScriptLocalization.Get ("shop_hearts_timer_restore") + " " + Constant.ConvertTimeHHMMSS (LivesControl.GetHeartRestoringTime ());
		}
		else {
			SetFullAllOpened ();
			TimerText.text = I2.Loc.ScriptLocalization.Get ("shop_hearts_timer_full");
		}

	}

	public void LostAHeart ()
	{
		StopAllCoroutines ();
		StartCoroutine (LostingLife ());
	}

	public IEnumerator LostingLife ()
	{
		yield return new WaitForSeconds (1.0f);

		if (LivesControl.LivesMinus (1)) {
			ProgressManager.save.gameState = GameState.restart;

			// Animates the heart at the saved heart count, read after LivesMinus has run.
			hearts [ProgressManager.save.hearts].GetComponent<Animation> ().Play ("LostALife");
			SoundManager.Active.PlayClip ("event_lost_a_life");

			yield return new WaitForSeconds (hearts [ProgressManager.save.hearts].GetComponent<Animation> ()["LostALife"].length);
			hearts [ProgressManager.save.hearts].GetComponent<Animation> ().Stop ();
			hearts [ProgressManager.save.hearts].fullHeart.GetComponent<RectTransform> ().localScale = new Vector3 (1.0f, 1.0f, 1.0f);

			float _steps = 20.0f;
			float _time = 0.02f;
			// Drains the heart display over 20 steps of 0.02 s. With a restore percent of 0.2,
			// _part is 0.04 and the shown value falls from 1.0 to 0.24 before UpdateContent draws
			// the real value.
			float _part = (1.0f - LivesControl.GetHeartRestoringPercent ()) / _steps;

			for (int i = 0; i < _steps; i++) {
				SetRestoring (ProgressManager.save.hearts + 1, 1.0f - _part * i);
				yield return new WaitForSeconds (_time);		
			}

			UpdateContent ();

			Statistic.Instance.SendLostHeart ();
		}
		else {
			// No life was taken: the timer coroutine stopped by LostAHeart starts again.
			UpdateContent ();
		}
	}

	public void OnClickRetry ()
	{
		// With lives left, closes this modal and the saga and clears the field; with none, the
		// heart shop opens instead.
		if (LivesControl.GetLives () > 0) {
			SetInVisible ();
			GameCore.uiManager.sagaView.SetInvisible ();
			GameCore.uiManager.endGameView.ClearField ();
		}
		else {
			GameCore.uiManager.heartShopView.SetVisible ();
		}
	}
}
