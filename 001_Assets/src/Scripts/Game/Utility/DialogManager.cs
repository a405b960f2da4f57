/*
 * Shows timed subtitles for the movie player or audio object most recently set, and raises
 * AudioClipFinished when dialog audio ends. SetMovie and SetAudio first call Stop, which drops the
 * old source and clears cues and label, and then load new cues. OnUpdate passes the playback
 * position each frame to UpdateSubtitle, which writes the covering cue to the label. The static
 * parsers build cue arrays from SRT or DFXP text. OnStart must run, and the label must be
 * assigned, before any setter or Stop is called.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Xml;

public class DialogManager : GameSystem
{
	/// <summary>
	/// Static, so it is shared by every instance. True makes UpdateSubtitle obey the insights
	/// subtitle setting; false makes it obey the in-game one.
	/// </summary>
	static private bool m_isInsight = false;
	public delegate void AudioClipHandler( DialogManager manager, AudioClipArgs args );
	
	//AudioClipFinished gets called when, yep, the audio clip has finished.
	public  AudioClipHandler AudioClipFinished;
	/// <summary>
	/// The indices default to -1, but OnUpdate raises its finished events with a null clip and
	/// source and zero for both indices.
	/// </summary>
	public class AudioClipArgs : GameEventArgs
	{
		public AudioClip m_audioClip;
		public MonoBehaviour m_source;
		// Dialog Conversation Specific
		public int m_conversationID = -1;
		public int m_dialogIdx = -1;
		
		public AudioClipArgs( AudioClip obj, MonoBehaviour src, int convID, int dialogIdx )
		{
			m_audioClip = obj;
			m_source = src;
			m_conversationID = convID;
			m_dialogIdx = dialogIdx;
		}
	};
	
	/// <summary>
	/// Give an audio source back out, and last second you want to wait for input before killing it?
	/// </summary>
	public class AudioSourceArgs : GameEventArgs
	{
		public AudioSource m_audioSource;
		public bool m_waitForInput;
		// Dialog Conversation Specific
		public int m_conversationID = -1;
		public int m_dialogIdx = -1;
		
		public AudioSourceArgs( AudioSource audioSource, int convID, int dialogIdx, bool waitForInput )
		{
			m_audioSource = audioSource;
			m_conversationID = convID;
			m_dialogIdx = dialogIdx;
			m_waitForInput = waitForInput;
		}
	};
	
	/// <summary>
	/// Times are milliseconds from playback start; UpdateSubtitle shows the text while the position
	/// is within start and stop inclusive.
	/// </summary>
	[Serializable]
	public struct Subtitle
	{
		public long m_startMs;
		public long m_stopMs;
		public string m_text;
	};
	
	public static bool IsInsight
	{
		set
		{
			m_isInsight = value;
		}
	}
	
	List<Subtitle> m_subtitles;
	AudioObject m_audioObject;
	MIVIRO.GenericMoviePlayer m_moviePlayer;
	/// <summary>
	/// Set while audio is tracked, so OnUpdate can still raise AudioClipFinished once if the audio
	/// object is cleared without passing through the finished branch.
	/// </summary>
	bool m_isPlaying;
	
	UILabel m_label;
	public UILabel SubtitleLabel
	{
		get { return m_label; }
		set { m_label = value; }
	}
	
	UIManager m_uiManager;
	
	public void SetMovie( MIVIRO.GenericMoviePlayer movie, IEnumerable<Subtitle> subtitles )
	{
		Stop();
		m_moviePlayer = movie;
		// Cues are appended after Stop has emptied the list, so only the new ones remain; a null
		// sequence leaves the list empty.
		m_subtitles.AddRange( subtitles ?? new List<Subtitle>() );
	}
	
	public void SetAudio( AudioObject audioObject, IEnumerable<Subtitle> subtitles )
	{
		Stop();
		m_audioObject = audioObject;
		m_subtitles.AddRange( subtitles ?? new List<Subtitle>() );
	}
	
	public void Stop()
	{
		if( m_audioObject != null )
		{
			m_audioObject.DestroyAudioObject();
			m_audioObject = null;
		}
		if( m_moviePlayer != null )
		{
			m_moviePlayer = null;
		}
		
		m_subtitles.Clear();
		m_label.text = string.Empty;
	}
	
	public override void OnStart()
	{
		m_subtitles = new List<Subtitle>();
		m_uiManager = Game.AcquireComponent<UIManager>();
	}
	
	public override void OnLateStart()
	{}
	
	public override void OnUpdate()
	{
		DebugTools.BeginProfile("DialogManager.OnUpdate");
		// Movie subtitles follow the player's position only while it plays.
		if( m_moviePlayer != null && m_moviePlayer.IsPlaying() )
		{
			UpdateSubtitle( m_moviePlayer.PositionSeconds() );
		}
		
		if( m_audioObject != null )
		{
			// Paused audio still counts as live and keeps its subtitle, except in capture mode.
			if( m_audioObject.IsPlaying() ||
			    ( m_audioObject.IsPaused(true) && ! GameObjectSingleton<GamestateManager>.Instance.CaptureMode ) )
			{
				m_isPlaying = true;
				UpdateSubtitle( m_audioObject.audioObjectTime );
				
				if( GameObjectSingleton<GamestateManager>.Instance.CaptureMode == true )
				{
					m_audioObject.Stop();
				}
			}
			else // IsFinished
			{
				// Finished: Stop destroys the audio object and clears the cues and label before
				// listeners are told.
				Stop();
				if( AudioClipFinished != null )
				{
					AudioClipFinished( this, new AudioClipArgs( null, null, 0, 0 ) );
				}
				m_isPlaying = false;
				DebugTools.EndProfile();
				return;
			}
		}
		else if( m_isPlaying )
		{
			//	The coroutine in DialogConversation was killed due to a pause, so the
			//	finished event was never fired.  Let's take care of all the cleanup now
			//	instead.
			Logging.LogWarning("Null audio clip did not send out finished event (possibly due to pause).  Cleaning it up now.");
			if( AudioClipFinished != null )
			{
				AudioClipFinished( this, new AudioClipArgs( null, null, 0, 0 ) );
			}
			m_isPlaying = false;
		}
		DebugTools.EndProfile();
	}
    
	private void UpdateSubtitle( float elapsedS )
	{
		DebugTools.BeginProfile("DialogManager.UpdateSubtitle");
		
		// Returns early when subtitles are off for the current mode (insights or in-game), and
		// whenever capture mode is on.
		if( ! m_isInsight  &&  ! VideoSettings.ShowSubtitlesGame )
		{
			DebugTools.EndProfile();
			return;
		}
		if( m_isInsight  &&  ! VideoSettings.ShowSubtitlesInsights )
		{
			DebugTools.EndProfile();
			return;
		}
		
		if( GameObjectSingleton<GamestateManager>.Instance.CaptureMode )
		{
			DebugTools.EndProfile();
			return;
		}
		
		// While the game is paused and insights are not showing, the label is blanked. With no
		// UIManager, this check is skipped.
		if( GameObjectSingleton<GamestateManager>.Instance.IsGamePaused()  &&  m_uiManager != null  &&  ! m_uiManager.InsightsShowing )
		{
			m_label.text = string.Empty;
			DebugTools.EndProfile();
			return;
		}
		
		{
			// For example, 2.5 s becomes 2500 ms and matches a cue running from 2000 to 3000 ms.
			float timeMs = elapsedS*1000;
			bool found = false;
			// Cues are checked in list order and the first match wins, so overlapping cues show
			// the earlier one.
			for( int i=0; i<m_subtitles.Count; ++i )
			{
				Subtitle subtitle = m_subtitles[i];
				if( subtitle.m_startMs <= timeMs  &&  timeMs <= subtitle.m_stopMs )
				{
					if( ! string.Equals( m_label.text, subtitle.m_text ) )
					{
						// On screens under 1000 pixels tall, line breaks become spaces so the cue
						// shows on one line.
						if( UnityEngine.Screen.height < 1000 )
						{
							subtitle.m_text = subtitle.m_text.Replace("\n"," ");
						}
						
						m_label.text = subtitle.m_text;
					}
					found = true;
					break;
				}
			}
			if( ! found )
			{
				m_label.text = string.Empty;
			}
			
		}
		DebugTools.EndProfile();
	}

	/// <summary>
	/// Parses hh:mm:ss.fraction, adding the part after the dot as milliseconds. "01:02:03.456"
	/// gives 3600000 + 120000 + 3000 + 456 = 3723456.
	/// </summary>
	public static long ConvertTimeToMs( string time )
	{
		string[] timeARR = time.Split('.');
		string[] hhmmssARR = timeARR[0].Split(':');
		long finalTimeMs = 
			long.Parse( hhmmssARR[0] ) * 60*60*1000 +
			long.Parse( hhmmssARR[1] ) * 60*1000 +
			long.Parse( hhmmssARR[2] ) * 1000 +
			long.Parse( timeARR[1] );
		return finalTimeMs;
	}
	
	/// <summary>
	/// Reads SRT as fixed four-line blocks of index, timing, one text line and a blank line. The
	/// array holds lines/4 cues, and multi-line cue text would shift every later block.
	/// </summary>
	public static Subtitle[] ParseSubtitlesSrt( string srtFile )
	{
		string[] lines = Regex.Split(srtFile,"\n");
		Subtitle[] subtitles = new Subtitle[lines.Length/4];
		Subtitle subtitle = new Subtitle();
		for( int i=0; i<lines.Length; i++ )
		{
			switch( i % 4 )
			{
			case 0:
				if( lines[i] == string.Empty ) // end of file
				{
					break;
				}
				subtitle = new Subtitle();
				break;
			case 1:
				string[] timeARR = Regex.Split(lines[i]," --> ");
				string[] startTimeARR1 = timeARR[0].Split(',');
				string[] startTimeARR2 = startTimeARR1[0].Split(':');
				// A start time without three colon parts gets -100 for both ends, which no
				// non-negative playback time can match, so that cue never shows.
				if( startTimeARR2.Length < 3 )
				{
					subtitle.m_startMs = -100;
					subtitle.m_stopMs = -100;
					Logging.LogError("Subtitle file in bad format");
				}
				else
				{
					subtitle.m_startMs = 
						long.Parse( startTimeARR2[0] ) * 60*60*1000 +
						long.Parse( startTimeARR2[1] ) * 60*1000 +
						long.Parse( startTimeARR2[2] ) * 1000 +
						long.Parse( startTimeARR1[1] );
					string[] stopTimeARR1 = timeARR[1].Split(',');
					string[] stopTimeARR2 = stopTimeARR1[0].Split(':');
					subtitle.m_stopMs = 
						long.Parse( stopTimeARR2[0] ) * 60*60*1000 +
						long.Parse( stopTimeARR2[1] ) * 60*1000 +
						long.Parse( stopTimeARR2[2] ) * 1000 +
						long.Parse( stopTimeARR1[1] );
				}
				break;
			case 2:
				// The trimmed line is used as a localization key when a Localization system
				// exists.
				MIVIRO.Localization loc = Game.Acquire<MIVIRO.Localization>();
				string text = lines[i].Trim();
				if( loc != null )
				{
					text = loc.GetString( text );
				}
				subtitle.m_text = text; // format as you will
				break;
			case 3:
				// When i is 7, the second block is stored in slot (7-3)/4 = 1.
				subtitles[((i-3)/4)] = subtitle;
				break;
			}
		}
		return subtitles;
	}
	
	public static Subtitle[] ParseSubtitlesDfxp( string dfxpFile )
	{
		SaveLoadManager saveLoadManager = Game.AcquireComponent<SaveLoadManager>();
		if( saveLoadManager == null )
		{
			Logging.LogError("[DialogManager] - SaveLoadManager is null.");
			return new Subtitle[0];
		}
		
		GamestateSerializer serializer = saveLoadManager.GetSerializer();
		if( serializer == null )
		{
			Logging.LogError("[DialogManager] - GameSerializer was null when saving sound settings");
			return new Subtitle[0];
		}
		
		// Cues are filtered by the saved language shortcode, falling back to "en" when none is
		// stored.
		string langCode = "en";
		if( serializer.HasKey( LanguageSettings.LANGUAGE_SHORTCODE ) )
		{
			langCode = serializer.LoadString( LanguageSettings.LANGUAGE_SHORTCODE );  
		}
		
		// fix for lack of default in xml format
		//  and xml file only allow one xmlns="" definition
		string fixedDfxpFile = dfxpFile.Replace("xml:lang=\"\"",string.Empty).Replace("xmlns=\"http://www.w3.org/ns/ttml\"",string.Empty).Replace("xml:",string.Empty);
		// After the replacements, xml:lang attributes are plain lang attributes and the TTML
		// namespace is gone. This lets the namespace-free XPath below match div elements by @lang.
		XmlDocument xml = new XmlDocument();
		xml.LoadXml( fixedDfxpFile );
		
		XmlNodeList subtitleNodes = xml.SelectNodes("//div[@lang='"+langCode+"']/p");
		Subtitle[] subtitles = new Subtitle[subtitleNodes.Count];
		
		int i = 0;
		foreach( XmlElement node in subtitleNodes )
		{
			DialogManager.Subtitle subtitle = new DialogManager.Subtitle();
			
			// begin and end must use the hh:mm:ss.fraction form that ConvertTimeToMs parses.
			string startTime = node.Attributes["begin"].InnerText;
			subtitle.m_startMs = DialogManager.ConvertTimeToMs(startTime);
			string stopTime = node.Attributes["end"].InnerText;
			subtitle.m_stopMs = DialogManager.ConvertTimeToMs(stopTime);
			
			subtitle.m_text = node.InnerText;
			
			subtitles[i++] = subtitle;
		}
		
		return subtitles;
	}
	
	/// <summary>
	/// "Assets/Resources/Voice/a01.wav" becomes "Voice/a01". Each string is removed wherever it
	/// appears, not only at the ends.
	/// </summary>
	public static string CleanResourcePath( string resource )
	{
		return resource.Replace("Assets/Resources/",string.Empty)
			.Replace(".mp3",string.Empty)
			.Replace(".wav",string.Empty)
			.Replace(".txt",string.Empty);
	}
}
