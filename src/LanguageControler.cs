/*
 * Runs the language picker: a singleton panel of LanguageElement entries plus a button showing the
 * current language. On enable it finds the element whose name matches
 * LocalizationManager.CurrentLanguage, shows it on the button and hides the panel. Choosing a
 * language the LocalizationManager knows updates the button, closes the panel, selects the
 * matching font and reloads the main scene through LoadManager.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class LanguageControler : MonoBehaviour
{
    private static LanguageControler _instance;

    public static LanguageControler Instance
    {
        get
        { return _instance; }
    }

    public Animation animation;
    public GameObject panel;

    public Text currentLanguageText;
    public Image currentLanguageImage;   

    public static LanguageElement newLanguage;
    public static LanguageElement currentLanguage;

    public List<LanguageElement> languages;

    /// <summary>
    /// SetVisible and SetInVisible act only when this flag differs from the target; Hide clears it
    /// once the close clip ends.
    /// </summary>
    private bool isVisible = true;

    void Awake()
    {
        _instance = GetComponent<LanguageControler> ();
    }

    void OnEnable()
    {
        currentLanguage = CheckCurrentLanguage();
        UpdateButton(currentLanguage);
        Hide();
    }

    public void CheckVisiblity()
    {
        if (isVisible)
        {
            SetInVisible();
        }
        else
        {
            SetVisible();
        }
    }

    public void SetVisible()
    {
        if (!isVisible)
        {
            isVisible = true;
            panel.SetActive(true);
            animation.PlayFromStart("PanelLanguageOpen");
        }
    }

    public void SetInVisible()
    {
        if (isVisible)
        {
            animation.PlayFromEnd("PanelLanguageOpen");
            // The panel is deactivated only after the reversed clip has run its length.
            Invoke("Hide", animation["PanelLanguageOpen"].length);
        }
    }

    private void Hide()
    {
        isVisible = false;
        panel.SetActive(false);
    }

    /// <summary>
    /// Matches each element's name against the current language; no match logs an error and returns
    /// null, which UpdateButton ignores.
    /// </summary>
    public LanguageElement CheckCurrentLanguage()
    {
        foreach(LanguageElement la in languages)
        {
            if (la.name == LocalizationManager.CurrentLanguage)
            {                
                return la;
            }
        }
        Debug.LogError("NO language = " + LocalizationManager.CurrentLanguage);
        return null;
    }

    public void UpdateButton(LanguageElement _lang)
    {
        if (_lang != null)
        {
            currentLanguageText.text = _lang.label.text;
            currentLanguageText.font = _lang.label.font;
        }
    }

    public void SetLanguage(LanguageElement newLang)
    {    
        if (LocalizationManager.HasLanguage(newLang.name, true, true)) {                
            newLanguage = newLang;            
            UpdateButton(newLang);
            I2.Loc.LocalizationManager.CurrentLanguage = newLang.name;
            SetInVisible();

            LoadManager.Instance.FontSelect(LocalizationManager.CurrentLanguage);
            LoadManager.Instance.LoadMainScene();          
        } else {
            Debug.LogError("NO language = " + newLang.name);
        }
    }

}
