/*
 * Plain data for one coin label: its rect, text, in-use flag and amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class Coin
{
	public RectTransform rectTransform;
	public Text text_element;
	public bool inUse;
	public int number_of_money;
}
