// Plain stand-in for the engine's audio: a source holds its settings and whether it plays; no sound is made.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool mute;
		public float spatialBlend;
		public float time;

		// Set by Play and PlayDelayed, cleared by Stop; nothing ends a clip on its own.
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void PlayDelayed(float delay)
		{
			isPlaying = true;
		}

		// A one-shot plays beside the source's own clip and leaves isPlaying as it is.
		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
			isPlaying = false;
			time = 0;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void UnPause()
		{
			isPlaying = true;
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}
}
