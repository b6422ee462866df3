using UnityEngine;
using System.Collections;
using UnityEngine.UI;


/// <summary>
/// Shows a gift amount; a money gift pays its coins when taken.
/// </summary>
public class GiftView : MonoBehaviour {

    GiftType type;
    int amount;
    bool isTaken;

    public Animation animation;
    public Text giftAmount;
    public Image giftImage;


    public void SetVisible() {
        GameCore.uiManager.IsGiftView = true;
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
        GameCore.uiManager.IsGiftView = false;
        this.gameObject.SetActive(false);
    }


    public void ShowGift(GiftType _type, int _amount) {
        amount = _amount;
        type = _type;
        giftAmount.text = amount.ToString();
        isTaken = false;

        SetVisible();
    }

    /// <summary>
    /// A gift is taken once; a second tap while the dialog closes does nothing.
    /// </summary>
    public void OnTakeIt() {
        if (!isTaken) {
            isTaken = true;
            StartCoroutine(TakeGift());
        }
    }

    /// <summary>
    /// The 0.5 s delay lets the coin effect start before the dialog closes.
    /// </summary>
    public IEnumerator TakeGift() {
        if (type == GiftType.money) {
            CoinGenerator.Instance.GenerateCoin(giftImage.transform.position, amount);
        }
        
        yield return new WaitForSeconds(0.5f);
        SetInVisible();
    }



}
