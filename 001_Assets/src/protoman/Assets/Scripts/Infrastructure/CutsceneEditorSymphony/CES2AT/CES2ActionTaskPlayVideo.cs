using UnityEngine;

/// <summary>
/// Cutscene action task that plays an insight's video. DoWork looks the insight up by id in the
/// SaveLoadManager, builds a new GameObject holding an Insight component set up from that entry and
/// its subtitle resource, and passes it to UIManager.PlayVideo. The action completes only when the
/// Insight raises MovieCloseOccurred: the handler records how much was viewed, stops the movie,
/// destroys the object and clears m_insight. Term removes the handler if a movie is still pending.
/// </summary>
public class CES2ActionTaskPlayVideo : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.PlayVideo;
	}
	
	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_video.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Cinematic ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.PlayVideo );
	}
	
	public string		m_insightId;			// Insight whose video plays
	private Insight		m_insight = null;
	
	public override void Term() {
		base.Term();
		
		if ( m_insight != null ) {
			m_insight.MovieCloseOccurred -= OnMovieClosed;
		}
	}
	
	public override void DoWork() {
		DebugTools.BeginProfile("CES2ActionTaskPlayVideo.DoWork");
		
		SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();
		UIManager uimgr = Game.AcquireComponent<UIManager>();
		Insight.InsightEntry entry = ( slm != null ) ? slm.GetInsight( m_insightId ) : null;
		// A missing entry or a missing UI manager is logged as an error and completes the action
		// without building anything.
		if ( entry == null || uimgr == null ) {
			Logging.LogError( "CES2ActionTaskPlayVideo: can't play insight " + m_insightId );
			m_parent.ActionCompleted = true;
			DebugTools.EndProfile();
			return;
		}
		
		GameObject insightObject = new GameObject( "Insight: " + entry.m_title );
		m_insight = insightObject.AddComponent<Insight>();
		m_insight.m_videoFolder = "Videos/";
		m_insight.m_videoFile = entry.m_videoPath;
		// Alpha 0 makes the background fully transparent.
		m_insight.m_background = new Color( 0f, 0f, 0f, 0f );
		m_insight.m_movieTexture = entry.m_thumbnail;
		m_insight.m_insight = entry;
		// The last five characters of the video path are cut off: a path movie.abcd gives movie,
		// so the subtitle resource asked for is InsightSubtitles/movie.srt.
		string subtitleName = entry.m_videoPath.Substring( 0, entry.m_videoPath.Length - 5 );
		m_insight.m_srtFile = Resources.Load<TextAsset>( "InsightSubtitles/" + subtitleName + ".srt" );
		m_insight.MovieCloseOccurred += OnMovieClosed;
		
		uimgr.PlayVideo( m_insight );
		
		DebugTools.EndProfile();
	}
	
	private void OnMovieClosed( Insight insight ) {
		insight.MovieCloseOccurred -= OnMovieClosed;
		
		SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();
		// The viewed amount is read and saved before the movie is stopped and its object
		// destroyed.
		slm.InsightViewed( insight.m_insight.m_id, insight.AmountViewed() );
		insight.StopMovie();
		Destroy( insight.gameObject );
		// Clearing the field stops Term from unsubscribing from a destroyed Insight.
		m_insight = null;
		
		m_parent.ActionCompleted = true;
	}
}
