/*
 * Fills one bar segment: a Filled image takes the fraction as fillAmount, a Tiled image has this
 * object's width set to that fraction of its first width.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBarItem : MonoBehaviour {

    public Image indicator;
    public float weight = 1;

    /// <summary>
    /// -1 marks the width not yet recorded; the first call stores it, so later resizes scale from
    /// it, e.g. 200 at 0.25 gives 50.
    /// </summary>
    float _startWidth = -1;

    RectTransform _rect;

    public void SetFillPercent(float _percent)
    {
        if (_rect == null)
            _rect = GetComponent<RectTransform>();

        if (_startWidth == -1)
            _startWidth = _rect.sizeDelta.x;

        if (indicator.type == Image.Type.Filled)        
            indicator.fillAmount = _percent;
        else
        if (indicator.type == Image.Type.Tiled)        
            _rect.sizeDelta = new Vector2(_startWidth * _percent, _rect.sizeDelta.y);        
    }    
}
