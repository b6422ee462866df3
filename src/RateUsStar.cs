/*
 * One rating star that shows filled or empty and pays a single coin the first time it is rewarded.
 * It remembers the payment in PlayerPrefs under a key built from the star's num.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsStar : MonoBehaviour {
    Button button;
    
    public bool isCoinAvailable;
        
    public int num;
    public bool used;
    public Image starFill;

    private string isCoinAvailableString = "is_game_rated_star_0";


    void Awake() {
        button = GetComponent<Button>();
        SetUnUsed();
        // A stored 0, or no stored value, means the coin is still available.
        isCoinAvailable = PlayerPrefs.GetInt(isCoinAvailableString + num, 0) == 0;
    }

    public void SetUsed() {
        used = true;
        starFill.fillAmount = 1;
    }

    public void SetUnUsed() {
        used = false;
        starFill.fillAmount = 0;
    }

    public void GetCoin() {
        if (isCoinAvailable) {
            isCoinAvailable = false;
            PlayerPrefs.SetInt(isCoinAvailableString + num, 1);
            CoinGenerator.Instance.GenerateCoin(starFill.gameObject.transform.position, 1);
        }
    }
}
