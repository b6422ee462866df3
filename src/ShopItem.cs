/*
 * Holds one shop entry's data and UI references. BuyItem passes the entry to its
 * ShopViewController, whose ShopBuyItem override decides what buying does.
 */
using UnityEngine;
using UnityEngine.UI;


public class ShopItem : MonoBehaviour {

    public ShopViewController Shop;
    public string id;
    public string name;
    public string description;
    public int amount;
    public string price;
    public Button buy_button;
    public Text price_label;
    public Text name_label;
    public Text desc_label;
    public Image picture;
    public GameObject promo;

    public void BuyItem()
    {
        Shop.ShopBuyItem(this);
    }
}
