/*
 * Wires the game scene together and turns player input into grid moves. Awake caches scene
 * components in static fields, exposes them through read-only properties, initialises them in a
 * fixed order and registers this object with TouchProcessor. Arrow keys in Update and swipes
 * through the touch callbacks both end in Grid.Instance.Move. The keyboard path also requires that
 * LockMove reports nothing blocking, and both paths require that the hint type number is 0.
 * LateUpdate calls ProgressManager.RealSaveAll once per frame.
 */
using UnityEngine;
using System;

public class GameCore : MonoBehaviour, ITouchable
{
	public static bool lockField = false;
    public static bool isLvlUp = false;

    /// <summary>
    /// Where the current swipe began, or null when no swipe is active. Once a swipe has produced a
    /// move it is cleared, so that swipe cannot produce a second move.
    /// </summary>
    private Nullable<Vector2> startTouchPiont;
    private Vector2 endTouchPoint;

    private static GameCore _instance;
    private static UIManager _uiManager;
    private static HintsManager _hintsManager;
    private static Tutorial _tutorial;
    private static CakesManager _cakesManager;
    private static AnimationEffects _animationEffects;
    private static CameraScreenShot _cameraScreenShot;

    public static GameCore Instance
    {
        get { return _instance; }
    }
    public static UIManager uiManager
    {
        get { return _uiManager; }
    }
    public static HintsManager hintsManager
    {
        get { return _hintsManager; }
    }
    public static Tutorial tutorial
    {
        get { return _tutorial; }
    } 
    public static CakesManager cakesManager
    {
        get { return _cakesManager; }
    }
    public static AnimationEffects animationEffects
    {
        get { return _animationEffects; }
    }
    public static CameraScreenShot cameraScreenShot
    {
        get { return _cameraScreenShot; }
    }

    void Awake()
    {
        GetComponent<Canvas>().worldCamera = Camera.main;
        
        // Each Awake overwrites these static references, so other code reaches whichever GameCore
        // awoke last.
        _instance = GetComponent<GameCore>();
        _uiManager = GetComponent<UIManager>();
        _hintsManager = FindObjectOfType<HintsManager>();
        _tutorial = FindObjectOfType<Tutorial>();
        _cakesManager = FindObjectOfType<CakesManager>();
        _animationEffects = GetComponent<AnimationEffects>();
        _cameraScreenShot = FindObjectOfType<CameraScreenShot>();
        // Requires a CameraScreenShot in the scene, because FindObjectOfType returns null when
        // there is none. Its GameObject starts inactive.
        cameraScreenShot.gameObject.SetActive(false);

        // cakesManager.Awake is invoked explicitly here, before ProgressManager.OnStart and before
        // the UI and hint managers are initialised.
        cakesManager.Awake();

        ProgressManager.OnStart();

        uiManager.Init();
        hintsManager.init();

        // Removes previously registered listeners, then adds this object with 1 as the second
        // argument.
        TouchProcessor.Instance.ClearListeners();
        TouchProcessor.Instance.AddListener(this, 1);

    }
    void Update()
    {
        // Keys match the swipe mapping. Down gives (0, 1) and Up gives (0, -1), so a positive y
        // move corresponds to downward input.
        if (!LockMove())
        {
            if (HintsManager.hintTypeNumber == 0)
            {
                if (Input.GetKeyDown(KeyCode.DownArrow))
                    Grid.Instance.Move(0, 1);
                else if (Input.GetKeyDown(KeyCode.UpArrow))
                    Grid.Instance.Move(0, -1);
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                    Grid.Instance.Move(1, 0);
                else if (Input.GetKeyDown(KeyCode.LeftArrow))
                    Grid.Instance.Move(-1, 0);
            }
        }
    }

    void LateUpdate()
    {
        ProgressManager.RealSaveAll();
    }

    /// <summary>
    /// Maps a drag from start to end onto one of four unit moves. A drag no longer than 5 units is
    /// ignored and leaves the swipe active.
    /// </summary>
    public void findDirection(Vector2 start, Vector2 end)
    {
        const float Threshold = 5.0f;
        if (Vector2.Distance(start, end) > Threshold)
        {
            Vector2 dv = end - start;
            // Vector2.Angle returns an unsigned 0 to 180 degree angle from the +x axis. Negating
            // it for downward drags gives a signed angle from -180 to 180.
            float a = Vector2.Angle(new Vector2(1, 0), dv);
            if (dv.y < 0)
            {
                a = -a;
            }

            const float aThreshold = 45.0f;
            int moveX = 0;
            int moveY = 0;
            // Sectors: -45 to 45 inclusive is right. Between -135 and -45 gives moveY 1, as Down
            // does. Between 45 and 135 gives moveY -1, as Up does. Everything else, including
            // exactly ±135, is left. Example: a drag of (3, -10) is about 73 degrees, signed to
            // -73, so moveY is 1.
            if (a >= -aThreshold && a <= aThreshold)
            {
                moveX = 1;
            }
            else if (a > -(aThreshold + 90) && a < -(aThreshold))
            {
                moveY = 1;
            }
            else if (a > aThreshold && a < aThreshold + 90)
            {
                moveY = -1;
            }
            else
            {
                moveX = -1;
            }
            
            endTouchPoint = end;
            // Clearing the start point ends the swipe. Further TouchMove calls for this touch then
            // do nothing until TouchBegan sets a new start.
            startTouchPiont = null;
            Grid.Instance.Move(moveX, moveY);

        }
    }
    /// <summary>
    /// Returns an empty Bounds, and IsPointInBound always returns false. Whether a touch starts a
    /// swipe is decided in TouchBegan with Grid.Instance.collider.
    /// </summary>
    public Bounds GetTouchableBound()
    {
        return new Bounds();
    }

    public bool IsPointInBound(Vector2 point)
    {
        return false;
    }

    public bool IsTouchable { get; set; }

    /// <summary>
    /// Starts a swipe and returns true only when LockMove is false and the point lies on the grid
    /// collider. When locked, any stored start point is dropped.
    /// </summary>
    public bool TouchBegan(Vector2 touchPoint)
    {
        if(LockMove())
        {
            startTouchPiont = null;
            return false;
        }
        if(Grid.Instance.collider.OverlapPoint(touchPoint))
        {
            startTouchPiont = touchPoint;
            return true;
        }
        return false;
    }
    public bool TouchMove(Vector2 touchPoint)
    {
        // A move is produced during the drag, as soon as the finger passes the 5 unit threshold,
        // not only at release.
        if (HintsManager.hintTypeNumber == 0)
        {
            if (startTouchPiont != null)
            {
                findDirection(startTouchPiont.Value, touchPoint);
            }
        }
        return false;
    }
    public void TouchEnd(Vector2 touchPoint)
    {
        if (HintsManager.hintTypeNumber == 0)
        {
            if (startTouchPiont != null)
            {
                // On release, a swipe that has not yet moved gets one final check. A tap shorter
                // than the threshold produces no move.
                endTouchPoint = touchPoint;

                findDirection(startTouchPiont.Value, endTouchPoint);
            }
        }
    }
    public void TouchCancel(Vector2 touchPoint)
    {
    }

    public static bool LockMove()
    {
        // True when lockField or isLvlUp is set, or any of the listed UI views reports itself
        // open. Update and TouchBegan refuse input in that case.
        return lockField || isLvlUp || uiManager.IsStartView || uiManager.IsTutorial || uiManager.IsSagaView || uiManager.IsEndView || uiManager.IsOptions || uiManager.IsHintView || uiManager.IsShop || uiManager.IsGalleryView || uiManager.IsUpdateView
                   || uiManager.IsFreeCoinsView || uiManager.IsRateUsView || uiManager.IsErrorView || uiManager.IsLoadingView || uiManager.IsDailyGiftView || uiManager.IsGiftView;
    }

    void OnApplicationQuit()
    {
    }
}
