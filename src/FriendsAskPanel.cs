/*
 * Modal panel that lists invitable Facebook friends as checkable Friend rows and sends requests to
 * the checked ones. SetVisible picks the minimum count for the panel type, hides every cached row
 * and asks FacebookInGame for invitable friends. When that reply lands, UpdatePanel fills the
 * rows. The check count decides whether the ask button is enabled, and AskSuccess, reached from
 * the request callback, grants hearts in the shop, stores the asked ids and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook;
using Facebook.Unity;
using Facebook.MiniJSON;

public class FriendsAskPanel : MonoBehaviour {
	
	/// <summary>
	/// Number of rows filled by the last UpdateFriends. Every check loop stops here, so rows past
	/// it are ignored.
	/// </summary>
	private int totalFriends = 0;

	public RectTransform ConnectPanel;
	public RectTransform FriendsContent;

	private Friend[] FriendsList;

	public Button ButtonAskFriends;
	public Image checkAllButton;

	public Text checkText;
	public Text titleText;
	public Text butonAskText;

	public Text ConnectPrice;

	public Animation animation;

	/// <summary>
	/// True after UpdateCheckButton when any row is checked, so the next OnCheckAll unchecks all.
	/// False makes it check all.
	/// </summary>
	private bool isCheckAll = true;

	/// <summary>
	/// Minimum checked rows for the ask button: 3 for ask, 1 for send and invite. AskSuccess also
	/// divides the request count by it to get hearts.
	/// </summary>
	private int needFriends = 3;

	public void SetVisible(FriendsAskPanelType _type){
		if(_type == FriendsAskPanelType.ask){
			needFriends = 3;
			titleText.text = I2.Loc.ScriptLocalization.Get ("fb_ask_title");
			butonAskText.text = I2.Loc.ScriptLocalization.Get ("fb_ask_button_ask");
		}else if(_type == FriendsAskPanelType.send){
			needFriends = 1;
			titleText.text = I2.Loc.ScriptLocalization.Get ("fb_ask_title_send");
			butonAskText.text = I2.Loc.ScriptLocalization.Get ("fb_ask_button_send");
		}else if(_type == FriendsAskPanelType.invite){
			needFriends = 1;
			titleText.text = I2.Loc.ScriptLocalization.Get ("fb_ask_title_invate");
			butonAskText.text = I2.Loc.ScriptLocalization.Get ("fb_ask_button_invite");
		}

		ConnectPanel.gameObject.SetActive (!FB.IsLoggedIn);
		FriendsContent.gameObject.SetActive (FB.IsLoggedIn);

		// Cancels a Hide still pending from SetInVisible, so reopening during the close animation
		// does not hide the panel.
		CancelInvoke ("Hide");
		this.gameObject.SetActive (true);

		if(FriendsList == null){
			// The slot pool is cached on first open and never grows. Its size caps how many
			// friends can be shown. Hidden slots count too, as the content is hidden while logged out.
			FriendsList = FriendsContent.GetComponentsInChildren<Friend> (true);
		}
		for (int i = 0; i < FriendsList.Length; i++) {
			FriendsList [i].gameObject.SetActive (false);
		}
		if (FB.IsLoggedIn) {
			FacebookInGame.Instance.GetInvitableFriends ();
		}

		animation.PlayFromStart ("ModalOpen");
		SoundManager.Active.PlayClip ("slide_in");
	}

	public void SetInVisible(){
		SoundManager.Active.PlayClip ("slide_out");
		animation.PlayFromEnd ("ModalOpen");
		// Plays the open animation backwards, then deactivates the panel after the animation's
		// length.
		Invoke ("Hide", animation ["ModalOpen"].length);
	}

	public void Hide(){
		this.gameObject.SetActive (false);
	}

	// UPDATE

	public void UpdatePanel(){
		ConnectPanel.gameObject.SetActive (!FB.IsLoggedIn);
		FriendsContent.gameObject.SetActive (FB.IsLoggedIn);

		if (FB.IsLoggedIn) {
			UpdateFriends ();
			UpdateCheckButton ();
		}
	}

	public void UpdateFriends(){
		List<FBfriend> friends = FacebookInGame.Instance.GetInvitableFriendsList ();

		// Capped at the row pool. Example: 200 invitable friends and 30 rows shows 30. Each filled
		// row starts checked and loads its picture.
		int total = friends.Count;
		if(total > FriendsList.Length){
			total = FriendsList.Length;
		}
		totalFriends = total;

		Debug.Log ("UpdateFriends total = "+total);

		for(int i = 0; i < total; i++){
			Debug.Log ("UpdateFriends name = "+friends[i].name);

			FriendsList [i].id = friends [i].id;
			FriendsList [i].name.text = friends [i].name;

			FriendsList [i].SetCheck (true);

			FacebookInGame.Instance.LoadPicture(friends [i].pictureUrl, FriendsList [i].picture);

			FriendsList [i].gameObject.SetActive (true);
		}
		for(int i = total; i < FriendsList.Length; i++){
			FriendsList [i].gameObject.SetActive (false);
		}
	}

	// Check

	public void UpdateCheckButton(){
		int check = 0;

		for(int i = 0; i < totalFriends; i++){
			if(FriendsList[i].check){
				check += 1;
			}
		}

		isCheckAll = check > 0;
		checkAllButton.gameObject.SetActive (check > 0);
		// Example: the ask type with 2 rows checked leaves the button disabled, and a third check
		// enables it.
		ButtonAskFriends.interactable = check >= needFriends;

		UpdateCheckText (check);
	}

	public void UpdateCheckText(int _num){
		if(_num == 1){
			checkText.text = _num +" "+ I2.Loc.ScriptLocalization.Get ("fb_ask_check_1_friend");
		}else if(_num > 1){
			checkText.text = _num + " "+ I2.Loc.ScriptLocalization.Get ("fb_ask_check_friends");
		}else{
			checkText.text = I2.Loc.ScriptLocalization.Get ("fb_ask_check_all_friends");
		}


		// Below the minimum, the hint is appended with (X) replaced by needFriends.
		if(_num < needFriends){
			checkText.text += I2.Loc.ScriptLocalization.Get ("fb_ask_check_min_friends_need").Replace ("(X)", needFriends.ToString ());
		}
	}

	public void OnCheckAll(){
		isCheckAll = !isCheckAll;

		for(int i = 0; i < totalFriends; i++){
			FriendsList[i].SetCheck(isCheckAll);
		}

		GameCore.uiManager.friendsAskPanel.UpdateCheckButton ();
	}

	// ASK

	public void OnButtonAsk(){
		List<string> invitableIds = new List<string> ();

		for(int i = 0; i < totalFriends; i++){
			if(FriendsList[i].check){
				invitableIds.Add (FriendsList [i].id);
			}
		}

		FacebookInGame.Instance.RequestFriends (invitableIds);
	}

	public void AskSuccess(List<object> _friends){
		Debug.Log ("AskSuccess !!!");

		if(GameCore.uiManager.IsShop){
			// Whole hearts per needFriends requests, rounded down: 7 requests at 3 gives 2. When
			// that reaches the hearts missing up to hearts_opened, all lives are restored instead.
			int givenHearts = (int)((float)_friends.Count / (float)needFriends);
			int heartsToFull = ProgressManager.save.hearts_opened - ProgressManager.save.hearts;
			if(givenHearts >= heartsToFull){
				LivesControl.RestoreAll ();
			}else{
				LivesControl.AddLives (givenHearts);
			}
		}

		SetInVisible ();

		// ScoresCallback removes these ids again once the friend shows up among score users.
		foreach(object _id in _friends){
			ProgressManager.save.facebookAskedIds.Add(_id.ToString());
		}

		ProgressManager.SaveData ();
		Statistic.Instance.SendAskFriends(_friends.Count);
	}
}
