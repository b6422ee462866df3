/*
 * One checkable row in the ask panel. check is its selection state and checkButton's visibility
 * mirrors it; Check also makes the panel recount.
 */
using UnityEngine;
using UnityEngine.UI;

public class Friend : MonoBehaviour {
	public string id;
	public Text name;
	public Text level;
	public Image picture;
	public Image hat;

	public Image checkButton;
	public bool check = true;

	public void Check(){
		check = !check;
		checkButton.gameObject.SetActive (check);
		GameCore.uiManager.friendsAskPanel.UpdateCheckButton ();
	}

	public void SetCheck(bool _check){
		check = _check;
		checkButton.gameObject.SetActive (_check);
	}
}
