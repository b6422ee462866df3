/*
 * Snaps a horizontal ScrollRect so one child of its content settles under the scroll view's
 * centre. Start registers begin and end drag listeners on an EventTrigger and collects the
 * content's children, and while not dragging Update eases the content toward the chosen child each
 * frame. When a drag ends, a coroutine waits until the content moves no more than 2 units per
 * frame, then takes the child nearest the centre as the new target and reports its 1-based number
 * to the gallery view.
 */
#region Using

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

#endregion

/// <summary>
/// Attached to ScrollRect of Horizontal movable panel
/// </summary>
public class ScrollRectSnap : MonoBehaviour
{
    #region Variables
    //Public
    public float speed = 5f;
    //Private
    private ScrollRect scrollRect;
    private RectTransform panel; //To hold the ScrollPanel
    /// <summary>
    /// Target Update eases toward; set in Start and after each drag settles.
    /// </summary>
    private RectTransform snapToElement;
    private List<RectTransform> elements;
    private float elDistance;
    private Vector3 center; //Center to compare the distance for each panel
    private EventTrigger trigger;
    private bool isDragging = false;
    /// <summary>
    /// Normalized horizontal scroll position when a drag begins; -1 until the first drag.
    /// </summary>
    private float start_pos = -1;
    private float end_pos = -1;
    /// <summary>
    /// Last index reported to the gallery view; -1 so the first lookup always reports.
    /// </summary>
    private int pre_el = -1;
    /// <summary>
    /// Content x on the previous frame, which StopDragDelay uses to judge when scrolling has
    /// slowed.
    /// </summary>
    private float pre_panel_x = 0;

    #endregion

    #region MonoBehaviourMethods
    void Awake()
    {

        scrollRect = GetComponent<ScrollRect>();
        elements = new List<RectTransform>();

        trigger = GetComponent<EventTrigger>();
        // Adding a trigger when none exists lets Start always register the drag entries.
        if (trigger == null)
        {
            trigger = gameObject.AddComponent<EventTrigger>();
        }
    }

    void Start()
    {
        // The centre is captured once, so later moves of the scroll view are not followed.
        center = scrollRect.gameObject.transform.position;

        panel = scrollRect.content;

        EventTrigger.Entry entryBeginDrag = new EventTrigger.Entry();
        entryBeginDrag.eventID = EventTriggerType.BeginDrag;
        entryBeginDrag.callback.AddListener((data) => { StartDragging((PointerEventData)data); });
        trigger.triggers.Add(entryBeginDrag);

        EventTrigger.Entry entryEndDrag = new EventTrigger.Entry();
        entryEndDrag.eventID = EventTriggerType.EndDrag;
        entryEndDrag.callback.AddListener((data) => { StopDragging((PointerEventData)data); });
        trigger.triggers.Add(entryEndDrag);

        foreach (Transform button in panel.gameObject.transform)
        {
            if(button.parent = panel.gameObject.transform)
            {
            elements.Add(button.GetComponent<RectTransform>());
            }
        }

        // Chooses and reports the first target before any drag.
        snapToElement = GetClosestElement(elements);
    }

    void Update()
    {
        //Snap to Element
        if (!isDragging)
        {
            SnapToElement(snapToElement);
        }
    }

    void OnEnable()
    {
        // Snapping stays off after each enable until a drag ends and StopDragDelay clears the
        // flag.
        isDragging = true;
    }

    /// <summary>
    /// Zero-based index of the child nearest the centre now, measured live, not the stored target.
    /// </summary>
    public int GetCurCakeNumber()
    {
        return GetClosestElementNumber(elements);
    }
    #endregion

    #region Functions

    private int GetClosestElementNumber(List<RectTransform> _elements)
    {

        int retVal = 0;

        // Linear scan for the smallest horizontal distance to the centre; ties keep the earlier
        // index. Needs at least one element.
        float distance = Mathf.Abs(center.x - _elements[0].transform.position.x);
        for (int i = 1; i < _elements.Count; i++)
        {
            float dist = Mathf.Abs(center.x - elements[i].transform.position.x);
            if (dist < distance)
            {
                distance = dist;
                retVal = i;
            }
        }

        return retVal;
    }

    /// <summary>
    /// Get Closest Element from the sorted elements list
    /// </summary>
    private RectTransform GetClosestElement(List<RectTransform> _elements)
    {
        int retVal = GetClosestElementNumber(_elements);

        // Gallery updates run only when the index changes, and receive it 1-based.
        if (retVal != pre_el)
        {
            Debug.Log ("Element num = "+ retVal);
            pre_el = retVal;
            GameCore.uiManager.galleryView.UpdateCakeName(retVal+1);
            GameCore.uiManager.galleryView.UpdateShareButton(retVal+1);
        }

        return _elements[retVal];
    }

    private RectTransform GetNextClosestElement(List<RectTransform> _elements)
    {
        // Drag direction from start and end scroll positions: the nearest element is kept when it
        // already lies on that side of the centre, otherwise its neighbour one step that way is
        // taken.
        int forward_check = end_pos - start_pos > 0 ? 1 : -1;
        int ret_num = GetClosestElementNumber(_elements);

        int check = elements[ret_num].transform.position.x - center.x > 0 ? 1 : -1; // left - right

        if (forward_check == check) {
            return _elements [ret_num];
        }

        return _elements[ret_num+forward_check];
    }

    /// <summary>
    /// Snap to element horizontally
    /// </summary>
    private void SnapToElement(RectTransform _element)
    {
        // Target x puts the element where the first element sits when content x is 0; each frame
        // closes deltaTime × speed of the gap, e.g. speed 5 at 60 fps closes about 8%.
        float newX = Mathf.Lerp(panel.anchoredPosition.x, -(_element.anchoredPosition.x - elements[0].anchoredPosition.x), Time.deltaTime * speed);
        Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);
        panel.anchoredPosition = newPosition;
    }

    void StartDragging(PointerEventData data)
    {
        // Cancels a pending StopDragDelay so an earlier release cannot end this drag.
        StopAllCoroutines();
        isDragging = true;

        start_pos = scrollRect.horizontalNormalizedPosition;
        pre_panel_x = panel.anchoredPosition.x;
    }

    IEnumerator StopDragDelay(){
        // Waits while the content moved more than 2 units since the last frame, so the target is
        // picked after inertia has mostly died out.
        while (Mathf.Abs(panel.anchoredPosition.x - pre_panel_x)>2.0f) {
            
            pre_panel_x =panel.anchoredPosition.x;
            yield return null;
        }

        yield return null;
        isDragging = false;
        end_pos = scrollRect.horizontalNormalizedPosition;
        snapToElement = GetClosestElement(elements);

    }

    void StopDragging(PointerEventData data)
    {
        // Restarts the settling wait, dropping any earlier one.
        StopAllCoroutines();
        StartCoroutine (StopDragDelay());
    }

    #endregion
}
