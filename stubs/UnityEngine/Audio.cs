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
		[SerializeField] int m_frequency = 44100;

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
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_clip;
		[SerializeField] float m_volume = 1f;
		[SerializeField] float m_pitch = 1f;
		[SerializeField] bool m_loop;
		[SerializeField] bool m_playOnAwake = true;
		[SerializeField] float m_dopplerLevel = 1f;
		[SerializeField] float m_maxDistance = 500f;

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
		public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }
		public float dopplerLevel { get { return m_dopplerLevel; } set { m_dopplerLevel = value; } }
		public float maxDistance { get { return m_maxDistance; } set { m_maxDistance = value; } }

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

		/// <summary>Starts the clip from the beginning, or resumes it where it was paused.</summary>
		public void Play()
		{
			if (!m_paused)
				m_position = 0f;
			m_playing = true;
			m_paused = false;
			m_since = Time.time;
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
	}

	public static class AudioSettings
	{
		static readonly DateTime s_start = DateTime.UtcNow;

		/// <summary>Stereo until set.</summary>
		public static AudioSpeakerMode speakerMode { get; set; } = AudioSpeakerMode.Stereo;

		public static int outputSampleRate { get; set; } = 44100;

		static int s_bufferLength = 1024;
		static int s_numBuffers = 4;

		/// <summary>1024 samples in 4 buffers until SetDSPBufferSize.</summary>
		public static void GetDSPBufferSize(out int bufferLength, out int numBuffers)
		{
			bufferLength = s_bufferLength;
			numBuffers = s_numBuffers;
		}
	}
}
