// Stands in for EasyMovieTexture's MediaPlayerCtrl, the mobile video player. There is no video decoder here: the
// player finds the file (under StreamingAssets unless the path is absolute), takes the duration from an MP4 file's
// header (0 when it cannot be read), and while PLAYING advances its seek position with real time until the end.
// A file that is missing puts the player in the ERROR state.
using System;
using System.IO;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE
	{
		NOT_READY = 0,
		READY = 1,
		END = 2,
		PLAYING = 3,
		PAUSED = 4,
		STOPPED = 5,
		ERROR = 6,
	}

	/// <summary>The video file, relative to StreamingAssets (or an absolute path or file:// URL).</summary>
	public string m_strFileName;
	public bool m_bAutoPlay = true;
	public bool m_bLoop;

	MEDIAPLAYER_STATE m_state = MEDIAPLAYER_STATE.NOT_READY;
	float m_seekMs;
	int m_durationMs;
	float m_volume = 1f;

	void Start()
	{
		if (!string.IsNullOrEmpty(m_strFileName) && m_state == MEDIAPLAYER_STATE.NOT_READY)
		{
			Load(m_strFileName);
			if (m_bAutoPlay)
			{
				Play();
			}
		}
	}

	void Update()
	{
		if (m_state != MEDIAPLAYER_STATE.PLAYING)
		{
			return;
		}
		m_seekMs += Time.unscaledDeltaTime * 1000f;
		if (m_seekMs < m_durationMs)
		{
			return;
		}
		if (m_bLoop && m_durationMs > 0)
		{
			m_seekMs %= m_durationMs;
			return;
		}
		m_seekMs = m_durationMs;
		m_state = MEDIAPLAYER_STATE.END;
	}

	/// <summary>Opens the file: READY with its duration, or ERROR when it is not there.</summary>
	public void Load(string fileName)
	{
		m_strFileName = fileName;
		m_seekMs = 0f;
		m_durationMs = 0;
		string path = ResolvePath(fileName);
		if (path == null || !File.Exists(path))
		{
			Debug.LogError("MediaPlayerCtrl: video file not found: " + fileName);
			m_state = MEDIAPLAYER_STATE.ERROR;
			return;
		}
		m_durationMs = ReadMp4DurationMs(path);
		m_state = MEDIAPLAYER_STATE.READY;
	}

	static string ResolvePath(string fileName)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			return null;
		}
		if (fileName.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
		{
			return fileName.Substring("file://".Length);
		}
		if (fileName.Contains("://"))
		{
			return null;
		}
		if (Path.IsPathRooted(fileName))
		{
			return fileName;
		}
		return Path.Combine(Application.streamingAssetsPath, fileName);
	}

	/// <summary>Plays from the position it is at (from the start after END or Stop).</summary>
	public void Play()
	{
		if (m_state == MEDIAPLAYER_STATE.NOT_READY)
		{
			Load(m_strFileName);
		}
		switch (m_state)
		{
			case MEDIAPLAYER_STATE.READY:
			case MEDIAPLAYER_STATE.PAUSED:
				m_state = MEDIAPLAYER_STATE.PLAYING;
				break;
			case MEDIAPLAYER_STATE.END:
			case MEDIAPLAYER_STATE.STOPPED:
				m_seekMs = 0f;
				m_state = MEDIAPLAYER_STATE.PLAYING;
				break;
		}
	}

	public void Pause()
	{
		if (m_state == MEDIAPLAYER_STATE.PLAYING)
		{
			m_state = MEDIAPLAYER_STATE.PAUSED;
		}
	}

	public MEDIAPLAYER_STATE GetCurrentState()
	{
		return m_state;
	}

	/// <summary>Milliseconds into the video.</summary>
	public int GetSeekPosition()
	{
		return (int)m_seekMs;
	}

	/// <summary>The video's length in milliseconds (0 when unknown).</summary>
	public int GetDuration()
	{
		return m_durationMs;
	}

	public void SetVolume(float volume)
	{
		m_volume = Mathf.Clamp01(volume);
	}

	/// <summary>The duration in the MP4 (ISO base media) file's movie header ("moov"/"mvhd"), or 0.</summary>
	static int ReadMp4DurationMs(string path)
	{
		try
		{
			using (FileStream fs = File.OpenRead(path))
			{
				long moovEnd;
				long moov = FindBox(fs, 0, fs.Length, "moov", out moovEnd);
				if (moov < 0)
				{
					return 0;
				}
				long mvhdEnd;
				long mvhd = FindBox(fs, moov, moovEnd, "mvhd", out mvhdEnd);
				if (mvhd < 0)
				{
					return 0;
				}
				fs.Position = mvhd;
				int version = fs.ReadByte();
				fs.Position += 3;
				ulong timescale;
				ulong duration;
				if (version == 1)
				{
					fs.Position += 16;
					timescale = ReadUInt(fs, 4);
					duration = ReadUInt(fs, 8);
				}
				else
				{
					fs.Position += 8;
					timescale = ReadUInt(fs, 4);
					duration = ReadUInt(fs, 4);
				}
				if (timescale == 0)
				{
					return 0;
				}
				double ms = duration * 1000.0 / timescale;
				return ms > int.MaxValue ? int.MaxValue : (int)ms;
			}
		}
		catch (IOException)
		{
			return 0;
		}
	}

	/// <summary>The start of the named box's contents between start and end (or -1); contentEnd is where it ends.</summary>
	static long FindBox(FileStream fs, long start, long end, string type, out long contentEnd)
	{
		contentEnd = -1;
		long pos = start;
		while (pos + 8 <= end)
		{
			fs.Position = pos;
			ulong size = ReadUInt(fs, 4);
			byte[] name = new byte[4];
			if (fs.Read(name, 0, 4) < 4)
			{
				return -1;
			}
			long header = 8;
			if (size == 1)
			{
				size = ReadUInt(fs, 8);
				header = 16;
			}
			else if (size == 0)
			{
				size = (ulong)(end - pos);
			}
			if (size < (ulong)header || pos + (long)size > end)
			{
				return -1;
			}
			if (System.Text.Encoding.ASCII.GetString(name) == type)
			{
				contentEnd = pos + (long)size;
				return pos + header;
			}
			pos += (long)size;
		}
		return -1;
	}

	static ulong ReadUInt(FileStream fs, int bytes)
	{
		ulong v = 0;
		for (int k = 0; k < bytes; k++)
		{
			int b = fs.ReadByte();
			if (b < 0)
			{
				throw new EndOfStreamException();
			}
			v = (v << 8) | (uint)b;
		}
		return v;
	}
}
