/*
 * Shows a level's sprite on one of Alice's cakes and flashes a message over the grid. InfoText
 * restarts a coroutine that sets the text, plays its appear clip, then hides the text half a
 * second after the clip's length.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AnimationEffects : MonoBehaviour
{
	public Text GridInfoText;
	public Animation GridInfoTextAnimation;
	public Animation CakeBoxAnimation;
	public GameObject CakeBox;
	public CakeLayer CakeBoxMesh;
	public Animation AliceAnimation;
	public GameObject Alice;
	public CakeLayer[] AliceCakes;

	public void AliceSetVisibleCake (int _cake_num, int _level)
	{
		foreach (CakeLayer _c in AliceCakes) {
			_c.gameObject.SetActive (false);
		}

		AliceCakes [_cake_num].gameObject.SetActive (true);
		AliceCakes [_cake_num].SetSprite (CakesManager.Instance.GetSpriteByLevel (_level));
	}
	
	public void InfoText(string _text)
	{
		// Stopping this component's coroutines cancels the pending hide from an earlier message,
		// so a new text is not hidden early.
		StopAllCoroutines ();
		StartCoroutine (InfoTextDelay (_text));
	}
	
	IEnumerator InfoTextDelay(string _text)
	{
		GridInfoText.text = _text;
		GridInfoText.gameObject.SetActive (true);
		GridInfoTextAnimation.PlayFromStart ("GridTextApper");
		
		yield return new WaitForSeconds(GridInfoTextAnimation["GridTextApper"].length + 0.5f);
		GridInfoText.gameObject.SetActive (false);
	}
}
