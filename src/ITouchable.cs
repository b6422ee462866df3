using UnityEngine;

/// <summary>
/// A receiver of touches from TouchProcessor. Only the listener whose TouchBegan returned true
/// gets the move, end and cancel of that touch.
/// </summary>
public interface ITouchable
{
	bool TouchBegan(Vector2 touchPoint);
	bool TouchMove(Vector2 touchPoint);
	void TouchEnd(Vector2 touchPoint);
	void TouchCancel(Vector2 touchPoint);
	Bounds GetTouchableBound();
	bool IsPointInBound(Vector2 point);
	bool IsTouchable { get; set; }
}
