/*
 * Drives the hint buttons of the board: it shows and animates the hint panel, restores and stores
 * each hint's quantity and unlock level in ProgressManager.save, and runs the select, apply and
 * deselect cycle of a hint. HintWantToUse records the chosen hint in the static hintTypeNumber,
 * locks GameCore.lockField, raises the button above a mask and sets target cells blinking;
 * HintUsedOnCell then starts the effect for the tapped cell. HintAfterUsed or UnSelectHint clear
 * the selection and lower the button again. GameTimer callbacks and a daily count of free rewarded
 * hints add quantity back through UnlockHint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HintsManager : MonoBehaviour {

	public Image panel;
    public HintsAnimatorManager animationManager;
    public Animation mask;
    public GameObject block;
    public Animation animation;

    /// <summary>
    /// Shared selection; HintWantToUse stores the chosen HintType here, UnSelectHint and
    /// HintAfterUsed reset it to 0, and HintClick compares it with HintType.none.
    /// </summary>
    public static int hintTypeNumber = 0;    

    public bool isDouble = false;

    /// <summary>
    /// Indexed by the integer value of HintType, so the list order must follow the enum; the state
    /// loops start at index 1 and leave index 0 out.
    /// </summary>
    public List<HintItem> hints;

    /// <summary>
    /// Rewarded free hints left for the current day, refilled to freeHintMax by UpdateFreeHints.
    /// </summary>
    public int freeHintAvailable;
    public int freeHintMax = 3; 

    public void init()
    {
        CheckHintsAvailability();

        ShowHintPanel(true);
    }

    #region Panel

    public void ShowHintPanel(bool _visible)
    {
        if (_visible)
        {
            // Showing runs as a coroutine so the idle check waits for the show clip; hiding plays
            // the same clip backwards.
            StartCoroutine(ShowAnimation());
        }
        else
        {
            animation.PlayFromEnd("HintPanelShow");
        }
    }

    private IEnumerator ShowAnimation()
    {       
        if (animation != null)
        {
            // The panel image is turned on only when at least one hint object is active itself.
            panel.gameObject.SetActive(IsSomeHint());
            animation.PlayFromStart("HintPanelShow");
            yield return new WaitForSeconds(animation["HintPanelShow"].length);
            CheckIdleAnimation();
        }
    }

    public void Hide()
    {
        panel.gameObject.SetActive(false);
    }

    #endregion

    #region IdleAnimation

    /// <summary>
    /// Counts cells with a level above 0 over all rows; 15 or more filled cells play the looping
    /// idle clip, fewer play the stop-idle clip. The IsPlaying checks keep a running clip from
    /// restarting, so with 20 filled cells a repeated call leaves HintPanelIdle where it is.
    /// </summary>
    public void CheckIdleAnimation()
    {

        int CellNumber = 0;
        for (int i=0; i< Grid.Instance.Cells.Count; i++)
        {
            for (int j = 0; j < Grid.Instance.Cells[i].Count; j++)
            {

                if (Grid.Instance.Cells[i][j].level > 0)
                {
                    CellNumber++;
                }
            }
        }
        if (CellNumber >= 15)
        {
            if (!animation.IsPlaying("HintPanelIdle"))
                animation.PlayFromStart("HintPanelIdle");
        }
        else
        {
             if (!animation.IsPlaying("HintPanelStopIdle"))               
                animation.PlayFromStart("HintPanelStopIdle");
        
        }

    }

    public IEnumerator StopIdleAnimation()
    {
        if (animation.IsPlaying("HintPanelIdle"))
        {
            // Waits out the rest of the current idle loop, for example length 2.0 and time 0.5
            // (or 2.5 in the second loop) gives 1.5 seconds, so the pulse stops at a clean frame.
            yield return new WaitForSeconds(animation["HintPanelIdle"].length - animation["HintPanelIdle"].time % animation["HintPanelIdle"].length);
            // Stop without a name halts every clip on this Animation.
            animation.Stop();
        }
    } 

    #endregion

    #region SAVE

    /// <summary>
    /// Each saved list is used only when it is non-null, non-empty and has exactly one entry per
    /// hint; otherwise quantities fall back to 0 and unlock levels to
    /// ProgressManager.data.hintsStartUnlockLevel. A saved list of 6 against 7 hints is ignored as
    /// a whole.
    /// </summary>
    public void LoadHintsSave()
    {
        if (ProgressManager.save.hintsAvailibility != null && ProgressManager.save.hintsAvailibility.Count >0 && hints.Count == ProgressManager.save.hintsAvailibility.Count)
        {          
            for (int i = 0; i < hints.Count; i++)
                hints[i].SetQuantity (ProgressManager.save.hintsAvailibility[i]);
        }
        else
        {
            for (int i = 0; i < hints.Count; i++)
                hints[i].SetQuantity(0);
        }
        if (ProgressManager.save.hintsUnlockLevel != null && ProgressManager.save.hintsUnlockLevel.Count > 0 && hints.Count == ProgressManager.save.hintsUnlockLevel.Count)
        {
            for (int i = 0; i < hints.Count; i++)
                hints[i].SetUnlockLevel(ProgressManager.save.hintsUnlockLevel[i]);
        }
        else
        {
            for (int i = 0; i < hints.Count; i++)
                hints[i].SetUnlockLevel(ProgressManager.data.hintsStartUnlockLevel[i]);
        }
    }
    /// <summary>
    /// Builds new lists in hint order and replaces the ones held in ProgressManager.save.
    /// </summary>
    public void SaveHints()
    {
        List<int> avails = new List<int>();
        List<int> levels = new List<int>();
        for (int i = 0; i < hints.Count; i++)
        {
            avails.Add(hints[i].GetAvailability());
            levels.Add(hints[i].GetUnlockLevel());
        }
        ProgressManager.save.hintsAvailibility = avails;
        ProgressManager.save.hintsUnlockLevel = levels;
    }

    /// <summary>
    /// Gives the same result as LoadHintsSave without usable save lists.
    /// </summary>
    public void SetDefaultSave()
    {
        for (int i = 0; i < hints.Count; i++)
        {
            hints[i].SetQuantity(0);            
            hints [i].SetUnlockLevel (ProgressManager.data.hintsStartUnlockLevel [i]);
        }
    }

    #endregion

    #region SELECTION

	/// <summary>
	/// Ignored while the end view shows. With a hint selected, clicking another deselects the old
	/// one and opens the menu for the new one, while clicking the same one only deselects it; with
	/// nothing selected the click toggles the hint menu. The clicked button's state is refreshed in
	/// every case.
	/// </summary>
	public void HintClick(int _hintNumber)
	{
        if (GameCore.uiManager.IsEndView)
            return;

        if (hintTypeNumber != (int)HintType.none)
        {
            if (hintTypeNumber != _hintNumber)
            {
                UnSelectHint((HintType)hintTypeNumber);
                GameCore.uiManager.hintModal.ShowHintMenu(_hintNumber);
            }
            else UnSelectHint((HintType)hintTypeNumber);
        }
        else
        {
            if (GameCore.uiManager.hintModal.GetHintViewVisible())
            {
                GameCore.uiManager.hintModal.SetHintViewInVisible();
            }
            else
            {
                GameCore.uiManager.hintModal.ShowHintMenu(_hintNumber);
            }
        }
        IndicateHintAvailability(_hintNumber);

	}

	/// <summary>
	/// Selects only when the board can take the hint: creator needs an empty cell, deletor and
	/// levelUp need IsThereMoreCell(1), the row and column deletors and swap need
	/// IsThereMoreCell(2). back never selects and starts its animation only while backMovesCounter
	/// is above 0.
	/// </summary>
	public void HintWantToUse(HintType _type)
	{
		switch (_type)
		{			
			case HintType.back:
				if (Grid.Instance.backMovesCounter > 0)
				{
                    StartCoroutine(animationManager.StartAnimatiomHintBack());
                }
                break;
		case HintType.creator:
                if (Grid.Instance.IsAnyEmptyCell())
                {
                    hintTypeNumber = (int)_type;
                    SetHintButtonChosen(_type, true);
                    Grid.Instance.StartBlickEmptyCells();
                }
                break;
			
			case HintType.deletor:
                if (Grid.Instance.IsThereMoreCell(1))
                {
                    hintTypeNumber = (int)_type;
                    SetHintButtonChosen(_type, true);
                    Grid.Instance.StartBlickNotEmptyCells();
                }
                break;

            case HintType.horizontal_deletor:
                if (Grid.Instance.IsThereMoreCell(2))
                {
                    hintTypeNumber = (int)_type;
                    SetHintButtonChosen(_type, true);
                    Grid.Instance.StartBlickNotEmptyCells();
                }
                break;

            case HintType.vertical_deletor:
                if (Grid.Instance.IsThereMoreCell(2))
                {
                    hintTypeNumber = (int)_type;
                    SetHintButtonChosen(_type, true);
                    Grid.Instance.StartBlickNotEmptyCells();
                }
                break;

                case HintType.swap:
                if (Grid.Instance.IsThereMoreCell(2))
                {
                    hintTypeNumber = (int)_type;
                    SetHintButtonChosen(_type, true);
                    Grid.Instance.StartBlickNotEmptyCells();
                }
                break;

            case HintType.levelUp:
                if (Grid.Instance.IsThereMoreCell(1))
                {
                    hintTypeNumber = (int)_type;
                    SetHintButtonChosen(_type, true);
                    Grid.Instance.StartBlickNotEmptyCells();
                }
                break;
		}
        // Only a selected hint holds the field (back locks it in its own effect); a hint that can't
        // apply here selects nothing and leaves the board playable.
        if (hintTypeNumber != (int)HintType.none)
            GameCore.lockField = true;
	}

    /// <summary>
    /// Indices at or past the hint count are ignored. Choosing puts the button's canvas on
    /// Modal_Effects and the mask on Grid, so the button draws above the mask; unchoosing returns
    /// the button to Grid and fades the mask out.
    /// </summary>
    public void SetHintButtonChosen(HintType _type, bool pressed)
	{
        if ((int)_type >= GameCore.hintsManager.hints.Count)
            return;
						
		if (pressed)
        {            
            hints[(int)_type].OnChose();
            MaskVisible("Grid");
            hints[(int)_type].canvas.sortingLayerName = "Modal_Effects";
        }
        
		else
        {
            hints[(int)_type].OnUnchose();
            MaskInVisible();
            hints[(int)_type].canvas.sortingLayerName = "Grid";
        }
    }

	#endregion
	
	#region CELLS_MODIFICATIONS

    public void MaskVisible(string _layer)
    {
        // A hide still pending from the last deselection must not hide the mask shown again.
        CancelInvoke("HideMask");
        mask.gameObject.SetActive(true);
        mask.PlayFromStart("ShowMask");

        mask.GetComponent<Canvas>().sortingLayerName = _layer;
    }

    /// <summary>
    /// Plays the show clip backwards and calls HideMask after that clip's length.
    /// </summary>
    public void MaskInVisible()
    {
        mask.PlayFromEnd("ShowMask");
        Invoke("HideMask", mask["ShowMask"].length);
    }
    public void HideMask()
    {
        mask.GetComponent<Canvas>().sortingLayerName = "Grid";
        mask.gameObject.SetActive(false);
    }

    /// <summary>
    /// Quantity is left untouched, so dropping a selection costs nothing; swap also runs its
    /// unselect coroutine before the button is lowered and the field unlocked.
    /// </summary>
    public void UnSelectHint(HintType _type)
	{
        Debug.Log("UnSelectHint - " + _type);
        hintTypeNumber = 0;
        switch (_type)
		{
            case HintType.back:
                Grid.Instance.StopBlickAllCells();
                break;
            case HintType.creator:
                Grid.Instance.StopBlickAllCells();
                break;
            case HintType.deletor:
                Grid.Instance.StopBlickAllCells();
                break;
            case HintType.horizontal_deletor:
                Grid.Instance.StopBlickAllCells();
                break;
            case HintType.vertical_deletor:
                Grid.Instance.StopBlickAllCells();
                break;
            case HintType.swap:
                StartCoroutine(animationManager.UnselectSwap());
                Grid.Instance.StopBlickAllCells();
                break;
            case HintType.levelUp:
                Grid.Instance.StopBlickAllCells();
                break;
        }
                
		SetHintButtonChosen(_type, false);

        GameCore.lockField = false;		
	}

	/// <summary>
	/// Applies the selected hint only to a fitting cell: creator needs level 0, the others a filled
	/// cell. Creator, deletor, swap and levelUp hand off to animationManager coroutines; the row
	/// and column deletors play their delete clips here and finish through HintAfterUsed. A cell
	/// that doesn't fit is ignored and the hint stays selected.
	/// </summary>
	public void HintUsedOnCell(HintType _type, Cell _cell)
	{
        switch (_type)
		{
			case HintType.back:
				break;
		case HintType.creator:
            if (_cell.level == 0)
            {
                    StartCoroutine(animationManager.StartAnimationCreate(_cell));
            }
				break;
		
			case HintType.deletor:
                    if (_cell.level > 0)
                    {                          
                        StartCoroutine(animationManager.StartAnimationHintDelete(_cell));
                   }  
                break;

            case HintType.horizontal_deletor:
                if (_cell.level > 0)
                {
                    SoundManager.Active.PlayClip(Constants.SOUND_COVER);
                    Grid.Instance.StopBlickAllCells();
                    // Indexes the outer list by i and the inner list by the tapped cell's
                    // LogicPos.y, so every cell with that y is cleared; each animation is stopped
                    // first so the delete clip replaces the blink.
                    for (int i = 0; i < Grid.Instance.Cells.Count; i++)
                    {
                        Grid.Instance.Cells[i][(int)_cell.LogicPos.y].animation.Stop();
                        Grid.Instance.Cells[i][(int)_cell.LogicPos.y].PlayCellDeleteAnimation();
                    }
                    HintAfterUsed(_type);
                }
                break;

            case HintType.vertical_deletor:
                if (_cell.level > 0)
                {
                    SoundManager.Active.PlayClip(Constants.SOUND_COVER);
                    Grid.Instance.StopBlickAllCells();
                    // Clears every cell of the inner list at LogicPos.x.
                    for (int i = 0; i < Grid.Instance.Cells[(int)_cell.LogicPos.x].Count; i++)
                    {
                        Grid.Instance.Cells[(int)_cell.LogicPos.x][i].animation.Stop();
                        Grid.Instance.Cells[(int)_cell.LogicPos.x][i].PlayCellDeleteAnimation();
                    }
                    HintAfterUsed(_type);
                }
                break;

            case HintType.swap:
					if (_cell.level != 0)
					{
				        StartCoroutine(animationManager.StartAnimationSwap(_cell));

                    }
				break;

			case HintType.levelUp:
                if (_cell.level > 0)
                {
                        StartCoroutine(animationManager.StartAnimationLevelUp(_cell));
                }
                break;
		}
	}

	/// <summary>
	/// The quantity drops before the state refresh, so a hint used down to 0 shows empty or locked
	/// in the same call; the save and the Statistic report come after.
	/// </summary>
	public void HintAfterUsed(HintType _type)
	{
            int i = (int)_type;

            SetHintButtonChosen(_type, false);
            hintTypeNumber = 0;

            hints[i].AddQuantity(-1);

			IndicateHintAvailability(i);

			ProgressManager.SaveData();

            Debug.Log("HINT: Hint Used Succefull");

            Statistic.Instance.SendUseHint(_type.ToString());
    }

    /// <summary>
    /// The same time is stored under the hint index as a text key, which CheckHintAvailability
    /// reads back.
    /// </summary>
    public void StartTimer(int id, long time)
    {
        GameTimer.AddTimer(id, time, Send);
        Debug.Log("HINT: Added timer!");
        GameTimer.SetHintAvailability(id.ToString(), time);
        Debug.Log("HINT: save unlock time!");
    }

    public void Send(object sender, System.EventArgs eventargs, int number)
    {
        UnlockHint(number, 1);
    }

    /// <summary>
    /// Destroys a running timer for this hint, adds the quantity, sets the unlock level to 1,
    /// clears the stored wait, refreshes the buttons from index 1, updates the hint modal and
    /// writes the lists into the save.
    /// </summary>
    public void UnlockHint(int number, int quantity)
    {        
        if (GameTimer.GetTimer(number) != null)
            GameTimer.GetTimer(number).DestroyTrigger();

        hints[number].AddQuantity(quantity);        
        hints[number].SetUnlockLevel(1);
        GameTimer.SetHintAvailability(number.ToString(), 0);
        IndicateHintsAvailability();

        GameCore.uiManager.hintModal.SetViewByState(hints[number].state);        
        

        SaveHints();
    }

    /// <summary>
    /// From index 1, a hint below its VisionLevel is hidden, below its unlock level locked, and
    /// exactly at its unlock level animated; with save level 5, VisionLevel 3 and unlock level 5 it
    /// animates, at level 4 it would be locked.
    /// </summary>
    public void CheckHintUnlockAnimation()
    {
        for (int i = 1; i < hints.Count; i++) {
            if (ProgressManager.save.level < hints[i].VisionLevel) {
                hints[i].SetStateHidden();
            } else {                
                if (ProgressManager.save.level < hints[i].GetUnlockLevel()) {                    
                    hints[i].SetStateLocked();
                }
                if (ProgressManager.save.level == hints[i].GetUnlockLevel()) {
                    hints[i].PlayUnlockAnimation();
                }
            }
        }                                
    }
    

    /// <summary>
    /// Below VisionLevel the hint is hidden unless a preHint exists in a state other than unactive
    /// or locked. Otherwise quantity 0 gives locked while the save level is under the unlock level
    /// and empty after it, and any other quantity gives available; level 8, unlock level 10 and
    /// quantity 0 gives locked.
    /// </summary>
    public void IndicateHintAvailability(int i)
    {
        if (ProgressManager.save.level < hints[i].VisionLevel) {
            if (hints[i].preHint != null) {
                if (hints[i].preHint.state == HintState.unactive || hints[i].preHint.state == HintState.locked) {
                    hints[i].SetStateHidden();
                    return;
                }
            } else {               
                hints[i].SetStateHidden();
                return;
            }
        }

        if (hints[i].GetAvailability() == 0) {
            if (ProgressManager.save.level < hints[i].GetUnlockLevel()) {                
                hints[i].SetStateLocked();
            } else {                
                hints[i].SetStateEmpty();
            }
        } else {            
            hints[i].SetStateAvailable();
        }
    }

    /// <summary>
    /// When GameTimer reports the hint available, an exhausted hint the player has reached gets one
    /// unit. Otherwise the quantity is cleared and a stored wait strictly between 0 and 315360000
    /// starts a timer or resets the running one's interval; other values start nothing.
    /// </summary>
    public void CheckHintAvailability (int i)
    {        
        if (GameTimer.GetHintAvailability(i.ToString()))
        {
            if (hints[i].GetAvailability() <= 0 && ProgressManager.save.level >= hints[i].GetUnlockLevel()) 
                hints[i].AddQuantity(1);            
        }
        else
        {
            hints[i].SetQuantity (0);
            long time = GameTimer.GetHintAvailabilityTime(i.ToString());
            if (time > 0 && time < 315360000L) {
                if (GameTimer.GetTimer(i) == null)
                    StartTimer(i, time);
                else
                    GameTimer.GetTimer(i).interval = time;
                    }
        }
    }
  
    /// <summary>
    /// Only refreshes button states from index 1; GameTimer isn't consulted.
    /// </summary>
    public void CheckHintsAvailability ()
    {
        for (int i = 1; i < hints.Count; i++)
            IndicateHintAvailability(i);       
    }  

    public void IndicateHintsAvailability()
    {
        for (int i = 1; i < hints.Count; i++)
            IndicateHintAvailability(i);        
    }

    public bool IsSomeHint ()
    {
        foreach (HintItem hint in hints)
            if (hint.gameObject.activeSelf)
                return true;
        return false;
    }

    #endregion

    #region FREE_HINTS

    /// <summary>
    /// Reloads the stored count first, so the answer follows PlayerPrefs rather than the field.
    /// </summary>
    public bool CheckIsFreeHint()
    {
        UpdateFreeHints();
        return freeHintAvailable > 0;
    }
    /// <summary>
    /// The count defaults to freeHintMax and the day stamp to 0; a current day stamp above the
    /// stored one refills the count, so 1 left on an earlier day becomes 3 with freeHintMax at 3.
    /// </summary>
    public void UpdateFreeHints()
    {
        freeHintAvailable = PlayerPrefs.GetInt("free_hints_video_available", freeHintMax);
        int timeStamp = PlayerPrefs.GetInt("free_hints_video_timestamp", 0);

        if (GameTimer.getCurrentDayTimeStamp() > timeStamp)
        {            
            freeHintAvailable = freeHintMax;
        }
    }    

    /// <summary>
    /// Clamps at 0 and stores the count with today's stamp, so UpdateFreeHints keeps it until the
    /// stamp grows, then grants one unit through UnlockHint.
    /// </summary>
    public void RewardFreeHints(int _hintNumber)
    {
        freeHintAvailable--;
        if (freeHintAvailable< 0)
            freeHintAvailable = 0;

        PlayerPrefs.SetInt("free_hints_video_available", freeHintAvailable);
        PlayerPrefs.SetInt("free_hints_video_timestamp", GameTimer.getCurrentDayTimeStamp());
         
        GameCore.hintsManager.UnlockHint(_hintNumber, 1);
    }

    #endregion

    /// <summary>
    /// Indices up to 1 return their starting unlock level; higher ones return the preHint's unlock
    /// level if there is one, else VisionLevel.
    /// </summary>
    public int GetVisibleLevel (int i)
    {
        if (i <= 1  ) {
            Debug.LogError("HINT " + i + " VISIBLE " + ProgressManager.data.hintsStartUnlockLevel[i]);
            return ProgressManager.data.hintsStartUnlockLevel[i];
        }
        else
        {
            if (hints[i].preHint != null) {
                Debug.LogError("HINT " + i + " pre VISIBLE " + hints[i].preHint.GetUnlockLevel());
                return hints[i].preHint.GetUnlockLevel() ;
            } else {
                Debug.LogError("HINT " + i + " none VISIBLE " + hints[i].VisionLevel);
                return hints[i].VisionLevel ;
            }
        }
    }
}
