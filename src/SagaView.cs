/*
 * Drives the scrolling saga map. It places the player marker on the current level point, sets each
 * point's state from saved progress, shows only the map sections near the scroll position and
 * uncovers clouds as levels advance. SetVisible opens the view and calls OnStart. On a level-up it
 * then runs UnlockNewLevel, which marks the finished point passed and walks the marker to the next
 * point; EndMovingCoroutine then opens the next-level panel. The panel stores its level in
 * tmp_level, which OnPressNewLevel writes back to saved progress before restarting. Leaderboard
 * friends are pinned to the points matching their progress.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.UI;

public class SagaView : MonoBehaviour
{
    public Animation animation;
    public Canvas parentCanvas;

    public bool isVisible;
    /// <summary>
    /// True while the marker walks between points; scrolling stays locked during the walk.
    /// </summary>
    public bool isMoving;

    /// <summary>
    /// The 1-based level the marker stands on, capped at points.Count, so its index into points is
    /// curLevel - 1.
    /// </summary>
    public int curLevel;

    public Image PlayerPhoto;
    public RectTransform Player;
    public List<Sprite> pointSprites;

    public List<SagaPoint> points;
    public List<Animation> clouds;
    public List<Image> maps;
    /// <summary>
    /// Map sections and their cloud objects, by world index. SetWorld checks bounds against
    /// mapsPull only, so cloudsPull needs at least as many entries.
    /// </summary>
    public List<GameObject> mapsPull;
    public List<GameObject> cloudsPull;

    public ScrollRect scrollRect;
    public RectTransform sagaScrollRect;
    public RectTransform sagaMap;
    public RectTransform sagaArrow;

    public GameObject sagaNextLevelPanel;
    public Text snlLevel;

    /// <summary>
    /// Level shown on the next-level panel; it is written back to saved progress when play starts
    /// from the panel.
    /// </summary>
    private int tmp_level;

	private int worldNum;

    /// <summary>
    /// Caps the level at the number of points, then derives the section from the scroll position
    /// and refreshes sections, clouds, point states and the marker. Centring comes last because it
    /// reads the marker's new position.
    /// </summary>
    public void OnStart ()
    {
		if (ProgressManager.save.level <= points.Count) {
			curLevel = ProgressManager.save.level;
		}
		else {
			curLevel = points.Count;
		}

		// Example: with 10 sections at position 0.55, worldNum is 5 and sections 4 to 6 show. At
		// the top, position 1.0 gives 10, which SetWorld skips, so only section 9 shows.
		worldNum = (int)(scrollRect.verticalNormalizedPosition * mapsPull.Count);

		UpdateWorldVisiblity (worldNum);
		UpdateClouds ();
		UpdatePointsStatus ();
		UpdatePlayerPosition ();

		CenterOnPlayer ();
    }

	public void Update ()
	{
		int _worldNum = (int)(scrollRect.verticalNormalizedPosition * mapsPull.Count);


		// The section is recomputed every frame, but visibility is redrawn only when it changes.
		if (worldNum != _worldNum) {
			worldNum = _worldNum;

			Debug.LogError ("Saga Position = " + worldNum);

			UpdateWorldVisiblity (worldNum);
		}

    }

	/// <summary>
	/// Hides every section, then shows the one at num and its neighbours on both sides, so at most
	/// three are active.
	/// </summary>
	public void UpdateWorldVisiblity (int num)
	{
		for(int i = 0; i < mapsPull.Count; i++)
		{
			SetWorld (i, false);
		}

		SetWorld (num - 1, true);
		SetWorld (num, true);
		SetWorld (num + 1, true);

	}

	/// <summary>
	/// Skips indices outside mapsPull and null entries, which lets callers pass num - 1 and num + 1
	/// at the ends.
	/// </summary>
	public void SetWorld (int i, bool visible) {
		if (i >= 0 && i < mapsPull.Count) {
			if (mapsPull [i] != null)
				mapsPull [i].SetActive (visible);

			if (cloudsPull [i] != null)
				cloudsPull [i].SetActive (visible);
		}
	}

    public void SetVisible(bool _immidiate = false)
    {
        // Runs only when the view is not already visible; a second call while visible does
        // nothing.
        if (!isVisible)
        {
            isVisible = true;

			GameCore.uiManager.IsSagaView = true;

			parentCanvas.worldCamera = Camera.main;

			// Manual scrolling is locked during a level-up so that the scripted walk controls the
			// view.
			scrollRect.vertical = !GameCore.isLvlUp;
            
            GameCore.uiManager.friendsPanel.Init ();
            
            // Logged-in players request the friend leaderboard; otherwise the friend slots and the
            // photo are reset at once.
            if (FB.IsLoggedIn)
            {
                PlayFabManager.GetFriendLeaderboardAroundPlayer ();
            }
            else {
                ClearFriends ();
            }

            gameObject.SetActive (true);
            sagaNextLevelPanel.SetActive (false);
            sagaArrow.gameObject.SetActive (false);

            OnStart ();

            if (_immidiate)
            {
                // An immediate open skips the slide animation and places the view at its resting
                // anchor.
                GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 0f);
            }
            else {
				animation.PlayFromStart ("SagaOpen");

				SoundManager.Active.PlayClip ("slide_in");
            }

            if (GameCore.isLvlUp)
            {
                StartCoroutine (UnlockNewLevel ());
            }
            else {
                // On level 1, outside the end screen, an arrow points at the first point to prompt
                // the first tap.
                if (!GameCore.uiManager.IsEndView && ProgressManager.save.level == 1)
                {
                    sagaArrow.gameObject.SetActive (true);
                    sagaArrow.anchoredPosition = points[0].rect.anchoredPosition;
                }
            }
            
            // Lifts the money and lives panels above the map; Hide puts them back on the Grid
            // layer.
            if (ProgressManager.save.level >= 0)
            {
				GameCore.uiManager.MoneyPanel.sortingLayerName = "Modal_Effects";
				GameCore.uiManager.LivesPanel.sortingLayerName = "Modal_Effects";
            }

			MusicManager.Active.PlayClip ("background_saga");
        }
    }

    public void SetInvisible()
    {
        // Plays the opening clip backwards and deactivates the view after it. The in-game music is
        // queued to follow the start jingle, delayed by the jingle's length.
        if (isVisible)
        {
            isVisible = false;

			animation.PlayFromEnd ("SagaOpen");
            Invoke("Hide", animation ["SagaOpen"].length);
            
			GameCore.uiManager.friendsPanel.SetInVisible ();

			MusicManager.Active.PlayClip ("start_level");
			Invoke ("PlayBackgroundMusic", MusicManager.Active.GetClipByName ("start_level").length);

            // On level 1 the main camera also moves 5 units toward negative z.
            if (ProgressManager.save.level == 1)
            {
                Camera.main.transform.position = new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z - 5);
            }
        }
    }

    public void Hide()
    {
		GameCore.uiManager.IsSagaView = false;

        gameObject.SetActive(false);

		GameCore.uiManager.MoneyPanel.sortingLayerName = "Grid";
		GameCore.uiManager.LivesPanel.sortingLayerName = "Grid";
    }

	public void PlayBackgroundMusic ()
	{
		MusicManager.Active.PlayClip ("background_game_field");
	}

    /// <summary>
    /// Compares each point's number with the saved level: equal means enabled, lower means passed,
    /// higher means disabled. Points whose list index reaches maxLevel are hidden; for example,
    /// with maxLevel 100, indices 100 and up are hidden.
    /// </summary>
    public void UpdatePointsStatus()
    {
        for (int i = 0; i < points.Count; i++)
        {
            if (points[i].number == ProgressManager.save.level)
            {
                points[i].state = SagaPointState.enable;
            }
            else if (points[i].number < ProgressManager.save.level)
            {
                points[i].state = SagaPointState.passed;
            }
            else {
                points[i].state = SagaPointState.disable;
            }

            points[i].UpdateState();

            if (i >= ProgressManager.data.maxLevel)
            {
                points[i].gameObject.SetActive(false);
            }
        }
    }

    public void UpdatePlayerPosition()
    {
		// Indexes with curLevel - 1, so curLevel must be at least 1; OnStart caps it at
		// points.Count.
		Player.anchoredPosition = points[curLevel - 1].rect.anchoredPosition;
    }

    public void CenterOnPlayer()
    {
		CenterOn (Player.anchoredPosition, 0);
    }

    public void CenterOnPoint(int i)
    {
        CenterOn(points[i].rect.anchoredPosition, 0.2f);
    }

    /// <summary>
    /// Converts a map y position into a normalized vertical scroll value, treating y as the
    /// distance from the map's bottom. A point within half a viewport of the bottom pins to 0, one
    /// within half a viewport of the top pins to 1, and values between are linear. Example: with a
    /// viewport of 1000, a map of 5000 and y of 2500, the value is (2500 - 500) / (5000 - 1000) =
    /// 0.5. A positive time animates the move through CenterByTime; zero sets it at once.
    /// </summary>
    public void CenterOn (Vector2 _point, float _time)
    {
        Vector2 sizeParent = 0.5f * sagaScrollRect.sizeDelta;
        Vector2 sizeMax = sagaMap.sizeDelta - sizeParent;

        if (_point.y <= sizeParent.y)
        {
            if (_time > 0)
            {
                StartCoroutine (CenterByTime (_time, 0));
            }
            else {
                scrollRect.verticalNormalizedPosition = 0;
            }
        }
        else if (_point.y >= sizeMax.y)
        {
            if (_time > 0)
            {
                StartCoroutine (CenterByTime (_time, 1));
            }
            else {
                scrollRect.verticalNormalizedPosition = 1;
            }
        }
        else {
            if (_time > 0)
            {
                StartCoroutine (CenterByTime (_time, (_point.y - sizeParent.y) / (sagaMap.sizeDelta.y - 2 * sizeParent.y)));
            }
            else {
                scrollRect.verticalNormalizedPosition = (_point.y - sizeParent.y) / (sagaMap.sizeDelta.y - 2 * sizeParent.y);
            }
        }
    }

    /// <summary>
    /// Moves in 20 equal steps of 5% of the distance, waiting 0.05 * _time between steps, so the
    /// glide takes about _time. The final assignment lands exactly on the target even if the user
    /// scrolled in the meantime.
    /// </summary>
    public IEnumerator CenterByTime (float _time, float _pointY)
    {
        float start = scrollRect.verticalNormalizedPosition;
        float end = _pointY;
        float step = (end - start) * 0.05f;

        for (int i = 0; i < 20; i++)
        {
            scrollRect.verticalNormalizedPosition += step;
            yield return new WaitForSeconds (0.05f * _time);
        }

        scrollRect.verticalNormalizedPosition = end;
    }

    public void MoveToNewLevel ()
    {
        if (!isMoving)
        {
            StartCoroutine (MoveToNewLevelCoroutine ());
        }
    }

    IEnumerator MoveToNewLevelCoroutine ()
    {
        // On level 1 the daily gift view is initialised first. One frame passes, then the walk
        // waits for as long as that view stays open.
        if (ProgressManager.save.level == 1) {
			GameCore.uiManager.dailyGiftView.Init ();

			yield return null;
		}

		while (GameCore.uiManager.IsDailyGiftView) {
			yield return null;
		}

        // On level 4 with the bonus purchase flag set, the shop tutorial runs first. The walk
        // waits until both the tutorial and the shop are closed, then waits a further 0.2 s.
        if (ProgressManager.save.level == 4 && ProgressManager.save.isBonusPurchase)
        {
            GameCore.tutorial.ShowShopTutorial ();

            while (GameCore.tutorial.ShopTutorial.gameObject.activeSelf || GameCore.uiManager.IsShop)
            {
                yield return null;
            }

            yield return new WaitForSeconds (0.2f);
        }

		// The target is clamped to the last point, so at the end of the map the marker walks to
		// where it already stands.
		int _nextLevel = curLevel + 1;

		if (_nextLevel > points.Count) {
			_nextLevel = points.Count;
		}

		// Called while curLevel still holds the old level, which is the value CheckCloudsHide
		// matches against.
		CheckCloudsHide ();

		GameObject nextPoint = points [_nextLevel - 1].gameObject;

		// The map scrolls toward the target only when it lies higher in world space than the
		// current point.
		if (points [_nextLevel - 1].transform.position.y > points [curLevel - 1].transform.position.y) {
			CenterOnPoint (_nextLevel - 1);
		}

        Debug.Log ("Saga Move from " + curLevel + " to " + _nextLevel);

		yield return new WaitForSeconds (0.5f);

		curLevel = _nextLevel;

        isMoving = true;
        scrollRect.vertical = false;

        Vector2 _start = Player.anchoredPosition;
        Vector2 _end = nextPoint.GetComponent<RectTransform>().anchoredPosition;
        // Uses 30 steps of 0.01 s. The loop stops one step short of _end, so the assignment after
        // it places the marker exactly.
        int _step = 30;
        float _time = 0.01f;

        Vector2 _delta = (_end - _start) / _step; 

        for (int i = 0; i < _step; i++)
        {
            Player.anchoredPosition = _start + _delta * i;
            yield return new WaitForSeconds (_time);
        }

        Player.anchoredPosition = _end;

        EndMoving();
    }

    public void EndMoving()
    {
        isMoving = false;
        scrollRect.vertical = true;

        StartCoroutine(EndMovingCoroutine());
    }

    IEnumerator EndMovingCoroutine()
    {
        // Enables the point numbered one above the saved level and snaps the marker onto it.
        for (int i = 0; i < points.Count; i++)
        {
            if (points[i].number == ProgressManager.save.level + 1)
            {
                points[i].state = SagaPointState.enable;
                points[i].UpdateState();
                Player.GetComponent<RectTransform>().anchoredPosition = points[i].GetComponent<RectTransform>().anchoredPosition;
            }
        }

        SoundManager.Active.PlayClip("hint_unlock");

        yield return new WaitForSeconds(0.2f);

        // For each entry in RateUsLevelsAppear that equals the saved level, shows the rate-us view
        // and waits until it closes before going on.
        foreach (var _level in ProgressManager.data.RateUsLevelsAppear)
        {
            if (ProgressManager.save.level == _level)
            {
                GameCore.uiManager.rateUsView.SetVisible();

                while (GameCore.uiManager.IsRateUsView)
                {
                    yield return null;
                }
            }
        }

		SagaNextLevelSetVisible (curLevel);
    }

    public void CheckPosition()
    {        
    }

    /// <summary>
    /// Only an enabled point opens the panel, and the panel offers curLevel rather than the tapped
    /// point's number.
    /// </summary>
    public void OnPointPress(SagaPoint _point)
    {
        if (_point.state == SagaPointState.enable)
        {
            sagaArrow.gameObject.SetActive(false);
			SagaNextLevelSetVisible (curLevel);
        }
    }

    public void OnPressNewLevel()
    {
        // Without lives, the heart shop opens and play does not start. With lives, a level-up
        // advances the grid, level 1 starts the tutorial, and any other level restores tmp_level
        // from the panel before restarting.
        if (LivesControl.GetLives () > 0) {
			sagaNextLevelPanel.SetActive (false);
			SetInvisible ();

			if (GameCore.isLvlUp) {
				Grid.Instance.LevelUp ();
			} else {
				if (ProgressManager.save.level == 1) {
					GameCore.tutorial.StartTutorial ();
				} else {
					ProgressManager.save.level = tmp_level;
					Grid.Instance.RestartAll ();
				}
			}

			// Logged after the level was written back, so the event names the level being started.
			PlayFabManager.LogEvent ("Start_Play_Level_" + ProgressManager.save.level);
		} else {
            GameCore.uiManager.heartShopView.SetVisible ();
            PlayFabManager.LogEvent("Show_No_Hearts");
		}
    }

    public void OnCloseNextLevelPanel()
    {
        sagaNextLevelPanel.SetActive(false);
        GameCore.uiManager.friendsPanel.SetInVisible();

        SoundManager.Active.PlayClip("slide_out");

		PlayFabManager.LogEvent ("Watching_Saga");
    }

    /// <summary>
    /// Waits 0.7 s, marks the point of the saved level as passed, then starts the walk to the next
    /// point.
    /// </summary>
    IEnumerator UnlockNewLevel()
    {
        yield return new WaitForSeconds(0.7f);

        for (int i = 0; i < points.Count; i++)
        {
            if (points[i].number == ProgressManager.save.level)
            {
                points[i].state = SagaPointState.passed;
                points[i].UpdateState();
            }
        }

        MoveToNewLevel();
    }

    public void SagaNextLevelSetVisible (int _level)
    {
		// Repeated calls while the panel is open change nothing, including tmp_level.
		if (!sagaNextLevelPanel.activeSelf) {
			tmp_level = _level;

			sagaNextLevelPanel.SetActive (true);

			GameCore.uiManager.friendsPanel.SetVisible ();

			snlLevel.text = I2.Loc.ScriptLocalization.Get ("saga_next_level_title") + " " + _level.ToString ();

			SoundManager.Active.PlayClip ("slide_in");
		}
    }

    /// <summary>
    /// Clones the last point 12 world units above it and numbers it points.Count + 1, counted
    /// before the clone is added; for example, with 50 points the new one is Point (51).
    /// </summary>
    public void AddNewPoint()
    {
        GameObject _lastPoint = points[points.Count - 1].gameObject;
        Vector3 _position = points[points.Count - 1].transform.position;
        int _number = points.Count + 1;

        _position.y += 12;

        GameObject newPoint = Instantiate(_lastPoint, _position, Quaternion.identity);
        newPoint.transform.parent = _lastPoint.transform.parent;
        newPoint.name = "Point (" + _number + ")";

        SagaPoint point = newPoint.GetComponent<SagaPoint>();

        points.Add(point);

        point.number = _number;
        point.Level.text = _number.ToString();
        point.rect.localScale = new Vector3(1, 1, 1);
    }

    public void RemoveLastPoint()
    {
        if (points.Count > 1)
        {
            SagaPoint point = points[points.Count - 1];
            points.Remove(point);

            DestroyImmediate(point.gameObject);
        }
    }

    /// <summary>
    /// Rebuilds the list from every SagaPoint under this object, in hierarchy order, replacing any
    /// earlier list.
    /// </summary>
    public void CountAllPoint()
    {
        points = new List<SagaPoint>();

        SagaPoint[] _points = GetComponentsInChildren<SagaPoint>();

        for (int i = 0; i < _points.Length; i++)
        {
            points.Add(_points[i]);
        }
    }

    /// <summary>
    /// Replaces every point after the first with a fresh clone of the first, at the same world
    /// position, and renumbers them i + 1 by list order. Changes made to the first point therefore
    /// spread to all the others.
    /// </summary>
    public void UpdateAllPoint()
    {
        if (points.Count > 0)
        {
            GameObject _firstPoint = points[0].gameObject;
            Vector3 _position;

            _position = new Vector3();

            for (int i = 1; i < points.Count; i++)
            {
                _position = points[i].transform.position;
                DestroyImmediate(points[i].gameObject);

                GameObject newPoint = Instantiate(_firstPoint, _position, Quaternion.identity);
                newPoint.transform.parent = _firstPoint.transform.parent;
                newPoint.name = "Point (" + (i + 1) + ")";

                SagaPoint point = newPoint.GetComponent<SagaPoint>();
                points[i] = point;

                point.number = i + 1;
                point.Level.text = (i + 1).ToString();
                point.rect.localScale = new Vector3(1, 1, 1);
            }
        }
    }

    /// <summary>
    /// Shows the player's photo, then pins each leaderboard entry whose display name differs from
    /// the player's onto the point matching its stat value.
    /// </summary>
    public void UpdateFriends()
    {
        List<PlayerLeaderboardEntry> leaderboard = PlayFabManager.leaderboardList;
        Debug.Log ("Saga UpdateFriends total = " + leaderboard.Count.ToString());

        ClearFriends();

        FacebookInGame.Instance.UpdatePicture(FacebookInGame.Instance.mySelf.id, PlayerPhoto);

        for (int i = 0; i < leaderboard.Count; i++)
        {
            if (leaderboard[i].DisplayName != FacebookInGame.Instance.mySelf.name)
            {
				string _id = string.Empty;

                // The Facebook id is looked up by PlayFab id only when the entry appears in
                // friendsList.
                if (PlayFabManager.friendsList.ContainsKey(leaderboard[i].PlayFabId))
                {
                    _id = PlayFabManager.friendsList[leaderboard[i].PlayFabId].FacebookInfo.FacebookId;
                }

                Debug.Log("UpdateFriends name = " + leaderboard[i].DisplayName);

                int _saga_point = leaderboard[i].StatValue;

                // A stat of 0 maps to point 1, and values beyond the map clamp to the last point;
                // for example, 500 on a 300-point map lands on point 300. The check below drops
                // negative stats.
                if (_saga_point == 0)
                {
                    _saga_point = 1;
                }

                if (_saga_point > points.Count)
                {
                    _saga_point = points.Count;
                }

                if (_saga_point > 0)
                {
                    points[_saga_point - 1].AddFriend(_id);
                }
            }
        }
    }

    /// <summary>
    /// The default picture replaces the player photo only when logged out; every point's friend
    /// slots are cleared either way.
    /// </summary>
    public void ClearFriends()
    {
		if (!FB.IsLoggedIn) {
			PlayerPhoto.sprite = FacebookInGame.Instance.defaultPic;
		}

        foreach (var point in points)
        {
            point.ClearFriends();
        }
    }

    /// <summary>
    /// Each band of 23 levels after level 22 uncovers one more cloud. For example, curLevel 50
    /// falls in the band up to 68, so CloudsHideTo(2) hides clouds 0 and 1. Above 459, 20 clouds
    /// are hidden.
    /// </summary>
    public void UpdateClouds()
    {
        if (curLevel <= 22)
        {
            CloudsHideTo(0);
        }
        else if (curLevel <= 45)
        {
            CloudsHideTo(1);
        }
        else if (curLevel <= 68)
        {
            CloudsHideTo(2);
        }
        else if (curLevel <= 91)
        {
            CloudsHideTo(3);
        }
        else if (curLevel <= 114)
        {
            CloudsHideTo(4);
        }
        else if (curLevel <= 137)
        {
            CloudsHideTo(5);
        }
        else if (curLevel <= 160)
        {
            CloudsHideTo(6);
        }
        else if (curLevel <= 183)
        {
            CloudsHideTo(7);
        }
        else if (curLevel <= 206)
        {
            CloudsHideTo(8);
        }
        else if (curLevel <= 229)
        {
            CloudsHideTo(9);
        }
        else if (curLevel <= 252)
        {
            CloudsHideTo(10);
        }
        else if (curLevel <= 275)
        {
            CloudsHideTo(11);
        }
        else if (curLevel <= 298)
        {
            CloudsHideTo(12);
        }
        else if (curLevel <= 321)
        {
            CloudsHideTo(13);
        }
        else if (curLevel <= 344)
        {
            CloudsHideTo(14);
        }
        else if (curLevel <= 367)
        {
            CloudsHideTo(15);
        }
        else if (curLevel <= 390)
        {
            CloudsHideTo(16);
        }
        else if (curLevel <= 413)
        {
            CloudsHideTo(17);
        }
        else if (curLevel <= 436)
        {
            CloudsHideTo(18);
        }
        else if (curLevel <= 459)
        {
            CloudsHideTo(19);
        }
        else if (curLevel > 459)
        {
            CloudsHideTo(20);
        }
    }

    public void CloudsHideTo (int num)
    {
        for (int i = 0; i < clouds.Count; i++)
        {
            clouds[i].gameObject.SetActive(i >= num);
        }
    }

    /// <summary>
    /// Acts only on the last level of a band (22, 45, ..., 459). It blends that band's cloud into
    /// its slow move and calls UpdateClouds 0.2 s before the clip ends. UpdateClouds reads curLevel
    /// when it fires, so if curLevel has moved on to 23 by then, CloudsHideTo(1) hides clouds 0.
    /// </summary>
    public void CheckCloudsHide()
    {
        if (curLevel == 22)
        {
            clouds[0].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[0]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 45)
        {
            clouds[1].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[1]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 68)
        {
            clouds[2].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[2]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 91)
        {
            clouds[3].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[3]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 114)
        {
            clouds[4].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[4]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 137)
        {
            clouds[5].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[5]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 160)
        {
            clouds[6].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[6]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 183)
        {
            clouds[7].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[7]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 206)
        {
            clouds[8].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[8]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 229)
        {
            clouds[9].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[9]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 252)
        {
            clouds[10].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[10]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 275)
        {
            clouds[11].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[11]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 298)
        {
            clouds[12].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[12]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 321)
        {
            clouds[13].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[13]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 344)
        {
            clouds[14].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[14]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 367)
        {
            clouds[15].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[15]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 390)
        {
            clouds[16].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[16]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 413)
        {
            clouds[17].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[17]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 436)
        {
            clouds[18].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[18]["clouds_move_slow"].length - 0.2f);
        }
        else if (curLevel == 459)
        {
            clouds[19].Blend("clouds_move_slow");
            Invoke("UpdateClouds", clouds[19]["clouds_move_slow"].length - 0.2f);
        }
    }

}
