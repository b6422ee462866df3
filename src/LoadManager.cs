/*
 * Drives the start-up loading screen. Awake initialises ProgressManager. Start picks the loading
 * text font for the current language and begins loading the Main scene additively. The coroutine
 * holds scene activation back, and if the last connection test succeeded it waits for PlayFab
 * title and user data while feeding a progress value to the start view. It then activates the
 * scene, makes it the active scene and calls AfterLoad, which swaps fonts across UI texts when the
 * language needs the alternative font.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadManager : MonoBehaviour 
{
    private static LoadManager _instance;
    public StartView startView;

    public Text LoadText;

    public Font font_Oleo;
    public Font font_Fira;

    public static LoadManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = GetComponent<LoadManager>();
        ProgressManager.Init();        
    }
   
    void Start()
    {
        Debug.Log("LANGUAGE: " + I2.Loc.LocalizationManager.CurrentLanguage);
        startView.LoadText.font =  GetFontByLanguage(I2.Loc.LocalizationManager.CurrentLanguage);
        LoadMainScene();
    }

    public void LoadMainScene()
    {
        MusicManager.Active.PlayClip("background_saga");
        StartCoroutine(DisplayLoadingScreen("Main"));
    }
    
    IEnumerator DisplayLoadingScreen(string _name)
    {
        if (!startView.gameObject.activeSelf)
        {
            startView.SetVisible();
        }

        startView.SetLoading(0f);
        // If Main is already loaded, it is unloaded after a one second wait and then loaded again.
        if (SceneManager.GetSceneByName(_name).isLoaded)
        {
            yield return new WaitForSeconds(1f);
            SceneManager.UnloadScene(_name);
        }
        Application.backgroundLoadingPriority = ThreadPriority.High;
        AsyncOperation _async = new AsyncOperation();
        _async = SceneManager.LoadSceneAsync(_name, LoadSceneMode.Additive);
        // While activation is held back, the operation's progress stops at 0.9.
        _async.allowSceneActivation = false;
        float _progress = 0.1f + _async.progress;
        float _timeout = 4f;
        int _count = 0;
        float _step = 0.1f;
        // _normlz is 0.1 / 4 = 0.025, so the waiting term reaches 0.5 after 40 steps, four
        // seconds. Example: scene progress 0.9 at count 20 gives 0.45 + 0.25 + 0.1 = 0.8. The loop
        // exits only when both flags are set.
        float _normlz = _step / _timeout;
        if (ConnectionTest.lastResult == true)
        {
            while (!PlayFabManager.isTitleData || !PlayFabManager.isUserData)
            {
                _progress = 0.5f * _async.progress + 0.5f * _count * _normlz + 0.1f;
                if (_progress > 1f) _progress = 1f;
                startView.SetLoading(_progress);
                _count++;
                yield return new WaitForSeconds(_step);
            }

        }
        _async.allowSceneActivation = true;
        while (!_async.isDone)
        {            
            // Clamped because 0.1 + progress passes 1 once progress exceeds 0.9.
            _progress = 0.1f + _async.progress;
            if (_progress > 1f) _progress = 1f;
            startView.SetLoading(_progress);
            yield return null;
        }
        Scene nextScene = SceneManager.GetSceneByName(_name);
        // An additively loaded scene does not become active by itself, so it is set here when
        // valid.
        if (nextScene.IsValid()) SceneManager.SetActiveScene(nextScene);

        startView.SetLoading(1f);
        yield return new WaitForSeconds(0.5f);
        AfterLoad();
    }

    public void AfterLoad()
    {
        FacebookInGame.Instance.UpdateConectReward();
        startView.AfterLoad();
        FontSelect(I2.Loc.LocalizationManager.CurrentLanguage);
    }

    /// <summary>
    /// Turkish, Ukrainian and Russian get font_Fira. Every other language name, including unknown
    /// ones, gets font_Oleo.
    /// </summary>
    public Font GetFontByLanguage(string _language)
    {
        switch (_language)
        {
            
        case "Turkish":            
        case "Ukrainian":
        case "Russian":
                return font_Fira;        
            default:
                return font_Oleo;
        }
    }

    public void FontSelect(string _language)
    {
        // Texts are changed only when the language needs font_Fira. With font_Oleo nothing is
        // touched.
        if (GetFontByLanguage(_language) != font_Oleo)
        {
            FontChange(GetFontByLanguage(_language));
        }      
    }

    public void FontChange(Font _font)
    {
        // Passing true includes inactive objects, so hidden views get the new font too.
        Text[] uiTexts = GameCore.uiManager.GetComponentsInChildren<Text>(true);
        Text[] loadTexts = GetComponentsInChildren<Text>(true);
		Text[] sagaTexts = GameCore.uiManager.sagaView.GetComponentsInChildren<Text>(true);
        Debug.LogError("____ " + uiTexts.Length);
        foreach (Text txt in uiTexts)
        {
            txt.font = _font;
        }

        foreach (Text txt in loadTexts)
        {
            txt.font = _font;
        }

		foreach (Text txt in sagaTexts)
		{
			txt.font = _font;
		}
    }

}
