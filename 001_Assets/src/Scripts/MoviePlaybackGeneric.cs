/*
 * Plays a movie's audio track alongside a VideoPlayback object and tracks the position by
 * wall-clock time since Play, with the audio clip's length as the duration. Load must run before
 * Play. It loads the clip, localizes the control labels, parses subtitles (SRT over DFXP) and
 * registers itself with the DialogManager. Close unregisters it, closes and destroys the playback
 * object, and stops the audio. The platform subclasses add nothing.
 */
using System;
using UnityEngine;

namespace MIVIRO
{
	public class GenericMoviePlayer : MonoBehaviour 
	{		
		public TextAsset	m_dfxpFile;
		public TextAsset	m_srtFile;
        public GameObject	m_gameObject;
		public VideoPlayback m_playback;
		public string		m_movieTexture;
		
		protected DialogManager.Subtitle[]	m_subtitles;

		protected bool		m_playStarted;
		protected float		m_playStartTime;
		protected float		m_duration;

		public virtual bool Load(string path, string file)
		{
			if(m_playback == null)
			{
				Logging.LogError("Video Playback Object not found");
				return false;
			}

			// Keeps the file name up to its first dot, so "intro.mp4" loads
			// "InsightAudioTracks/intro"; a name with no dot makes Substring throw.
			string audioFilename = "InsightAudioTracks/" + file.Substring(0, file.IndexOf("."));
			Logging.Log( "loading audio track: " + audioFilename, false );
			AudioClip clip = Resources.Load<AudioClip>( audioFilename );
			
			if(this.audio == null)
			{
				Logging.LogError("AudioSource is null for Insight");
			}
			else
			{
				if(clip == null)
				{
					Logging.LogError("AudioClip is null!");
				}
				else
				{
					Logging.Log("AudioClip for Insight loaded successfully!", false);
					this.audio.clip = clip;
					// Voice plays at half of the Master/Menu/Voice category volume.
					this.audio.volume = AudioController.GetCategoryVolume( "Master/Menu/Voice" ) * 0.5f;
				}
			}
			
			if(m_playback.m_controls != null)
			{
				var tempLabels = m_playback.m_controls.GetComponentsInChildren<UILabel>();
				foreach(var tempLabel in tempLabels)
				{
					PlatformUtils.PlatformLocalize( tempLabel, false );
					tempLabel.text = tempLabel.text + "   ";
				}
			}
			
            if (m_srtFile != null)                
                m_subtitles = DialogManager.ParseSubtitlesSrt(m_srtFile.text);
			
			else if(m_dfxpFile != null)
				m_subtitles = DialogManager.ParseSubtitlesDfxp(m_dfxpFile.text);
			
			DialogManager temp = Game.Acquire<DialogManager>();
            if (temp != null)
			{
				temp.SetMovie(this, m_subtitles);
			}

			return true;
		}
		
		public virtual void OnPreRender()
		{			
		}
		
		public virtual void Update()
		{
		}
		
		public virtual void Play()
		{
			if(this.audio)
			{
				this.audio.Play();
				// With no clip the duration is 0, so IsPlaying is false at once and HasEnded is
				// true.
				m_duration = this.audio.clip != null ? this.audio.clip.length : 0.0f;
			}			
			m_playStartTime = Time.realtimeSinceStartup;
			m_playStarted = true;
		}
		
		public virtual void Close()
		{
			DialogManager temp = Game.Acquire<DialogManager>();
			if(temp != null)
				temp.SetMovie(null, null);
			
			if(m_playback != null)
			{
				m_playback.Close();
				NGUITools.Destroy(m_playback.gameObject);
			}
			
			if(this.audio)
				this.audio.Stop();
		}
		
		public virtual bool IsPlaying()
		{
			return m_playStarted && PositionSeconds() < m_duration;
		}
		
		public virtual float PositionSeconds()
		{
			if(!m_playStarted)
				return 0;
            // Clamped to the duration, so the position stops at the clip length and IsPlaying then
            // turns false.
            return Mathf.Min(Time.realtimeSinceStartup - m_playStartTime, m_duration);
		}
		public virtual bool HasEnded()
		{
			return m_playStarted && !IsPlaying();
		}
		
		public virtual float AmountViewed()
		{
			if(m_duration <= 0.0f)
				return HasEnded() ? 1.0f : 0.0f;
			// For example, 12 seconds into a 30-second clip gives 0.4; with zero duration the
			// result is 1 once ended, or 0 before Play.
			return PositionSeconds() / m_duration;
		}
	}

	public class WindowsMoviePlayer : GenericMoviePlayer
	{
	}

	public class QuicktimeMoviePlayer : GenericMoviePlayer
	{
	}

	public class TextureMoviePlayer : GenericMoviePlayer
	{
	}

	public class PS4MoviePlayer : GenericMoviePlayer
	{
    }

}
