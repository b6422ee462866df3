/*
 * Holds the top-panel widgets, modal view references and open-view flags, and refreshes the score,
 * level text, level cake and star fill from ProgressManager.save. Level progress is shown on two
 * bars. UpdateLevelBar restarts one coroutine per bar and keeps the handles in scoreCoroutine and
 * scoreCoroutine2, so a new update stops the previous animation. Init fills the texts, runs
 * UpdateAllUI and then checks the store version. The class also scales the saga map to the
 * screen's aspect ratio and downloads saga map images into the map views.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
	public bool IsEndView;
	public bool IsHintView;
	public bool IsOptions;
	public bool IsTutorial;
	public bool IsShop;
	public bool IsRetryView;
	public bool IsGiftView;
	public bool IsUpdateView;
	public bool IsMoneyView;
	public bool IsGalleryView;
	public bool IsSagaView;
	public bool LockTopButtons;
	public bool IsStartView;
	public bool IsFreeCoinsView;
	public bool IsRateUsView;
	public bool IsErrorView;
	public bool IsLoadingView;
	public bool IsDailyGiftView;
	#region Top Panel
	public Image LevelCake;
	public Animation LevelCakeBack;

	public Image LevelStar1;
	public Image LevelStar2;
	public Image LevelStar3;

	public Text LevelText;
	public Text ScoreText;

	public Text MoneyText;
	public Text LivesText;

	public Canvas levelPanel;
	public LevelBarController levelBar;
	public LevelBarController levelBar2;
	#endregion

	#region Modals
	public EndGameViewController endGameView;
	public RetryViewController retryView;
	public HintViewController hintModal;
	public OptionViewController optionView;
	public SagaView sagaView;
	public CoinsShopViewController coinsShopView;
	public HeartShopViewController heartShopView;
	public LevelUpControl levelUp;
	public GalleryView galleryView;
	public FriendsPanel friendsPanel;
	public FriendsAskPanel friendsAskPanel;
	public GiftView giftView;
	public UpdateView updateView;
	public FreeCoinsView freeCoinsView;
	public RateUsView rateUsView;
	public ErrorView errorView;
	public LoadingPanel loadingPanel;
	public DailyGiftView dailyGiftView;
	#endregion

	#region System Variables
	public RectTransform GameView;
	public RectTransform TopPanel;
	public RectTransform GridPanel;
	public RectTransform Background;

	public Canvas MoneyPanel;
	public Canvas LivesPanel;

	public RectTransform[] scalableItems;
	public RectTransform sagaMap;

	Coroutine scoreCoroutine;
	Coroutine scoreCoroutine2;
	#endregion

	#region Initialize
	public void Init()
	{
		#region Player Stats
		LevelText.text = ProgressManager.save.level.ToString();
		ScoreText.text = ProgressManager.save.gameScore.ToString();
		UpdateAllUI();
		#endregion

		GameCore.uiManager.updateView.CheckVersion(PlayFabManager.storeVersion);
	}

	public void UpdateAllUI()
	{
		UpdateScore(0);
		UpdateLevelText();
		UpdateLevelCake(LevelCake);
		MoneyControl.IndicateMoney();
		LivesControl.OnStart();
	}
	#endregion
	#region View Functions
	/// <summary>
	/// With a time of 2, the first bar animates over 2 s, while the second waits 2 s and then
	/// animates over 1 s. UpdateScoreImmidiately passes zeros so both bars snap.
	/// UpdateScoreTogether snaps the first bar and starts animating the second at once.
	/// </summary>
	public void UpdateScore(float time)
	{
		UpdateGameScore();
		UpdateLevelBar(levelBar, levelBar2, time, 0.5f * time, time);
	}
	public void UpdateScoreImmidiately()
	{
		UpdateLevelBar(levelBar, levelBar2, 0, 0, 0);
	}
	public void UpdateScoreTogether(float time)
	{
		UpdateLevelBar(levelBar, levelBar2, 0, time, 0);
	}

	/// <summary>
	/// Either bar may be null and is then skipped. A running animation on a bar is stopped before
	/// the new one starts.
	/// </summary>
	public void UpdateLevelBar(LevelBarController _levelIndicator1, LevelBarController _levelIndicator2, float _time1, float _time2, float _delay2)
	{
		if (_levelIndicator1 != null)
		{
			if (scoreCoroutine != null)
				StopCoroutine(scoreCoroutine);
			scoreCoroutine = StartCoroutine(SetLevelBarWithTime(_time1, _levelIndicator1));
		}
		if (_levelIndicator2 != null)
		{
			if (scoreCoroutine2 != null)
				StopCoroutine(scoreCoroutine2);
			scoreCoroutine2 = StartCoroutine(SetLevelBarAfterTime(_time2, _levelIndicator2, _delay2));
		}
	}
	IEnumerator SetLevelBarWithTime(float _time, LevelBarController _levelIndicator)
	{
		float _start = _levelIndicator.curPercent;
		// The target fill is the current score over the points needed for this level; for example,
		// 300 of 1000 gives 0.3.
		float _end = ProgressManager.save.currentScore / ProgressManager.GetLevelUpPoints(ProgressManager.save.level);
        
        // A time of 0 gives zero steps, so the loop is skipped and the bar jumps straight to _end.
        // Otherwise there is about one step per 0.05 s, and because the loop starts at i = 2, the
        // first fill shown is already two deltas past the start.
        int _step = (int)(_time / 0.05f);
		float _delta = (_end - _start) / _step;

		for (int i = 2; i <= _step; i++)
		{
			_levelIndicator.SetFillPercent(_start + _delta * i);
			yield return new WaitForSeconds(0.05f);
		}
		_levelIndicator.SetFillPercent(_end);
		yield return new WaitForSeconds(0.05f);
	}

	IEnumerator SetLevelBarAfterTime(float _time, LevelBarController _levelIndicator, float _delay)
	{
		yield return new WaitForSeconds(_delay);
        // The second bar's animation takes the place of this coroutine in scoreCoroutine2, so a
        // later UpdateLevelBar stops it through that handle, and the first bar's animation runs on
        // to its end value.
        if (scoreCoroutine2 != null)
            StopCoroutine(scoreCoroutine2);

        scoreCoroutine2 = StartCoroutine(SetLevelBarWithTime(_time, _levelIndicator));
	}
	#endregion
	#region Update him

	public void UpdateGameScore()
	{
		ScoreText.text = ProgressManager.save.gameScore.ToString();
    }

    public void UpdateLevelText()
	{
		LevelText.text = ProgressManager.save.level.ToString();
	}

	public void UpdateLevelCake(Image _levelCake)
	{
		// Shows the sprite for the highest cake level reached, then animates the stars toward it.
		_levelCake.sprite = CakesManager.Instance.GetSpriteByLevel(ProgressManager.save.maxCakeLevel);
		_levelCake.gameObject.SetActive(true);
		UpdateStars();
	}

	public void UpdateStars()
	{
		// UpdatingStars reads Cakes[i - 1], so it runs only when at least one cake exists.
		if (CakesManager.Instance.Cakes.Count > 0)
		{
			StartCoroutine(UpdatingStars());
		}
	}

	public IEnumerator UpdatingStars()
	{
		int i = 0;
		int sum = 0;
		// Adds cake layer counts until they reach maxCakeLevel, leaving i as the cake that holds
		// it; the first cake at least, so a maxCakeLevel of 0 gives it an empty fill.
		while (i < CakesManager.Instance.Cakes.Count && (i == 0 || sum < ProgressManager.save.maxCakeLevel))
		{
			i++;
			sum += CakesManager.Instance.Cakes[i - 1].Layers.Count;
		}
		// Each star holds a third of the overall fill. Image clamps fillAmount to 0..1, so the
		// average of the three stars gives the overall fill back.
		float start_fill = (LevelStar1.fillAmount + LevelStar2.fillAmount + LevelStar3.fillAmount) / 3;
		// How far maxCakeLevel reaches into cake i. With layer counts 3 and 4 and a maxCakeLevel
		// of 5, the loop stops at i = 2 with a sum of 7, giving 1 - 2/4 = 0.5: star 1 full, star 2
		// half, star 3 empty.
		float end_fill = 1 - ((float)(sum - ProgressManager.save.maxCakeLevel) / CakesManager.Instance.Cakes[i - 1].Layers.Count);
		float _steps = 20;
		float _time = 0.02f;
		float _part = (end_fill - start_fill) / _steps;
		// Twenty steps of 0.02 s move the fill from start to end, and the assignments after the
		// loop set the exact end value.
		for (i = 0; i < _steps; i++)
		{
			float fill = start_fill + _part * i;
			LevelStar1.fillAmount = 3 * fill;
			LevelStar2.fillAmount = 3 * fill - 1;
			LevelStar3.fillAmount = 3 * fill - 2;
			yield return new WaitForSeconds(_time);
		}
		LevelStar1.fillAmount = 3 * end_fill;
		LevelStar2.fillAmount = 3 * end_fill - 1;
		LevelStar3.fillAmount = 3 * end_fill - 2;
	}
	#endregion

	public void SetViewPositions()
	{
		// Constant.ratio is always the short side over the long side, in either orientation. A
		// 1080x1920 screen gives 0.5625 and a coef of 0.75, so the saga map is scaled by 0.75.
		if(Screen.height > Screen.width)
		{
			Constant.ratio = (float)Screen.width / Screen.height;
		}
		else
		{
			Constant.ratio = (float)Screen.height / Screen.width;
		}
		float coef = Constant.ratio / 0.75f;
		Debug.Log("coef=" + coef);
		Debug.Log("resol=" + Screen.width + "x" + Screen.height);
		sagaMap.localScale = new Vector3(1 * coef, 1 * coef, 1);
	}

	public void ScaleUI(Vector3 _scale)
	{
		foreach (var item in scalableItems)
		{
			item.localScale = _scale;
		}
	}

	public void DelaySetTimer()
	{
		StartCoroutine(DelaySetTimerCoroutine());
	}

	IEnumerator DelaySetTimerCoroutine()
	{
		yield return new WaitForSeconds(0.1f);
		LivesControl.SetReastoreTimerDefault();
	}

	public void ButtonSound()
	{
		SoundManager.Active.PlayButtonClick();
	}

	public void SagaLoadMaps()
	{
		if (ProgressManager.data.linkPicDownload != null)
		{
			// Only as many links as there are map images are used; extra links are ignored, and a
			// null list loads nothing.
			for (int i = 0; i < ProgressManager.data.linkPicDownload.Length; i++)
			{
				if(i < sagaView.maps.Count)
				{
					LoadImage(ProgressManager.data.linkPicDownload[i], sagaView.maps[i]);
                }
            }
		}
	}

	public void LoadImage(string url, Image img)
	{
		StartCoroutine(loadImageWWW(url, img));
	}

	public IEnumerator loadImageWWW(string url, Image img)
	{

		// Nothing is requested when the last connection test failed, the url is empty, or there is
		// no image to fill.
		if (ConnectionTest.lastResult && !string.IsNullOrEmpty(url) && img != null)
		{
			WWW www = new WWW(url);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				Texture2D texture = www.texture;
				// A texture 1000 pixels wide or less counts as no image and leaves the map
				// unchanged.
				if (texture != null && texture.width > 1000)
				{
					Debug.LogError("LoadImage " + img.name + " success (" + texture.width + "x" + texture.height + ")");
					// The sprite covers the whole texture with a centred pivot, and the image
					// colour is set to opaque white so the sprite shows at full alpha.
					Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
					img.color = new Color(1, 1, 1, 1);
					img.sprite = sprite;
				}
				else
					Debug.LogError("LoadImage " + img.name + " NO IMAGE on url = " + url);
			}
			else
				Debug.LogError("LoadImage " + img.name + " error: " + www.error);
			// The request is disposed on both the success and error paths, after its texture or
			// error has been read.
			www.Dispose();
		}
		else
			Debug.LogError("LoadImage no network");
	}
}
