// Stand-in for the Unity engine (UnityEngine): audio sources, clips, the listener and the audio settings.
// Nothing is heard: a source keeps its settings and counts its clip's playing time with Time.time.
using System;

namespace UnityEngine
{
	public enum AudioSpeakerMode
	{
		Raw = 0,
		Mono = 1,
		Stereo = 2,
		Quad = 3,
		Surround = 4,
		Mode5point1 = 5,
		Mode7point1 = 6,
		Prologic = 7
	}

	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear,
		Custom
	}

	public class AudioClip : Object
	{
		[SerializeField] int m_samples;
		[SerializeField] int m_channels = 1;
		[SerializeField] int m_frequency = 44100;
		[SerializeField] bool m_3D = true;

		/// <summary>A blank clip of no length.</summary>
		public AudioClip()
		{
		}

		/// <summary>Stand-in helper: a silent clip of the given name and length in seconds.</summary>
		public AudioClip(string name, float lengthSeconds)
		{
			this.name = name;
			m_samples = (int)Math.Round(Math.Max(0f, lengthSeconds) * m_frequency);
		}

		/// <summary>Seconds of sound: samples over frequency.</summary>
		public float length { get { return m_frequency > 0 ? (float)m_samples / m_frequency : 0f; } }
		public int samples { get { return m_samples; } }
		public int channels { get { return m_channels; } }
		public int frequency { get { return m_frequency; } }
		public bool isReadyToPlay { get { return true; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_samples = Math.Max(0, lengthSamples);
			clip.m_channels = Math.Max(1, channels);
			clip.m_frequency = Math.Max(1, frequency);
			clip.m_3D = _3D;
			return clip;
		}

		public bool GetData(float[] data, int offsetSamples)
		{
			if (data != null)
				Array.Clear(data, 0, data.Length);
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			return true;
		}
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_clip;
		[SerializeField] float m_volume = 1f;
		[SerializeField] float m_pitch = 1f;
		[SerializeField] bool m_loop;
		[SerializeField] bool m_mute;
		[SerializeField] bool m_playOnAwake = true;
		[SerializeField] float m_dopplerLevel = 1f;
		[SerializeField] float m_minDistance = 1f;
		[SerializeField] float m_maxDistance = 500f;
		[SerializeField] float m_panLevel = 1f;
		[SerializeField] float m_pan;
		[SerializeField] float m_spread;
		[SerializeField] int m_priority = 128;
		[SerializeField] bool m_bypassEffects;
		[SerializeField] bool m_bypassListenerEffects;
		[SerializeField] bool m_bypassReverbZones;
		[SerializeField] bool m_ignoreListenerVolume;
		[SerializeField] bool m_ignoreListenerPause;
		[SerializeField] AudioRolloffMode m_rolloffMode = AudioRolloffMode.Logarithmic;

		// Playing state: the clip position (seconds) at the moment m_since (Time.time), advancing at pitch while playing.
		bool m_playing;
		bool m_paused;
		float m_position;
		float m_since;

		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }

		public float pitch
		{
			get { return m_pitch; }
			set
			{
				m_position = Position();
				m_since = Time.time;
				m_pitch = value;
			}
		}

		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public bool mute { get { return m_mute; } set { m_mute = value; } }
		public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }
		public float dopplerLevel { get { return m_dopplerLevel; } set { m_dopplerLevel = value; } }
		public float minDistance { get { return m_minDistance; } set { m_minDistance = value; } }
		public float maxDistance { get { return m_maxDistance; } set { m_maxDistance = value; } }
		public float panLevel { get { return m_panLevel; } set { m_panLevel = value; } }
		public float pan { get { return m_pan; } set { m_pan = value; } }
		public float spread { get { return m_spread; } set { m_spread = value; } }
		public int priority { get { return m_priority; } set { m_priority = value; } }
		public bool bypassEffects { get { return m_bypassEffects; } set { m_bypassEffects = value; } }
		public bool bypassListenerEffects { get { return m_bypassListenerEffects; } set { m_bypassListenerEffects = value; } }
		public bool bypassReverbZones { get { return m_bypassReverbZones; } set { m_bypassReverbZones = value; } }
		public bool ignoreListenerVolume { get { return m_ignoreListenerVolume; } set { m_ignoreListenerVolume = value; } }
		public bool ignoreListenerPause { get { return m_ignoreListenerPause; } set { m_ignoreListenerPause = value; } }
		public AudioRolloffMode rolloffMode { get { return m_rolloffMode; } set { m_rolloffMode = value; } }

		float ClipLength { get { return m_clip != null ? m_clip.length : 0f; } }

		/// <summary>Unwrapped position in seconds since the clip started.</summary>
		float Position()
		{
			if (!m_playing || m_paused)
				return m_position;
			return m_position + (Time.time - m_since) * Math.Abs(m_pitch);
		}

		/// <summary>True after Play until Stop, Pause, or the clip's length has passed in Time.time (never ends while looping;
		/// a clip of length 0, or no clip, ends at once).</summary>
		public bool isPlaying
		{
			get
			{
				if (!m_playing || m_paused || m_clip == null)
					return false;
				float length = ClipLength;
				if (length <= 0f)
					return false;
				return m_loop || Position() < length;
			}
		}

		/// <summary>Seconds into the clip.</summary>
		public float time
		{
			get
			{
				float length = ClipLength;
				float p = Position();
				if (length <= 0f || p <= 0f)
					return 0f;
				if (m_loop)
					return p % length;
				return Math.Min(p, length);
			}
			set
			{
				m_position = Math.Max(0f, value);
				m_since = Time.time;
			}
		}

		public int timeSamples
		{
			get { return m_clip != null ? (int)(time * m_clip.frequency) : 0; }
			set { time = m_clip != null && m_clip.frequency > 0 ? (float)value / m_clip.frequency : 0f; }
		}

		/// <summary>Starts the clip from the beginning, or resumes it where it was paused.</summary>
		public void Play()
		{
			if (!m_paused)
				m_position = 0f;
			m_playing = true;
			m_paused = false;
			m_since = Time.time;
		}

		/// <summary>Starts after delay samples of 44.1 kHz, as Unity 4's Play(ulong) does.</summary>
		public void Play(ulong delay)
		{
			Play();
			m_position = -(float)delay / 44100f;
		}

		public void PlayDelayed(float delay)
		{
			Play();
			m_position = -Math.Max(0f, delay);
		}

		public void Stop()
		{
			m_playing = false;
			m_paused = false;
			m_position = 0f;
		}

		public void Pause()
		{
			if (!isPlaying)
				return;
			m_position = Position();
			m_paused = true;
		}

		/// <summary>Nothing is heard; a one-shot does not change isPlaying.</summary>
		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		/// <summary>Makes a temporary object with an AudioSource playing the clip, destroyed when the clip ends.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			PlayClipAtPoint(clip, position, 1f);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null)
				return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length);
		}

		public void GetOutputData(float[] samples, int channel)
		{
			if (samples != null)
				Array.Clear(samples, 0, samples.Length);
		}

		public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
		{
			if (samples != null)
				Array.Clear(samples, 0, samples.Length);
		}
	}

	public enum FFTWindow
	{
		Rectangular,
		Triangle,
		Hamming,
		Hanning,
		Blackman,
		BlackmanHarris
	}

	public class AudioListener : Behaviour
	{
		static float s_volume = 1f;

		/// <summary>The master volume, 0..1 (1 until set).</summary>
		public static float volume
		{
			get { return s_volume; }
			set { s_volume = value; }
		}

		public static bool pause { get; set; }

		public static void GetOutputData(float[] samples, int channel)
		{
			if (samples != null)
				Array.Clear(samples, 0, samples.Length);
		}
	}

	public static class AudioSettings
	{
		static readonly DateTime s_start = DateTime.UtcNow;

		/// <summary>Stereo until set.</summary>
		public static AudioSpeakerMode speakerMode { get; set; } = AudioSpeakerMode.Stereo;

		/// <summary>The speaker mode the (absent) driver reports: the one set.</summary>
		public static AudioSpeakerMode driverCaps { get { return speakerMode; } }

		public static int outputSampleRate { get; set; } = 44100;

		static int s_bufferLength = 1024;
		static int s_numBuffers = 4;

		/// <summary>1024 samples in 4 buffers until SetDSPBufferSize.</summary>
		public static void GetDSPBufferSize(out int bufferLength, out int numBuffers)
		{
			bufferLength = s_bufferLength;
			numBuffers = s_numBuffers;
		}

		public static void SetDSPBufferSize(int bufferLength, int numBuffers)
		{
			s_bufferLength = bufferLength;
			s_numBuffers = numBuffers;
		}

		/// <summary>Seconds of wall time since the audio system started.</summary>
		public static double dspTime { get { return (DateTime.UtcNow - s_start).TotalSeconds; } }
	}
}
