/*
 * Plays a hint's animation and reports its events to the hints animation manager, tagged with this
 * item's HintType. Play runs the first clip forward and, after the clip's length, OnAnimationEnd
 * hides the object and notifies the manager. The sound and event methods forward straight to the
 * manager. HideAll turns off this object and both animation objects.
 */
using UnityEngine;

public class HintAnimationItem : MonoBehaviour {
	public HintType 	type;
	public Animation 	animation;
	public Animation 	animation2;
	public CakeLayer 	cakeLayer;
	public CakeLayer 	cakeLayer2;

	public void Play(){
		gameObject.SetActive(true);
		animation.Play (animation.clip.name);
		// Invoke goes by name with a delay of the clip's length, so renaming OnAnimationEnd stops
		// the end notification.
		Invoke ("OnAnimationEnd", animation[animation.clip.name].length);
	}

	/// <summary>
	/// Reverses both animations; the hide delay uses the first clip's length, or the second's when
	/// there is no first.
	/// </summary>
	public void PlayBackward(){
		gameObject.SetActive(true);
		if (animation != null)
			animation.PlayFromEnd(animation.clip.name);
		if (animation2 != null)
			animation2.PlayFromEnd(animation2.clip.name);
		Animation timing = animation != null ? animation : animation2;
		Invoke ("HideAll", timing[timing.clip.name].length);
	}

	public void OnAnimationSound(){
		GameCore.hintsManager.animationManager.OnAnimationSound (type);
	}

	public void OnAnimationEvent(){
		GameCore.hintsManager.animationManager.OnAnimationEvent (type);
	}

	public void OnAnimationEnd(){
		gameObject.SetActive (false);
		GameCore.hintsManager.animationManager.OnAnimationEnd (type);
	}

	public void HideAll(){
		gameObject.SetActive (false);
		if (animation != null)
			animation.gameObject.SetActive(false);
		if (animation2 != null)
			animation2.gameObject.SetActive(false);
	}
}
