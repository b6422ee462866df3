using UnityEngine;
using System;

public class Trigger : MonoBehaviour
{
	bool status;
	public float interval;
	public int id;

	public delegate void EventHandler(UnityEngine.Object sender, EventArgs eventArgs, int number);
	public event EventHandler trigEvent;

	public Trigger (float interv)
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

	void Update()
	{
		if (status == true) {
			interval -= Time.deltaTime;

			if (interval <= 0) {
				status = false;
				if (trigEvent != null) {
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
