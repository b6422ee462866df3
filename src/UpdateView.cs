using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Update prompt that shows when the store version is numerically higher than the current one, and
/// pays a reward for updating.
/// </summary>
public class UpdateView : MonoBehaviour {

    public Text RewardText;
    public Animation animation;

    public int Reward = 25;

    bool isUpdating;

    public void SetVisible() {
        GameCore.uiManager.IsUpdateView = true;
        isUpdating = false;
        this.gameObject.SetActive(true);
        animation.PlayFromStart("ModalOpen");
    }

    public void SetInVisible() {
        animation.PlayFromEnd("ModalOpen");
        Invoke("Hide", animation["ModalOpen"].length);
    }

    public void Hide() {
        GameCore.uiManager.IsUpdateView = false;
        this.gameObject.SetActive(false);
    }

    public void CheckVersion(string _store_version) {
        Version _store = null;
        Version _cur = null;
        try {
            Debug.Log("**** CheckVersion: cur=" + CurrentBundleVersion.version + " store=" + _store_version);
            // Versions are compared part by part, so "1.10" is higher than "1.9". An unparsable
            // store version yields null, so no prompt is shown.
            Version.TryParse(_store_version, out _store);
            Version.TryParse(CurrentBundleVersion.version, out _cur);
            if (_store > _cur) {
                SetVisible();
            }
        }
        catch (Exception e) {
            Debug.LogError("Exception Parse Version: " + e.Message);
        }
    }

    /// <summary>
    /// The reward is paid once a showing; a second tap during the wait does nothing.
    /// </summary>
    public void OnUpdate() {
        if (!isUpdating) {
            isUpdating = true;
            StartCoroutine(UpdateReward());
        }
    }

    public IEnumerator UpdateReward() {
        CoinGenerator.Instance.GenerateCoin(RewardText.gameObject.transform.position, Reward);
        // Waits 1.2 s so the coin effect can play before the store page takes focus.
        yield return new WaitForSeconds(1.2f);
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + ProgressManager.data.marketIdAndroid);
        SetInVisible();
    }

    public void OnLater() {
        SetInVisible();
    }
}
