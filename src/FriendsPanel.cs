/*
 * Shows a panel of friends and their levels from the PlayFab leaderboard, or a connect prompt when
 * Facebook is not logged in. Friend slots are prebuilt children of FriendsContent, collected into
 * FriendsList. UpdateFriends fills the first min(leaderboard entries, slots) slots and hides the
 * rest. The local player's entry is matched by display name and shown with a localized "you" name,
 * a hat and the player's own level. While filling slots, any pending Facebook invite whose id now
 * appears among PlayFab friends is removed from facebookAskedIds and reported as a friend added.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Facebook.Unity;

public class FriendsPanel : MonoBehaviour {
    public RectTransform    ConnectPanel;
    public RectTransform    FriendsContent;
    public Friend           mySelf;
    private Friend[]        FriendsList;
    public Button           ButtonAddFriends;
    public Text             ConnectPrice;
    public Animation        animation;

    public void Init(){
        FriendsList = FriendsContent.GetComponentsInChildren<Friend>();
    }
	public void SetVisible(){
        // The connect prompt and the friends list are mutually exclusive, chosen by FB.IsLoggedIn.
        ConnectPanel.gameObject.SetActive(!FB.IsLoggedIn);
        FriendsContent.gameObject.SetActive(FB.IsLoggedIn);  //FB is Logged In 
        gameObject.SetActive(true);
        if (FriendsList == null)
            FriendsList = FriendsContent.GetComponentsInChildren<Friend>();
        // Every slot is hidden first, so stale entries from a previous showing are not visible
        // before UpdateFriends fills them.
        for (int i=0; i < FriendsList.Length; i++)
            FriendsList[i].gameObject.SetActive(false);
        
        if (FB.IsLoggedIn)
            UpdatePanel();
        else
        if (GameCore.isLvlUp){
            // During a level-up the shown level is one ahead of the saved level; the "(X)"
            // placeholder in the localized text is replaced with the number.
            mySelf.level.text = I2.Loc.ScriptLocalization.Get("fb_friend_lvl").Replace("(X)", (ProgressManager.save.level + 1).ToString());
        }else{
            mySelf.level.text = I2.Loc.ScriptLocalization.Get("fb_friend_lvl").Replace("(X)", ProgressManager.save.level.ToString());
        }

        animation.PlayFromStart("ShowFBFriendsPanel");
    }
    
    public void SetInVisible(){
        animation.PlayFromEnd("ShowFBFriendsPanel");
        // Hide is invoked by name after the reverse clip's length, so the panel is turned off only
        // once the closing animation ends.
        Invoke("Hide", animation["ShowFBFriendsPanel"].length);
    }
    
	public void Hide(){
		gameObject.SetActive(false);
	}

    public void UpdatePanel(){
        ConnectPanel.gameObject.SetActive(!FB.IsLoggedIn);
        FriendsContent.gameObject.SetActive(FB.IsLoggedIn);
        if (FB.IsLoggedIn) {
            UpdateFriends ();
        } 
    }

    public void UpdateFriends(){
        // Slots are collected again when the cached array is null or empty.
        if ((FriendsList == null) || (FriendsList.Length == 0))
            FriendsList = FriendsContent.GetComponentsInChildren<Friend>();

        List<PlayFab.ClientModels.PlayerLeaderboardEntry> friends = PlayFabManager.leaderboardList;
        int quantity = friends.Count;
        // Clamps the count to the number of slots: 12 leaderboard entries and 10 slots fill 10
        // slots, while 4 entries fill 4 and the loop at the end hides the other 6.
        if (quantity > FriendsList.Length)
            quantity = FriendsList.Length;

        Debug.Log ("UpdateFriends total = " + FriendsList.Length + "/" + friends.Count);

        for (int i=0; i < quantity; i++) {
            Debug.Log ("UpdateFriends name = " + friends [i].DisplayName);
            // The local player is recognized by display name alone, compared with FacebookInGame's
            // mySelf.name.
            if (friends[i].DisplayName != FacebookInGame.Instance.mySelf.name) {
                FriendsList [i].level.text = I2.Loc.ScriptLocalization.Get("fb_friend_lvl").Replace("(X)", friends [i].StatValue.ToString ());
                // Names longer than 9 characters are cut to 9 plus "...", so "Cupcake_Master"
                // becomes "Cupcake_M...".
                FriendsList [i].name.text = friends[i].DisplayName.Length > 9 ? friends[i].DisplayName.Substring(0,9)+"..." : friends[i].DisplayName;
                FriendsList [i].hat.gameObject.SetActive (false);
                // The id stays empty when the PlayFab friends map has no entry for this player,
                // and the empty id is still passed to UpdatePicture.
                string id = string.Empty;
                if (PlayFabManager.friendsList.ContainsKey (friends[i].PlayFabId)){
                    id = PlayFabManager.friendsList [friends[i].PlayFabId].FacebookInfo.FacebookId;
                    // Iterates over a copy so that removing from facebookAskedIds inside the loop
                    // does not break the enumeration.
                    foreach(string askedId in new List<string>(ProgressManager.save.facebookAskedIds)){
                        if (id == askedId){
                            ProgressManager.save.facebookAskedIds.Remove (askedId);
                            Statistic.Instance.SendFriendsAdded ();
                        }
                    }
                }
                FacebookInGame.Instance.UpdatePicture (id, FriendsList[i].picture);
            } else {
                if (GameCore.isLvlUp){
                    FriendsList [i].level.text = I2.Loc.ScriptLocalization.Get("fb_friend_lvl").Replace("(X)", (ProgressManager.save.level + 1).ToString ());
                }else{
                    FriendsList [i].level.text = I2.Loc.ScriptLocalization.Get("fb_friend_lvl").Replace("(X)", ProgressManager.save.level.ToString ());
                }
            
                FriendsList [i].name.text = I2.Loc.ScriptLocalization.Get("fb_friend_you_name");
                FriendsList [i].hat.gameObject.SetActive (true);
                FacebookInGame.Instance.UpdatePicture (FacebookInGame.Instance.mySelf.id, FriendsList [i].picture);
            }
            FriendsList [i].gameObject.SetActive (true);
        }
        for (int i=quantity; i < FriendsList.Length; i++)
            FriendsList [i].gameObject.SetActive (false);
    }
}
