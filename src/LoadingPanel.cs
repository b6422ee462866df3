/*
 * Shows a loading modal that closes itself five seconds after each SetVisible, using the same
 * slide-out animation and delayed Hide as a manual close.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingPanel : MonoBehaviour {

    public Animation animation;
    public Text text;

    public void SetVisible() {
        GameCore.uiManager.IsLoadingView = true;
        this.gameObject.SetActive(true);
        animation.PlayFromStart("ModalOpen");
        SoundManager.Active.PlayClip("slide_in");

        // Each show starts a new timer in place of an earlier show's timer and pending hide.
        StopAllCoroutines();
        CancelInvoke("Hide");
        StartCoroutine(HideAfter(5));
    }

    public void SetInVisible() {
        SoundManager.Active.PlayClip("slide_out");
        animation.PlayFromEnd("ModalOpen");
        // Hide runs only after the closing animation's length, so the object stays active while
        // the animation plays.
        Invoke("Hide", animation["ModalOpen"].length);
    }

    public void Hide() {
        GameCore.uiManager.IsLoadingView = false;
        this.gameObject.SetActive(false);
    }

    public IEnumerator HideAfter(float _time) {
        yield return new WaitForSeconds(_time);
        SetInVisible();
    }
}
