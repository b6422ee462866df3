/*
 * Spreads a progress value over several LevelBarItem segments: Start scales the weights to sum to
 * 1, and SetFillPercent fills segments in list order, earlier ones first.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelBarController : MonoBehaviour {
	
    [Range(0, 1)]
    public float curPercent;

    public Color defaultColor;

    private float sum;

    public List<LevelBarItem> inicators;

    public Canvas canvas;

    // Use this for initialization
    void Start()
    {
        sum = 0;
        foreach (LevelBarItem item in inicators)
        {
            sum += item.weight;
        }
        foreach (LevelBarItem item in inicators)
        {
            item.weight = item.weight / sum;            
        }
    }

    /// <summary>
    /// Keeps a running sum of weights: segments wholly below the value fill fully, the one holding
    /// it gets its share, later ones stay empty. Weights 0.5, 0.25, 0.25 with 0.6 give 1, 0.4 and
    /// 0.
    /// </summary>
    public void SetFillPercent(float _percent)
    {
        curPercent = _percent;

        sum = 0;
        foreach (LevelBarItem item in inicators)
        {
            if (_percent <= sum)            
                item.SetFillPercent(0);            
            else if (_percent <= (sum + item.weight))            
                item.SetFillPercent((_percent - sum) / item.weight);            
            else            
                item.SetFillPercent(1);            

            sum +=  item.weight;
        }
    }

    public void SetColor(Color _color)
    {
        foreach (LevelBarItem item in inicators)
        {
            item.indicator.color = _color;
        }

    }
}
