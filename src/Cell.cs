/*
 * A grid cell holding a cake level and a logical position. ChangeLevel clamps the level and
 * chooses which of the shine, back and cake layers are active. A tap inside the cell's collider,
 * taken only while a hint type is selected, is passed to the hints manager. Static counters shared
 * by all cells track finished move tweens, and the last tween to finish starts the grid's
 * move-completion coroutine.
 */
using UnityEngine;
using System.Collections;

public class Cell : MonoBehaviour, ITouchable
{
    public static int points;
    /// <summary>
    /// MoveOnComplete compares movedCurrent, the tweens finished so far, with movedCount, the
    /// tweens expected; it never resets movedCurrent.
    /// </summary>
    public static int movedCount = 0;
    public static int movedCurrent = 0;
    public static bool random = false;
    public bool backcell;
    protected static bool isTextCoef;
    public bool visible;
    public static int combo;
    public int level = -1;
    public bool merged;
    private int layersPerCake = 8;
    public Vector3 StartPosition;
    public Vector2 LogicPos;
    /// <summary>
    /// The Stop methods set these flags and endLoopAnimation reads them, so a clip stops at that
    /// point rather than at once.
    /// </summary>
    private bool shouldStopFearAnimation = false;
    private bool shouldStopAlfaChangeAnimation = false;
    private bool shouldStopBackAlfaChangeAnimation = false;
    private Animation _animation;
    public bool isAtTheEndPosition = false;
    public CellLight target;

	public UnityEngine.UI.Image LayerShine;
	public UnityEngine.UI.Image LayerBack;
	public UnityEngine.UI.Image LayerCake;
	public CakeLayer LayerCakeMesh;
    public Animation animationLayerCake;
    
    public Animation animation
    {
        get
        {
			if (null != _animation) {
				return _animation;
			} else { 
				return _animation = gameObject.GetComponent<Animation>();
			}
        }
    }

    void Start()
    {
        TouchProcessor.Instance.AddListener(this, 2);
    }

    public CellLight ToCellLight()
    {
        var light = new CellLight();
        light.LogicPosX = LogicPos.x;
        light.LogicPosY = LogicPos.y;
        light.level = level;
        return light;
    }

    public bool TouchBegan(Vector2 touchPoint)
    {
        // While HintsManager.hintTypeNumber is 0 the touch is declined; otherwise it is taken only
        // if the point overlaps this cell's BoxCollider2D.
        if (HintsManager.hintTypeNumber == 0)
            return false;

        if (IsPointInsideCell(touchPoint))
        {
            Debug.Log("Touch_Cell" + this.LogicPos);
            return true;
        }

        return false;
    }

    public void TouchEnd(Vector2 touchPoint)
    {
        Clicked();
    }

    public virtual bool TouchMove(Vector2 touchPoint)
    {
        return false;
    }

    public virtual void TouchCancel(Vector2 touchPoint)
    {
    }

    public virtual Bounds GetTouchableBound()
    {
        return new Bounds();
    }

    public virtual bool IsPointInBound(Vector2 point)
    {
        return false;
    }

    public bool IsTouchable { get; set; }

    public bool IsPointInsideCell(Vector2 point)
    {
        var col = GetComponent<BoxCollider2D>();
        if (col)
        {
            return GetComponent<BoxCollider2D>().OverlapPoint(point);
        }
        return false;
    }

    public void Clicked()
    {
        // The current hint number is cast to HintType and applied to this cell.
        GameCore.hintsManager.HintUsedOnCell((HintType)HintsManager.hintTypeNumber, this);
    }

	public void PlayMergeCellAnimation()
	{
        animationLayerCake.Blend("Cake_Merge");
	}

    public void PlayFearAnimation()
    {
        shouldStopFearAnimation = false;
        animation.Play("FearCell");
    }

    public void PlayAlfaChangeAnimation()
    {
        // Rewind restarts the blink from its first frame even when it is already playing.
        animation.Rewind();
        shouldStopAlfaChangeAnimation = false;
        animation.Play("BlinkAlphaCell");
    }

    public void PlayBackAlfaChangeAnimation()
    {
        shouldStopBackAlfaChangeAnimation = false;
        animation.Play("BlinkAlphaCellBack");
    }

    public void PlayFadeOutAnimation()
    {
        if (level != 0)
        {
            animation.Stop("BackCell");
            animation["BackCell"].speed = 1;
            animation.Play("BackCell");
        }
    }

    /// <summary>
    /// Plays BackCell backwards from its last frame at speed -1; PlayFadeOutAnimation sets the
    /// speed back to 1 before playing it forwards.
    /// </summary>
    public void PlayFadeInAnimation()
    {
        if (level != 0)
        {
            animation["BackCell"].speed = -1;
            animation["BackCell"].time = animation["BackCell"].length;
            animation.Play("BackCell");
        }
    }

    public void PlayUpdateLevelAnimation()
    {
        SoundManager.Active.PlayClip("hint_magic_stick");
        animation.Play("UpdateLevelCell");
    }

    public void PlayDecreaseLevelAnimation()
    {
        animation.Play("DecreaseLevelCell");
    }

    public void PlayAppearCellAnimation()
    {
        animation.Play("AppearCell");
    }

    public void FinishUpdateLevelAnimation()
    {
        UnityEngine.Debug.Log("FINISH UPDATE, lock=" + GameCore.isLvlUp);
    }

    public void PlayCellDeleteAnimation()
    {
        animation.Play("DeleteCell");
    }

    public void FinishDeleteAnimation()
    {
        // In the end view the cell is only blanked; otherwise ChangeLevel(0) resets its state and
        // its scale returns to 1.
        if (GameCore.uiManager.IsEndView)
        {
            SetEmptyCellState();
        }
        else {
            ChangeLevel(0);
            this.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }
    }

    void changeCellNextLevel()
    {
        ChangeLevel(level + 1);
    }

    void generateCoin()
    {
    }

    void changeCellPreLevel()
    {
        ChangeLevel(level - 1);
    }

    public void StopAlfaChangeAnimation()
    {
        shouldStopAlfaChangeAnimation = true;
    }

    public void StopFearAnimation()
    {
        shouldStopFearAnimation = true;
        animation.Stop("FearCell");
        this.gameObject.transform.rotation = Quaternion.identity;
        this.gameObject.transform.localScale = new Vector3(1, 1, 1);
    }

    public void StopBackAlfaChangeAnimation()
    {
        shouldStopBackAlfaChangeAnimation = true;
    }

    /// <summary>
    /// Each set flag stops its clip and reapplies the current level, so the layers are set up again
    /// afterwards.
    /// </summary>
    void endLoopAnimation()
    {
        if (shouldStopFearAnimation)
        {
            animation.Stop("FearCell");
            ChangeLevel(level);
        }
        if (shouldStopAlfaChangeAnimation)
        {
            animation.Stop("BlinkAlphaCell");
            ChangeLevel(level);
        }
        if (shouldStopBackAlfaChangeAnimation)
        {
            animation.Stop("BlinkAlphaCellBack");
            ChangeLevel(level);
        }
    }

    /// <summary>
    /// Blends the bend clip named after the move direction. DeformCellAnimation uses the opposite
    /// clip and, for up and down, calls Play, which stops other clips on the same layer.
    /// </summary>
    public void DeformCellAnimation2()
    {
        switch (Grid.Instance.lastMove)
        {
            case MoveDirection.left:
                animationLayerCake.Blend("Cake_Band_Left");
                break;
            case MoveDirection.right:
                animationLayerCake.Blend("Cake_Band_Right");
                break;
            case MoveDirection.up:
                animationLayerCake.Blend("Cake_Band_Up");
                break;
            case MoveDirection.down:
                animationLayerCake.Blend("Cake_Band_Down");
                break;
        }
    }

    public void DeformCellAnimation()
    {
        switch (Grid.Instance.lastMove)
        {
            case MoveDirection.left:
                animationLayerCake.Blend("Cake_Band_Right");
                break;
            case MoveDirection.right:
                animationLayerCake.Blend("Cake_Band_Left");
                break;
            case MoveDirection.up:
                animationLayerCake.Play("Cake_Band_Down");
                break;
            case MoveDirection.down:
                animationLayerCake.Play("Cake_Band_Up");
                break;
        }
    }

    /// <summary>
    /// Clamps to Constant.maxCellLevel, then treats a level of zero or below, or one below
    /// ProgressManager.save.level, as empty. With a save level of 3, ChangeLevel(2) empties the
    /// cell and ChangeLevel(3) shows level 3's sprite.
    /// </summary>
    public void ChangeLevel(int cellLevel)
    {
        level = cellLevel;

        if(level > Constant.maxCellLevel)
        {
            level = Constant.maxCellLevel;
        }

        if (level <= 0 || level < ProgressManager.save.level)
        {
            level = 0;
            visible = false;
			if (backcell)
				SetBackCellState();
			else 
				SetEmptyCellState ();
        }
        else
        {
            visible = true;
            SetLevelCell(level);
        }
    }

    public void SetBackCellState()
    {
		if (LayerShine.gameObject.activeSelf) {
			LayerShine.gameObject.SetActive (false);
		}

		if (LayerCakeMesh.gameObject.activeSelf) {
			LayerCakeMesh.gameObject.SetActive (false);
		}
		if (!LayerBack.gameObject.activeSelf) {
			LayerBack.gameObject.SetActive (true);
		}
    }

    public void SetEmptyCellState()
    {
		if (LayerShine.gameObject.activeSelf) {
			LayerShine.gameObject.SetActive (false);
		}
		if (LayerCakeMesh.gameObject.activeSelf) {
			LayerCakeMesh.gameObject.SetActive (false);
		}
		if (LayerBack.gameObject.activeSelf) {
			LayerBack.gameObject.SetActive (false);
        }
    }

    public void SetLevelCell(int _level)
    {
		if (LayerShine.gameObject.activeSelf) {
			LayerShine.gameObject.SetActive (false);
		}
		// Back cells keep their back layer visible under the cake.
		if (!backcell) {
			if (LayerBack.gameObject.activeSelf) {
				LayerBack.gameObject.SetActive (false);
			}
		}
		if (!LayerCakeMesh.gameObject.activeSelf) {
			LayerCakeMesh.gameObject.SetActive (true);
		}
		// The Image is disabled, so only the mesh draws the sprite; the Image still takes the
		// sprite and its native size.
		LayerCake.enabled = false;
		LayerCake.sprite = CakesManager.Instance.GetSpriteByLevel (_level);
		LayerCakeMesh.SetSprite(CakesManager.Instance.GetSpriteByLevel (_level));
		LayerCake.SetNativeSize ();
    }

    public void AppearCell(int level)
    {
        ChangeLevel(level);
        PlayAppearCellAnimation();
    }

    public void MoveToPosition(Vector3 newPos, float time)
    {
        // z is forced to 0, and StartPosition records where the move began.
        newPos.z = 0;
        StartPosition = this.transform.position;

        Hashtable args = new Hashtable();

        args.Add("position", newPos);
        args.Add("time", time);
        args.Add("easetype", iTween.EaseType.easeInOutSine);
        args.Add("oncomplete", "MoveOnComplete");
        args.Add("oncompletetarget", gameObject);

        iTween.MoveTo(gameObject, args);
    }

    /// <summary>
    /// Counts this finished tween and bends the cake at the target position. When the count reaches
    /// movedCount, it starts Grid.MoveCellComplete.
    /// </summary>
    public void MoveOnComplete()
    {
        movedCurrent++;
        isAtTheEndPosition = true;
        target.getExistRealCell().DeformCellAnimation();
        Debug.Log("movedCurrent = " + movedCurrent + "/" + movedCount);
        if (movedCurrent >= movedCount)
        {
            StartCoroutine(Grid.Instance.MoveCellComplete());
        }
    }

    public void AfterLevelUp(Star star)
    {
        // The star generator finishes the star's move before the level-up sound and animation
        // play.
        StarGenerator.Instance.OnCompleteMoveToCell(star);
        PlayUpdateLevelAnimation();
    }

	public void ResetBandingAnimation()
	{
		StartCoroutine (ResetAnimation ("Cake_Band_Left"));
	}

	/// <summary>
	/// Holds the clip at time 0 with speed 0 for one frame so its first pose is applied, then stops
	/// it and restores the earlier speed.
	/// </summary>
	public IEnumerator ResetAnimation(string _clip_name)
	{
		float _pre_speed = animationLayerCake[_clip_name].speed;
		animationLayerCake.Stop ();
		animationLayerCake[_clip_name].time = 0;
		animationLayerCake[_clip_name].speed = 0;
		animationLayerCake.Play(_clip_name);

		yield return null;

		animationLayerCake.Stop ();
		animationLayerCake[_clip_name].speed = _pre_speed;


	}
}
