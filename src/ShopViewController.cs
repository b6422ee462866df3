/*
 * Base for modal shop panels. Opening and closing play the ModalOpen clip forward or backward,
 * play a slide sound, log an event and flag the UI manager. Subclasses supply content through
 * UpdateShop and purchases through ShopBuyItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopViewController : MonoBehaviour {

    public bool isVisible;
    public new Animation animation;

    public void SetVisible()
    {
        // isVisible makes a repeated open a no-op, and the same check in SetInVisible does this
        // for a repeated close.
        if (!isVisible)
        {
            GameCore.uiManager.IsShop = true;
            isVisible = true;
            // A close still under way must not hide the shop opened again.
            CancelInvoke("Hide");
            gameObject.SetActive(true);
            UpdateShop();
            animation.PlayFromStart("ModalOpen");
            SoundManager.Active.PlayClip("slide_in");

            GameCore.uiManager.MoneyPanel.sortingLayerName = "Modal_Effects";
            PlayFabManager.LogEvent("Shop_Open");
        }
    }

    public void SetInVisible()
    {
        if (isVisible)
        {
            isVisible = false;
            animation.PlayFromEnd("ModalOpen");
            // The object is deactivated only after the reversed clip has had its full length to
            // play.
            Invoke("Hide", animation["ModalOpen"].length);
            SoundManager.Active.PlayClip("slide_out");
            PlayFabManager.LogEvent("Shop_Close");
        }
    }

    public void Hide()
    {
        GameCore.uiManager.IsShop = false;
        gameObject.SetActive(false);

        // The money panel drops back to the Grid layer only when no other modal view still needs
        // it on top.
        if (!GameCore.uiManager.IsEndView && !GameCore.uiManager.IsSagaView && !GameCore.uiManager.IsHintView)
        {
            GameCore.uiManager.MoneyPanel.sortingLayerName = "Grid";
        }
    }

    public virtual void ShopBuyItem(ShopItem shopItem)
    {
    }

    public virtual void UpdateShop()
    {
    }
}
