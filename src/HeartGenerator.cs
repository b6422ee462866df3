/*
 * Flies hearts across the UI to HeartsTarget and adds lives when each one lands, using the same
 * pool as the coins. GenerateHeart takes the first free Heart, labels it with the count and moves
 * it with iTween for 0.5 s. OnCompleteMove then passes the number to LivesControl.AddLives and
 * returns the heart. There is no sound and no splitting into packs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Plain pooled record; number is the lives added when this heart lands.
/// </summary>
public class Heart
{
	public RectTransform rectTransform;
	public Text text_element;
	public bool inUse;
	public int number;
}

public class HeartGenerator : MonoBehaviour {

	private static HeartGenerator _instance;
	
	public static HeartGenerator Instance
	{
		get { return  _instance; }
	}

	private int HeartsNumber = 0;
	private List<Heart> HeartsPull;
	public List<RectTransform> HeartsTransform; 
	public GameObject HeartsTarget;


	void Awake()
	{
		_instance = GetComponent<HeartGenerator>();


		HeartsPull = new List<Heart>();
		// The pool size is fixed by HeartsTransform. When every heart is in flight, GenerateHeart
		// adds the lives at once, without a flying heart.
		foreach (RectTransform rt in HeartsTransform) 
		{
			Heart c = new Heart();
			c.inUse = false;
			c.rectTransform = rt;
			c.rectTransform.position = new Vector2(0,0);
			c.number = 0;
			c.rectTransform.gameObject.active = true;
			// Activated first because GetComponentInChildren without includeInactive skips
			// inactive objects.
			c.text_element = c.rectTransform.GetComponentInChildren<Text>();
			if (c.text_element == null)
			{
				Debug.LogError("AAAAAAAA");
			}
			c.rectTransform.gameObject.active = false;
			HeartsPull.Add(c);
		}
	}

	public Heart GetHeartFromPull()
	{
		// Returns the first free heart in list order; null means all are in flight.
		foreach (Heart _heart in HeartsPull) {
			if (!_heart.inUse)
				return _heart;
		}
		return null;
	}

	public void ReturnHeartToPull(Heart old_heart)
	{
		old_heart.inUse = false;
		old_heart.rectTransform.gameObject.active = false;
		old_heart.rectTransform.position = new Vector2(0,0);
	}

	public void GenerateHeart(Vector2 startPos,int add_heart)
	{
		GenerateHeart (startPos, HeartsTarget.transform.position, add_heart);
	}


	public void GenerateHeart(Vector2 startPos,Vector3 endPos,int add_heart)
	{
		Heart NewHeart = GetHeartFromPull ();
		
		if (NewHeart != null) {
			NewHeart.inUse = true;
			NewHeart.rectTransform.gameObject.active = true;
			NewHeart.rectTransform.position = startPos;
			NewHeart.number = add_heart;
			NewHeart.text_element.text = "+" + add_heart;
			
			Hashtable hash = new Hashtable ();
			
			hash.Add ("position", endPos);
			hash.Add ("time", 0.5f);
			hash.Add ("easetype", iTween.EaseType.easeInOutSine);
			// The method name must match OnCompleteMove, which iTween calls on this object with
			// the heart as its argument.
			hash.Add ("oncomplete", "OnCompleteMove");
			hash.Add ("oncompletetarget", gameObject);
			hash.Add ("oncompleteparams", NewHeart);
			
			iTween.MoveTo (NewHeart.rectTransform.gameObject, hash);
		}
		else {
			// With the pool exhausted, the lives are added at once with no animation.
			LivesControl.AddLives (add_heart);
		}
		
		
		
		
		
	} 
	
	public void OnCompleteMove(Heart heart)
	{
		LivesControl.AddLives (heart.number);
		ReturnHeartToPull (heart);
	}

}
