/*
 * Drives the options dialog. Opening refreshes the sound and music toggles, account ID, build
 * number and login button text from saved state before playing the open animation. Toggle buttons
 * flip their toggle and pass the new state to the sound or music manager. Reset takes two
 * press-and-hold steps: holding one button for two seconds opens ResetWindow, and holding the
 * reset button for two seconds resets the grid and closes the dialog. Releasing early stops the
 * wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;


public class OptionViewController : MonoBehaviour {

    public Animation animation;
    public Text playFabID;
    public Text version;

    public GameObject ResetWindow;

    public GameObject ConfirmPanel;

    [Header("Components")]
    public OptionToggle soundToggle;
    public OptionToggle musicToggle;
    public Text facebookText;

  
    public void SetVisible() {
        GameCore.uiManager.IsOptions = true;
        UpdateContent();

        this.gameObject.SetActive(true);
        animation.PlayFromStart("ModalOptionOpen");
    }

    public void SetInVisible() {
        animation.PlayFromEnd("ModalOptionOpen");
        Invoke("Hide", animation["ModalOptionOpen"].length);
    }

    public void Hide() {
        GameCore.uiManager.IsOptions = false;
        this.gameObject.SetActive(false);
    }

    public void UpdateContent() {
        soundToggle.SetState(ProgressManager.save.isSound);
        musicToggle.SetState(ProgressManager.save.isMusic);
        playFabID.text = "User ID: " + PlayFabManager.GetAccountId();
        version.text = "ver. " + CurrentBundleVersion.build;
        if (FB.IsLoggedIn) {
            facebookText.text = "LogOut";
        } else {
            facebookText.text = "Connect";
        }
            
    }

    public void ButtonSoundClick() {
        // The value ChangeState returns is passed on as the new sound state.
        SoundManager.Active.SoundOnOff(soundToggle.ChangeState());
    }

    public void ButtonMusicClick() {
        MusicManager.Active.MusicOnOff(musicToggle.ChangeState());
    }

    public void ButtonFacebookClick() {
        if (FB.IsLoggedIn) {
            // A logged-in user is asked to confirm first; the logout itself happens in
            // OnConfirmLogOutButton.
            ConfirmPanel.gameObject.SetActive(true);
        } else {
            FacebookInGame.Instance.Login();
        }
        UpdateContent();
    }


    public void ButtonLanguageClick() {
        LanguageControler.Instance.CheckVisiblity();
    }

    public void ButtonClearField() {
        SetInVisible();
        Grid.Instance.RestartAll();
    }

    public void ButtonResetClick() {
        ResetWindow.SetActive(true);
    }

    public void StartHoldShowReset() {
        Debug.Log("Start SHOW RESET");
        // The coroutine is started by name so that StopHoldShowReset can stop it by the same name,
        // since stopping by name works only on coroutines started by name.
        StartCoroutine("WaitToShowReset");
    }

    public void StopHoldShowReset() {
        Debug.Log("Stop SHOW RESET");
        StopCoroutine("WaitToShowReset");
    }

    IEnumerator WaitToShowReset() {
        yield return new WaitForSeconds(2.0f);
        ButtonResetClick();
    }

    public void StartHoldReset() {
        Debug.Log("Start RESET");
        StartCoroutine("WaitToReset");
    }

    public void StopHoldReset() {
        Debug.Log("Stop RESET");
        StopCoroutine("WaitToReset");   
    }

    IEnumerator WaitToReset() {
        yield return new WaitForSeconds(2.0f);
        ResetField();
    }

    public void ResetField() {
        Debug.Log("RESETING...");
        ResetWindow.SetActive(false);
        SetInVisible();
        Grid.Instance.Reset();
    }

    public void ButtonBack() {
        SetInVisible();
    }

    public void OnOptionButton() {
        // IsOptions stays true until Hide runs, so a tap while the close animation plays is
        // treated as another close.
        if (GameCore.uiManager.IsOptions) {
            SetInVisible();
        } else {
            SetVisible();
        }
    }

    public void OnConfirmLogOutButton() {
        FacebookInGame.Instance.LogOut();
        ConfirmPanel.gameObject.SetActive(false);
    }

    public void OnConfirmNoButton() {
        ConfirmPanel.gameObject.SetActive(false);
    }

}
