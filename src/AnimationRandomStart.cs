/*
 * Starts each clip of this object's Animation at a random normalized time, then plays the default
 * clip.
 */
using UnityEngine;

public class AnimationRandomStart : MonoBehaviour
{
	Animation anim;

	void Awake ()
	{
		anim = GetComponent<Animation> ();
	}

	void Start ()
	{
		if (anim != null) {
			foreach (AnimationState state in anim) {
				state.normalizedTime = Random.Range (0f, 1f);
			}
			anim.Play ();
		}
	}

}
