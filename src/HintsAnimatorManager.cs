/*
 * Plays the on-grid animation for each hint type and applies the hint's effect to the grid at set
 * points within it. Each Start coroutine looks up the item for its type, places it on the target
 * cell, waits through timed steps with sounds, and calls the hints manager's HintAfterUsed. Swap
 * takes two taps: Constant.tmpPos holds the first cell, with (-1,-1) meaning none selected, and
 * the second tap starts iTween moves whose completion calls OnAnimationEnd to exchange the levels.
 * OnAnimationEvent and OnAnimationEnd act on lastCell, which the Start coroutines set beforehand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HintsAnimatorManager : MonoBehaviour
{
	public List<HintAnimationItem> hintAnimations;

	/// <summary>
	/// Target cell of the last hint started. OnAnimationEvent and OnAnimationEnd read it, so it
	/// must be set before those callbacks run.
	/// </summary>
	private Cell lastCell;

	/// <summary>
	/// Linear search that returns the first item of the type, or null if none matches. The
	/// coroutines here use the result directly, so every hint type needs an item in the list.
	/// </summary>
	public HintAnimationItem GetAnimationItemByType(HintType _type)
	{
		foreach (HintAnimationItem hintAnimationItem in this.hintAnimations)
		{
			if (hintAnimationItem.type == _type)
			{
				return hintAnimationItem;
			}
		}
		return null;
	}

	public IEnumerator StartAnimatiomHintBack()
	{
		// The field stays locked until OnAnimationEnd clears GameCore.lockField.
		GameCore.lockField = true;
		HintAnimationItem hintAnim = this.GetAnimationItemByType(HintType.back);
		hintAnim.Play();
		yield return new WaitForSeconds(0.3f);
		SoundManager.Active.PlayClip("hint_showel");
		yield return new WaitForSeconds(1f);
		SoundManager.Active.PlayClip("hint_sandwise");
		// The grid steps back after 1.3 seconds, timed between the two sounds, and the back-cell
		// animation stops 0.3 seconds later.
		Grid.Instance.BackToPrevios();
		yield return new WaitForSeconds(0.3f);
		Grid.Instance.StopBackCellsAnimation();
		GameCore.hintsManager.HintAfterUsed(HintType.back);
		yield break;
	}

	public IEnumerator StartAnimationCreate(Cell _cell)
	{
		// Unlike the other hints, creator passes the cell itself to SaveMoveHint, and it does so
		// before any change.
		Grid.Instance.SaveMoveHint(_cell.ToCellLight());
		this.lastCell = _cell;
		SoundManager.Active.PlayClip("hint_showel");
		HintAnimationItem hintAnim = this.GetAnimationItemByType(HintType.creator);
		hintAnim.gameObject.transform.position = _cell.gameObject.transform.position;
		// The cake shown is the one for the player's level, which is the level OnAnimationEnd
		// later gives the cell.
		hintAnim.cakeLayer.SetSprite(CakesManager.Instance.GetSpriteByLevel(ProgressManager.save.level));
		hintAnim.Play();
		Grid.Instance.StopBlickAllCells();
		yield return new WaitForSeconds(0.5f);
		GameCore.hintsManager.HintAfterUsed(HintType.creator);
		yield return new WaitForSeconds(0.5f);
		SoundManager.Active.PlayClip("hint_candy_bar");
		yield break;
	}

	public IEnumerator StartAnimationHintDelete(Cell _cell)
	{
		Grid.Instance.SaveMoveHint(null);
		this.lastCell = _cell;
		SoundManager.Active.PlayClip("hint_showel");
		Grid.Instance.StopBlickAllCells();
		HintAnimationItem hintAnim = this.GetAnimationItemByType(HintType.deletor);
		hintAnim.gameObject.transform.position = _cell.gameObject.transform.position;
		hintAnim.cakeLayer.SetSprite(_cell.LayerCake.sprite);
		hintAnim.Play();
		yield return new WaitForSeconds(0.1f);
		// Stops the cell's own animation and zeroes its rotation before setting level 0, so no
		// rotation from that animation remains.
		_cell.animation.Stop();
		_cell.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		_cell.ChangeLevel(0);
		GameCore.hintsManager.HintAfterUsed(HintType.deletor);
		yield return new WaitForSeconds(0.8f);
		SoundManager.Active.PlayClip("hint_sandwise");
		yield return new WaitForSeconds(1f);
		SoundManager.Active.PlayClip("hint_candy_bar");
		yield break;
	}

	public IEnumerator StartAnimationSwap(Cell _cell)
	{
		// First tap with nothing selected: this cell becomes the selection and the first overlay
		// opens on it.
		if (Constant.tmpPos == new Vector2(-1f, -1f))
		{
			Constant.tmpPos = _cell.LogicPos;
			SoundManager.Active.PlayClip("hint_showel");
			Grid.Instance.backCells[(int)_cell.LogicPos.x][(int)_cell.LogicPos.y].StopBackAlfaChangeAnimation();
			HintAnimationItem hintAnim = this.GetAnimationItemByType(HintType.swap);
			hintAnim.animation.gameObject.transform.position = _cell.gameObject.transform.position;
			hintAnim.cakeLayer.SetSprite(_cell.LayerCake.sprite);
			hintAnim.gameObject.SetActive(true);
			hintAnim.animation.gameObject.SetActive(true);
			hintAnim.animation.PlayFromStart(hintAnim.animation.clip.name);
			yield return new WaitForSeconds(hintAnim.animation[hintAnim.animation.clip.name].length);
		}
		else if (Constant.tmpPos == _cell.LogicPos)
		{
			Constant.tmpPos = new Vector2(-1f, -1f);
			HintAnimationItem hintAnim = this.GetAnimationItemByType(HintType.swap);
			hintAnim.animation.PlayFromEnd(hintAnim.animation.clip.name);
			yield return new WaitForSeconds(hintAnim.animation[hintAnim.animation.clip.name].length);
			hintAnim.gameObject.SetActive(false);
			hintAnim.animation.gameObject.SetActive(false);
		}
		else
		{
			// A second, different cell opens the second overlay on it, then the two overlays move
			// to each other's cell. Only the first move (0.5 seconds, against 0.4) calls
			// OnAnimationEnd, which swaps the levels.
			Grid.Instance.SaveMoveHint(null);
			SoundManager.Active.PlayClip("hint_showel");
			Grid.Instance.StopBlickAllCells();
			HintAnimationItem hintAnim = this.GetAnimationItemByType(HintType.swap);
			hintAnim.animation2.gameObject.transform.position = _cell.gameObject.transform.position;
			hintAnim.cakeLayer2.SetSprite(_cell.LayerCake.sprite);
			hintAnim.animation2.gameObject.SetActive(true);
			hintAnim.animation2.PlayFromStart(hintAnim.animation2.clip.name);
			yield return new WaitForSeconds(hintAnim.animation2[hintAnim.animation2.clip.name].length);
			SoundManager.Active.PlayClip("hint_candy_bar");
			this.lastCell = _cell;
			Cell firstCell = Grid.Instance.Cells[(int)Constant.tmpPos.x][(int)Constant.tmpPos.y];
			Cell secondCell = Grid.Instance.Cells[(int)_cell.LogicPos.x][(int)_cell.LogicPos.y];
			firstCell.SetEmptyCellState();
			secondCell.SetEmptyCellState();
			Hashtable hash = new Hashtable();
			hash.Add("position", secondCell.transform.position);
			hash.Add("time", 0.5f);
			hash.Add("easetype", iTween.EaseType.easeInOutSine);
			hash.Add("oncomplete", "OnAnimationEnd");
			hash.Add("oncompletetarget", base.gameObject);
			hash.Add("oncompleteparams", HintType.swap);
			Hashtable hash2 = new Hashtable();
			hash2.Add("position", firstCell.transform.position);
			hash2.Add("time", 0.4f);
			hash2.Add("easetype", iTween.EaseType.easeInOutSine);
			iTween.MoveTo(hintAnim.animation.gameObject, hash);
			iTween.MoveTo(hintAnim.animation2.gameObject, hash2);
		}
		yield break;
	}

	public IEnumerator UnselectSwap()
	{
		// Cancels a pending swap selection by resetting the selected cell's scale and closing the
		// first overlay. It does nothing when no cell is selected.
		if (Constant.tmpPos != new Vector2(-1f, -1f))
		{
			Grid.Instance.Cells[(int)Constant.tmpPos.x][(int)Constant.tmpPos.y].transform.localScale = new Vector3(1f, 1f, 1f);
			Constant.tmpPos = new Vector2(-1f, -1f);
			HintAnimationItem hintAnim = this.GetAnimationItemByType(HintType.swap);
			hintAnim.animation.PlayFromEnd(hintAnim.animation.clip.name);
			yield return new WaitForSeconds(hintAnim.animation[hintAnim.animation.clip.name].length);
			hintAnim.gameObject.SetActive(false);
			hintAnim.animation.gameObject.SetActive(false);
		}
		yield break;
	}

	public IEnumerator StartAnimationLevelUp(Cell _cell)
	{
		Grid.Instance.SaveMoveHint(null);
		this.lastCell = _cell;
		// hintLvlUpUsed stays true for the 0.1 seconds before HintAfterUsed is called.
		GameCore.uiManager.hintModal.hintLvlUpUsed = true;
		SoundManager.Active.PlayClip("hint_showel");
		Grid.Instance.StopBlickAllCells();
		HintAnimationItem hintAnim = this.GetAnimationItemByType(HintType.levelUp);
		hintAnim.gameObject.transform.position = _cell.gameObject.transform.position;
		hintAnim.cakeLayer.SetSprite(_cell.LayerCake.sprite);
		hintAnim.Play();
		_cell.animation.Stop();
		yield return new WaitForSeconds(0.1f);
		GameCore.uiManager.hintModal.hintLvlUpUsed = false;
		GameCore.hintsManager.HintAfterUsed(HintType.levelUp);
		yield break;
	}

	public void OnAnimationEvent(HintType _type)
	{
		HintAnimationItem hintAnim = this.GetAnimationItemByType(_type);
		switch (_type)
		{
		case HintType.back:
			break;
		case HintType.creator:
			break;
		case HintType.deletor:
			break;
		case HintType.swap:
			break;
		case HintType.levelUp:
			// Raises the cell one level mid-animation and shows the new cake. Going above the
			// saved maximum records the new level and spawns a star, so with a max of 5, a cell
			// going from 5 to 6 sets the max to 6.
			this.lastCell.ChangeLevel(this.lastCell.level + 1);
			hintAnim.cakeLayer.SetSprite(this.lastCell.LayerCake.sprite);
			if (this.lastCell.level > ProgressManager.save.maxCakeLevel)
			{
				StarGenerator.Instance.GenerateStar(this.lastCell.gameObject.transform.position, CakesManager.Instance.GetLayerNumInCake(this.lastCell.level));
				ProgressManager.save.maxCakeLevel = this.lastCell.level;
			}
			SoundManager.Active.PlayClip("hint_magic_stick");
			break;
		default:
			return;
		}
	}

	public void OnAnimationEnd(HintType _type)
	{
		HintAnimationItem hintAnim = this.GetAnimationItemByType(_type);
		// The field is unlocked for any type, including types that do nothing further here.
		GameCore.lockField = false;
		switch (_type)
		{
		case HintType.back:
			break;
		case HintType.creator:
			this.lastCell.ChangeLevel(ProgressManager.save.level);
			break;
		case HintType.deletor:
			break;
		case HintType.swap:
		{
			// tmpPos still holds the first cell at this point and is reset only after the levels
			// are exchanged.
			Cell firstCell = Grid.Instance.Cells[(int)Constant.tmpPos.x][(int)Constant.tmpPos.y];
			Cell secondCell = this.lastCell;
			// Levels swap through a temporary, so a first cell at 3 and a second at 7 end as 7 and
			// 3.
			int level = firstCell.level;
			firstCell.ChangeLevel(secondCell.level);
			secondCell.ChangeLevel(level);
			hintAnim.PlayBackward();
			Constant.tmpPos = new Vector2(-1f, -1f);
			GameCore.hintsManager.HintAfterUsed(HintType.swap);
			break;
		}
		case HintType.levelUp:
			break;
		default:
			return;
		}
	}

	public void OnAnimationSound(HintType _type)
	{
		SoundManager.Active.PlayClip(string.Empty);
		switch (_type)
		{
		case HintType.back:
			break;
		case HintType.creator:
			break;
		case HintType.deletor:
			break;
		case HintType.swap:
			break;
		case HintType.levelUp:
			break;
		default:
			return;
		}
	}
}
