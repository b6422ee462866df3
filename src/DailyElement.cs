/*
 * Shows one day slot of the daily gift strip in one of three looks, which DailyGiftView picks by
 * comparing the slot's index with the current streak day.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyElement : MonoBehaviour {
    public int reward;
    public Image select;
    public Image backImage;
    public Image giftImage;
    public Text giftText;

    public void SetActiveState() {
        backImage.gameObject.SetActive(false);
        select.gameObject.SetActive(true);
        giftImage.color = new Color(1,1,1,1);
    }

    public void SetPassedState() {
        backImage.gameObject.SetActive(true);
        select.gameObject.SetActive(false);
        // Passed slots dim the gift to half alpha and future slots keep full alpha; that alpha is
        // the only difference between the two looks.
        giftImage.color = new Color(1, 1, 1, 0.5f);
    }

    public void SetFutureState() {
        backImage.gameObject.SetActive(true);
        select.gameObject.SetActive(false);
        giftImage.color = new Color(1, 1, 1, 1f);
    }

}
