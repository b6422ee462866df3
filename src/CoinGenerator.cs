/*
 * Flies reward coins across the UI to a target and credits money as each one lands. Awake builds a
 * fixed pool of Coin records over scene RectTransforms. GenerateCoin takes a free coin, marks it
 * inUse, labels it and hands it to iTween.MoveTo. iTween's oncomplete then calls OnCompleteMove
 * here, which credits MoneyControl and returns the coin. GenerateManyCoins splits a sum into packs
 * launched 0.1 s apart, and the boom path does the same with scene-assigned CoinsBoom objects
 * after a one-second animation. The static Instance is set in Awake, so it is null for callers
 * that run earlier.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CoinGenerator : MonoBehaviour {

	private static CoinGenerator _instance;
	
	public static CoinGenerator Instance
	{
		get { return  _instance; }
	}

	private int CoinsNumber = 0;
	private List<Coin> CoinsPull;
	public List<RectTransform> CoinsTransform; 
	/// <summary>
	/// Filled in the scene rather than in Awake; ReturnCoinBoomToPull only resets flag, visibility
	/// and position.
	/// </summary>
	public List<CoinsBoom> CoinsBoomPull;
	public GameObject CoinsTarget;

	void Awake()
	{
		_instance = GetComponent<CoinGenerator>();

		CoinsPull = new List<Coin>();
		// The pool size is fixed by the CoinsTransform list in the scene; it never grows, so in a
		// burst larger than the list the extra coins are credited at once, without flying.
		foreach (RectTransform rt in CoinsTransform) 
		{
			Coin c = new Coin();
			c.inUse = false;
			c.rectTransform = rt;
			c.rectTransform.position = new Vector2(0,0);
			c.number_of_money = 0;
			// The object is switched on before the search because GetComponentInChildren without
			// includeInactive skips inactive objects; it is hidden again right after.
			c.rectTransform.gameObject.active = true;
			c.text_element = c.rectTransform.GetComponentInChildren<Text>();
			if (c.text_element == null)
			{
				Debug.LogError("AAAAAAAA");
			}
			c.rectTransform.gameObject.active = false;
			CoinsPull.Add(c);
		}
	}

	public Coin GetCoinFromPull()
	{
		foreach (Coin _coin in CoinsPull) {
			if (!_coin.inUse)
				return _coin;
		}
		// Null means every coin is in flight; callers then credit its money at once.
		return null;
	}

	/// <summary>
	/// Clears the flag so GetCoinFromPull can hand the coin out again; number_of_money keeps its
	/// old value until the next launch overwrites it.
	/// </summary>
	public void ReturnCoinToPull(Coin old_coin)
	{
		old_coin.inUse = false;
		old_coin.rectTransform.gameObject.active = false;
		old_coin.rectTransform.position = new Vector2(0,0);
	}

	public void GenerateManyCoins(Vector2 startPos,int add_money,int coins_in_pack)
	{
		StartCoroutine (GenerateManyCoinsDelay (startPos, add_money, coins_in_pack, 0.1f));
	}

	public IEnumerator GenerateManyCoinsDelay(Vector2 startPos,int add_money,int coins_in_pack, float delay)
	{
		// For 130 money in packs of 25, steps = 5 and last = 5: five coins of 25 leave 0.1 s
		// apart, then a coin of 5 follows right after the fifth wait. A coins_in_pack of zero
		// throws DivideByZeroException.
		int steps = add_money / coins_in_pack;
		int last = add_money % coins_in_pack;


		for (int i = 0; i < steps; i++) {

			GenerateCoin(startPos, coins_in_pack);
			yield return new WaitForSeconds(delay);
		}
		if (last > 0) {
			GenerateCoin(startPos, last);
		}
	}

	public void GenerateCoin(Vector2 startPos,int add_money)
	{
		// The target position is read when the coin is launched, so moving CoinsTarget affects
		// only later coins.
		GenerateCoin (startPos, CoinsTarget.transform.position, add_money);
	}


	public void GenerateCoin(Vector2 startPos,Vector3 endPos,int add_money)
	{
		Coin NewCoin = GetCoinFromPull ();
		
		if (NewCoin != null) {
			NewCoin.inUse = true;
			NewCoin.rectTransform.gameObject.active = true;
			NewCoin.rectTransform.position = startPos;
			NewCoin.number_of_money = add_money;
			NewCoin.text_element.text = "+" + add_money;


			SoundManager.Active.PlayClip("event_coins_cake_push");

			// iTween moves the coin for 0.8 s, then sends the oncomplete message to this object
			// with the coin as its argument, so the string must match OnCompleteMove.
			Hashtable hash = new Hashtable ();
			
			hash.Add ("position", endPos);
			hash.Add ("time", 0.8f);
			hash.Add ("easetype", iTween.EaseType.easeInOutSine);
			hash.Add ("oncomplete", "OnCompleteMove");
			hash.Add ("oncompletetarget", gameObject);
			hash.Add ("oncompleteparams", NewCoin);
			
			iTween.MoveTo (NewCoin.rectTransform.gameObject, hash);
		}
		else {
			MoneyControl.AddMoney (add_money);
		}





	} 

	/// <summary>
	/// Money is credited only on landing, so the balance rises coin by coin; the same clip plays at
	/// launch and at landing.
	/// </summary>
	public void OnCompleteMove(Coin coin)
	{

		SoundManager.Active.PlayClip("event_coins_cake_push");
		MoneyControl.AddMoney (coin.number_of_money);
		ReturnCoinToPull (coin);
	}



	//BOOM
	
	public CoinsBoom GetCoinBoomFromPull()
	{
		foreach (CoinsBoom _coin in CoinsBoomPull) {
			if (!_coin.inUse)
				return _coin;
		}
		return null;
	}
	
	public void ReturnCoinBoomToPull(CoinsBoom old_coin)
	{
		old_coin.inUse = false;
		old_coin.rectTransform.gameObject.active = false;
		old_coin.rectTransform.position = new Vector2(0,0);
	}
	
	public void GenerateCoinsBoom(Vector2 startPos,int add_money)
	{
		StartCoroutine (GenerateCoinsBoom (startPos, CoinsTarget.transform.position, add_money));
	}
	
	
	public IEnumerator GenerateCoinsBoom(Vector2 startPos,Vector3 endPos,int add_money)
	{
		CoinsBoom NewCoin = GetCoinBoomFromPull ();
		
		if (NewCoin != null) 
		{
			NewCoin.inUse = true;
			NewCoin.rectTransform.gameObject.active = true;
			NewCoin.rectTransform.position = startPos;
			NewCoin.SetCoinsBoom(add_money);
			
			SoundManager.Active.PlayClip("event_coins_cake_push");
			
			// The boom is already inUse during its animation and the one-second wait, so no other
			// call can take it before it flies.
			NewCoin.GetComponent<Animation>().Play();
			
			yield return new WaitForSeconds(1);
			
			Hashtable hash = new Hashtable ();
			
			hash.Add ("position", endPos);
			hash.Add ("time", 0.8f);
			hash.Add ("easetype", iTween.EaseType.easeInOutSine);
			hash.Add ("oncomplete", "OnCompleteBoomMove");
			hash.Add ("oncompletetarget", gameObject);
			hash.Add ("oncompleteparams", NewCoin);
			
			iTween.MoveTo (NewCoin.rectTransform.gameObject, hash);
		}
		else {
			MoneyControl.AddMoney (add_money);
		}
		
		
		
		
		
	} 
	
	public void OnCompleteBoomMove(CoinsBoom coin)
	{
		
		SoundManager.Active.PlayClip("event_coins_cake_push");
		MoneyControl.AddMoney (coin.number_of_money);
		ReturnCoinBoomToPull (coin);
	}

}
