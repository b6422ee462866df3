/*
 * Loops a spider routine: after a random wait it plays the drop, rise and steal animations, then
 * starts a new cycle. A click while the spider is looking or stealing cancels the running cycle,
 * hides the spider and starts over. The state is changed only through the public Set...State
 * methods.
 */
using UnityEngine;
using System.Collections;

public class Spider : MonoBehaviour 
{
	new public Animation animation;

	/// <summary>
	/// Starts hidden, and OnClick ignores clicks while the state is hidden.
	/// </summary>
	SpiderState state;
	
	public void Start()
	{
		state = SpiderState.hidden;
		StartNewMission ();
	}

	public void StartNewMission () 
	{
		Debug.Log ("SPIDER StartNewMission!!!");

		// The int overload gives a whole number of seconds from 20 to 59.
		StartCoroutine (StoleCandy(Random.Range(20, 60)));
	}

	public IEnumerator StoleCandy(float _delay)
	{
		yield return new WaitForSeconds (_delay);

		Debug.Log ("SPIDER Down!!!");

		animation.Play ("SpiderDown");
		
		yield return new WaitForSeconds (animation["SpiderDown"].length);

		Debug.Log ("SPIDER Up!!!");

		animation.Play ("SpiderUp");
		
		yield return new WaitForSeconds (animation["SpiderUp"].length);

		// Waits a further 10 to 19 seconds before the steal animation.
		yield return new WaitForSeconds (Random.Range (10, 20));

		Debug.Log ("SPIDER Stole!!!");

		animation.Play ("SpiderStoleCandy");
		
		yield return new WaitForSeconds (animation["SpiderStoleCandy"].length);

		StartNewMission ();
	}

	public void OnClick()
	{
		Debug.Log ("SPIDER CLICK!!!");

		if (state == SpiderState.stoling)
		{
			SoundClick ();
			SoundScream ();
			
			// Hidden state makes further clicks do nothing until a Set...State method is called
			// again.
			SetHiddenState ();
			
			animation.Stop();
			// Cancels the pending StoleCandy coroutine, so the StartNewMission call below runs one
			// cycle and not two side by side.
			StopAllCoroutines ();
			
			animation.Play ("SpiderDropCandy");
			
			StartNewMission ();
		}
		else if (state == SpiderState.looking)
		{
			SoundClick ();

			SetHiddenState ();
			
			animation.Stop();
			StopAllCoroutines ();
			
			animation.Play ("SpiderUp");
			
			StartNewMission ();
		}
	}

	public void SetHiddenState()
	{
		state = SpiderState.hidden;
	}

	public void SetLookingState()
	{
		state = SpiderState.looking;
	}

	public void SetStolingState()
	{
		state = SpiderState.stoling;
	}

	public void SoundClick()
	{
		SoundManager.Active.PlayClip ("button_click");
	}

	public void SoundDrop()
	{
		SoundManager.Active.PlayClip ("spider_drop_candy");
	}

	public void SoundScream()
	{
		SoundManager.Active.PlayClip ("spider_screem");
	}

	public void SoundStole()
	{
		SoundManager.Active.PlayClip ("spider_stole_candy");
	}

	public void SoundUp()
	{
		SoundManager.Active.PlayClip ("slide_out");
	}

	public void SoundDown()
	{
		SoundManager.Active.PlayClip ("slide_in");
	}
}
