// Stand-in for iTween: MoveTo moves a GameObject's position to "position" over "time" seconds of
// game time (after "delay"), eased, then sends "oncomplete" to "oncompletetarget" (default: the moved
// object) with "oncompleteparams". A new MoveTo on the same object replaces the running one.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInOutSine
	}

	Vector3 from;
	Vector3 to;
	float time;
	float delay;
	float elapsed;
	EaseType easeType;
	string onComplete;
	GameObject onCompleteTarget;
	object onCompleteParams;
	bool running;
	bool started;

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = target.GetComponent<iTween>();
		if (tween == null)
		{
			tween = target.AddComponent<iTween>();
		}
		object position = args["position"];
		tween.to = position is Vector3 ? (Vector3)position : position is Vector2 ? (Vector3)(Vector2)position
			: position is Transform ? ((Transform)position).position : target.transform.position;
		tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		object ease = args["easetype"];
		EaseType parsed;
		// A missing or unknown ease type falls back to linear here, whereas iTween's default ease
		// is easeOutExpo.
		tween.easeType = ease is EaseType ? (EaseType)ease : ease is string && Enum.TryParse((string)ease, true, out parsed) ? parsed : EaseType.linear;
		tween.onComplete = args["oncomplete"] as string;
		tween.onCompleteTarget = args.ContainsKey("oncompletetarget") ? args["oncompletetarget"] as GameObject : target;
		tween.onCompleteParams = args["oncompleteparams"];
		tween.elapsed = 0f;
		tween.started = false;
		tween.running = true;
	}

	void Update()
	{
		if (!running)
		{
			return;
		}
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			return;
		}
		if (!started)
		{
			from = transform.position;
			started = true;
		}
		elapsed += Time.deltaTime;
		if (elapsed < time - 0.0001f)
		{
			float t = elapsed / time;
			float eased = easeType == EaseType.easeInOutSine ? -0.5f * ((float)Math.Cos(Math.PI * t) - 1f) : t;
			transform.position = from + (to - from) * eased;
			return;
		}
		transform.position = to;
		running = false;
		if (string.IsNullOrEmpty(onComplete) || onCompleteTarget == null)
		{
			return;
		}
		if (onCompleteParams != null)
		{
			onCompleteTarget.SendMessage(onComplete, onCompleteParams);
		}
		else
		{
			onCompleteTarget.SendMessage(onComplete);
		}
	}
}
