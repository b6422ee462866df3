using UnityEngine;
using System;

public class Trigger : MonoBehaviour
{
	bool status;
	public float interval;
	public int id;

	public delegate void EventHandler(UnityEngine.Object sender, EventArgs eventArgs, int number);
	public event EventHandler trigEvent;

	// A trigger runs only as a component (GameTimer.AddTimer adds it and sets interval); one made
	// with new is never updated, so no other class may call this.
	private Trigger (float interv)
	{
		interval = interv;
	}
		
	public void StartTrigger()
	{
		status = true;
	}

	public void StopTrigger()
	{
		status = false;
	}

	public bool GetStatus()
	{
		return status;
	}

	/// <summary>
	/// Counts interval down by frame time while started, fires once, then destroys the object named
	/// "trigger_" plus id, so the object must carry that name.
	/// </summary>
	void Update()
	{
		if (status == true) {
			interval -= Time.deltaTime;

			if (interval <= 0) {
				status = false;
				if (trigEvent != null) {
					// Handlers receive null EventArgs; the id tells triggers apart.
					trigEvent (this, null, id);
				}
				DestroyImmediate (GameObject.Find ("trigger_" + id));
			}
		}
	}

	public void DestroyTrigger()
	{
		StopTrigger ();
		DestroyImmediate (GameObject.Find ("trigger_" + id));
	}
	
}
