/*
 * Holds one pooled coin burst: the amount that OnCompleteBoomMove later credits, and five child
 * coin images. SetCoinsBoom stores the amount and shows a set of images for each value from 1 to
 * 5; for example, 3 shows coin1, coin3 and coin5. Any other amount is still stored, but the images
 * keep their last state.
 */
using UnityEngine;

public class CoinsBoom : MonoBehaviour {

	public int number_of_money;
	public bool inUse;
	public RectTransform rectTransform;

	public GameObject coin1, coin2, coin3, coin4, coin5;

	public void SetCoinsBoom(int _num) {
		
		number_of_money = _num;
		
		switch (_num) {
			case 1:
				coin1.SetActive(true);
				coin2.SetActive(false);
				coin3.SetActive(false);
				coin4.SetActive(false);
				coin5.SetActive(false);
				break;
			case 2:
				coin1.SetActive(false);
				coin2.SetActive(true);
				coin3.SetActive(false);
				coin4.SetActive(true);
				coin5.SetActive(false);
				break;
			case 3:
				coin1.SetActive(true);
				coin2.SetActive(false);
				coin3.SetActive(true);
				coin4.SetActive(false);
				coin5.SetActive(true);
				break;
			case 4:
				coin1.SetActive(false);
				coin2.SetActive(true);
				coin3.SetActive(true);
				coin4.SetActive(true);
				coin5.SetActive(true);
				break;
			case 5:
				coin1.SetActive(true);
				coin2.SetActive(true);
				coin3.SetActive(true);
				coin4.SetActive(true);
				coin5.SetActive(true);
				break;
		}
	}
}
