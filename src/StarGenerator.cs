/*
 * Flies star sprites from a start point to a target, using a fixed pool of UI transforms. Awake
 * wraps every transform in StarsTransform as a hidden Star. GenerateStar or GenerateStarToCell
 * takes the first free star, marks it in use and starts an iTween move. The move's completion
 * message goes either back to this object or to the target cell, and OnCompleteMove hands the star
 * back to the pool. When every star is in use, the request is dropped without a star.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Star
{
    public int num;
    public RectTransform rectTransform;
    public bool inUse;
}

public class StarGenerator : MonoBehaviour
{
    private static StarGenerator _instance;

    int StarsNumber;
    List<Star> StarsPull;
    public List<RectTransform> StarsTransform;
    public GameObject StarsTarget;

    public static StarGenerator Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        // Instance returns the StarGenerator whose Awake ran most recently.
        _instance = GetComponent<StarGenerator>();

        int i = 0;
        StarsPull = new List<Star>();
        foreach (RectTransform starTransform in StarsTransform)
        {
            i++;
            var star = new Star();
            star.inUse = false;
            star.rectTransform = starTransform;
            star.rectTransform.position = new Vector2(0, 0);
            star.rectTransform.gameObject.active = false;
            // num counts from 1 in list order.
            star.num = i;
            StarsPull.Add(star);
        }
    }

    /// <summary>
    /// This does not mark the star. Callers set inUse themselves, so two lookups without doing so
    /// return the same star.
    /// </summary>
    public Star GetStarFromPull()
    {
        foreach (Star item in StarsPull)
        {
            if (!item.inUse)
            {
                return item;
            }
        }
        return null;      
    }
    public void ReturnStarToPull(Star old_star)
    {
        old_star.inUse = false;
        old_star.rectTransform.gameObject.active = false;
        old_star.rectTransform.position = new Vector2(0, 0);
    }
    public void GenerateStar(Vector2 startPos, int cake_level)
    {
        Star current_star = GetStarFromPull();
        if (current_star != null)
        {
            current_star.inUse = true;
            current_star.rectTransform.gameObject.active = true;
            current_star.rectTransform.position = startPos;

            Hashtable _hashtable = new Hashtable();
            _hashtable.Add("position", StarsTarget.transform.position);
            _hashtable.Add("time", 1f);
            _hashtable.Add("easetype", iTween.EaseType.easeInOutSine);
            // After the one-second move, iTween sends OnCompleteMove to this generator with the
            // star as its argument.
            _hashtable.Add("oncomplete", "OnCompleteMove");
            _hashtable.Add("oncompletetarget", gameObject);
            _hashtable.Add("oncompleteparams", current_star);
            iTween.MoveTo(current_star.rectTransform.gameObject, _hashtable);

            SoundManager.Active.PlayClip("star_fly_combo_" + GetStarCombo(cake_level));
        }
    }

    public void GenerateStarToCell(Vector2 startPos, Cell cell)
    {
        Star current_star = GetStarFromPull();
        if (current_star != null)
        {
            current_star.inUse = true;
            current_star.rectTransform.gameObject.active = true;
            current_star.rectTransform.position = startPos;

            Hashtable _hashtable = new Hashtable();
            _hashtable.Add("position", cell.gameObject.transform.position);
            _hashtable.Add("time", 1f);
            _hashtable.Add("easetype", iTween.EaseType.easeInOutSine);
            // Completion goes to the cell's object as AfterLevelUp, with the star as the
            // parameter.
            _hashtable.Add("oncomplete", "AfterLevelUp");
            _hashtable.Add("oncompletetarget", cell.gameObject);
            _hashtable.Add("oncompleteparams", current_star);
            iTween.MoveTo(current_star.rectTransform.gameObject, _hashtable);
        }
    }

    public void OnCompleteMove(Star star)
    {
        // The merge clip is started only when it is not already running, so stars landing close
        // together do not restart it.
        if (!GameCore.uiManager.LevelCakeBack.isPlaying) 
            GameCore.uiManager.LevelCakeBack.Play("Level_Cake_Merge");
        GameCore.uiManager.UpdateLevelCake(GameCore.uiManager.LevelCake);
        ReturnStarToPull(star);
    }

    public void OnCompleteMoveToCell(Star star)
    {
        ReturnStarToPull(star);
    }

    int GetStarCombo(int _num)
    {
        // Clamps the level to the 1–4 range of combo sounds: 0 plays star_fly_combo_1, 6 plays
        // star_fly_combo_4, and 3 plays star_fly_combo_3.
        if (_num < 1) return 1;
        if (_num > 4) return 4;
        return _num;
    }
}
