// Builds the game's two scenes, "Load" and "Main", in code, in place of the Unity scene files that do
// not exist: GameObjects, their components, hierarchy, start states and every serialized field the
// game's scripts read. Art is blank (named placeholder sprites, fonts, audio clips); animation clips
// carry only their length and the animation events the scripts need.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Ads;

public static class Scenes
{
	static Texture2D blankTexture;

	public static void Register()
	{
		SceneManager.RegisterScene("Load", BuildLoad);
		SceneManager.RegisterScene("Main", BuildMain);
	}

	#region Load scene

	/// <summary>
	/// The loader scene stays loaded for the whole run (Main is loaded additively), so the managers
	/// the game reaches through static instances live here.
	/// </summary>
	static void BuildLoad()
	{
		Camera camera = Add<Camera>("Main Camera");
		camera.gameObject.tag = "MainCamera";
		camera.orthographic = true;

		// LoadManager.Awake runs ProgressManager.Init, which every later Awake and Start relies on, so
		// it is made first.
		LoadManager loadManager = Add<LoadManager>("LoadManager");
		StartView startView = Add<StartView>("StartView", loadManager);
		// WindowClose must outlast the 0.5 s EndOfGameDelay that OnPlay starts on StartView, or hiding
		// the window stops that coroutine.
		startView.animation = Anim(startView.gameObject, Clip("WindowOpen", 0.5f), Clip("WindowClose", 0.7f));
		startView.LoadPanel = Add<RectTransform>("LoadPanel", startView);
		startView.LoadText = Txt("LoadText", startView.LoadPanel);
		startView.LoadHadle = Filled(Img("LoadHadle", startView.LoadPanel));
		startView.LogoPanel = Go("LogoPanel", startView);
		startView.ButtonPanel = Go("ButtonPanel", startView);
		startView.ButtonPlay = Btn("ButtonPlay", startView.ButtonPanel.transform);
		startView.ButtonGuest = Btn("ButtonGuest", startView.ButtonPanel.transform);
		startView.ButtonConnect = Btn("ButtonConnect", startView.ButtonPanel.transform);
		startView.ConnectReward = Img("ConnectReward", startView.ButtonConnect);
		startView.ConnectPrice = Txt("ConnectPrice", startView.ButtonConnect);
		loadManager.startView = startView;
		loadManager.LoadText = startView.LoadText;
		loadManager.font_Oleo = new Font("Oleo");
		loadManager.font_Fira = new Font("Fira");

		MusicManager music = Add<MusicManager>("MusicManager");
		AudioSource musicSource = music.gameObject.AddComponent<AudioSource>();
		music.backMusic = new AudioClip[]
		{
			Audio("background_saga", 30f), Audio("background_game_field", 30f), Audio("start_level", 1.5f),
			Audio("level_complete", 2f), Audio("no_valid_moves", 2f)
		};
		// The track loops until the code changes or stops it (Grid stops no_valid_moves after its
		// length). Invented: the source's own clip, which only MusicManager.Start plays, when music is on.
		musicSource.loop = true;
		musicSource.playOnAwake = false;
		musicSource.clip = music.backMusic[0];

		SoundManager sound = Add<SoundManager>("SoundManager");
		sound.gameObject.AddComponent<AudioSource>();
		sound.sounds = Sounds();

		Add<ConnectionTest>("ConnectionTest");

		FacebookInGame facebook = Add<FacebookInGame>("FacebookInGame");
		facebook.defaultPic = Spr("default_pic");
		facebook.connectRewardTexts = new List<Text>();

		PlayFabManager playFab = Add<PlayFabManager>("PlayFabManager");
		// Invented: the title id is set in the scene only; the stand-in server needs a non-empty one.
		playFab.PlayFabGameID = "5E1F0";

		Add<GameTimer>("GameTimer");
		Add<DeviceInfo>("DeviceInfo");

		Statistic statistic = Add<Statistic>("Statistic");
		statistic.googleAnalytics = Add<GoogleAnalyticsV4>("GoogleAnalyticsV4", statistic);

		// Only ad_unityads is registered by AdManager; the other five adapters stay unset.
		AdManager ads = Add<AdManager>("AdManager");
		ads.ad_unityads = Add<Ad_UnityAds>("UnityAds", ads);

		Add<GameCenter>("GameCenter");
		Add<AppsFlyerManager>("AppsFlyerManager");

		// Diffusion reports back to diffusion.gameObject, so both sit on one object.
		SocialManager social = Add<SocialManager>("SocialManager");
		social.diffusion = social.gameObject.AddComponent<Diffusion>();
	}

	/// <summary>
	/// One clip for each name the code plays. SoundManager takes the first clip whose name contains
	/// the one asked for, so "merge_combo_1" must come before "merge_combo_10".
	/// </summary>
	static List<AudioClip> Sounds()
	{
		List<AudioClip> list = new List<AudioClip>();
		foreach (string name in new[]
		{
			"button_click", "cake_move_block", "cake_moves", "christmas_bells", "event_coins_cake_push",
			"event_final_cake_shine", "event_five_moves_back", "event_give_up", "event_lost_a_life",
			"event_no_valid_move", "event_save_cake", "hint_candy_bar", "hint_magic_stick", "hint_sandwise",
			"hint_showel", "hint_unlock", Constants.SOUND_COVER, "slide_in", "slide_out", "spider_drop_candy",
			"spider_screem", "spider_stole_candy", "voice_delicious", "voice_fancy_cake",
			"voice_final_cake_event_super_cake", "voice_impossible", "voice_new_cake_event_fantastic",
			"voice_tasty", "voice_unbelievable", "voice_yummy"
		})
		{
			list.Add(Audio(name, 0.5f));
		}
		for (int i = 1; i <= 30; i++)
		{
			list.Add(Audio("merge_combo_" + i, 0.5f));
		}
		for (int i = 1; i <= 4; i++)
		{
			list.Add(Audio("star_fly_combo_" + i, 0.5f));
		}
		return list;
	}

	#endregion

	#region Main scene

	static void BuildMain()
	{
		// The Grid comes first so its Awake (Constant.Init) runs before the other Awakes.
		BuildGrid();

		GameObject root = new GameObject("GameCore", typeof(RectTransform));
		root.AddComponent<Canvas>();
		UIManager ui = root.AddComponent<UIManager>();
		// The start view covers the game when Main activates (StartView.AfterLoad sets this again),
		// so no move is taken while loading.
		ui.IsStartView = true;
		AnimationEffects effects = root.AddComponent<AnimationEffects>();
		root.AddComponent<GameCore>();

		BuildTopPanel(ui);
		BuildEffects(effects, root.transform);
		CakesManager cakes = BuildCakes(root.transform);
		BuildTutorial(root.transform);
		HintsManager hints = BuildHints(root.transform);
		SagaView saga = BuildSaga();
		ui.sagaView = saga;
		ui.sagaMap = saga.sagaMap;

		ui.endGameView = BuildEndGame(root.transform);
		ui.retryView = BuildRetry(root.transform);
		ui.hintModal = BuildHintView(root.transform);
		ui.optionView = BuildOptions(root.transform);
		ui.coinsShopView = BuildCoinsShop(root.transform);
		ui.heartShopView = BuildHeartShop(root.transform);
		ui.levelUp = BuildLevelUp(root.transform);
		ui.galleryView = BuildGallery(root.transform, cakes);
		cakes.galleryView = ui.galleryView;
		ui.friendsPanel = BuildFriendsPanel(root.transform);
		ui.friendsAskPanel = BuildFriendsAskPanel(root.transform);
		ui.giftView = BuildGift(root.transform);
		ui.updateView = BuildUpdate(root.transform);
		ui.freeCoinsView = BuildFreeCoinsView(root.transform);
		ui.rateUsView = BuildRateUs(root.transform);
		ui.errorView = BuildError(root.transform);
		ui.loadingPanel = BuildLoading(root.transform);
		ui.dailyGiftView = BuildDailyGift(root.transform);

		BuildPools(root.transform, ui);
		BuildFreeCoinsManager(ui.TopPanel);

		// Active at load: GameCore.Awake finds it with FindObjectOfType, then hides it.
		CameraScreenShot shot = Add<CameraScreenShot>("CameraScreenShot", root.transform);
		shot.camera = Add<Camera>("ShotCamera", shot);
		shot.Cake = Img("Cake", shot);

		Add<UnityIAPManager>("UnityIAPManager", root.transform);
		Add<LockScroll>("LockScroll", root.transform);

		OrientationManager orientation = Add<OrientationManager>("OrientationManager", root.transform);
		orientation.GameView = ui.GameView;
		orientation.TopPanel = ui.TopPanel;
		orientation.Background = ui.Background;
		orientation.GridBack = Add<RectTransform>("GridBack", ui.GridPanel);
		orientation.LevelCake = ui.LevelCake.GetComponent<RectTransform>();
		orientation.LevelPanel = ui.levelPanel.GetComponent<RectTransform>();
		orientation.LivesPanel = ui.LivesPanel.GetComponent<RectTransform>();
		orientation.MoneyPanel = ui.MoneyPanel.GetComponent<RectTransform>();
		orientation.HintPanel = hints.panel.GetComponent<RectTransform>();

		BuildSpider(root.transform);
		BuildSanta(root.transform);
	}

	/// <summary>
	/// Grid at the world origin, 1000x1000: Centroid's fixed offsets place cell (x, y) at
	/// (246x - 369, 253 - 246y), so the board spans x -485..485 and y -601..369.
	/// </summary>
	static Grid BuildGrid()
	{
		RectTransform rect = Add<RectTransform>("Grid");
		rect.sizeDelta = new Vector2(1000f, 1000f);
		rect.position = Vector3.zero;
		GameObject go = rect.gameObject;
		Grid grid = go.AddComponent<Grid>();
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(1000f, 1000f);
		box.offset = new Vector2(0f, -116f);
		Anim(go, Clip("AppearShineGrid", 1f, 0.6f, "StartShineAnimation"));
		grid.sortInLayer = go.AddComponent<SortInLayer>();
		// SortInLayer takes an index into SortingLayer.layers: the cake meshes go to "Grid".
		grid.sortInLayer._sortingLayer = Array.FindIndex(SortingLayer.layers, layer => layer.name == "Grid");
		grid.sortInLayer._orederInLayer = 1;
		grid.backCell1 = Spr("backCell1");
		grid.backCell2 = Spr("backCell2");
		grid.startCells = new Cell[16];
		grid.startBackCells = new Cell[16];
		// Back cells first, so the tiles sit above them; both arrays are indexed x*4 + y.
		for (int x = 0; x < 4; x++)
		{
			for (int y = 0; y < 4; y++)
			{
				grid.startBackCells[x * 4 + y] = BuildCell("BackCell_" + x + "_" + y, rect);
			}
		}
		for (int x = 0; x < 4; x++)
		{
			for (int y = 0; y < 4; y++)
			{
				grid.startCells[x * 4 + y] = BuildCell("Cell_" + x + "_" + y, rect);
			}
		}
		return grid;
	}

	/// <summary>
	/// The blink clips loop and call endLoopAnimation at each loop end, where a stop request takes
	/// effect. UpdateLevelCell raises the tile through its event after a level-up star lands.
	/// </summary>
	static Cell BuildCell(string name, RectTransform grid)
	{
		Cell cell = Add<Cell>(name, grid);
		GameObject go = cell.gameObject;
		go.GetComponent<RectTransform>().sizeDelta = new Vector2(232f, 232f);
		go.AddComponent<BoxCollider2D>();
		Anim(go,
			Loop(Clip("FearCell", 0.5f, 0.5f, "endLoopAnimation")),
			Loop(Clip("BlinkAlphaCell", 0.6f, 0.6f, "endLoopAnimation")),
			Loop(Clip("BlinkAlphaCellBack", 0.6f, 0.6f, "endLoopAnimation")),
			Clip("BackCell", 0.3f),
			Clip("UpdateLevelCell", 0.5f, 0.25f, "changeCellNextLevel", 0.5f, "FinishUpdateLevelAnimation"),
			Clip("DecreaseLevelCell", 0.5f, 0.25f, "changeCellPreLevel"),
			Clip("AppearCell", 0.25f),
			Clip("DeleteCell", 0.3f, 0.3f, "FinishDeleteAnimation"));
		cell.LayerBack = Img("LayerBack", cell);
		cell.LayerShine = Img("LayerShine", cell, false);
		cell.LayerCake = Img("LayerCake", cell);
		cell.LayerCakeMesh = Layer("LayerCakeMesh", cell);
		cell.animationLayerCake = Anim(cell.LayerCakeMesh.gameObject, "Cake_Merge", "Cake_Band_Left", "Cake_Band_Right", "Cake_Band_Up", "Cake_Band_Down");
		return cell;
	}

	static void BuildTopPanel(UIManager ui)
	{
		Transform root = ui.transform;
		ui.GameView = Add<RectTransform>("GameView", root);
		ui.Background = Add<RectTransform>("Background", ui.GameView);
		ui.GridPanel = Add<RectTransform>("GridPanel", ui.GameView);
		ui.TopPanel = At(Add<RectTransform>("TopPanel", ui.GameView), 0f, 700f);
		ui.scalableItems = new RectTransform[] { ui.TopPanel };

		ui.LevelText = Txt("LevelText", ui.TopPanel);
		ui.ScoreText = Txt("ScoreText", ui.TopPanel);
		ui.LevelCake = Img("LevelCake", ui.TopPanel);
		ui.LevelCakeBack = Anim(Go("LevelCakeBack", ui.LevelCake), Clip("Level_Cake_Shine", 1f), Clip("Level_Cake_Merge", 0.5f));
		ui.LevelStar1 = Filled(Img("LevelStar1", ui.LevelCake));
		ui.LevelStar2 = Filled(Img("LevelStar2", ui.LevelCake));
		ui.LevelStar3 = Filled(Img("LevelStar3", ui.LevelCake));

		ui.MoneyPanel = At(Add<Canvas>("MoneyPanel", ui.TopPanel), 250f, 0f);
		ui.MoneyText = Txt("MoneyText", ui.MoneyPanel);
		ui.LivesPanel = At(Add<Canvas>("LivesPanel", ui.TopPanel), -250f, 0f);
		ui.LivesText = Txt("LivesText", ui.LivesPanel);

		ui.levelPanel = At(Add<Canvas>("LevelPanel", ui.TopPanel), 0f, -150f);
		ui.levelBar = Bar("LevelBar", ui.levelPanel);
		ui.levelBar2 = Bar("LevelBar2", ui.levelPanel);
	}

	/// <summary>
	/// One Filled segment of weight 1, so the weights are already normalised when UIManager.Init
	/// draws the bar inside GameCore.Awake.
	/// </summary>
	static LevelBarController Bar(string name, Component parent)
	{
		LevelBarController bar = Add<LevelBarController>(name, parent);
		bar.canvas = bar.gameObject.AddComponent<Canvas>();
		bar.defaultColor = Color.white;
		LevelBarItem item = Add<LevelBarItem>(name + "Fill", bar);
		item.indicator = Filled(item.gameObject.AddComponent<Image>());
		item.weight = 1f;
		bar.inicators = new List<LevelBarItem> { item };
		return bar;
	}

	static void BuildEffects(AnimationEffects effects, Transform root)
	{
		effects.GridInfoText = Txt("GridInfoText", root, "", false);
		effects.GridInfoTextAnimation = Anim(effects.GridInfoText.gameObject, Clip("GridTextApper", 1f));
		effects.CakeBox = Go("CakeBox", root, false);
		effects.CakeBoxAnimation = Anim(effects.CakeBox, Clip("CakeBoxing", 1f));
		effects.CakeBoxMesh = Layer("CakeBoxMesh", effects.CakeBox.transform);
	}

	/// <summary>
	/// Cakes numbered 1..12 with 3 to 7 layers, 64 levels in all. Invented: the code fixes neither
	/// the number of cakes nor their layers; 64 levels stay clear of the wrap-around lookups for any
	/// tile reachable below the 30-level cap.
	/// </summary>
	static CakesManager BuildCakes(Transform root)
	{
		CakesManager manager = Add<CakesManager>("CakesManager", root);
		int[] layers = { 3, 4, 4, 5, 5, 5, 6, 6, 6, 6, 7, 7 };
		manager.Cakes = new List<Cake>();
		for (int i = 0; i < layers.Length; i++)
		{
			Cake cake = new Cake { Name = "cake_" + (i + 1), Number = i + 1 };
			for (int j = 1; j <= layers[i]; j++)
			{
				cake.Layers.Add(Spr("cake_" + (i + 1) + "_layer_" + j));
			}
			manager.Cakes.Add(cake);
		}
		return manager;
	}

	/// <summary>
	/// cakes[k] is the layer Alice throws into cell (k % 4, k / 4) (Grid numbers it x + 4y), so each
	/// sits over that cell.
	/// </summary>
	static void BuildTutorial(Transform root)
	{
		Tutorial tutorial = Add<Tutorial>("Tutorial", root);
		tutorial.Sibon = Anim(Go("Sibon", tutorial, false), Clip("show_up", 0.8f), Loop(Clip("idle", 1f)),
			Loop(Clip("swipe_right", 1f)), Loop(Clip("swipe_up", 1f)), Loop(Clip("swipe_left", 1f)),
			Clip("happy", 0.8f), Clip("hide_down", 0.8f));
		tutorial.Alice = Anim(Go("Alice", tutorial, false), Clip("throw", 0.8f));
		tutorial.Arrow = Anim(Go("Arrow", tutorial, false), Loop(Clip("ArrowBlick1", 1f)), Loop(Clip("ArrowBlick2", 1f)));
		tutorial.Shine = Anim(Go("Shine", tutorial), Clip("ShineLevel", 0.5f));
		tutorial.WelcomeTutorial = Message("WelcomeTutorial", tutorial);
		tutorial.MergeTutorial = Message("MergeTutorial", tutorial);
		tutorial.NewCakeTutorial = Message("NewCakeTutorial", tutorial);
		tutorial.ProgresTutorial = Message("ProgresTutorial", tutorial);
		tutorial.LevelUpTutorial = Message("LevelUpTutorial", tutorial);
		tutorial.ShopTutorial = Message("ShopTutorial", tutorial);
		tutorial.upText = Txt("upText", tutorial, "", false);
		tutorial.downText = Txt("downText", tutorial, "", false);
		tutorial.cakes = new CakeLayer[16];
		for (int k = 0; k < 16; k++)
		{
			tutorial.cakes[k] = Layer("TutorialCake" + k, tutorial.Alice, false);
			tutorial.cakes[k].transform.position = new Vector3(246f * (k % 4) - 369f, 253f - 246f * (k / 4), 0f);
		}
	}

	static Animation Message(string name, Component parent)
	{
		return Anim(Go(name, parent, false), Clip("ShowMessage", 0.4f), Clip("ShowMessageLong", 0.6f), Clip("HideMessage", 0.3f));
	}

	/// <summary>
	/// hints[i].type == (HintType)i, eight items because data.hintsStartUnlockLevel has eight;
	/// hints[0] (none) stays inactive so IsSomeHint reflects the real hints.
	/// </summary>
	static HintsManager BuildHints(Transform root)
	{
		HintsManager manager = Add<HintsManager>("HintsManager", root);
		manager.animation = Anim(manager.gameObject, Clip("HintPanelShow", 0.4f), Loop(Clip("HintPanelIdle", 1f)), Clip("HintPanelStopIdle", 0.3f));
		manager.panel = Img("HintPanel", manager);
		GameObject mask = Go("HintMask", manager, false);
		mask.AddComponent<Canvas>();
		manager.mask = Anim(mask, Clip("ShowMask", 0.3f));
		manager.block = Go("HintBlock", manager, false);

		// Invented prices (coins): a single hint, a bundle of NumInBundle (3) and an early unlock.
		int[] coinsPrice = { 0, 10, 15, 15, 20, 20, 20, 30 };
		int[] bundlePrice = { 0, 25, 35, 35, 45, 45, 45, 70 };
		int[] unlockPrice = { 0, 25, 40, 50, 60, 60, 60, 90 };
		// Invented: each hint shows, locked (with its unlock price), from the unlock level of the hint
		// before it; back shows at 5, where Grid checks hints[1] to start its unlock. No preHint is
		// set: IndicateHintAvailability would show a hint whose preHint is still hidden.
		int[] visionLevel = { 0, 5, 5, 12, 99999999, 99999999, 21, 30 };
		// The items sit beside the panel (their background), not under it: the panel is hidden while
		// no hint shows, and HintItem finds its Animation only on an active object.
		manager.hints = new List<HintItem>();
		for (int i = 0; i < 8; i++)
		{
			HintType type = (HintType)i;
			HintItem hint = Add<HintItem>("HintItem_" + type, manager, i != 0);
			hint.canvas = hint.gameObject.AddComponent<Canvas>();
			Anim(hint.gameObject, Clip("Blick", 1.2f, 0.3f, "PlayUlockSound", 1.2f, "StopBlick"), Clip("Press", 0.15f), Clip("Chose", 0.2f));
			hint.type = type;
			hint.name = type.ToString();
			hint.VisionLevel = visionLevel[i];
			hint.CoinsPrice = coinsPrice[i];
			hint.BundlePrice = bundlePrice[i];
			hint.UnlockPrice = unlockPrice[i];
			hint.NumInBundle = 3;
			hint.icon = Img("icon", hint);
			hint.plus = Go("plus", hint, false);
			hint.quantity = Go("quantity", hint, false);
			hint.quantityText = Txt("quantityText", hint.quantity.transform);
			hint.lockImage = Img("lockImage", hint, false);
			hint.timerImage = Img("timerImage", hint, false);
			hint.iconPicture = Spr("hint_icon_" + type);
			hint.tutorialPicture = Spr("hint_tutorial_" + type);
			Blanks(hint);
			manager.hints.Add(hint);
		}

		HintsAnimatorManager animator = Add<HintsAnimatorManager>("HintsAnimatorManager", manager);
		manager.animationManager = animator;
		animator.hintAnimations = new List<HintAnimationItem>
		{
			// The back effect ends after BackToPrevios (1.3 s) and its 0.5 s undo move, as its end
			// unlocks the field.
			HintAnimation(HintType.back, animator, Clip("HintBack", 2f)),
			HintAnimation(HintType.creator, animator, Clip("HintCreator", 1f)),
			HintAnimation(HintType.deletor, animator, Clip("HintDeletor", 1f)),
			HintAnimation(HintType.swap, animator, null),
			HintAnimation(HintType.levelUp, animator, Clip("HintLevelUp", 1f, 0.5f, "OnAnimationEvent"))
		};
		return manager;
	}

	/// <summary>
	/// The swap effect moves two pieces, each a child with its own Animation and cake layer; the
	/// others play their default clip on the item itself, where its events land.
	/// </summary>
	static HintAnimationItem HintAnimation(HintType type, Component parent, AnimationClip clip)
	{
		HintAnimationItem item = Add<HintAnimationItem>("HintAnimation_" + type, parent, false);
		item.type = type;
		if (type == HintType.swap)
		{
			item.animation = Anim(Go("SwapPiece1", item, false), Clip("HintSwap1", 0.5f));
			item.cakeLayer = Layer("cakeLayer", item.animation);
			item.animation2 = Anim(Go("SwapPiece2", item, false), Clip("HintSwap2", 0.5f));
			item.cakeLayer2 = Layer("cakeLayer2", item.animation2);
		}
		else
		{
			item.animation = Anim(item.gameObject, clip);
			if (type != HintType.back)
			{
				item.cakeLayer = Layer("cakeLayer", item);
			}
		}
		return item;
	}

	/// <summary>
	/// SagaView sits on a canvas of its own, outside the GameCore tree (LoadManager scans the two
	/// apart). 30 points: the level cap is the number of points. The map is 3900 high; point n is at
	/// y = 200 + 120 (n - 1).
	/// </summary>
	static SagaView BuildSaga()
	{
		Canvas canvas = Add<Canvas>("SagaCanvas");
		SagaView saga = Add<SagaView>("SagaView", canvas, false);
		saga.parentCanvas = canvas;
		saga.animation = Anim(saga.gameObject, Clip("SagaOpen", 0.4f));
		saga.scrollRect = Add<ScrollRect>("SagaScroll", saga);
		saga.sagaScrollRect = saga.scrollRect.GetComponent<RectTransform>();
		saga.sagaScrollRect.sizeDelta = new Vector2(768f, 1024f);
		saga.sagaMap = Add<RectTransform>("SagaMap", saga.scrollRect);
		saga.sagaMap.sizeDelta = new Vector2(768f, 3900f);
		saga.scrollRect.content = saga.sagaMap;
		saga.pointSprites = new List<Sprite> { Spr("point_disable"), Spr("point_enable"), Spr("point_passed") };

		// Invented: 4 map chunks (with as many cloud chunks) and 20 clouds, one per 23-level band as
		// UpdateClouds expects.
		saga.maps = new List<Image>();
		saga.mapsPull = new List<GameObject>();
		saga.cloudsPull = new List<GameObject>();
		for (int i = 0; i < 4; i++)
		{
			Image map = Img("MapChunk" + i, saga.sagaMap);
			saga.maps.Add(map);
			saga.mapsPull.Add(map.gameObject);
			saga.cloudsPull.Add(Go("CloudsChunk" + i, saga.sagaMap));
		}
		saga.clouds = new List<Animation>();
		for (int i = 0; i < 20; i++)
		{
			saga.clouds.Add(Anim(Go("Cloud" + i, saga.sagaMap), Clip("clouds_move_slow", 1.5f)));
		}

		saga.points = new List<SagaPoint>();
		for (int n = 1; n <= 30; n++)
		{
			SagaPoint point = Add<SagaPoint>("SagaPoint" + n, saga.sagaMap);
			point.number = n;
			point.rect = At(point.GetComponent<RectTransform>(), n % 2 == 0 ? 150f : -150f, 200f + 120f * (n - 1));
			point.animator = point.gameObject.AddComponent<Animator>();
			point.Point = Img("Point", point);
			point.Level = Txt("Level", point, n.ToString());
			point.friends = new Image[3];
			point.friendsPanes = new GameObject[3];
			for (int j = 0; j < 3; j++)
			{
				point.friendsPanes[j] = Go("FriendPane" + j, point, false);
				point.friends[j] = Img("FriendPicture", point.friendsPanes[j].transform);
			}
			saga.points.Add(point);
		}

		saga.Player = Add<RectTransform>("Player", saga.sagaMap);
		saga.PlayerPhoto = Img("PlayerPhoto", saga.Player);
		saga.sagaArrow = Add<RectTransform>("SagaArrow", saga.sagaMap, false);
		saga.sagaNextLevelPanel = Go("SagaNextLevelPanel", saga, false);
		saga.snlLevel = Txt("snlLevel", saga.sagaNextLevelPanel.transform);
		return saga;
	}

	#endregion

	#region Views (every one starts inactive except LevelUpControl)

	static EndGameViewController BuildEndGame(Transform root)
	{
		EndGameViewController view = Add<EndGameViewController>("EndGameViewController", root, false);
		view.mainAnim = Anim(view.gameObject, Clip("ShowEndView", 0.5f), Clip("SaveCake", 1f), Clip("GiveUp", 1f));
		view.ButtonSaveCake = Btn("ButtonSaveCake", view);
		view.ButtonSaveCakeText = Txt("ButtonSaveCakeText", view.ButtonSaveCake);
		view.ButtonSaveCakeImage = Img("ButtonSaveCakeImage", view.ButtonSaveCake);
		view.ButtonSaveCakePrice = Txt("ButtonSaveCakePrice", view.ButtonSaveCake);
		view.ButtonFiveMovesBack = Btn("ButtonFiveMovesBack", view);
		view.fiveMovesBackPriceText = Txt("fiveMovesBackPriceText", view.ButtonFiveMovesBack);
		view.ButtonGiveUp = Btn("ButtonGiveUp", view);
		Blanks(view);
		return view;
	}

	static RetryViewController BuildRetry(Transform root)
	{
		RetryViewController view = Add<RetryViewController>("RetryViewController", root, false);
		view.animation = Modal(view.gameObject);
		view.TimerText = Txt("TimerText", view);
		view.hearts = Hearts("RetryHeart", view, true);
		return view;
	}

	/// <summary>
	/// Six hearts: LivesControl allows 3 to 6 opened.
	/// </summary>
	static List<HeartItem> Hearts(string prefix, Component parent, bool lostALife)
	{
		List<HeartItem> hearts = new List<HeartItem>();
		for (int i = 0; i < LivesControl.heartsMaxNum; i++)
		{
			HeartItem heart = Add<HeartItem>(prefix + i, parent);
			heart.number = i + 1;
			heart.emptyHeart = Img("emptyHeart", heart);
			heart.fullHeart = Filled(Img("fullHeart", heart));
			if (lostALife)
			{
				Anim(heart.gameObject, Clip("LostALife", 0.6f));
			}
			hearts.Add(heart);
		}
		return hearts;
	}

	static HintViewController BuildHintView(Transform root)
	{
		HintViewController view = Add<HintViewController>("HintViewController", root, false);
		view.animation = Modal(view.gameObject);
		view.hintInfo = Txt("hintInfo", view);
		Anim(view.hintInfo.gameObject, Clip("TimerReducing", 1f));
		view.HintButtonUse = Btn("HintButtonUse", view);
		view.hintUseText = Txt("hintUseText", view.HintButtonUse);
		view.HintButtonCantUse = Btn("HintButtonCantUse", view, false);
		view.HintButtonBuy = Btn("HintButtonBuy", view, false);
		view.hintBuyPrice = Txt("hintBuyPrice", view.HintButtonBuy);
		view.HintButtonBuyBundle = Btn("HintButtonBuyBundle", view, false);
		view.hintBuyBundlePrice = Txt("hintBuyBundlePrice", view.HintButtonBuyBundle);
		view.HintButtonUnlock = Btn("HintButtonUnlock", view, false);
		view.hintUnlockPrice = Txt("hintUnlockPrice", view.HintButtonUnlock);
		view.HintButtonWatchAd = Btn("HintButtonWatchAd", view, false);
		view.hintWatchAdText = Txt("hintWatchAdText", view.HintButtonWatchAd);
		Blanks(view);
		return view;
	}

	static OptionViewController BuildOptions(Transform root)
	{
		OptionViewController view = Add<OptionViewController>("OptionViewController", root, false);
		view.animation = Anim(view.gameObject, Clip("ModalOptionOpen", 0.3f));
		view.ResetWindow = Go("ResetWindow", view, false);
		view.ConfirmPanel = Go("ConfirmPanel", view, false);
		view.soundToggle = Toggle("SoundToggle", view);
		view.musicToggle = Toggle("MusicToggle", view);
		view.facebookText = Txt("facebookText", Btn("ButtonFacebook", view));
		Blanks(view);

		// Under the options view: its Awake (Instance) runs when the options first open.
		LanguageControler language = Add<LanguageControler>("LanguageControler", view);
		language.animation = Anim(language.gameObject, Clip("PanelLanguageOpen", 0.3f));
		language.panel = Go("LanguagePanel", language);
		language.currentLanguageText = Txt("currentLanguageText", language);
		// The I2 language names of the term table (src/Resources/I2Languages.csv).
		language.languages = new List<LanguageElement>
		{
			Language("English", LanguageName.en_US, "English", language.panel.transform),
			Language("Russian", LanguageName.ru_RU, "Русский", language.panel.transform)
		};
		return view;
	}

	static LanguageElement Language(string name, LanguageName code, string label, Transform parent)
	{
		LanguageElement element = Add<LanguageElement>("Language_" + name, parent);
		element.gameObject.AddComponent<Animator>();
		element.language = code;
		element.name = name;
		element.label = Txt("label", element, label);
		return element;
	}

	static OptionToggle Toggle(string name, Component parent)
	{
		OptionToggle toggle = Add<OptionToggle>(name, parent);
		toggle.button = toggle.gameObject.AddComponent<Button>();
		toggle.icon = Img("icon", toggle);
		toggle.off_icon = Img("off_icon", toggle);
		return toggle;
	}

	/// <summary>
	/// Seven items in the order the code fixes: 0-4 promo coin packs, 5 a plain pack, 6 a heart slot.
	/// Invented: the ids (store product ids), amounts (multiples of the 25-coin flight) and the
	/// fallback price labels.
	/// </summary>
	static CoinsShopViewController BuildCoinsShop(Transform root)
	{
		CoinsShopViewController shop = Add<CoinsShopViewController>("CoinsShopViewController", root, false);
		shop.animation = Modal(shop.gameObject);
		shop.shopScrollRect = Add<ScrollRect>("ShopScroll", shop);
		RectTransform content = Add<RectTransform>("ShopContent", shop.shopScrollRect);
		shop.shopScrollRect.content = content;
		string[] ids = { "coins_pack_1", "coins_pack_2", "coins_pack_3", "coins_pack_4", "coins_pack_5", "coins_pack_6", "heart_slot" };
		int[] amounts = { 100, 200, 350, 600, 1000, 2000, 1 };
		string[] prices = { "$0.99", "$1.99", "$2.99", "$4.99", "$7.99", "$14.99", "$0.99" };
		shop.shopItems = new List<ShopItem>();
		for (int i = 0; i < ids.Length; i++)
		{
			ShopItem item = Add<ShopItem>("ShopItem" + i, content);
			item.Shop = shop;
			item.id = ids[i];
			item.amount = amounts[i];
			item.price = prices[i];
			// Unread by the code; shows the pack's size.
			item.name_label = Txt("name_label", item, amounts[i].ToString());
			item.desc_label = Txt("desc_label", item);
			item.price_label = Txt("price_label", item, prices[i]);
			item.picture = Img("picture", item);
			item.promo = Go("promo", item, false);
			shop.shopItems.Add(item);
		}
		shop.freeCoinsButton = Btn("ButtonFreeCoins", shop);
		shop.freeCoinsButtonText = Txt("freeCoinsButtonText", shop.freeCoinsButton);
		shop.arrowShop = Anim(Go("arrowShop", shop, false), Loop(Clip("ArrowShop", 1f)));
		shop.shopItemsFacebook = Anim(Go("shopItemsFacebook", content), Clip("PanelHide", 0.4f));
		shop.shopPanelFacebook = Add<RectTransform>("shopPanelFacebook", shop.shopItemsFacebook);
		Blanks(shop);
		return shop;
	}

	static HeartShopViewController BuildHeartShop(Transform root)
	{
		HeartShopViewController shop = Add<HeartShopViewController>("HeartShopViewController", root, false);
		shop.animation = Modal(shop.gameObject);
		shop.hearts = Hearts("ShopHeart", shop, false);
		shop.ButtonSpeedUp = Btn("ButtonSpeedUp", shop);
		shop.SpeedUpAmount = Txt("SpeedUpAmount", shop.ButtonSpeedUp);
		shop.ButtonRestoreAll = Btn("ButtonRestoreAll", shop);
		shop.RestoreAllPriceText = Txt("RestoreAllPriceText", shop.ButtonRestoreAll);
		Blanks(shop);
		return shop;
	}

	/// <summary>
	/// Active: its Animation carries AfterApear, which must reach it while the level-up plays.
	/// </summary>
	static LevelUpControl BuildLevelUp(Transform root)
	{
		LevelUpControl levelUp = Add<LevelUpControl>("LevelUpControl", root);
		levelUp.animation = Anim(levelUp.gameObject, Clip("LevelUpShineApear", 1f, 1f, "AfterApear"), Loop(Clip("LevelUpShineIdle", 1f)));
		levelUp.shine = Go("shine", levelUp, false);
		levelUp.particles = Go("particles", levelUp, false);
		levelUp.lvlUpText = Go("lvlUpText", levelUp, false);
		levelUp.RewardPanel = Go("RewardPanel", levelUp, false);
		levelUp.RewardCoinsText = Txt("RewardCoinsText", levelUp.RewardPanel.transform);
		levelUp.connectFacebook = Btn("connectFacebook", levelUp.RewardPanel.transform);
		levelUp.shareFacebook = Btn("shareFacebook", levelUp.RewardPanel.transform);
		levelUp.victoryAnimation = Anim(Go("Victory", levelUp.RewardPanel.transform), Clip("Radie", 1f));
		return levelUp;
	}

	/// <summary>
	/// One gallery cake per cake, 400 apart on the scroll content, then the mystery cake; each holds
	/// its Cake (serialized, nothing assigns it at run time).
	/// </summary>
	static GalleryView BuildGallery(Transform root, CakesManager cakes)
	{
		GalleryView view = Add<GalleryView>("GalleryView", root, false);
		view.animation = Modal(view.gameObject);
		ScrollRect scroll = Add<ScrollRect>("GalleryScroll", view);
		view.content = Add<RectTransform>("GalleryContent", scroll);
		scroll.content = view.content;
		view.scrollRect = scroll.gameObject.AddComponent<ScrollRectSnap>();
		view.galleryCakes = new List<GalleryCake>();
		for (int i = 0; i < cakes.Cakes.Count; i++)
		{
			GalleryCake cake = At(Add<GalleryCake>("GalleryCake" + (i + 1), view.content), 400f * i, 0f);
			cake.CakeImage = Img("CakeImage", cake);
			cake.cake = cakes.Cakes[i];
			view.galleryCakes.Add(cake);
		}
		view.mysteryCake = At(Add<RectTransform>("MysteryCake", view.content), 400f * cakes.Cakes.Count, 0f).gameObject;
		view.CakeName = Txt("CakeName", view);
		view.buttonConnect = Btn("buttonConnect", view).gameObject;
		view.buttonShare = Btn("buttonShare", view);
		return view;
	}

	static FriendsPanel BuildFriendsPanel(Transform root)
	{
		FriendsPanel panel = Add<FriendsPanel>("FriendsPanel", root, false);
		panel.animation = Anim(panel.gameObject, Clip("ShowFBFriendsPanel", 0.4f));
		panel.ConnectPanel = Add<RectTransform>("ConnectPanel", panel);
		panel.mySelf = Friend("FriendsPanelMySelf", panel.ConnectPanel);
		panel.ConnectPrice = Txt("ConnectPrice", panel.ConnectPanel);
		panel.FriendsContent = Add<RectTransform>("FriendsContent", panel);
		for (int i = 0; i < 5; i++)
		{
			Friend("FriendsPanelRow" + i, panel.FriendsContent);
		}
		return panel;
	}

	static FriendsAskPanel BuildFriendsAskPanel(Transform root)
	{
		FriendsAskPanel panel = Add<FriendsAskPanel>("FriendsAskPanel", root, false);
		panel.animation = Modal(panel.gameObject);
		panel.ConnectPanel = Add<RectTransform>("ConnectPanel", panel);
		panel.ConnectPrice = Txt("ConnectPrice", panel.ConnectPanel);
		panel.FriendsContent = Add<RectTransform>("FriendsContent", panel);
		for (int i = 0; i < 10; i++)
		{
			Friend("AskFriend" + i, panel.FriendsContent);
		}
		panel.ButtonAskFriends = Btn("ButtonAskFriends", panel);
		panel.butonAskText = Txt("butonAskText", panel.ButtonAskFriends);
		panel.checkAllButton = Img("checkAllButton", panel);
		Blanks(panel);
		return panel;
	}

	static Friend Friend(string name, Component parent)
	{
		Friend friend = Add<Friend>(name, parent);
		friend.name = Txt("name", friend);
		friend.level = Txt("level", friend);
		friend.picture = Img("picture", friend);
		friend.hat = Img("hat", friend, false);
		friend.checkButton = Img("checkButton", friend);
		return friend;
	}

	static GiftView BuildGift(Transform root)
	{
		GiftView view = Add<GiftView>("GiftView", root, false);
		view.animation = Modal(view.gameObject);
		Blanks(view);
		return view;
	}

	static UpdateView BuildUpdate(Transform root)
	{
		UpdateView view = Add<UpdateView>("UpdateView", root, false);
		view.animation = Modal(view.gameObject);
		Blanks(view);
		return view;
	}

	static FreeCoinsView BuildFreeCoinsView(Transform root)
	{
		FreeCoinsView view = Add<FreeCoinsView>("FreeCoinsView", root, false);
		view.animation = Modal(view.gameObject);
		view.buttonWatch = Btn("buttonWatch", view);
		view.buttonWatchText = Txt("buttonWatchText", view.buttonWatch);
		Blanks(view);
		return view;
	}

	static RateUsView BuildRateUs(Transform root)
	{
		RateUsView view = Add<RateUsView>("RateUsView", root, false);
		view.animation = Anim(view.gameObject, Clip("ModalOpen", 0.3f), Loop(Clip("RateUsIdle", 1f)));
		view.ButtonRateGrey = Btn("ButtonRateGrey", view, false);
		view.stars = new List<RateUsStar>();
		for (int n = 1; n <= 5; n++)
		{
			RateUsStar star = Add<RateUsStar>("RateUsStar" + n, view);
			star.gameObject.AddComponent<Button>();
			star.num = n;
			star.starFill = Filled(Img("starFill", star));
			view.stars.Add(star);
		}
		Blanks(view);
		return view;
	}

	static ErrorView BuildError(Transform root)
	{
		ErrorView view = Add<ErrorView>("ErrorView", root, false);
		view.animation = Modal(view.gameObject);
		Blanks(view);
		return view;
	}

	static LoadingPanel BuildLoading(Transform root)
	{
		LoadingPanel view = Add<LoadingPanel>("LoadingPanel", root, false);
		view.animation = Modal(view.gameObject);
		Blanks(view);
		return view;
	}

	/// <summary>
	/// Seven day tiles; Init writes their rewards from data.dailyGiftReward, the same values set here.
	/// </summary>
	static DailyGiftView BuildDailyGift(Transform root)
	{
		DailyGiftView view = Add<DailyGiftView>("DailyGiftView", root, false);
		view.animation = Modal(view.gameObject);
		view.RewardButtonText = Txt("RewardButtonText", Btn("ButtonClaim", view));
		int[] rewards = new ProgressData().dailyGiftReward;
		view.dailyGifts = new List<DailyElement>();
		for (int i = 0; i < 7; i++)
		{
			DailyElement day = Add<DailyElement>("DailyGift" + (i + 1), view);
			day.reward = rewards[i];
			day.select = Img("select", day, false);
			day.backImage = Img("backImage", day);
			day.giftImage = Img("giftImage", day);
			day.giftText = Txt("giftText", day);
			view.dailyGifts.Add(day);
		}
		return view;
	}

	#endregion

	#region Pools, free coins, ambient

	/// <summary>
	/// Pools: 16 stars (one per tile raised after a level-up), 12 coins, 16 coin bursts (one per
	/// qualifying cell of the level-up coin rain), 6 hearts. Each flying coin and heart shows its
	/// amount in a child Text.
	/// </summary>
	static void BuildPools(Transform root, UIManager ui)
	{
		StarGenerator stars = Add<StarGenerator>("StarGenerator", root);
		stars.StarsTarget = Go("StarsTarget", ui.LevelCake);
		stars.StarsTransform = new List<RectTransform>();
		for (int i = 0; i < 16; i++)
		{
			RectTransform star = Add<RectTransform>("Star" + i, stars);
			star.gameObject.AddComponent<Image>();
			stars.StarsTransform.Add(star);
		}

		CoinGenerator coins = Add<CoinGenerator>("CoinGenerator", root);
		coins.CoinsTarget = Go("CoinsTarget", ui.MoneyPanel);
		coins.CoinsTransform = new List<RectTransform>();
		for (int i = 0; i < 12; i++)
		{
			RectTransform coin = Add<RectTransform>("Coin" + i, coins);
			coin.gameObject.AddComponent<Image>();
			Txt("Amount", coin);
			coins.CoinsTransform.Add(coin);
		}
		coins.CoinsBoomPull = new List<CoinsBoom>();
		for (int i = 0; i < 16; i++)
		{
			CoinsBoom boom = Add<CoinsBoom>("CoinsBoom" + i, coins, false);
			boom.rectTransform = boom.GetComponent<RectTransform>();
			Anim(boom.gameObject, Clip("CoinsBoom", 1f));
			boom.coin1 = Go("coin1", boom);
			boom.coin2 = Go("coin2", boom);
			boom.coin3 = Go("coin3", boom);
			boom.coin4 = Go("coin4", boom);
			boom.coin5 = Go("coin5", boom);
			coins.CoinsBoomPull.Add(boom);
		}

		HeartGenerator hearts = Add<HeartGenerator>("HeartGenerator", root);
		hearts.HeartsTarget = Go("HeartsTarget", ui.LivesPanel);
		hearts.HeartsTransform = new List<RectTransform>();
		for (int i = 0; i < 6; i++)
		{
			RectTransform heart = Add<RectTransform>("FlyingHeart" + i, hearts);
			heart.gameObject.AddComponent<Image>();
			Txt("Amount", heart);
			hearts.HeartsTransform.Add(heart);
		}
	}

	static void BuildFreeCoinsManager(Component parent)
	{
		FreeCoinsManager manager = Add<FreeCoinsManager>("FreeCoinsManager", parent);
		manager.animation = Anim(manager.gameObject, Clip("FreeCoinsButtonShow", 0.5f), Loop(Clip("FreeCoinsButtonIdle", 1f)),
			Clip("FreeCoinsButtonHide", 0.4f), Clip("FreeCoinsButtonBlick", 0.4f), Clip("FreeCoinsButtonPress", 0.15f));
		manager.buttonOnMain = Btn("FreeCoinsButton", manager, false);
	}

	/// <summary>
	/// The spider is looking while down and stealing while its steal clip runs; a tap in either
	/// state chases it. Invented event times: the code only names the methods.
	/// </summary>
	static void BuildSpider(Transform root)
	{
		Spider spider = Add<Spider>("Spider", root);
		spider.animation = Anim(spider.gameObject,
			Clip("SpiderDown", 1f, 0f, "SoundDown", 0.5f, "SetLookingState"),
			Clip("SpiderUp", 0.8f, 0f, "SoundUp", 0.8f, "SetHiddenState"),
			Clip("SpiderStoleCandy", 1.5f, 0f, "SetStolingState", 0.75f, "SoundStole", 1.5f, "SetHiddenState"),
			Clip("SpiderDropCandy", 0.8f, 0f, "SoundDrop"));
	}

	static void BuildSanta(Transform root)
	{
		SantaAnimation santa = Add<SantaAnimation>("Santa", root);
		santa.animation = Anim(santa.gameObject, Clip("idle", 1.5f, 0f, "PlaySound"));
		santa.santaObject = Go("SantaObject", santa);
	}

	#endregion

	#region Helpers

	/// <summary>
	/// A UI object (RectTransform) under parent; inactive objects get no Awake until activated.
	/// </summary>
	static GameObject Go(string name, Component parent = null, bool active = true)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
		}
		if (!active)
		{
			go.SetActive(false);
		}
		return go;
	}

	static T Add<T>(string name, Component parent = null, bool active = true) where T : Component
	{
		GameObject go = Go(name, parent, active);
		T existing = go.GetComponent<T>();
		return existing != null ? existing : go.AddComponent<T>();
	}

	static T At<T>(T component, float x, float y) where T : Component
	{
		component.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
		return component;
	}

	static Text Txt(string name, Component parent, string text = "", bool active = true)
	{
		Text label = Add<Text>(name, parent, active);
		label.text = text;
		return label;
	}

	static Image Img(string name, Component parent, bool active = true)
	{
		return Add<Image>(name, parent, active);
	}

	static Image Filled(Image image)
	{
		image.type = Image.Type.Filled;
		return image;
	}

	static Button Btn(string name, Component parent, bool active = true)
	{
		GameObject go = Go(name, parent, active);
		go.AddComponent<Image>();
		return go.AddComponent<Button>();
	}

	/// <summary>
	/// A cake layer: CakeLayer.Awake crops its renderer's material texture, so the renderer carries a
	/// material with a texture from the start.
	/// </summary>
	static CakeLayer Layer(string name, Component parent, bool active = true)
	{
		GameObject go = Go(name, parent, active);
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		renderer.material = new Material(Shader.Find("Sprites/Default"));
		renderer.material.mainTexture = Blank();
		return go.AddComponent<CakeLayer>();
	}

	static Texture2D Blank()
	{
		if (blankTexture == null)
		{
			blankTexture = new Texture2D(8, 8);
			blankTexture.name = "blank";
		}
		return blankTexture;
	}

	static Sprite Spr(string name)
	{
		Sprite sprite = Sprite.Create(Blank(), new Rect(0f, 0f, 8f, 8f), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	static AudioClip Audio(string name, float seconds)
	{
		return AudioClip.Create(name, (int)(seconds * 1000f), 1, 1000, false);
	}

	/// <summary>
	/// A clip of the given length; events come in pairs of time and method name.
	/// </summary>
	static AnimationClip Clip(string name, float length, params object[] events)
	{
		AnimationClip clip = new AnimationClip { name = name, length = length, wrapMode = WrapMode.Once };
		for (int i = 0; i + 1 < events.Length; i += 2)
		{
			clip.AddEvent(new AnimationEvent { time = (float)events[i], functionName = (string)events[i + 1] });
		}
		return clip;
	}

	static AnimationClip Loop(AnimationClip clip)
	{
		clip.wrapMode = WrapMode.Loop;
		return clip;
	}

	/// <summary>
	/// Adds the clips (a bare name is a blank 0.25 s clip) to the object's Animation; the first one
	/// becomes its default clip.
	/// </summary>
	static Animation Anim(GameObject go, params object[] clips)
	{
		Animation animation = go.GetComponent<Animation>();
		if (animation == null)
		{
			animation = go.AddComponent<Animation>();
		}
		foreach (object o in clips)
		{
			AnimationClip clip = o as AnimationClip ?? Clip((string)o, 0.25f);
			animation.AddClip(clip, clip.name);
			if (animation.clip == null)
			{
				animation.clip = clip;
			}
		}
		return animation;
	}

	static Animation Modal(GameObject go)
	{
		return Anim(go, Clip("ModalOpen", 0.3f));
	}

	/// <summary>
	/// Fills each still-empty serialized reference of an engine type on c that only needs to exist:
	/// a blank child object named after the field carrying that component, or a blank asset.
	/// Animations are never blank: their clips are declared where they are made.
	/// </summary>
	static void Blanks(Component c)
	{
		foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
		{
			if (field.IsNotSerialized || (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
				|| !typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) || (UnityEngine.Object)field.GetValue(c) != null)
			{
				continue;
			}
			Type t = field.FieldType;
			string name = field.Name;
			object blank = null;
			if (t == typeof(GameObject))
			{
				blank = Go(name, c);
			}
			else if (t == typeof(RectTransform) || t == typeof(Transform))
			{
				blank = Add<RectTransform>(name, c);
			}
			else if (t == typeof(Text))
			{
				blank = Txt(name, c);
			}
			else if (t == typeof(Image))
			{
				blank = Img(name, c);
			}
			else if (t == typeof(Button))
			{
				blank = Btn(name, c);
			}
			else if (t == typeof(Canvas) || t == typeof(Camera) || t == typeof(Animator) || t == typeof(ScrollRect))
			{
				blank = Go(name, c).AddComponent(t);
			}
			else if (t == typeof(Sprite))
			{
				blank = Spr(name);
			}
			else if (t == typeof(Font))
			{
				blank = new Font(name);
			}
			else if (t == typeof(AudioClip))
			{
				blank = Audio(name, 0.5f);
			}
			if (blank != null)
			{
				field.SetValue(c, blank);
			}
		}
	}

	#endregion
}
