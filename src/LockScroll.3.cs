using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class LockScroll : MonoBehaviour {

	public ScrollRect[] allScrolls;
	// Use this for initialization
	void Start () {
		allScrolls = GetComponentsInChildren<ScrollRect>();
		Debug.Log ("allScrolls = "+allScrolls.Length);
	}


	//! Invert enables or disables all the scrolls
	public void SetScrollsLock(bool islock)
	{
		foreach (var scroll in allScrolls) {
			scroll.enabled = islock;
		}

		// Passing false disables scrolling only for 2 seconds, after which CheckIsLock re-enables
		// every scroll; true enables them at once.
		if (!islock) {
			StartCoroutine (CheckIsLock ());
		}
	}


	//! Async removes block from scrolls
	IEnumerator CheckIsLock(){
		yield return new WaitForSeconds (2.0f);

			foreach (var scroll in allScrolls) {
				scroll.enabled =true;
			}
	
	}



}
