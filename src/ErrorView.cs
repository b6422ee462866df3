/*
 * Shows one modal for errors, warnings and the logout notice. Each Show method fills the title and
 * text and then opens the dialog. OK plays the close animation, and Hide deactivates the dialog
 * once the animation ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorView : MonoBehaviour {

    public Animation animation;
    public Text title;
    public Text info;

    public void SetVisible() {
        GameCore.uiManager.IsErrorView = true;
        // Cancelling a pending Hide keeps a close that is still in progress from deactivating the
        // reopened dialog.
        CancelInvoke("Hide");
        this.gameObject.SetActive(true);
        animation.PlayFromStart("ModalOpen");
        SoundManager.Active.PlayClip("slide_in");
    }

    public void SetInVisible() {
        SoundManager.Active.PlayClip("slide_out");
        animation.PlayFromEnd("ModalOpen");
        Invoke("Hide", animation["ModalOpen"].length);
    }

    public void Hide() {
        GameCore.uiManager.IsErrorView = false;
        this.gameObject.SetActive(false);
    }
    

    public void ShowError(string text) {
        Debug.LogError("ERROR: " + text);
        title.text = I2.Loc.ScriptLocalization.Get("error_title");
        info.text = text;
        SetVisible();
    }

    public void ShowConnectionError() {
        ShowError(I2.Loc.ScriptLocalization.Get("error_text_no_internet"));
    }

    public void ShowAdsError() {
        ShowError(I2.Loc.ScriptLocalization.Get("error_text_no_ads"));
    }

    public void ShowFBLogOut() {
        // This title and the warning title are fixed text, unlike the localized error title.
        title.text = "Facebook";
        info.text = I2.Loc.ScriptLocalization.Get("error_text_fb_logout");
        SetVisible();
    }

    public void ShowWarning(string text) {
        Debug.LogError("WARNING: " + text);
        title.text = "Warning!";
        info.text = text;
        SetVisible();
    }

    public void OnOkClick() {
        SetInVisible();
    }

}
