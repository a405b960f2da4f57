using System;
using System.Collections.Generic;
using UnityEngine;
using MIVIRO;

/// <summary>
/// A cultural insight: a short movie unlocked while playing and watched from the insights menu.
/// The component plays one insight movie; the static list holds every insight of the game.
/// </summary>
public class Insight : MonoBehaviour
{
	/// <summary>
	/// One insight of the game.
	/// </summary>
	[Serializable]
	public class InsightEntry
	{
		public string m_id;
		public string m_title;										// localization key of the title
		public string m_thumbnail;									// thumbnail name, under Resources/Thumbnails
		public string m_videoPath;									// movie file name, under the video folder
	}

	/// <summary>
	/// An insight the player has unlocked, as kept in the save.
	/// </summary>
	[Serializable]
	public class UnlockedInsight
	{
		public string m_id;
		public long m_unlockedOn;									// file time of the unlock
		public float m_amountViewed;								// 0..1 of the movie watched
	}

	private static List<InsightEntry> s_insights = new List<InsightEntry>();

	public InsightEntry m_insight;
	public string m_videoFolder;
	public string m_videoFile;
	public string m_movieTexture;
	public Color m_background;
	public TextAsset m_srtFile;

	/// <summary>
	/// Raised while the movie has played to its end, until it is stopped.
	/// </summary>
	public event Action<Insight> MovieCloseOccurred;

	private GenericMoviePlayer m_player;
	private bool m_showing = false;

	/// <summary>
	/// Every insight of the game, loaded on first use.
	/// </summary>
	public static List<InsightEntry> Insights
	{
		get
		{
			if (s_insights.Count == 0)
			{
				LoadInsightList();
			}
			return s_insights;
		}
	}

	/// <summary>
	/// Reads the list of insights from the insights data file.
	/// </summary>
	public static void LoadInsightList()
	{
		JSONFile file = new JSONFile();
		if (!file.Load(FilePaths.InsightsFilename, InsightListRead, HandleInsightJSONObject))
		{
			Logging.LogError("Error loading insight list: " + FilePaths.InsightsFilename);
		}
	}

	private static void InsightListRead()
	{
		s_insights.Clear();
	}

	private static void HandleInsightJSONObject(JSONObject obj)
	{
		InsightEntry entry = new InsightEntry();
		entry.m_id = JSONUtil.GetString(obj, "ID", string.Empty);
		entry.m_title = JSONUtil.GetString(obj, "TITLE", string.Empty);
		entry.m_thumbnail = JSONUtil.GetString(obj, "THUMBNAIL", string.Empty);
		entry.m_videoPath = JSONUtil.GetString(obj, "VIDEO", string.Empty);
		s_insights.Add(entry);
	}

	public bool IsShowing
	{
		get { return m_showing; }
	}

	/// <summary>
	/// Loads the movie with its audio track and subtitles and plays it on the playback screen.
	/// </summary>
	public void StartMovie(VideoPlayback playback)
	{
		if (m_player == null)
		{
			if (GetComponent<AudioSource>() == null)
			{
				gameObject.AddComponent<AudioSource>();
			}
			m_player = CreateMoviePlayer();
		}

		m_player.m_playback = playback;
		m_player.m_gameObject = gameObject;
		m_player.m_movieTexture = m_movieTexture;
		m_player.m_srtFile = m_srtFile;

		DialogManager.IsInsight = true;
		if (!m_player.Load(m_videoFolder, m_videoFile))
		{
			Logging.LogError("Insight movie could not be loaded: " + m_videoFolder + m_videoFile);
			DialogManager.IsInsight = false;
			return;
		}

		m_player.Play();
		m_showing = true;
		Logging.Log("Playing insight movie " + m_videoFolder + m_videoFile, false);
	}

	/// <summary>
	/// Stops the movie and closes the player.
	/// </summary>
	public void StopMovie()
	{
		if (m_player != null && m_showing)
		{
			m_player.Close();
		}
		m_showing = false;
		DialogManager.IsInsight = false;
	}

	/// <summary>
	/// How much of the movie has been watched, 0..1.
	/// </summary>
	public float AmountViewed()
	{
		if (m_player == null)
		{
			return 0.0f;
		}
		return m_player.AmountViewed();
	}

	void Update()
	{
		if (m_showing && m_player.HasEnded())
		{
			if (MovieCloseOccurred != null)
			{
				MovieCloseOccurred(this);
			}
		}
	}

	/// <summary>
	/// The movie player of the platform.
	/// </summary>
	private GenericMoviePlayer CreateMoviePlayer()
	{
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
			return gameObject.AddComponent<BELVONIAAndroidMoviePlayer>();
		case RuntimePlatform.WindowsPlayer:
		case RuntimePlatform.WindowsEditor:
			return gameObject.AddComponent<WindowsMoviePlayer>();
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.OSXEditor:
			return gameObject.AddComponent<QuicktimeMoviePlayer>();
		default:
			return gameObject.AddComponent<TextureMoviePlayer>();
		}
	}
}
