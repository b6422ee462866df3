/*
 * Drives one hint button: its tuning fields, a private available count and unlock level, and five
 * visual states. Each state method resets the visuals through SetDefault, then turns on its own
 * indicator and records the state. Clicks go to the hints manager by the type's integer value.
 * PlayUnlockAnimation locks the field, plays "Blick" and lifts the canvas above a blocking
 * overlay. StopBlick undoes these steps and grants 3 uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintItem : MonoBehaviour {
	public Canvas 	canvas;
	public GameObject mask;
	public GameObject plus;
	public GameObject quantity;
	public Text 	quantityText;
    public Image    lockImage;
    public Image    timerImage;
    public Image    button;
    public Image    icon;
	public HintType type;
	public HintState state;
	public string name;
	public string Description;
	public int StartUnlockLevel;
	public int VisionLevel;
	public int CoinsPrice;
	public int UnlockPrice;
	public int BundlePrice;
    public int NumInBundle = 3;
	public long CoolDown;
	public Sprite iconPicture;
	public Sprite tutorialPicture;
	public HintItem preHint;
	private int AvailableQuantity;
	private int UnlockLevel;
    private Animator _animator;
    private Animation _animation;
    /// <summary>
    /// Both properties look up the component in children on first use and cache it; the lookup runs
    /// again while the result is null.
    /// </summary>
    public Animator animator
    {
        get
        {
            if (_animator != null)
                return _animator;
            return _animator = GetComponentInChildren<Animator>();
        }
    }
    public Animation animation
    {
        get
        {
            if (_animation != null)
                return _animation;
            return _animation = GetComponentInChildren<Animation>();
        }
    }

	public int GetAvailability(){
		return AvailableQuantity;
	}

	public int GetUnlockLevel(){
		return UnlockLevel;
	}

	/// <summary>
	/// The count is clamped at zero, so 2 plus -5 gives 0; SetQuantity below sets the value without
	/// clamping.
	/// </summary>
	public int AddQuantity(int number){
		AvailableQuantity += number;
		if (AvailableQuantity < 0)
			AvailableQuantity = 0;
		return AvailableQuantity;
	}

	public int SetQuantity(int number){
		AvailableQuantity = number;
		return AvailableQuantity;
	}

	public int SetUnlockLevel(int unlck){
		UnlockLevel = unlck;
		return UnlockLevel;
	}
	
	public void SetDefault(){
		gameObject.SetActive(true);
        plus.SetActive(false);
		quantity.SetActive(false);
        lockImage.gameObject.SetActive(false);
        timerImage.gameObject.SetActive(false);
        // Resets the icon to opaque white, since the locked and empty states dim it to 0.3 alpha.
        icon.color = new Color(1f, 1f, 1f, 1f);
	}

	public void SetStateHidden(){
		Debug.Log ("Hint " + type.ToString() + " - Set State: Hidden");
		state = HintState.hidden;
		gameObject.SetActive (false);
	}

	public void SetStateLocked(){
		Debug.Log ("Hint " + type.ToString() + " - Set State: Locked");
		state = HintState.locked;
		SetDefault();
        icon.color = new Color(1f, 1f, 1f, 0.3f);
        lockImage.gameObject.SetActive(true);
	}

	public void SetStateEmpty(){
		Debug.Log ("Hint " + type.ToString() + " - Set State: Empty");
		state = HintState.empty;
		SetDefault();
		icon.color = new Color(1f, 1f, 1f, 0.3f);
		plus.gameObject.SetActive(true);
	}

	public void SetStateAvailable(){
		Debug.Log ("Hint " + type.ToString() + " - Set State: Available");
		state = HintState.available;
		SetDefault();
		quantity.gameObject.SetActive(true);
		// Only the available state shows the count, taken from the private AvailableQuantity.
		quantityText.text = AvailableQuantity.ToString();
	}

	public void SetStateCoolDown(){
		Debug.Log ("Hint " + type.ToString() + " - Set State: Cooldown");
		state = HintState.cooldown;
        SetDefault();
        timerImage.gameObject.SetActive(true);
	}

	public void PlayUnlockAnimation(){
        // The field stays locked until StopBlick clears lockField.
        GameCore.lockField = true;
        SetStateLocked ();
		animation.Play("Blick");
		// Moves this canvas to "OnTop" with order 2 so it draws above the block and mask turned on
		// below; StopBlick restores "Grid" with order 1.
		canvas.sortingLayerName = "OnTop";
		canvas.sortingOrder = 2;
		GameCore.hintsManager.block.SetActive (true);
		GameCore.hintsManager.MaskVisible ("OnTop");
	}

	public void PlayUlockSound() {
		SoundManager.Active.PlayClip ("hint_unlock");
	}

	public void StopBlick(){
        GameCore.lockField = false;
		// Adds a fixed 3 uses rather than NumInBundle, then refreshes the manager's availability
		// display for this type.
		AddQuantity(3);
        GameCore.hintsManager.IndicateHintAvailability((int)type);
        canvas.sortingLayerName = "Grid";
		canvas.sortingOrder = 1;
		GameCore.hintsManager.block.SetActive (false);
		GameCore.hintsManager.MaskInVisible ();
	}

	public void OnPress(){
        // A press starts only when no clip is playing, but a release always plays "Press"
        // backward; "Chose" and "Unchose" work the same way.
        if (!animation.isPlaying)
            animation.PlayForward("Press");
    }

    public void OnRelease(){
        animation.PlayBackward("Press");
    }

    public void OnChose(){
        if (!animation.isPlaying)
            animation.PlayForward("Chose");
    }

    public void OnUnchose(){
        animation.PlayBackward("Chose");
    }

	public void SetPortrait(){
		mask.GetComponent<RectTransform>().eulerAngles = new Vector3 (0.0f, 0.0f, 0.0f);
		icon.GetComponent<RectTransform> ().eulerAngles = new Vector3 (0.0f, 0.0f, 0.0f);
	}

	public void SetLandscape(){
		mask.GetComponent<RectTransform>().eulerAngles = new Vector3 (0.0f, 0.0f, 0.0f);
		icon.GetComponent<RectTransform> ().eulerAngles = new Vector3 (0.0f, 0.0f, 0.0f);
	}

	public void OnClick(){
		GameCore.hintsManager.HintClick ((int)type);
	}
}
