/*
 * Runs the rate-us dialog and keeps its state in PlayerPrefs: a rated flag and the number of the
 * last star tapped. The dialog opens only while the flag is 0 and plays an idle animation until a
 * star is tapped. Tapping star n saves n, fills stars up to n and empties the rest. Rating pays
 * two coin bursts, sets the flag, and after three seconds closes the dialog and opens a store
 * link.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class RateUsView : MonoBehaviour {

    public Animation animation;


    public bool isClickedOn;

    public Button ButtonClose;
    public Button ButtonRate;
    public Button ButtonRateGrey;
    public List<RateUsStar> stars;

    private string  isRateString      = "is_game_rated_0";
    private string isClickedString = "is_game_rated_click_on_star_0";

    void Start() {
        isClickedOn = PlayerPrefs.GetInt(isClickedString, 0) != 0;
       Debug.LogError("isRated = " + PlayerPrefs.GetInt(isRateString, 1));
       Debug.LogError("CLIKED = " + PlayerPrefs.GetInt(isClickedString, 0));
       Debug.LogError("isCLIKED = " + isClickedOn);
        UpdateStars();
    }

    public void SetVisible() {
        if (PlayerPrefs.GetInt(isRateString, 0) == 0) {
            GameCore.uiManager.IsRateUsView = true;
            this.gameObject.SetActive(true);
            animation.PlayFromStart("ModalOpen");
            SoundManager.Active.PlayClip("slide_in");
            Invoke("Idle", animation["ModalOpen"].length + 0.2f);
        }
    }

    public void SetInVisible() {
        SoundManager.Active.PlayClip("slide_out");
        animation.PlayFromEnd("ModalOpen");
        Invoke("Hide", animation["ModalOpen"].length);
    }

    public void Hide() {
        GameCore.uiManager.IsRateUsView = false;
        this.gameObject.SetActive(false);
    }

    public void Idle() {
        if (!isClickedOn) {
            animation.Play("RateUsIdle");
        }
    }

    public void UpdateStars() {
        ButtonClose.gameObject.SetActive(true);
        ButtonRate.gameObject.SetActive(true);
        ButtonRateGrey.gameObject.SetActive(false);

        // The saved count is the number of filled stars: for 3, stars 0 to 2 are filled and the
        // rest are emptied. The count must not exceed stars.Count.
        for (int i = 0; i < PlayerPrefs.GetInt(isClickedString, 0); i++) {
            stars[i].SetUsed();
        }
        for (int i = PlayerPrefs.GetInt(isClickedString, 0); i < stars.Count; i++) {
            stars[i].SetUnUsed();
        }
    }

    public void OnStarClick(int num) {
        if(!isClickedOn) {
            isClickedOn = true;
        }
        PlayerPrefs.SetInt(isClickedString, num);
        StartCoroutine(StarsFill(num));

        Statistic.Instance.SendClickRateUsStar(num);
    }

    IEnumerator StarsFill(int num) {
        for (int i = 0; i < num; i++) {
            stars[i].SetUsed();
            if (stars[i].isCoinAvailable) {
                stars[i].GetCoin();
                // The pause follows only stars that pay a coin, so stars already paid fill at
                // once.
                yield return new WaitForSeconds(0.3f);
            }
        }
        for (int i = num; i < stars.Count; i++) {
            stars[i].SetUnUsed();
        }
        yield return new WaitForSeconds(0.3f);
    }

    public void OnButtonClose() {

        Statistic.Instance.SendDontRateUs(PlayerPrefs.GetInt(isClickedString, 0));
        // Closing with no star tapped sets the rated flag, so the dialog does not open again.
        // Closing after tapping leaves the flag at 0, so the dialog can reopen.
        if (PlayerPrefs.GetInt(isClickedString, 0) < 4) {
            if (PlayerPrefs.GetInt(isClickedString, 0) == 0) PlayerPrefs.SetInt(isRateString, 1);
        }

        SetInVisible();
    }

    public void OnButtonRate() {
        if (PlayerPrefs.GetInt(isRateString, 0) == 0) {
            StartCoroutine(RateCorutine());
        }
        
    }

    IEnumerator RateCorutine() {
        // The flag is set before the three-second wait, so a second tap on Rate during the wait
        // starts nothing.
        PlayerPrefs.SetInt(isRateString, 1);
        Statistic.Instance.SendRateUs(PlayerPrefs.GetInt(isClickedString, 0));

        // Coin bursts start at the second and fourth stars, so the list needs at least four stars.
        CoinGenerator.Instance.GenerateCoinsBoom(stars[1].gameObject.transform.position, 5);
        CoinGenerator.Instance.GenerateCoinsBoom(stars[3].gameObject.transform.position, 5);

        yield return new WaitForSeconds(3f);

        SetInVisible();
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + ProgressManager.data.marketIdAndroid);
    }
}
