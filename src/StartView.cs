/*
 * Start screen that shows a loading bar until loading ends, then login or play buttons, and routes
 * the Play press by the saved game state. SetLoading and AfterLoad switch the isLoad flag and
 * redraw through UpdateStartView; AfterLoad also clears the modal flags on the UI manager. OnPlay
 * opens the saga view or resumes an ended game or a level-up, as the save requires. It then closes
 * the window, and HideStartWindow reveals the grid after the close clip.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartView : MonoBehaviour
{
    /// <summary>
    /// This starts true, so the loading panel is shown until AfterLoad clears it.
    /// </summary>
    bool isLoad = true;
    private static StartView _instance;
    public bool connectPlay;
    public Text LoadText;
    public RectTransform LoadPanel;
    public Image LoadHadle;
    public GameObject ButtonPanel;
    public GameObject LogoPanel;
    public Button ButtonPlay;
    public Button ButtonGuest;
    public Button ButtonConnect;
    public Image ConnectReward;
    public Text ConnectPrice;
    public new Animation animation;

    public static StartView Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = GetComponent<StartView>();
    }

    public void Start()
    {
    }

    public void SetVisible()
    {
        GameCore.uiManager.IsStartView = true;
        gameObject.SetActive(true);
        UpdateStartView();
        animation.PlayFromStart("WindowOpen");
        // NewGame is called by name once the open clip has had its full length.
        Invoke("NewGame", animation["WindowOpen"].length);
    }

    public void SetInVisible()
    {
        if (!GameCore.uiManager.IsSagaView)
        {
            MusicManager.Active.PlayClip("background_game_field");
        }
        animation.PlayFromStart("WindowClose");
        Invoke("HideStartWindow", animation["WindowClose"].length);
    }

    public void SetLoading(float _percent)
    {
        isLoad = true;
        UpdateStartView();
        // The percentage is truncated, so 0.457 reads 45%.
        LoadText.text = I2.Loc.ScriptLocalization.Get("main_start_loading") + " " + ((int)(_percent * 100)) + "%";
        LoadHadle.fillAmount = _percent;
    }

    public void AfterLoad()
    {
        isLoad = false;
        GameCore.lockField = false;
        GameCore.isLvlUp = false;
        GameCore.uiManager.IsTutorial = false;

        GameCore.uiManager.IsSagaView = false;
        GameCore.uiManager.IsEndView = false;
        GameCore.uiManager.IsOptions = false;
        GameCore.uiManager.IsHintView = false;
        GameCore.uiManager.IsShop = false;
        GameCore.uiManager.IsUpdateView = false;
        GameCore.uiManager.IsFreeCoinsView = false;
        GameCore.uiManager.IsRateUsView = false;
        GameCore.uiManager.IsErrorView = false;
        GameCore.uiManager.IsLoadingView = false;
        GameCore.uiManager.IsDailyGiftView = false;
        GameCore.uiManager.IsGiftView = false;
        GameCore.uiManager.IsStartView = true;

        UpdateStartView();

        MusicManager.Active.PlayClip("background_saga");
    }

    public void HideStartWindow()
    {
        GameCore.uiManager.IsStartView = false;
        gameObject.SetActive(false);
        GameCore.uiManager.GridPanel.gameObject.SetActive(true);
    }

    public void UpdateStartView()
    {
        LoadPanel.gameObject.SetActive(isLoad);
        ButtonPanel.SetActive(!isLoad);
        LogoPanel.SetActive(!isLoad);
        ButtonPlay.gameObject.SetActive(Facebook.Unity.FB.IsLoggedIn);
        ButtonConnect.gameObject.SetActive(!Facebook.Unity.FB.IsLoggedIn);
        ButtonGuest.gameObject.SetActive(!Facebook.Unity.FB.IsLoggedIn);

        // When the last connection test failed but a login id is saved and is not the LogOut
        // marker, only Play is offered instead of the login choices.
        if (!ConnectionTest.lastResult && ProgressManager.save.facebookCurrentId != "LogOut" && ProgressManager.save.facebookCurrentId != string.Empty)
        {
            ButtonPlay.gameObject.SetActive(true);
            ButtonConnect.gameObject.SetActive(false);
            ButtonGuest.gameObject.SetActive(false);
        }
    }

    public void OnPlay()
    {
        // && binds tighter than ||, so this branch takes a level 1 save not waiting on a level-up,
        // or any save marked startNew.
        if (ProgressManager.save.level == 1 && ProgressManager.save.gameState != GameState.levelUp || ProgressManager.save.gameState == GameState.startNew)
        {
            GameCore.uiManager.sagaView.SetVisible(true);
            GameCore.uiManager.GridPanel.gameObject.SetActive(false);
        }
        else if (ProgressManager.save.gameState == GameState.endGame)
        {
            StartCoroutine(Grid.Instance.EndOfGameDelay());
        }
        else if (ProgressManager.save.gameState == GameState.restart)
        {
            GameCore.uiManager.sagaView.SetVisible(true);
        }
        else if (ProgressManager.save.gameState == GameState.levelUp)
        {
            if (ProgressManager.save.currentScore >= ProgressManager.GetLevelUpPoints(ProgressManager.save.level))
            {
                GameCore.isLvlUp = true;
                GameCore.uiManager.sagaView.SetVisible(true);
            }
            else
            {
                // A level-up state whose score does not reach the threshold is downgraded, so the
                // window just closes onto the field.
                ProgressManager.save.gameState = GameState.mainScene;
            }
        }
        SetInVisible();
        // This reads the state after the branches above, so a level 1 save downgraded from levelUp
        // to mainScene skips the daily gift.
        if (ProgressManager.save.level != 1 || ProgressManager.save.gameState == GameState.levelUp)
        {
            GameCore.uiManager.dailyGiftView.Init();
        }
    }

    public void OnConnect()
    {
        // Players who are already logged in go straight to OnPlay; otherwise the Facebook login is
        // started.
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            OnPlay();
        }
        else
        {
            FacebookInGame.Instance.Login();
        }
    }

}
