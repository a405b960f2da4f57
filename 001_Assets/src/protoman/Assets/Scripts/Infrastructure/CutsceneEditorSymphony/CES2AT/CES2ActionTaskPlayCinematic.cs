/*
 * Cutscene action task that plays a cinematic clip on a mapped legacy Animation and holds the game
 * in cinematic mode while it runs. DoWork sets GamestateManager's CinematicMode and starts the
 * clip. DoUpdate polls the clip and, once it stops, clears the mode and completes the action.
 * OnInterrupt stops the clip, clears the mode and completes the action too. Unlike the other
 * animation tasks there is no option to skip the wait, so the progress bar shows for the whole
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ActionTaskPlayCinematic : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.PlayCinematicClip;
	}
	
	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_director_play.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Cinematic ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.PlayCinematicClip );
	}
	
	public Animation		m_cinematicAnimation;		// Animation holding the cinematic
	public AnimationClip	m_cinematicClip;			// Cinematic clip to play
	
	public override void AddReferences( CES2Object theObject, ref List< CESReferenceObject > referenceList ) {
		m_cinematicAnimation = theObject.ValidateCESMapping< Animation >( "m_cinematicAnimation", m_cinematicAnimation );
		if ( m_cinematicAnimation ) {
			referenceList.Add( new CESReferenceObject( m_cinematicAnimation.gameObject, CESObjectType.Action ) );
		}
	}
	
	public override void DoWork() {
		DebugTools.BeginProfile("CES2ActionTaskPlayCinematic.DoWork");
		
		// A missing animation or clip is logged and completes the action without entering
		// cinematic mode.
		if ( m_cinematicAnimation == null || m_cinematicClip == null ) {
			Logging.LogWarning( "CES2ActionTaskPlayCinematic: no cinematic to play" );
			m_parent.ActionCompleted = true;
			DebugTools.EndProfile();
			return;
		}
		
		// The mode is set before the clip starts, and both the clip ending in DoUpdate and an
		// interrupt set it back to false.
		GameObjectSingleton<GamestateManager>.Instance.CinematicMode = true;
		m_cinematicAnimation.Play( m_cinematicClip.name );
		
		DebugTools.EndProfile();
	}
	
	public override void DoUpdate() {
		base.DoUpdate();
		
		// the cinematic is over once its clip stops
		if ( !m_cinematicAnimation.IsPlaying( m_cinematicClip.name ) ) {
			GameObjectSingleton<GamestateManager>.Instance.CinematicMode = false;
			m_parent.ActionCompleted = true;
		}
	}
	
	public override void OnInterrupt() {
		base.OnInterrupt();
		
		if ( m_cinematicAnimation != null && m_cinematicClip != null ) {
			m_cinematicAnimation.Stop( m_cinematicClip.name );
		}
		// The mode is cleared and the action completed even when there was no clip to stop.
		GameObjectSingleton<GamestateManager>.Instance.CinematicMode = false;
		m_parent.ActionCompleted = true;
	}
	
	public override bool UsesProgressBar() {
		// No wait flag is checked: the bar shows whenever the action is activated and not yet
		// completed.
		return m_parent.IsActivated && !m_parent.ActionCompleted;
	}
	
	public override float ProgressBarPct {
		get {
			if ( m_cinematicAnimation != null && m_cinematicClip != null && m_cinematicClip.length > 0.0f ) {
				// Example: 2 seconds into a 10 second clip gives 0.2; a clip of zero length gives
				// 0.
				return m_cinematicAnimation[ m_cinematicClip.name ].time / m_cinematicClip.length;
			}
			return 0f;
		}
	}
}
