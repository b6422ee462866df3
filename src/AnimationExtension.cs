/*
 * Extension methods on Unity's Animation that set a named clip's direction through the sign of its
 * speed, optionally set its time in seconds, and then either Play it or Blend it in without
 * stopping other clips.
 */
using UnityEngine;

public static class AnimationExtension
{
	public static void PlayFromEnd (this Animation _anim, string _animation_name)
	{
		_anim [_animation_name].speed = -1;
		// Reverse playback counts time down, so it starts at the clip's length, for example 2.0
		// for a two-second clip, and runs toward 0.
		_anim [_animation_name].time = _anim [_animation_name].length;
		_anim.Play (_animation_name);
	}

	public static void PlayFromStart (this Animation _anim, string _animation_name)
	{
		_anim [_animation_name].speed = 1;
		_anim [_animation_name].time = 0;
		_anim.Play (_animation_name);
	}

	public static void PlayBackward (this Animation _anim, string _animation_name)
	{
		// The current time is left as it is, so the clip reverses from wherever it now stands.
		_anim [_animation_name].speed = -1;
		_anim.Play(_animation_name);
	}

	public static void PlayForward (this Animation _anim, string _animation_name)
	{
		_anim [_animation_name].speed = 1;
		_anim.Play(_animation_name);
	}

	/// <summary>
	/// Abspielen von animation mit Zeit.
	/// </summary>
	/// <param name="_time">Zeit</param>
	public static void PlayBackward (this Animation _anim, string _animation_name, float _time)
	{
		// _time is in seconds, not normalized, and a reverse play counts down from it toward 0.
		_anim [_animation_name].speed = -1;
		_anim [_animation_name].time = _time;
		_anim.Play (_animation_name);
	}


	public static void PlayForward (this Animation _anim, string _animation_name, float _time)
	{
		_anim [_animation_name].speed = 1;
		_anim [_animation_name].time = _time;
		_anim.Play (_animation_name);
	}

	public static void BlendBackward (this Animation _anim, string _animation_name)
	{
		_anim [_animation_name].speed = -1;
		// Blend fades this clip's weight in and leaves the other playing clips running.
		_anim.Blend (_animation_name);
	}

	public static void BlendForward (this Animation _anim, string _animation_name)
	{
		_anim [_animation_name].speed = 1;
		_anim.Blend (_animation_name);
	}

	public static void BlendBackward (this Animation _anim, string _animation_name, float _time)
	{
		_anim [_animation_name].speed = -1;
		_anim [_animation_name].time = _time;
		_anim.Blend (_animation_name);
	}

	public static void BlendForward (this Animation _anim, string _animation_name, float _time)
	{
		_anim [_animation_name].speed = 1;
		_anim [_animation_name].time = _time;
		_anim.Blend (_animation_name);
	}

}
