/*
 * Connects the game to Facebook through the Unity SDK and holds the shared results: the player's
 * own profile, the score-friends list and the invitable-friends list. Start runs Init. OnInit then
 * either continues a saved session through AfterLogin, which fetches the profile and passes the
 * access token to PlayFabManager.LoginWithFacebook, or calls PlayFabManager.Login. Graph API calls
 * are asynchronous, so each list is replaced inside its callback and read later through the
 * getters, which return null until the first reply arrives. The same component also sends app
 * requests, shares links and photos, and loads profile pictures into UI images by coroutine, with
 * defaultPic as the fallback.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Facebook.MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class FacebookInGame : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so Instance is null for any caller that runs before this component's Awake.
	/// </summary>
	private static FacebookInGame _instance;
	public static FacebookInGame Instance{ get { return _instance; } }

	/// <summary>
	/// Fallback sprite for missing or failed pictures. UpdatePicture compares sprite names against
	/// it to tell a placeholder from a loaded picture.
	/// </summary>
	public Sprite defaultPic = new Sprite();
	public FBfriend mySelf = new FBfriend();

	/// <summary>
	/// Labels that show the connect reward. UpdateConectReward adds the three shared labels and
	/// writes ProgressManager.data.fbConnectReward into every entry.
	/// </summary>
	public List<Text> connectRewardTexts;

	/// <summary>
	/// Replaced wholesale by whichever of ScoresCallback or OnFriendsLists replies last, and null
	/// until one of them runs.
	/// </summary>
	private List<FBfriend> friendsList;
	/// <summary>
	/// Filled only by OnInvitableFriends, which then tells the ask panel to read it.
	/// </summary>
	private List<FBfriend> invitableFriendsList;

	// Use this for initialization
	private void Awake() {
		_instance = GetComponent<FacebookInGame> ();
	}

	void Start () {
		Init ();
	}

	void OnApplicationPause(bool pauseStatus) {
	}

	public void UpdateConectReward(){
		FacebookInGame.Instance.connectRewardTexts.Add (GameCore.uiManager.friendsPanel.ConnectPrice);
		FacebookInGame.Instance.connectRewardTexts.Add (GameCore.uiManager.friendsAskPanel.ConnectPrice);
		FacebookInGame.Instance.connectRewardTexts.Add (StartView.Instance.ConnectPrice);
		foreach(Text text in connectRewardTexts){
			text.text = ProgressManager.data.fbConnectReward.ToString();
		}
	}
		
	/// <summary>
	/// Does nothing while ConnectionTest.lastResult is false, so no SDK setup happens offline. When
	/// the SDK is already initialized, OnInit runs directly so the login check still happens.
	/// </summary>
	public void Init(){
		if (ConnectionTest.lastResult) {
			if (!FB.IsInitialized) {
				Log ("Init...");
				FB.Init (OnInit, OnHideUnity);
			} else {
				Log ("already Init!");
				OnInit ();
			}
		}
	}

	/// <summary>
	/// Called by FB.Init or directly by Init. ActivateApp runs on each successful init. A saved
	/// login goes straight to AfterLogin; otherwise PlayFabManager.Login runs without Facebook.
	/// </summary>
	private void OnInit() {
		if (FB.IsInitialized) {
			Log ("Init completed: Is user logged in? " + FB.IsLoggedIn);

			FB.ActivateApp ();

			if (FB.IsLoggedIn) {
				AfterLogin();
			}else{
				PlayFabManager.Login ();
			}

		} else {
			Log ("Failed to Initialize the Facebook SDK");
		}
	}

	/// <summary>
	/// The SDK calls this when its overlays cover or uncover the game. A time scale of 0 freezes
	/// time-based gameplay until the game is shown again.
	/// </summary>
	private void OnHideUnity(bool isGameShown) {
		if (!isGameShown) {
			Time.timeScale = 0;
		}
		else {
			Time.timeScale = 1;
		}
	}

	// Login

	public void Login() {
		// Checked before the SDK is asked, so an offline player sees the connection error instead
		// of a login dialog.
		if (!ConnectionTest.IsInternetConnectionByUnity()) {
			GameCore.uiManager.errorView.ShowConnectionError ();
			return;
		}
			
		Log ("Login...");
		List<string> perms = new List<string>() {"public_profile","user_friends"};
		FB.LogInWithReadPermissions (perms, OnLogin);
	}

	/// <summary>
	/// Stops on an error. Otherwise LoginSecond asks for publish permissions one second later.
	/// </summary>
	public void LoginNext(ILoginResult result) {
		if (result.Error != null) {
			Log ("OnLogin: Error " + result.Error);
			return;
		}

		Log ("LoginNext...");
		StartCoroutine (LoginSecond ());
	}

	IEnumerator LoginSecond(){
		yield return new WaitForSeconds (1f);

		List<string> perms = new List<string>(){"publish_actions"};
		// Reuses OnLogin, so a successful publish login also goes through AfterLogin.
		FB.LogInWithPublishPermissions(perms, this.OnLogin);
	}
		
	private void OnLogin(ILoginResult result) {
		Log ("Login Result: error = " + result.Error + ", cancelled = " + result.Cancelled);

		// Decides by FB.IsLoggedIn rather than by result.Error or Cancelled, which are only
		// logged.
		if (FB.IsLoggedIn) {
			AfterLogin ();
		} else {
			Log ("User cancelled login");
		}
	}

	/// <summary>
	/// Logs every granted permission, then reports whether publish_actions is among them. It needs
	/// a current access token.
	/// </summary>
	private bool CheckPublishPermision(){
		AccessToken token = AccessToken.CurrentAccessToken;
		Log ("UserId: " + token.UserId);
		foreach (string perm in token.Permissions) {
			Log ("Permission: "+perm);
		}

		if (AccessToken.CurrentAccessToken.Permissions.Contains ("publish_actions")) {
			Log ("Have publish actions!");
			return true;
		} else {
			Log ("No publish actions...");
			return false;
		}
	}

	/// <summary>
	/// Shows the loading panel, which OnSuccessAfterLogin or OnErrorAfterLogin hides, and starts
	/// the profile request. The uiManager check allows a call before the UI exists.
	/// </summary>
	public void AfterLogin(){
		if (GameCore.uiManager != null) {
			GameCore.uiManager.loadingPanel.SetVisible ();
		}
		GetMySelf ();
	}

	/// <summary>
	/// Hides the loading panel and refreshes only the views that are open: the start view when it
	/// is active, otherwise each visible game view in turn. A start view with connectPlay set also
	/// begins play.
	/// </summary>
	public void OnSuccessAfterLogin(){
		if (GameCore.uiManager != null) {
			GameCore.uiManager.loadingPanel.SetInVisible ();
		}

		if(StartView.Instance.gameObject.activeSelf){
			Log ("AfterLogin StartView UpdateStartView");
			StartView.Instance.UpdateStartView();
			if (StartView.Instance.connectPlay) {
				StartView.Instance.OnPlay ();
			}
		}else{
			if(GameCore.uiManager.IsGalleryView){
				Log ("AfterLogin IsGalleryView");
				GameCore.uiManager.galleryView.UpdateGallery();
			}

			if (GameCore.uiManager.IsSagaView) {
				Log ("AfterLogin IsSagaView GetScores");
			}

			if(GameCore.uiManager.heartShopView.isVisible){
				Log ("AfterLogin heartShopView");
				FacebookInGame.Instance.GetInvitableFriends ();
			}

			if(GameCore.uiManager.coinsShopView.isVisible){
				Log ("AfterLogin coinsShopView");
				GameCore.uiManager.coinsShopView.FacebookConnected();
			}

			if (GameCore.uiManager.IsOptions) {
				Log ("AfterLogin optionView");
				GameCore.uiManager.optionView.UpdateContent();
			}

			if (GameCore.uiManager.levelUp.RewardPanel.activeSelf) {
				GameCore.uiManager.levelUp.UpdateRewardPanel ();
			}
		}

		// The flag is cleared before the gift is shown, so the connect bonus is handed out once.
		if (ProgressManager.save.isFacebookBonus) {
			ProgressManager.save.isFacebookBonus = false;
			GameCore.uiManager.giftView.ShowGift (GiftType.money, ProgressManager.data.fbConnectReward);
		}
	}

	/// <summary>
	/// Shows the connection error, hides the loading panel and logs out, which also removes
	/// Facebook through PlayFabManager.
	/// </summary>
	public void OnErrorAfterLogin(){
		Log ("OnErrorAfterLogin...");

		GameCore.uiManager.errorView.ShowConnectionError ();
		GameCore.uiManager.loadingPanel.SetInVisible ();
		LogOut ();
	}

	// Logout

	public void LogOut() {
		Log ("LogOuting...");

		FB.LogOut ();
		// IsLoggedIn is read right after FB.LogOut. Only when it reports logged out are the
		// PlayFabManager data and the open views updated.
		if (!FB.IsLoggedIn) {
			PlayFabManager.SetUserData ();
			PlayFabManager.RemoveFacebook ();

			Log ("LogOut Success!");
			if (GameCore.uiManager != null) {
				GameCore.uiManager.errorView.ShowFBLogOut ();
			}

			if (StartView.Instance.gameObject.activeSelf) {
				StartView.Instance.UpdateStartView ();
			}

			if (GameCore.uiManager.IsOptions) {
				GameCore.uiManager.optionView.UpdateContent ();
			}

			if (GameCore.uiManager.IsSagaView) {
				Log ("LogOut Success!");

				GameCore.uiManager.sagaView.ClearFriends();
				GameCore.uiManager.friendsPanel.UpdatePanel ();
			}

			if (GameCore.uiManager.levelUp.RewardPanel.activeSelf) {
				GameCore.uiManager.levelUp.UpdateRewardPanel ();
			}

		} else {
			Log ("LogOut Still logIn!");
		}
	}

	private void Log(string _text){
		Debug.Log ("FACEBOOK: " + _text);
	}

	// FRIENDS

	public List<FBfriend> GetFriendsList(){
		return friendsList;
	}

	/// <summary>
	/// Asks for the app's scores. ScoresCallback turns the reply into friendsList.
	/// </summary>
	public void GetScores(){
		FB.API("/app/scores?fields=score,user.limit(50)", HttpMethod.GET, ScoresCallback);
	}
	private void ScoresCallback(IGraphResult result) {
		if (result.Error != null) {
			Log ("OnScore: Error "+result.Error);
			return;
		}
		Log ("OnScore: "+result.RawResult.ToString());

		// Expects a data array whose entries hold a score and a user object with id and name. A
		// missing key throws, which can leave friendsList partly filled.
		Dictionary<string,object> dict = Json.Deserialize(result.RawResult) as Dictionary<string,object>;
		List<object> queryData = (List<object>) dict["data"];

		friendsList = new List<FBfriend> ();
		Log("OnScore: total = "+queryData.Count);
		foreach (object entry in queryData){

			Dictionary<string,object> entryDict = (Dictionary<string,object>) entry;
			Dictionary<string,object> userDict = (Dictionary<string,object>) entryDict["user"];

			FBfriend friend = new FBfriend ();

			friend.id = userDict["id"].ToString ();
			friend.name = userDict["name"].ToString ();

			friend.score = entryDict["score"].ToString ();

			friendsList.Add (friend);
		}
		Log ("OnScore: friendsList total = " + friendsList.Count);

		// Each asked id that now shows up among score users is removed from the save and counted
		// with SendFriendsAdded. Looping over a ToArray copy lets Remove run inside the loop.
		// Example: asked ids a and b with user b in the list leaves only a and sends one event.
		foreach(FBfriend friend in friendsList){
			foreach (string askedId in ProgressManager.save.facebookAskedIds.ToArray ()) {
				if(friend.id == askedId){
					ProgressManager.save.facebookAskedIds.Remove (askedId);
					Statistic.Instance.SendFriendsAdded ();
				}
			}
		}
	}

	/// <summary>
	/// Posts the score as a string form field. OnScore only logs the reply.
	/// </summary>
	public void SetScore(float score){
		Dictionary<string, string> scoreData = new Dictionary<string, string>() {{"score", score.ToString()}};
		Log ("SetScore: "+score.ToString());
		FB.API ("/me/scores", HttpMethod.POST, OnScore, scoreData);
	}

	void OnScore(IGraphResult result) {
		Log ("OnScore: "+result.RawResult.ToString());
	}

	/// <summary>
	/// Resets mySelf to pending before the request, so readers see pending until OnMySelf sets
	/// waiting_picture or canceled.
	/// </summary>
	public void GetMySelf(){
		mySelf = new FBfriend ();
		mySelf.status = FBstatus.pending;
		FB.API ("me", HttpMethod.GET, OnMySelf);
	}

	/// <summary>
	/// Errors and cancels both end in OnErrorAfterLogin. On success, id and name are read from the
	/// profile and the current token is passed to PlayFabManager.LoginWithFacebook.
	/// </summary>
	void OnMySelf(IGraphResult result){
		if (result.Error != null) {
			Log ("OnMySelf: Error "+result.Error);
			OnErrorAfterLogin ();
			return;
		}

		Log ("OnMySelf: "+result.RawResult.ToString());

		if (result.Cancelled) {
			mySelf.status = FBstatus.canceled;
			OnErrorAfterLogin ();
		} else {

			IDictionary<string, object> profile = Json.Deserialize (result.RawResult) as Dictionary<string, object>;
			mySelf.id = (string)profile ["id"];
			mySelf.name = (string)profile ["name"];
			mySelf.status = FBstatus.waiting_picture;

			AccessToken token = AccessToken.CurrentAccessToken;
			if (!ProgressManager.CheckIsFacebookId (mySelf.id)) {
			}
			// Login
			PlayFabManager.LoginWithFacebook (token.TokenString);
		}
	}

	/// <summary>
	/// Requests id, name and picture for friends. OnFriendsLists rebuilds friendsList from the
	/// reply.
	/// </summary>
	public void GetFriendsLists(){
		FB.API ("/me/friends?fields=id,name,picture", HttpMethod.GET, OnFriendsLists);
	}

	private void OnFriendsLists(IGraphResult result){
		Log ("OnFriendsLists "+result.RawResult.ToString ());

		Dictionary<string,object> dict = Json.Deserialize(result.RawResult) as Dictionary<string,object>;
		List<object> queryData = (List<object>) dict["data"];

		friendsList = new List<FBfriend>();

		Log ("OnFriendsLists " + queryData.Count);
		if (queryData != null && queryData.Count > 0) {
			foreach (object entry in queryData){

				Dictionary<string,object> entryDict = (Dictionary<string,object>) entry;
				// Each entry must carry picture.data, which the request asks for; an entry without
				// it throws and stops the whole list.
				Dictionary<string,object> picDict = (Dictionary<string,object>) entryDict["picture"];
				Dictionary<string,object> picDataDict = (Dictionary<string,object>)picDict["data"];

				Log ("OnFriendsLists _friendDict");

				FBfriend friend = new FBfriend ();

				// A missing id, name or url becomes an empty string through getDataValueForKey.
				friend.id = getDataValueForKey (entryDict, "id");
				friend.name = getDataValueForKey (entryDict, "name");
				friend.pictureUrl = getDataValueForKey (picDataDict, "url");

				friendsList.Add (friend);
			}
		}
		Log ("App Friends Total = " + friendsList.Count);
	}

	private void OnFriendsPicture(IGraphResult result){
		Log ("OnFriendsPicture: "+result.RawResult.ToString());
	}

	public List<FBfriend> GetInvitableFriendsList(){
		return invitableFriendsList;
	}

	/// <summary>
	/// Asks for up to 200 invitable friends. The reply rebuilds invitableFriendsList.
	/// </summary>
	public void GetInvitableFriends(){
		FB.API ("/me/invitable_friends?limit=200", HttpMethod.GET, OnInvitableFriends);
	}

	private void OnInvitableFriends(IGraphResult result){
		if (result.Error != null) {
			Log ("OnInvitableFriends: Error "+result.Error);
			return;
		}
		Log ("OnInvitableFriendsLists "+result.RawResult.ToString ());

		Dictionary<string,object> dict = Json.Deserialize(result.RawResult) as Dictionary<string,object>;
		List<object> queryData = (List<object>) dict["data"];

		invitableFriendsList = new List<FBfriend>();

		if (queryData != null && queryData.Count > 0) {
			foreach (object entry in queryData){

				Dictionary<string,object> entryDict = (Dictionary<string,object>) entry;
				Dictionary<string,object> picDict = (Dictionary<string,object>) entryDict["picture"];
				Dictionary<string,object> picDataDict = (Dictionary<string,object>)picDict["data"];

				FBfriend friend = new FBfriend ();

				friend.id = getDataValueForKey (entryDict, "id");
				friend.name = getDataValueForKey (entryDict, "name");
				friend.pictureUrl = getDataValueForKey (picDataDict, "url");

				invitableFriendsList.Add (friend);
			}
		}
		Log ("Invitable Friends Total = " + invitableFriendsList.Count);

		// Runs after the list is in place, because the panel reads it through
		// GetInvitableFriendsList.
		GameCore.uiManager.friendsAskPanel.UpdatePanel ();
	}

	/// <summary>
	/// Sends one app request to the given ids. The callback reads the to list from the reply and
	/// passes it to the ask panel's AskSuccess. A reply without to changes nothing.
	/// </summary>
	public void RequestFriends(IEnumerable<string> invitableIds){
		FB.AppRequest(
			message: "Come play this great game!",
			filters: null,
			excludeIds:null,
			maxRecipients:null,
			data:string.Empty,
			title: "Fancy Cakes",
			to: invitableIds,
			callback: delegate (IAppRequestResult next_result) {
				Log ("OnRequestFriends "+next_result.RawResult);
				var resDict = Json.Deserialize(next_result.RawResult) as Dictionary<string,object>;
				object sendIds;
				if (resDict.TryGetValue ("to", out sendIds)) {
					Log ("OnRequestFriends send_num=" + ((List<object>)sendIds).Count);
					GameCore.uiManager.friendsAskPanel.AskSuccess((List<object>)sendIds);
				}
			}
		);
	}

	// Invate

	public void AppInvate(){
		var tAppLinkUri = new Uri("https://fb.me/APP_LINK_ID"); 
		var tPreviewImageUri = new Uri("http://i.imgur.com/zkYlB.jpg"); 
		FB.Mobile.AppInvite(tAppLinkUri, tPreviewImageUri, OnInviteCallback);
	}

	public void OnInviteCallback(IAppInviteResult result){
		Log("OnInviteCallback "+result.RawResult);
	}

	// SHARE

	public void FeedShare(){ // data from https://developers.facebook.com/docs/graph-api/reference/v2.6/user/feed
		// The player's own feed is the target through mySelf.id, which OnMySelf fills.
		string link = string.Empty;
		link = "https://play.google.com/store/apps/details?id=" + ProgressManager.data.marketIdAndroid;

		Uri linkUrl = new Uri (link);
		string linkName = "Fancy Cakes!";
		string caption = "THE GAME";
		FB.FeedShare (mySelf.id, linkUrl, linkName, caption, string.Empty, null, string.Empty, OnShare);
	}

	/// <summary>
	/// Coroutine that takes the screenshot, waits one frame, then shares only if a file exists at
	/// the returned path.
	/// </summary>
	public IEnumerator SharePhoto(){
		string path = GameCore.cameraScreenShot.TakePhoto ();
		yield return null;

		if(File.Exists(path)){
			Log ("SharePhoto: "+path);
			FeedSharePhoto (path);
		}
	}

	/// <summary>
	/// photoPath is only logged. The post's picture is the fixed photoUri.
	/// </summary>
	public void FeedSharePhoto(string photoPath){ // data from https://developers.facebook.com/docs/graph-api/reference/v2.6/user/feed
		string link = string.Empty;
		link = "https://play.google.com/store/apps/details?id=" + ProgressManager.data.marketIdAndroid;

		Log ("Try SharePhoto: "+photoPath);
		Uri linkUrl = new Uri(link);
		string linkName = "Fancy Cakes!";
		string caption = string.Empty;
		Uri photoUri = new Uri("https://cdn.example/fancy_cakes/facebook_canvas/sharePhoto.png");
		FB.FeedShare (mySelf.id, linkUrl, linkName, caption, string.Empty, photoUri, string.Empty, OnShare);
	}

	/// <summary>
	/// Posts straight to the player's feed through the Graph API with fixed text, picture and link.
	/// OnGraphShare only logs the reply.
	/// </summary>
	public void ShareGraphAPI(){ // data from https://developers.facebook.com/docs/graph-api/reference/v2.6/user/feed
		string queryLink = "/me/feed";
		HttpMethod method = HttpMethod.POST;
		FacebookDelegate<IGraphResult> callback = OnGraphShare;

		Dictionary<string, string> queryParams = new Dictionary<string, string>()
		{
			{"message", "Level Comlete"},
			{"name", "Fancy Cakes"},
			{"description", "Super Tasty cakes!"},
			{"picture", "https://cdn.example/fancy_cakes/facebook_canvas/CanvasBG.png"},
			{"link", "https://itunes.apple.com/app/idAPP_STORE_ID"}
		};

		FB.API (queryLink,method,callback,queryParams);
	}

	/// <summary>
	/// Uploads the given bytes as a multipart image field with the file name picture.png, and the
	/// caption in name, to the player's photos.
	/// </summary>
	public void SharePhotoGraphAPI(byte[] screenshot){ // data from https://developers.facebook.com/docs/graph-api/reference/v2.6/user/feed
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddBinaryData("image", screenshot, "picture.png");
		wwwForm.AddField("name", "Fancy Cakes! \nhttps://itunes.apple.com/app/idAPP_STORE_ID");
		FB.API("me/photos", HttpMethod.POST, OnGraphShare,wwwForm);
	}

	/// <summary>
	/// Opens the share dialog for ProgressManager.data.linkShareGif. OnShare records the outcome.
	/// </summary>
	public void ShareLink(){ // data from android
		Uri linkUri = new Uri (ProgressManager.data.linkShareGif);
		string linkName = "Fancy Cakes!";
		string caption = "Play Now!";
		FB.ShareLink (linkUri, linkName, caption, null, OnShare);
	}

	/// <summary>
	/// A cancel or an error counts as a cancelled share, and a post id counts as a post.
	/// </summary>
	public void OnShare(IShareResult result){
		Log ("OnShare "+result.RawResult);

		if(result.Cancelled || !String.IsNullOrEmpty(result.Error)) {
			Statistic.Instance.SendShareCancel ();
		} else if(!String.IsNullOrEmpty(result.PostId)) {
			Statistic.Instance.SendSharePost ();
		} else {
			//doesnt mean share success! no id here
			Debug.Log ("ShareLink success!");
			Statistic.Instance.SendSharePost ();
		}
	}

	public void OnGraphShare(IGraphResult result){
		Log ("OnGraphShare "+result.RawResult);
	}

	// HELPER METHODS

	private string getDataValueForKey(Dictionary<string, object> dict, string key){
		object value;

		if (dict.TryGetValue(key, out value)) {
			return (string)value;
		}

		return string.Empty;
	}

	/// <summary>
	/// Puts defaultPic in place for an empty id. Otherwise it fetches the picture URL and hands it
	/// to LoadPicture. A sprite that is neither empty nor defaultPic is only logged as an error and
	/// is still replaced.
	/// </summary>
	public void UpdatePicture(string _id, Image _image){
		if(string.IsNullOrEmpty(_id)){
			_image.sprite = defaultPic;
			return;
		}

		if(_image.sprite != null && _image.sprite.name != defaultPic.name){
			Debug.LogError ("OnUpdatePicture: picture already set, name = "+_image.sprite.name);
		}

		// With redirect=false the reply is JSON whose data.url points at the image. A request
		// error leaves defaultPic.
		FB.API (GetPictureURL (_id, 128, 128, null), HttpMethod.GET, delegate(IGraphResult pictureResult) { 
			if (pictureResult.Error != null)
			{
				Log ("OnUpdatePicture: Error "+pictureResult.Error);
				_image.sprite = defaultPic;
				return;
			}
			Log ("OnUpdatePicture: "+pictureResult.RawResult.ToString());

			IDictionary<string, object> result = Json.Deserialize(pictureResult.RawResult) as Dictionary<string, object>;
			Dictionary<string,object> data = result["data"] as Dictionary<string,object>;

			string pictureUrl = (string)data["url"];
			LoadPicture(pictureUrl, _image);
		});
	}

	/// <summary>
	/// Builds the relative picture path. Example: id 42, 128 by 128 and no type gives
	/// /42/picture?g&amp;width=128&amp;height=128&amp;redirect=false. Because redirect=false is
	/// always appended, the query is never empty.
	/// </summary>
	private string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
	{
		string url = string.Format("/{0}/picture", facebookID);
		string query = width != null ? "&width=" + width.ToString() : "";
		query += height != null ? "&height=" + height.ToString() : "";
		query += type != null ? "&type=" + type : "";
		query += "&redirect=false";
		if (query != "")
			url += ("?g" + query);
		return url;
	}

	//	Picture load from URL

	public void LoadPicture(string _url, Image _image){
		StartCoroutine (LoadPictureCourutine(_url, _image));
	}

	/// <summary>
	/// Downloads the URL with WWW and turns the texture into a sprite covering the whole texture,
	/// with its pivot at the bottom-left corner. A null texture leaves defaultPic. The WWW is
	/// disposed after use.
	/// </summary>
	private IEnumerator LoadPictureCourutine(string _url, Image _image){
		WWW www = new WWW (_url);
		yield return www;

		if (www.texture != null) {
			Log ("OnLoadPicture: Picture Load Successfull!");
			_image.sprite = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2 (0, 0));
		} else {
			Log ("OnLoadPicture: No Picture... Set default");
			_image.sprite = defaultPic;
		}
		www.Dispose ();
	}
}
