/*
 * Keeps Santa hidden, then after a random delay shows him for one play of the "idle" animation,
 * hides him again and schedules the next appearance, looping for the life of the component.
 */
using UnityEngine;
using System.Collections;

public class SantaAnimation : MonoBehaviour
{
	new public Animation animation;

	public GameObject santaObject;

	void Start()
	{
		santaObject.SetActive (false);
		StartNewSanta ();
	}

	public void StartNewSanta()
	{
		Debug.Log ("SANTA StartNewSanta!!!");

		// Both arguments are ints, so the int overload runs and the delay is a whole number from
		// 100 to 139 seconds.
		StartCoroutine (SantaGO(Random.Range(100, 140)));
	}

	public IEnumerator SantaGO(float _delay)
	{
		yield return new WaitForSeconds (_delay);

		Debug.Log ("SANTA GO!!!");

		santaObject.SetActive (true);

		animation.Play ("idle");
		
		yield return new WaitForSeconds (animation["idle"].length);

		santaObject.SetActive (false);

		StartNewSanta ();
	}

	public void PlaySound()
	{
		SoundManager.Active.PlayClip ("christmas_bells");
	}
}
