/*
 * Each frame, Update tracks the touch through press, drag and release. A press cancels any touch
 * still held, then offers TouchBegan to the listeners one at a time until one accepts. After that,
 * a release ends the touch, and a drag that moves the point sends a move. Listeners whose Unity
 * object has been destroyed are skipped, and they lose the touch they hold.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the pointer into world points each frame and hands a touch to its listeners in priority
/// order (lowest first). The listener that takes TouchBegan alone gets that touch's move, end and
/// cancel.
/// </summary>
public class TouchProcessor : MonoBehaviour
{
	private static TouchProcessor _instance;

	private List<KeyValuePair<int, ITouchable>> listeners = new List<KeyValuePair<int, ITouchable>>();
	private ITouchable owner;
	private Vector2 lastPoint;

	public static TouchProcessor Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("TouchProcessor").AddComponent<TouchProcessor>();
			}
			return _instance;
		}
	}

	public void ClearListeners()
	{
		CancelTouch();
		listeners.Clear();
	}

	public void AddListener(ITouchable listener, int priority)
	{
		int i = 0;
		// Using <= puts a listener after others of equal priority, so ties keep the order they
		// were added in: with priorities 0, 5, 5, a new 5 goes in at index 3.
		while (i < listeners.Count && listeners[i].Key <= priority)
		{
			i++;
		}
		listeners.Insert(i, new KeyValuePair<int, ITouchable>(priority, listener));
	}

	private static bool IsAlive(ITouchable listener)
	{
		// A destroyed Unity object compares equal to null through Object's == operator, though the
		// reference itself is not null.
		return listener != null && !(listener is Object && (Object)listener == null);
	}

	private void CancelTouch()
	{
		if (IsAlive(owner))
		{
			owner.TouchCancel(lastPoint);
		}
		owner = null;
	}

	void Update()
	{
		if (Camera.main == null)
		{
			return;
		}
		Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		if (Input.GetMouseButtonDown(0))
		{
			CancelTouch();
			lastPoint = point;
			// Iterating a copy lets a TouchBegan handler add listeners or clear the list without
			// breaking the loop.
			foreach (KeyValuePair<int, ITouchable> listener in listeners.ToArray())
			{
				if (IsAlive(listener.Value) && listener.Value.TouchBegan(point))
				{
					owner = listener.Value;
					break;
				}
			}
		}
		else if (owner != null && !IsAlive(owner))
		{
			owner = null;
		}
		else if (owner != null && Input.GetMouseButtonUp(0))
		{
			ITouchable ended = owner;
			// Owner is cleared before TouchEnd, so a ClearListeners call made from TouchEnd does
			// not also cancel the touch that just ended.
			owner = null;
			ended.TouchEnd(point);
		}
		else if (owner != null && Input.GetMouseButton(0) && point != lastPoint)
		{
			lastPoint = point;
			owner.TouchMove(point);
		}
	}
}
