// Stand-in for Unity audio: clips are named lengths; a source plays for the clip's length (silently) and records
// one-shots.
namespace UnityEngine
{
	/// <summary>
	/// Audio is silent: a playing source only counts unscaled time up to its clip's length, and
	/// one-shots are just recorded in fields.
	/// </summary>
	public sealed class AudioClip : Object
	{
		public int samples, channels, frequency;

		public float length => frequency > 0 ? (float)samples / frequency : 0f;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
	}

	public class AudioSource : Behaviour
	{
		bool playing, paused;
		float played;
		public AudioClip clip;
		public AudioClip lastOneShot;
		public float volume = 1f;
		public bool mute;
		public bool loop;
		public bool playOnAwake = true;
		public static AudioClip lastClipAtPoint;

		public bool isPlaying => playing && !paused;

		public void Play()
		{
			if (clip == null || !isActiveAndEnabled)
			{
				return;
			}
			playing = true;
			paused = false;
			played = 0f;
		}

		public void Pause() => paused = playing;

		public void Stop()
		{
			playing = paused = false;
			played = 0f;
		}

		public void PlayOneShot(AudioClip c) => lastOneShot = c;
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) => lastClipAtPoint = c;

		internal override void EngineEnable()
		{
			if (playOnAwake)
			{
				Play();
			}
		}

		internal override void EngineDisable() => Stop();

		internal void Advance(float dt)
		{
			if (!playing || paused || clip == null)
			{
				return;
			}
			played += dt;
			if (played >= clip.length)
			{
				if (loop && clip.length > 0f)
				{
					played %= clip.length;
				}
				else
				{
					Stop();
				}
			}
		}
	}
}
