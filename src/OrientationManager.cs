/*
 * Lays out the main game view for portrait or landscape by setting fixed sizes and anchored
 * positions on the assigned panels and switching every hint to match. Start reads the device
 * orientation once and applies the matching layout. Update only records the latest device
 * orientation in _orientation.
 */
using UnityEngine;

public class OrientationManager : MonoBehaviour {


    DeviceOrientation _orientation;
    
    public RectTransform GameView;
    public RectTransform TopPanel;
    public RectTransform Background;

    public RectTransform GridBack;
    public RectTransform LevelCake;
    public RectTransform LevelPanel;
    public RectTransform LivesPanel;
    public RectTransform MoneyPanel;


    public RectTransform HintPanel;

    void Start () {
        _orientation = Input.deviceOrientation;
        SetOrienatation(_orientation);
    }

    void Update() {
        DeviceOrientation _newOrientation = Input.deviceOrientation;
        if (_orientation != _newOrientation) {
            _orientation = _newOrientation;
        }
    }

    public void SetOrienatation(DeviceOrientation _orient) {


        // Other values such as FaceUp, FaceDown or Unknown match no case, so the current layout is
        // left as it is.
        switch (_orient) {
            case (DeviceOrientation.LandscapeLeft):
            case (DeviceOrientation.LandscapeRight):
                SetLandscape();
                break;
            case (DeviceOrientation.Portrait):
            case (DeviceOrientation.PortraitUpsideDown):
                SetPortrait();
                break;
        }
    }

    public void SetPortrait() {
        Debug.Log("SetPortrait");
        GameView.sizeDelta = new Vector2(1080f, 1920f);
        TopPanel.sizeDelta = new Vector2(1080f,620f);
        Background.eulerAngles = new Vector3(0, 0, 0);


        GridBack.anchoredPosition = new Vector2(0f, -242f);
        LevelCake.anchoredPosition = new Vector2(0f, 492f);
        LevelPanel.anchoredPosition = new Vector2(0f, 12f);
        LivesPanel.anchoredPosition = new Vector2(180f, -180f);
        MoneyPanel.anchoredPosition = new Vector2(180f, -64f);
        foreach (var _hint in GameCore.hintsManager.hints) {
            _hint.SetPortrait();
        }
    }

    public void SetLandscape() {
        Debug.Log("SetLandscape");
        // Landscape swaps the portrait width and height, so 1080 by 1920 becomes 1920 by 1080. The
        // top panel becomes a side column 620 wide, and the background is turned 90 degrees.
        GameView.sizeDelta = new Vector2(1920f, 1080f);
        TopPanel.sizeDelta = new Vector2(620f, 1080f);
        Background.eulerAngles = new Vector3(0, 0, 90);

        GridBack.anchoredPosition = new Vector2(242f, 0f);
        LevelCake.anchoredPosition = new Vector2(-645f, -264f);
        LevelPanel.anchoredPosition = new Vector2(0f, -30f);
        // The lives and money panels keep the same positions in both layouts.
        LivesPanel.anchoredPosition = new Vector2(180f, -180f);
        MoneyPanel.anchoredPosition = new Vector2(180f, -64f);

        foreach (var _hint in GameCore.hintsManager.hints) {
            _hint.SetLandscape();
        }
    }
}
