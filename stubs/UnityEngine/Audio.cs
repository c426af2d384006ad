// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener: playback is timed, not heard (engine not available here).
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length => frequency > 0 ? (float)samples / frequency : 0;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop;
		bool playing, paused;
		float start, pausedAt;

		/// <summary>
		/// Progress is game time since Play scaled by the absolute pitch, so a negative pitch still
		/// counts forward here, whereas Unity plays such a clip backwards.
		/// </summary>
		float Played => paused ? pausedAt : (Time.time - start) * Math.Abs(pitch);
		public bool isPlaying => playing && !paused && clip != null && (loop || Played < clip.length);
		public float time => !playing || clip == null || clip.length <= 0 ? 0 : loop ? Played % clip.length : Math.Min(Played, clip.length);

		public void Play() { playing = clip != null; paused = false; start = Time.time; }
		public void Stop() { playing = paused = false; }
		public void Pause() { if (!playing || paused) return; pausedAt = Played; paused = true; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}
}
