/*
 * Runs a scripted first-play tutorial as a stage machine whose current stage is kept in
 * ProgressManager.save.tutorialStage. StartTutorial resets the grid and score and starts Stage0.
 * From then on, the public handlers EndStage0, EndStage5, EndStage7 and EndStage8, and player
 * moves passed to CheckTutorialMove, raise the stage and start the step for the next one. Stage
 * coroutines set GameCore.lockField while cakes are thrown onto the grid and clear it when the
 * player may move. Stages 7 and 8 start from the score through CheckProgressTutorial at level 2,
 * and the hide methods run by name through Invoke once a hide animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
	#region Animations
	[Header("Animations")]
	public Animation Sibon;
	public Animation Alice;

	public Animation Arrow;
	public Animation Shine;

	public Animation WelcomeTutorial;
	public Animation MergeTutorial;
	public Animation NewCakeTutorial;
	public Animation ProgresTutorial;
	public Animation LevelUpTutorial;
	public Animation ShopTutorial;
	#endregion

	#region Texts
	[Header("Texts")]
	public Text upText;
	public Text downText;
	#endregion

	// tutorial cake layers
	public CakeLayer[] cakes;


	/// <summary>
	/// Hides every tutorial cake layer, then shows only the one at _cake_num with the sprite for
	/// _level. _cake_num must be a valid index into cakes, and Stage1 uses index 5, so the array
	/// needs at least six entries.
	/// </summary>
	public void SetVisibleCake(int _cake_num, int _level)
	{
		foreach (var item in cakes)
		{
			item.gameObject.SetActive(false);
		}
		cakes[_cake_num].gameObject.SetActive(true);
		cakes[_cake_num].SetSprite(CakesManager.Instance.GetSpriteByLevel(_level));
	}

	//check current tutorial stage
	public bool CheckTutorialMove(MoveDirection _move)
	{
		// Returns true only when the move advanced a stage. Stages 1 to 3 need right, up and left
		// in turn, while stages 4 and 6 accept any direction. Stage 0, stage 5, stage 7 and later,
		// or a wrong direction, return false and change nothing.
		if(ProgressManager.save.tutorialStage == 1 && _move == MoveDirection.right)
		{
			ProgressManager.save.tutorialStage = 2;
			StartCoroutine(Stage2());
			return true;
		}
		else if (ProgressManager.save.tutorialStage == 2 && _move == MoveDirection.up)
		{
			ProgressManager.save.tutorialStage = 3;
			StartCoroutine(Stage3());
			return true;
		}
		else if (ProgressManager.save.tutorialStage == 3 && _move == MoveDirection.left)
		{
			ProgressManager.save.tutorialStage = 4;
			StartCoroutine(Stage4());
			return true;
		}
		else if (ProgressManager.save.tutorialStage == 4)
		{
			ProgressManager.save.tutorialStage = 5;
			// Stage5 runs directly rather than as a coroutine, and it leaves the field locked
			// until EndStage5 is called.
			Stage5();
			return true;
		}
		else if (ProgressManager.save.tutorialStage == 6)
		{
			ProgressManager.save.tutorialStage = 7;
			// Stage 6 is the last move step: the arrow shown by ShowArrowUp is hidden and the game
			// state goes back to the main scene, leaving stages 7 and 8 to CheckProgressTutorial.
			Arrow.gameObject.SetActive(false);
			ProgressManager.save.gameState = GameState.mainScene;
			return true;
		}
		else
		{
			return false;
		}
	}

	//start tutorial
	public void StartTutorial()
	{
		ProgressManager.save.gameState = GameState.tutorial;
		ProgressManager.save.maxCakeLevel = 1;

		// Stops any stage coroutine or ProgressBlick still running from an earlier run, so old
		// steps cannot reactivate the panels hidden below.
		StopAllCoroutines();
		Sibon.gameObject.SetActive(false);
		Alice.gameObject.SetActive(false);
		Arrow.gameObject.SetActive(false);
		WelcomeTutorial.gameObject.SetActive(false);
		MergeTutorial.gameObject.SetActive(false);
		ProgresTutorial.gameObject.SetActive(false);
		LevelUpTutorial.gameObject.SetActive(false);
		upText.gameObject.SetActive(false);
		downText.gameObject.SetActive(false);

		// Every cell is cleared to level 0. After the score reset, only cell [2][0] gets a cake,
		// at the current save level.
		foreach (var cels in Grid.Instance.Cells)
		{
			foreach (var item in cels)
			{
				item.ChangeLevel(0);
			}

		}
		ProgressManager.SetScore(0);
		// Snaps both level bars to the zeroed score without animation.
		GameCore.uiManager.UpdateScoreImmidiately();

		Grid.Instance.Cells[2][0].ChangeLevel(ProgressManager.save.level);

		ProgressManager.save.tutorialStage = 0;
		StartCoroutine(Stage0());
	}

	/// <summary>
	/// Locks the field, waits one second, then slides in Sibon with the welcome message, and
	/// switches Sibon to idle once show_up has finished. The stage stays 0 until EndStage0 is
	/// called.
	/// </summary>
	IEnumerator Stage0()
	{
		GameCore.lockField = true;
		yield return new WaitForSeconds(1f);
		Sibon.gameObject.SetActive(true);
		Sibon.Play("show_up");
		WelcomeTutorial.gameObject.SetActive(true);
		WelcomeTutorial.Play("ShowMessage");
		SoundManager.Active.PlayClip("slide_in");
		yield return new WaitForSeconds(Sibon["show_up"].length);
		Sibon.Play("idle");
	}

	public void EndStage0()
	{
		WelcomeTutorial.Play("HideMessage");
		// Invoke finds the method by its name string, so the Hide methods must keep these exact
		// names. The panel is deactivated only after its hide animation's length has passed.
		Invoke("HideWelcomeTutorial", WelcomeTutorial["HideMessage"].length);
		SoundManager.Active.PlayClip("slide_out");
		ProgressManager.save.tutorialStage = 1;
		StartCoroutine(Stage1());
	}

	/// <summary>
	/// Throws the first extra cake. Alice's throw plays with cake layer 5 showing, and only after
	/// it ends does cell [1][1] get the level. The up text and the swipe_right gesture then appear,
	/// and the field unlocks for the stage 1 move.
	/// </summary>
	IEnumerator Stage1()
	{
		Statistic.Instance.SendTutorialEvent("Start", "Welcome");
		yield return new WaitForSeconds(0.8f);
		Arrow.gameObject.SetActive(false);
        SetVisibleCake(5, ProgressManager.save.level);
        Alice.gameObject.SetActive(true);
		Alice.Play("throw");
		yield return new WaitForSeconds(Alice["throw"].length);
		Grid.Instance.Cells[1][1].ChangeLevel(ProgressManager.save.level);
		Alice.gameObject.SetActive(false);
		upText.gameObject.SetActive(true);
		Sibon.Play("swipe_right");
		GameCore.lockField = false;
	}

	/// <summary>
	/// Same throw sequence as Stage1, with cake layer 2 landing in cell [2][0]. The one-frame yield
	/// after ChangeLevel delays hiding Alice and unlocking by a frame.
	/// </summary>
	IEnumerator Stage2()
	{
		Statistic.Instance.SendTutorialEvent("Stage_1", "Swipe_right");
		GameCore.lockField = true;
		upText.gameObject.SetActive(false);
		Sibon.Play("idle");
		yield return new WaitForSeconds(1f);
		SetVisibleCake(2, ProgressManager.save.level);
		Alice.gameObject.SetActive(true);
		Alice.Play("throw");
		yield return new WaitForSeconds(Alice["throw"].length);
		Grid.Instance.Cells[2][0].ChangeLevel(ProgressManager.save.level);
		yield return null;
		Alice.gameObject.SetActive(false);
		Sibon.Play("swipe_up");
		GameCore.lockField = false;
	}

	/// <summary>
	/// Sibon plays happy for 1.5 s before the third throw, which lands in cell [1][0] with cake
	/// layer 1.
	/// </summary>
	IEnumerator Stage3()
	{
		Statistic.Instance.SendTutorialEvent("Stage_2", "Swipe_up");
		GameCore.lockField = true;
		Sibon.Play("idle");
		yield return new WaitForSeconds(0.3f);
		Sibon.Play("happy");
		yield return new WaitForSeconds(1.5f);
		SetVisibleCake(1, ProgressManager.save.level);
		Alice.gameObject.SetActive(true);
		Alice.Play("throw");
		yield return new WaitForSeconds(Alice["throw"].length);
		Grid.Instance.Cells[1][0].ChangeLevel(ProgressManager.save.level);
		yield return null;
		Alice.gameObject.SetActive(false);
		Sibon.Play("swipe_left");
		GameCore.lockField = false;
	}

	/// <summary>
	/// Cell [2][1] appears 0.5 s into hide_down. The second wait covers the rest of that clip, so
	/// Sibon is deactivated when hide_down ends, and ShowArrowLeft is scheduled for 3 s later.
	/// </summary>
	IEnumerator Stage4()
	{
		Statistic.Instance.SendTutorialEvent("Stage_3", "Swipe_left");
		GameCore.lockField = true;
		Sibon.Play("hide_down");
		yield return new WaitForSeconds(0.5f);
		Grid.Instance.Cells[2][1].AppearCell(ProgressManager.save.level);
		yield return new WaitForSeconds(Sibon["hide_down"].length-0.5f);
		Sibon.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		Invoke("ShowArrowLeft", 3f);
		GameCore.lockField = false;
	}

	public void Stage5()
	{
		Statistic.Instance.SendTutorialEvent("Stage_4", "Swipe_anywhere");
		GameCore.lockField = true;
		Arrow.gameObject.SetActive(false);
		MergeTutorial.gameObject.SetActive(true);
		MergeTutorial.Play("ShowMessageLong");
		SoundManager.Active.PlayClip("slide_in");
	}

	public void EndStage5()
	{
		MergeTutorial.Play("HideMessage");
		Invoke("HideMergeTutorial", MergeTutorial["HideMessage"].length);
		SoundManager.Active.PlayClip("slide_out");
		downText.gameObject.SetActive(true);
		downText.text = I2.Loc.ScriptLocalization.Get("tutorial_down_text_1");
		// Stage 6 is set before unlocking, so the next move reaches the stage 6 branch of
		// CheckTutorialMove. The unlock comes before Stage6, which locks the field again until
		// its new cake is on the board.
		ProgressManager.save.tutorialStage = 6;
		GameCore.lockField = false;
		StartCoroutine(Stage6());
	}

	/// <summary>
	/// The UI manager's IsTutorial flag stays true from here until EndNewCakeTutorial clears it.
	/// </summary>
	public void StartNewCakeTutorial()
	{
		GameCore.uiManager.IsTutorial = true;
		NewCakeTutorial.gameObject.SetActive(true);
		NewCakeTutorial.Play("ShowMessage");
		SoundManager.Active.PlayClip("slide_in");
	}

	public void EndNewCakeTutorial()
	{
		GameCore.uiManager.IsTutorial = false;
		NewCakeTutorial.Play("HideMessage");
		Invoke("HideNewCakeTutorial", MergeTutorial["HideMessage"].length);
		SoundManager.Active.PlayClip("slide_out");
	}

	/// <summary>
	/// Works like Stage4 without Sibon: cell [2][2] appears after 0.5 s, and ShowArrowUp is
	/// scheduled for 3 s after the field unlocks.
	/// </summary>
	IEnumerator Stage6()
	{
		Statistic.Instance.SendTutorialEvent("Stage_5", "Swipe_anywhere");
		GameCore.lockField = true;
		Arrow.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		Grid.Instance.Cells[2][2].AppearCell(ProgressManager.save.level);
		yield return new WaitForSeconds(0.5f);
		Invoke("ShowArrowUp", 3f);
		GameCore.lockField = false;
	}

	public void CheckProgressTutorial()
	{
		// Stages 7 and 8 trigger only at level 2, from fractions of the points needed to level up.
		// If GetLevelUpPoints returned 1000, Stage7 would start at a score of 150 in stage 7 and
		// Stage8 at 600 in stage 8. Stage7 does not raise the stage itself; EndStage7 moves it to
		// 8.
		if (ProgressManager.save.level == 2)
		{
			if (ProgressManager.save.tutorialStage == 7 && ProgressManager.save.currentScore >= 0.15f*(ProgressManager.GetLevelUpPoints(ProgressManager.save.level)))
			{
				StartCoroutine(Stage7());
			}
			else if (ProgressManager.save.tutorialStage == 8 && ProgressManager.save.currentScore >= 0.6f*(ProgressManager.GetLevelUpPoints(ProgressManager.save.level)))
			{
				StartCoroutine(Stage8());
			}
		}

		// An inactive down text is refreshed by SetDontText. An active one is hidden past level 4
		// and refreshed otherwise, so the hint follows the level on each call.
		if(!downText.gameObject.activeSelf)
		{
			SetDontText();
		}
		else if (ProgressManager.save.level > 4)
		{
			downText.gameObject.SetActive(false);
		}
		else
		{
			SetDontText();
		}
	}

	/// <summary>
	/// Lowers the grid layer and shows the progress message with the field locked. EndStage7 undoes
	/// both and sets stage 8.
	/// </summary>
	IEnumerator Stage7()
	{
		Statistic.Instance.SendTutorialEvent("Stage_7", "Progress_tutorial");
		GameCore.lockField = true;
		Grid.Instance.SetGridLayerDown();
		ProgresTutorial.gameObject.SetActive(true);
		ProgresTutorial.Play("ShowMessage");
		SoundManager.Active.PlayClip("slide_in");
        yield return new WaitForSeconds(0.5f);
    }

    public void EndStage7()
    {
        GameCore.lockField = false;
        Grid.Instance.SetGridLayerUp();
        ProgressManager.save.tutorialStage = 8;
        ProgresTutorial.Play("HideMessage");
        Invoke("HideProgresTutorial", ProgresTutorial["HideMessage"].length);
        SoundManager.Active.PlayClip("slide_out");
    }


    /// <summary>
    /// After showing the level-up message, it starts ProgressBlick, which repeats while the stage
    /// stays 8. EndStage8's move to stage 9 is what ends it.
    /// </summary>
    IEnumerator Stage8()
	{
		Statistic.Instance.SendTutorialEvent("Stage_8", "Level_up_tutorial");
		GameCore.lockField = true;
		Grid.Instance.SetGridLayerDown();
		LevelUpTutorial.gameObject.SetActive(true);
		LevelUpTutorial.Play("ShowMessage");
		SoundManager.Active.PlayClip("slide_in");
		yield return new WaitForSeconds(0.5f);
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(ProgressBlick());
	}

	public void EndStage8()
	{
		Statistic.Instance.SendTutorialEvent("Complete", "Complete");
		GameCore.lockField = false;
		downText.gameObject.SetActive(false);
		Grid.Instance.SetGridLayerUp();
		ProgressManager.save.tutorialStage = 9;
        LevelUpTutorial.Play("HideMessage");
        Invoke("HideLevelUpTutorial", LevelUpTutorial["HideMessage"].length);
        SoundManager.Active.PlayClip("slide_out");
	}
	

	/// <summary>
	/// While the stage is 8, sweeps the level bar from its fill at start up to full in 50 steps of
	/// 0.02 s, plays the shine, and drops back. A step is applied only when it lies above the bar's
	/// current fill, so a bar already ahead is not pulled back mid-sweep. With a start of 0.6 the
	/// step is 0.008, giving fills of 0.608, 0.616 and so on up to 1.
	/// </summary>
	IEnumerator ProgressBlick()
	{
		float _start = GameCore.uiManager.levelBar.curPercent;
		float _end = 1;
		int _total = 50;
		float _time = 1.5f;
		float _step = (_end - _start) / _total;

		GameCore.uiManager.UpdateScoreImmidiately();
		yield return null;
		GameCore.uiManager.levelBar.SetColor(new Color(0.45f, 1, 1));
		while (ProgressManager.save.tutorialStage == 8)
		{
			for (int i = 1; i <= _total; i++)
			{
				// Checking the stage on every step cuts a sweep short once EndStage8 runs. The
				// shine still plays once before the outer loop exits.
				if (ProgressManager.save.tutorialStage != 8)
					break;
				if (_start + i * _step - GameCore.uiManager.levelBar.curPercent > 0)
					GameCore.uiManager.levelBar.SetFillPercent(_start + i * _step);
				yield return new WaitForSeconds(0.02f);
			}
			GameCore.uiManager.levelBar.SetFillPercent(_end);
			Shine.Play("ShineLevel");
			yield return new WaitForSeconds(Shine["ShineLevel"].length);
			GameCore.uiManager.levelBar.SetFillPercent(_start);
		}
		// Once the stage leaves 8, the default colour and start fill come back, and then the bar
		// is refreshed to the real score.
		GameCore.uiManager.levelBar.SetColor(GameCore.uiManager.levelBar.defaultColor);
		GameCore.uiManager.levelBar.SetFillPercent(_start);
		GameCore.uiManager.UpdateScoreImmidiately();
	}

	/// <summary>
	/// Runs through Invoke 3 s after Stage4. The stage check shows the arrow only if the player has
	/// not yet made the stage 4 move.
	/// </summary>
	public void ShowArrowLeft()
	{
		if (ProgressManager.save.tutorialStage == 4)
		{
			Arrow.gameObject.SetActive(true);
			Arrow.Play("ArrowBlick1");
		}
	}

	/// <summary>
	/// Runs through Invoke 3 s after Stage6 and shows the arrow only while the stage 6 move is
	/// still pending.
	/// </summary>
	public void ShowArrowUp()
	{
		if (ProgressManager.save.tutorialStage == 6)
		{
			Arrow.gameObject.SetActive(true);
			Arrow.Play("ArrowBlick2");
		}
	}

	/// <summary>
	/// Picks the down hint by level: text_1 at level 2, or at level 1 from stage 6 on, and text_2
	/// at levels 3 and 4. Any other case leaves the text as it is.
	/// </summary>
	public void SetDontText()
	{
		if((ProgressManager.save.level == 1 && ProgressManager.save.tutorialStage >= 6) || ProgressManager.save.level == 2)
		{
			downText.gameObject.SetActive(true);
			downText.text = I2.Loc.ScriptLocalization.Get("tutorial_down_text_1");
		}
		if (ProgressManager.save.level == 3 || ProgressManager.save.level == 4)
		{
			downText.gameObject.SetActive(true);
			downText.text = I2.Loc.ScriptLocalization.Get("tutorial_down_text_2");
		}
	}

	public void HideWelcomeTutorial()
	{
		WelcomeTutorial.gameObject.SetActive(false);
	}

	public void HideMergeTutorial()
	{
		MergeTutorial.gameObject.SetActive(false);
	}

	public void HideNewCakeTutorial()
	{
		NewCakeTutorial.gameObject.SetActive(false);
	}

	public void HideProgresTutorial()
	{
		ProgresTutorial.gameObject.SetActive(false);
	}

	public void HideLevelUpTutorial()
	{
		LevelUpTutorial.gameObject.SetActive(false);
	}
    
	public void ShowShopTutorial()
	{
        // Puts the money panel on the Modal_Effects sorting layer before the shop hint is shown.
        GameCore.uiManager.MoneyPanel.sortingLayerName = "Modal_Effects";
		ShopTutorial.gameObject.SetActive(true);
	}

	public void HideShopTutorial()
	{
		ShopTutorial.gameObject.SetActive(false);
	}
}
