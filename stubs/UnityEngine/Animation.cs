// Stand-in for the legacy UnityEngine.Animation (clips with length, wrap mode and events; states advanced each
// frame, events sent to the component's GameObject) and a value-keeping Animator.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Nothing is sampled onto objects: an Animation keeps one state per added clip, and each frame
	/// its playing states move by speed. Once clips stop and rewind at their end, and clip events
	/// passed on the way are sent to the scripts on the component's GameObject.
	/// </summary>
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public int intParameter;
		public float floatParameter;
		public Object objectReferenceParameter;
	}

	public sealed class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public float length;
		public WrapMode wrapMode;

		public void AddEvent(AnimationEvent e)
		{
			events.Add(e);
			events.Sort((a, b) => a.time.CompareTo(b.time));
		}
	}

	public sealed class AnimationState
	{
		internal bool playing, fresh;
		internal int stamp;
		internal float rawTime;
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float weight;
		public WrapMode wrapMode;

		public float time
		{
			get { return rawTime; }
			set
			{
				rawTime = value;
				fresh = true;
				stamp++;
			}
		}

		public float length => clip.length;

		public float normalizedTime
		{
			get { return length > 0 ? rawTime / length : 0f; }
			set { time = value * length; }
		}

		public bool enabled
		{
			get { return playing; }
			set
			{
				playing = value;
				stamp++;
			}
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		internal List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically;
		public WrapMode wrapMode;

		public AnimationState this[string name] => states.Find(s => s.name == name);
		public bool isPlaying => states.Exists(s => s.playing);
		public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
		public bool IsPlaying(string name) => this[name]?.playing ?? false;
		public bool Play() => clip != null && Play(clip.name);
		public bool Play(string name) => Start(name, true);
		/// <summary>
		/// Blend starts the state at full weight at once, while Unity's Blend fades the weight
		/// toward its target over a fade length.
		/// </summary>
		public void Blend(string name) => Start(name, false);
		public void Stop() => states.ForEach(Reset);
		public void Rewind() => states.ForEach(s => s.time = 0);

		public void AddClip(AnimationClip c, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = c, wrapMode = c.wrapMode });
		}

		public void Stop(string name)
		{
			if (this[name] != null)
			{
				Reset(this[name]);
			}
		}

		bool Start(string name, bool stopOthers)
		{
			AnimationState s = this[name];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
				return false;
			}
			if (stopOthers)
			{
				states.FindAll(o => o != s && o.playing).ForEach(Reset);
			}
			if (!s.playing)
			{
				// A Once clip left at its end starts again from the beginning.
				if (s.speed >= 0 && s.rawTime >= s.length && Wrap(s) == WrapMode.Once)
				{
					s.rawTime = 0;
				}
				s.fresh = true;
			}
			s.enabled = true;
			s.weight = 1f;
			return true;
		}

		static void Reset(AnimationState s)
		{
			s.enabled = false;
			s.rawTime = 0;
			s.weight = 0;
		}

		internal override void EngineEnable()
		{
			if (playAutomatically)
			{
				Play();
			}
		}

		internal override void EngineCloned()
		{
			states = states.ConvertAll(s => new AnimationState { name = s.name, clip = s.clip, wrapMode = s.wrapMode, speed = s.speed });
		}

		WrapMode Wrap(AnimationState s)
		{
			WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
			return w == WrapMode.Default ? WrapMode.Once : w;
		}

		internal void Advance(float dt)
		{
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.playing || s.speed == 0 || dt == 0 || destroyed || !isOn)
				{
					continue;
				}
				WrapMode w = Wrap(s);
				bool clamped = w == WrapMode.Once || w == WrapMode.ClampForever;
				double prev = s.rawTime, cur = prev + (double)dt * s.speed;
				bool ended = clamped && (s.speed > 0 ? cur >= s.length : cur <= 0);
				cur = clamped ? Math.Max(0, Math.Min(s.length, cur)) : cur;
				bool fresh = s.fresh;
				s.fresh = false;
				s.rawTime = (float)cur;
				int stamp = s.stamp;
				FireEvents(s, prev, cur, fresh, w);
				// A Once clip stops at its end and rewinds (unless an event restarted or stopped it).
				if (ended && w == WrapMode.Once && s.stamp == stamp && s.playing)
				{
					Reset(s);
				}
			}
		}

		// Fires the events met between prev (exclusive unless the state just started) and cur, in playing order.
		// Loop and PingPong time runs on past the length; each pass over the clip is one leg.
		void FireEvents(AnimationState s, double prev, double cur, bool fresh, WrapMode w)
		{
			if (s.clip.events.Count == 0)
			{
				return;
			}
			double len = s.length;
			bool forward = cur >= prev;
			bool wraps = (w == WrapMode.Loop || w == WrapMode.PingPong) && len > 0;
			long k1 = wraps ? (long)Math.Floor(Math.Max(prev, cur) / len) : 0;
			long k0 = wraps ? Math.Max((long)Math.Floor(Math.Min(prev, cur) / len), k1 - 1000) : 0;
			List<KeyValuePair<double, AnimationEvent>> hits = new List<KeyValuePair<double, AnimationEvent>>();
			for (long k = k0; k <= k1; k++)
			{
				foreach (AnimationEvent e in s.clip.events)
				{
					double at = k * len + (w == WrapMode.PingPong && k % 2 != 0 ? len - e.time : e.time);
					bool inside = forward ? (at > prev || fresh && at == prev) && at <= cur : (at < prev || fresh && at == prev) && at >= cur;
					if (inside && !hits.Exists(h => h.Key == at && h.Value == e))
					{
						hits.Add(new KeyValuePair<double, AnimationEvent>(at, e));
					}
				}
			}
			hits.Sort((a, b) => forward ? a.Key.CompareTo(b.Key) : b.Key.CompareTo(a.Key));
			foreach (KeyValuePair<double, AnimationEvent> h in hits)
			{
				if (destroyed || !go.activeInHierarchy)
				{
					return;
				}
				Engine.SendEvent(go, h.Value, s.name);
			}
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>
		/// The values are only stored: no controller or state machine reads them, unlike Unity's
		/// Animator, which drives its controller's transitions from them.
		/// </summary>
		public void SetBool(string name, bool value) => values[name] = value;
	}
}
