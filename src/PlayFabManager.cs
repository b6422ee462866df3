using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using System;

public class PlayFabManager : MonoBehaviour
{
    public static bool enableLog = true;

    private static int limitUserData = 10;

    private static PlayFabManager _instance;
    public static PlayFabManager Instance
    {
        get { return _instance; }
    }

    public static bool isLogin = false;
    public static bool isTitleData = false;
    public static bool isUserData = false;

    public static string storeVersion = "0";

    public string PlayFabGameID;
    public static string PlayFabId;
    public static UserAccountInfo account;
    public static Dictionary<string, FriendInfo> friendsList;
    public static List<PlayerLeaderboardEntry> leaderboardList;

    private bool isUpdateUserData = false;
    private Coroutine updateUserDataCoroutine;

    private void Awake()
	{
        _instance = GetComponent<PlayFabManager>();
        PlayFabSettings.TitleId = PlayFabGameID;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true && isLogin == true)
        {
            LogEvent("GAME_Send_to_Background");
            SetUserData();
            UpdateUserStatistics();
        }
        else
        {
            LogEvent("GAME_Returning");
        }
    }

    public static void Login()
    {
        var request = new LoginWithCustomIDRequest
        {
            TitleId = PlayFabSettings.TitleId,
            CreateAccount = true,
            CustomId = SystemInfo.deviceUniqueIdentifier
        };

        PlayFabClientAPI.LoginWithCustomID(request,
            (LoginResult result) =>
            {
                PlayFabId = result.PlayFabId;
                Log("Login With CustomID: " + PlayFabId + (result.NewlyCreated ? " (new account)" : " (existing account)"));
                OnLogin();
            },
            (PlayFabError error) =>
            {
                LogError("Error logging in with Custom ID: " + error.ErrorMessage);
                OnErrorAfterLogin();
            }
        );
    }

    public static void LoginWithFacebook(string _token)
    {
        var request = new LoginWithFacebookRequest
        {
            TitleId = PlayFabSettings.TitleId,
            AccessToken = _token,
            CreateAccount = true
        };

        PlayFabClientAPI.LoginWithFacebook(request,
            (LoginResult result) =>
            {
                PlayFabId = result.PlayFabId;
                Log("Login With Facebook PlayFabID: " + PlayFabId + (result.NewlyCreated ? " (new account)" : " (existing account)"));
                OnLogin();
            },
            (PlayFabError error) =>
            {
                LogError("Error logging in with Facebook: " + error.ErrorMessage);
                OnErrorAfterLogin();
            }
        );
    }

    static void OnLogin()
    {
        isLogin = true;

        GetTitleData();
        GetUserData();
    }

    static void OnErrorAfterLogin()
    {
        isTitleData = true;
        isUserData = true;

        if (Facebook.Unity.FB.IsLoggedIn)
        {
            FacebookInGame.Instance.OnErrorAfterLogin();
        }
    }

    public static string GetAccountId()
    {
        if (account != null && account.PlayFabId != null)
        {
            return account.PlayFabId;
        }

        return PlayFabId;
    }

    public static void GetAccountInfo()
    {
        if (isLogin == false)
            return;

        GetAccountInfoRequest request = new GetAccountInfoRequest();

        PlayFabClientAPI.GetAccountInfo(request, 
            (GetAccountInfoResult result) =>
            {
                Log("Success Get Account Info: " + result.AccountInfo.Username);
                account = result.AccountInfo;

                if (Facebook.Unity.FB.IsLoggedIn)
                {
                    #if !UNITY_WEBGL
                    var accessToken = Facebook.Unity.AccessToken.CurrentAccessToken;

                    if (isLinkedFacebookAccount())
                    {
                        if (GetLinkedFacebookId() != accessToken.UserId)
                        {
                            UpdateFacebookAccount(accessToken.TokenString);
                        }
                        else
                        {
                            OnLinkFacebookAccount();
                        }
                    }
                    else
                    {
                        LinkFacebookAccount(accessToken.TokenString);
                    }
                    #endif
                }
                else if (ProgressManager.save.facebookCurrentId == "LogOut")
                {
                    RemoveFacebook();
                }
            },
            (PlayFabError error) =>
            {
                LogError("Error Get Account Info: " + error.ErrorMessage);
                OnErrorAfterLogin();
            }
        );
    }

    public static bool isLinkedFacebookAccount()
    {
        return !string.IsNullOrEmpty(GetLinkedFacebookId());
    }

    public static string GetLinkedFacebookId()
    {
        if (isLogin == false)
            return null;

        if (account != null && account.FacebookInfo != null)
        {
            return account.FacebookInfo.FacebookId;
        }

        return null;
    }

    public static void LinkFacebookAccount(string _token)
    {
        if (isLogin == false)
            return;

        LinkFacebookAccountRequest request = new LinkFacebookAccountRequest();
        request.AccessToken = _token;

        PlayFabClientAPI.LinkFacebookAccount(request,
            (LinkFacebookAccountResult result) =>
            {
                Log("Success Link Facebook Account! " + result.ToString());
                OnLinkFacebookAccount();
            },
            (PlayFabError error) =>
            {
                LogError("Error Link Facebook Account: " + error.ErrorMessage);
                OnErrorAfterLogin();
            }
        );
    }

    public static void UpdateFacebookAccount(string _token)
    {
        if (isLogin == false)
            return;

        UnlinkFacebookAccountRequest request = new UnlinkFacebookAccountRequest();

        PlayFabClientAPI.UnlinkFacebookAccount(request,
            (UnlinkFacebookAccountResult result) =>
            {
                Log("Success Unlink Facebook Account! " + result.ToString());
                if (string.IsNullOrEmpty(_token) == false)
                {
                    LinkFacebookAccount(_token);
                }
            },
            (PlayFabError error) =>
            {
                LogError("Error Unlink Facebook Account: " + error.ErrorMessage);
                OnErrorAfterLogin();
            }
        );
    }

    public static void RemoveFacebook()
    {
        Debug.Log("RemoveFacebook");
        ProgressManager.save.facebookCurrentId = "LogOut";
        ProgressManager.SaveData();

        if (account != null && account.TitleInfo != null)
        {
            if (account.TitleInfo.DisplayName != null)
            {
                if (account.TitleInfo.DisplayName.Contains("LogOut") == false)
                    UpdateUserTitleDisplayName(account.TitleInfo.DisplayName + " (LogOut)");
            }
            else
            {
                UpdateUserTitleDisplayName(GetGuestTitleDisplayName() + " (LogOut)");
            }
        }
    }

    static void OnLinkFacebookAccount()
    {
        if (
            string.IsNullOrEmpty(FacebookInGame.Instance.mySelf.name) == false &&
            account.TitleInfo.DisplayName != FacebookInGame.Instance.mySelf.name
            )
        {
            UpdateUserTitleDisplayName(FacebookInGame.Instance.mySelf.name);
        }

        GetFriends();
        SetUserData();

        FacebookInGame.Instance.OnSuccessAfterLogin();
    }

    public static string GetGuestTitleDisplayName()
    {
        return "Guest (" + PlayFabManager.PlayFabId + ")";
    }

    public static void SetGuestTitleDisplayName()
    {
        UpdateUserTitleDisplayName(GetGuestTitleDisplayName());
    }

    public static void UpdateUserTitleDisplayName(string _name)
    {
        if (isLogin == false)
            return;

        UpdateUserTitleDisplayNameRequest request = new UpdateUserTitleDisplayNameRequest();
        request.DisplayName = _name;

        PlayFabClientAPI.UpdateUserTitleDisplayName(request,
            (UpdateUserTitleDisplayNameResult result) =>
            {
                Log("Success Update User Name: " + result.DisplayName);
            },
            (PlayFabError error) =>
            {
                LogError("Error Update User Name: " + error.ErrorMessage + " name = " + _name);
            }
        );
    }

    public static void GetFriends()
    {
        if (isLogin == false)
            return;

        PlayFabClientAPI.GetFriendsList(new GetFriendsListRequest()
        {
            IncludeFacebookFriends = true,
        },
        result =>
        {
            Log("Success Get Friends: " + result.Friends.Count);

            friendsList = new Dictionary<string, FriendInfo>();

            foreach (FriendInfo friend in result.Friends)
            {
                Log(" - Friend: " + friend.FacebookInfo.FullName);

                friendsList.Add(friend.FriendPlayFabId, friend);
            }

            GetFriendLeaderboardAroundPlayer();
        },
        error =>
        {
            LogError("Error Get Friends: " + error.ErrorMessage);
        });
    }

    public static void GetFriendLeaderboardAroundPlayer()
    {
        if (isLogin == false)
            return;

        PlayFabClientAPI.GetFriendLeaderboardAroundPlayer(new GetFriendLeaderboardAroundPlayerRequest()
        {
            StatisticName = "Levels",
            MaxResultsCount = 50,
            IncludeFacebookFriends = true,
        },
        result =>
        {
            Log("Successfully get Friend Leaderboard: " + result.Leaderboard.Count);

            leaderboardList = new List<PlayerLeaderboardEntry>();

            foreach (PlayerLeaderboardEntry player in result.Leaderboard)
            {
                Log(" - Friend: " + player.DisplayName + " = " + player.StatValue);

                leaderboardList.Add(player);
            }

            if (friendsList != null && friendsList.Count > 0)
            {
                GameCore.uiManager.sagaView.UpdateFriends();
                GameCore.uiManager.friendsPanel.UpdatePanel();
            }
        }, 
        error => 
        {
            LogError("Got error getting Friend Leaderboard: " + error.ErrorDetails);
        });
    }

    public static void UpdateUserStatistics()
    {
        if (isLogin == false)
            return;

        PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest
        {
            Statistics = Statistic.Instance.GetStatisticsParams()
        },
        result => { Log("Successfully updated user Statistics"); },
        error => { LogError("Got error setting user Statistics: " + error.ErrorDetails); }
        );
    }

    public static void UpdateLeaderBoard(string _name, int _value)
    {
        if (isLogin == false)
            return;

        List<StatisticUpdate> _leaderboardStat = new List<StatisticUpdate>
            {new StatisticUpdate {StatisticName = _name, Value = _value}};

        PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest
        {
            Statistics = _leaderboardStat
        },
        result => { Log("Successfully updated user Statistics"); },
        error => { LogError("Got error setting user Statistics: " + error.ErrorDetails); }
        );
    }

    public static void GetTitleData()
    {
        if (isLogin == false)
            return;

        isTitleData = false;

        ProgressData _newGameData = new ProgressData();

        var request = new GetTitleDataRequest();

        PlayFabClientAPI.GetTitleData(request,
            (GetTitleDataResult result) =>
            {
                Log("TITLE DATA Got the following titleData: " + result.Data.Count + " items");
                try
                {
                foreach (FieldInfo field in _newGameData.GetType().GetFields())
                {
                    if (result.Data.ContainsKey(field.Name))
                    {
                        field.SetValue(field.FieldType, _newGameData, result.Data[field.Name]);
                    }
                    else
                    {
                        field.SetValue(_newGameData, field.GetValue(ProgressManager.data));
                    }
                }

                    // Only a whole set of fields replaces and saves the local game data.
                    ProgressManager.data = _newGameData;

                    ProgressManager.SaveGameData();

                    storeVersion = result.Data["storeVersion"];
                }
                catch (System.Exception e)
                {
                    LogError("GetTitleData Exception: " + e.Message);
                }

                isTitleData = true;
            },
            (PlayFabError error) =>
            {
                LogError("Got error getting titleData: " + error.ErrorMessage);
                isTitleData = true;
            }
        );
    }

    public static void GetUserData()
    {
        if (isLogin == false)
            return;
        
        isUserData = false;

    var request = new GetUserDataRequest()
        {
            PlayFabId = PlayFabId,
            Keys = null
        };
        PlayFabClientAPI.GetUserData(request,
            (GetUserDataResult result) =>
            {
                Log("USER DATA Got user data: " + result.Data.Count + " items");

                if (result.Data == null || result.Data.Count == 0)
                {
                    Log("No user data available");
                }
                else
                {
                    try
                    {

                        if (Facebook.Unity.FB.IsLoggedIn)
                        {
                            if (result.Data.ContainsKey("facebookCurrentId") && !string.IsNullOrEmpty(result.Data["facebookCurrentId"].Value))
                            {
                                if (result.Data["facebookCurrentId"].Value == ProgressManager.save.facebookCurrentId)
                                {
                                    if (result.Data.ContainsKey("isForceUpdate") && bool.Parse(result.Data["isForceUpdate"].Value) == true)
                                    {
                                        LogError("User Data - MERGE by ForceUpdate");
                                        MergeUserData(result.Data);
                                    }
                                    else if (result.Data.ContainsKey("saveNum"))
                                    {
                                        long saveNum = long.Parse(result.Data["saveNum"].Value);
                                        LogError("CHECK saveNum = " + saveNum + "/ local = " + ProgressManager.save.saveNum);

                                        if (long.Parse(result.Data["saveNum"].Value) > ProgressManager.save.saveNum)
                                        {
                                            LogError("User Data - MERGE by saveNum = " + ProgressManager.save.saveNum + " -> " + result.Data["saveNum"].Value);
                                            MergeUserData(result.Data);
                                            if (!GameCore.uiManager.IsStartView) LoadManager.Instance.LoadMainScene();
                                        }
                                        else
                                        {
                                            LogError("User Data - local save newest! Send local...");
                                            SetUserData();
                                        }
                                    }
                                }
                                else if (result.Data["facebookCurrentId"].Value == FacebookInGame.Instance.mySelf.id)
                                {
                                    LogError("User Data - MERGE by connect FacebookId = " + FacebookInGame.Instance.mySelf.id);
                                    MergeUserData(result.Data);
                                    LoadManager.Instance.LoadMainScene();
                                }
                                else
                                {
                                    LogError("User Data - not my cloud save! Send local...");
                                    ProgressManager.save.facebookCurrentId = FacebookInGame.Instance.mySelf.id;
                                    SetUserData();
                                }
                            }
                            else
                            {
                                LogError("User Data - empty cloud save! Send local...");
                                ProgressManager.save.facebookCurrentId = FacebookInGame.Instance.mySelf.id;
                                SetUserData();
                            }
                        }
                        else
                        {
                            if (result.Data.ContainsKey("facebookCurrentId") && !string.IsNullOrEmpty(result.Data["facebookCurrentId"].Value) && result.Data["facebookCurrentId"].Value != "null")
                            {
                                LogError("User Data - not my cloud save! Freeze account...");
                                RemoveFacebook();
                            }
                            else if (result.Data.ContainsKey("isForceUpdate") && bool.Parse(result.Data["isForceUpdate"].Value) == true)
                            {
                                LogError("User Data - MERGE by ForceUpdate");
                                MergeUserData(result.Data);
                            }
                            else
                            {
                                LogError("User Data - nothing to merge...");
                            }
                        }
                    }
                    catch(System.Exception e)
                    {
                        LogError("GetUserData Exception: " + e.Message);
                    }
                }
                isUserData = true;

                GetAccountInfo();
            },
            (PlayFabError error) =>
            {
                LogError("Got error retrieving user data: " + error.ErrorMessage);
                isUserData = true;
                OnErrorAfterLogin();
            }
        );
    }

    static void MergeUserData(Dictionary<string, UserDataRecord> data)
    {
        ProgressSave _newSave = new ProgressSave();

        foreach (FieldInfo field in _newSave.GetType().GetFields())
        {
            if (data.ContainsKey(field.Name))
            {
                Log("MERGE UserData " + field.Name + "=" + data[field.Name].Value);
                field.SetValue(field.FieldType, _newSave, data[field.Name].Value);
            }
            else
            {
                Log("MERGE UserData " + field.Name + "=" + field.GetValue(ProgressManager.save).ToStringExt() + " (Default)");
                field.SetValue(_newSave, field.GetValue(ProgressManager.save));
            }
        }

        _newSave.isForceUpdate = false;
        ProgressManager.save = _newSave;
        Grid.Instance.LoadGrid();
        Grid.Instance.Centroid();
        GameCore.uiManager.UpdateAllUI();
        GameCore.hintsManager.LoadHintsSave();

        ProgressManager.SaveData();
        SetUserData();
    }

    public static void SetUserData()
    {
        if (isLogin == false)
            return;

        if (ProgressManager.save.facebookCurrentId == "LogOut")
        {
            Log("DONT SEND UserData - Account LogOut");
            return;
        }

        Dictionary<string, string> data = new Dictionary<string, string>();

        data.SetValue("hintsAvailibility", ProgressManager.save.hintsAvailibility.ToStringExt());
        data.SetValue("hintsUnlockLevel", ProgressManager.save.hintsUnlockLevel.ToStringExt());

        data.SetValue("facebookIds", ProgressManager.save.facebookIds.ToStringExt());
        data.SetValue("facebookAskedIds", ProgressManager.save.facebookAskedIds.ToStringExt());

        data.SetValue("cellLevels", ProgressManager.save.cellLevels.ToStringExt());

        foreach (FieldInfo field in ProgressManager.save.GetType().GetFields())
        {
            if (!data.ContainsKey(field.Name))
            {
                data.Add(field.Name, field.GetValue(ProgressManager.save).ToStringExt());
            }
        }

        int part = 0;
        Dictionary<string, string> pack = new Dictionary<string, string>();
        foreach (string key in data.Keys)
        {
            pack.Add(key, data[key]);
            if (pack.Count >= limitUserData)
            {
                part++;
                SendUserDataPack(pack, part);
                pack = new Dictionary<string, string>();
            }
        }
        if (pack.Count > 0)
        {
            part++;
            SendUserDataPack(pack, part);
            pack = new Dictionary<string, string>();
        }
    }

    public static void SendUserDataPack(Dictionary<string, string> _data, int _part)
    {
        if (isLogin == false)
            return;

        if (ProgressManager.save.facebookCurrentId == "LogOut")
        {
            Log("DONT SEND UserData - Account LogOut");
            return;
        }

        if (_data.Count <= limitUserData)
        {
            var request = new UpdateUserDataRequest()
            {
                Data = _data
            };
            PlayFabClientAPI.UpdateUserData(request,
                (UpdateUserDataResult result) =>
                {
                    LogError("USER DATA PART "+ _part + " Successfully updated user data");
                },
                (PlayFabError error) =>
                {
                    LogError("USER DATA PART " + _part + "  error setting: " + error.ErrorDetails);
                }
            );
        }
        else
        {
            LogError("USER DATA PART " + _part + " keys overlimit: " + _data.Count);
        }
    }

    public void UpdateUserData()
    {
        isUpdateUserData = true;

        if (updateUserDataCoroutine == null)
        {
            updateUserDataCoroutine = StartCoroutine(UpdateUserDataDelay());
        }
    }

    public IEnumerator UpdateUserDataDelay()
    {
        while (isUpdateUserData)
        {
            isUpdateUserData = false;

            SetUserData();

            yield return new WaitForSeconds(60f);
        }

        updateUserDataCoroutine = null;
    }

    public static void GetCatalogItems()
    {
        if (isLogin == false)
            return;

        var catalog = new GetCatalogItemsRequest();
        catalog.CatalogVersion = "PurchaseCatalog";
        PlayFabClientAPI.GetCatalogItems(catalog, (GetCatalogItemsResult result) =>
        {
            Log("Successfully Get Catalog Items!");
            Log(result.ToString());

            foreach (var item in result.Catalog)
                Log("   Catalog " + item.ItemId);
        },
        (PlayFabError error) =>
        {
            LogError("Error Get Catalog Items: " + error.ErrorMessage);
        });
    }

    public static void GetStoreItems()
    {
        if (isLogin == false)
            return;

        var store = new GetStoreItemsRequest();
        store.CatalogVersion = "PurchaseCatalog";
        store.StoreId = "CoinsStore";
        PlayFabClientAPI.GetStoreItems(store, (GetStoreItemsResult result) =>
        {
            Log("Successfully Get Store Items!");
            Log(result.ToString());

            foreach (var item in result.Store)
                Log("   Store " + item.ItemId);
        },
        (PlayFabError error) =>
        {
            LogError("Error Get Store Items: " + error.ErrorMessage);
        });
    }

    public static void ValidateIOSReceipt(string _receipt, string _currencyCode, string _price)
    {
        if (isLogin == false)
            return;

        var validate = new ValidateIOSReceiptRequest();
        float fPrice = 0;
        float.TryParse(_price, out fPrice);
        int iPrice = (int)(fPrice * 100);

        Log("Receipt: " + _receipt);
        Log("Curency: " + _currencyCode);
        Log("Price: " + _price + " float=" + fPrice + " int=" + iPrice);
        validate.ReceiptData = _receipt;
        validate.CurrencyCode = _currencyCode;
        validate.PurchasePrice = iPrice;
        PlayFabClientAPI.ValidateIOSReceipt(validate, (ValidateIOSReceiptResult result) =>
        {
            Log("Successfully Validate IOS Receipt!");
        },
        (PlayFabError error) =>
        {
            LogError("Error Validate IOS Receipt: " + error.ErrorMessage);
            LogError("Error Validate IOS Receipt: " + error.ErrorDetails);
            LogError("Error Validate IOS Receipt: " + error.ToString());
        });
    }

    public static void LogEvent(string _name)
    {
        if (isLogin == false)
            return;

        _name = _name.Replace(' ', '_').Replace('.', '_').Replace('-', '_');

        var eventContent = new Dictionary<string, object>
        {
          {"_____PLATER_DATA_________", "ver " + CurrentBundleVersion.build },
          {"Level",ProgressManager.save.level},
          {"Score",(int)(100 * ProgressManager.save.currentScore / ProgressManager.GetLevelUpPoints(ProgressManager.save.level)) + "%"},
          {"Max cake level",ProgressManager.save.maxCakeLevel},
          {"Coins",MoneyControl.GetMoney()},
          {"Hearts",LivesControl.GetLives()},
          {"Difficulty",ProgressManager.save.difficultyNum}
        };

        var request = new WriteClientPlayerEventRequest()
        {
            Body = eventContent,
            EventName = _name
        };
        PlayFabClientAPI.WritePlayerEvent(request,(WriteEventResponse result) => 
        { 
            Log("Successfully Log Event!");

        }, (PlayFabError error) => {
            LogError("Error Log Event: " + error.ErrorMessage + " name = " + _name);
        });
    }

    private static void Log(string _text)
    {
        if (enableLog)
        {
            Debug.Log("PLAYFAB: " + _text);
        }
    }

    private static void LogError(string _text)
    {
        if (enableLog)
        {
            Debug.LogError("PLAYFAB: " + _text);
        }
    }
}
