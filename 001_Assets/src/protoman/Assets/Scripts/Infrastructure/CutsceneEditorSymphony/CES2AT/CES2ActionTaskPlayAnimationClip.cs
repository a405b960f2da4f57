/*
 * Cutscene action task that plays a legacy Animation clip, by its name, on a mapped Animation
 * component. DoWork completes the action at once when the subject or clip is missing or when
 * m_waitForClipCompletion is off. Otherwise DoUpdate polls IsPlaying each update and completes the
 * action once the clip has stopped. OnInterrupt stops the clip, and the progress bar shows the
 * clip state's time over the clip length.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ActionTaskPlayAnimationClip : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.PlayAnimationClip;
	}
	
	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_animclip.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Animation ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.PlayAnimationClip );
	}
	
	public Animation		m_animationSubject;
	public AnimationClip	m_animationClip;
	public float			m_crossFade = 0.0f;
	public bool				m_waitForClipCompletion = false;
	
	public override void AddReferences( CES2Object theObject, ref List< CESReferenceObject > referenceList ) {
		m_animationSubject = theObject.ValidateCESMapping< Animation >( "m_animationSubject", m_animationSubject );
		if ( m_animationSubject ) {
			referenceList.Add( new CESReferenceObject( m_animationSubject.gameObject, CESObjectType.Action ) );
		}
	}
	
	public override void DoWork() {
		DebugTools.BeginProfile("CES2ActionTaskPlayAnimationClip.DoWork");
		
		// With no subject or no clip there is nothing to play, so the action ends at once.
		if ( m_animationSubject == null || m_animationClip == null ) {
			m_parent.ActionCompleted = true;
			DebugTools.EndProfile();
			return;
		}
		
		if ( m_crossFade > 0.0f ) {
			// For the legacy Animation component the fade length is in seconds; zero or less plays
			// the clip straight away.
			m_animationSubject.CrossFade( m_animationClip.name, m_crossFade );
		} else {
			m_animationSubject.Play( m_animationClip.name );
		}
		
		if ( !m_waitForClipCompletion ) {
			m_parent.ActionCompleted = true;
		}
		
		DebugTools.EndProfile();
	}
	
	public override void DoUpdate() {
		base.DoUpdate();
		
		// Polled every update: as soon as the named clip is no longer playing, the wait ends.
		if ( m_waitForClipCompletion && !m_animationSubject.IsPlaying( m_animationClip.name ) ) {
			m_parent.ActionCompleted = true;
		}
	}
	
	public override void OnInterrupt() {
		base.OnInterrupt();
		
		if ( m_animationSubject != null && m_animationClip != null ) {
			m_animationSubject.Stop( m_animationClip.name );
		}
	}
	
	public override bool UsesProgressBar() {
		return m_parent.IsActivated && !m_parent.ActionCompleted && m_waitForClipCompletion;
	}
	
	public override float ProgressBarPct {
		get {
			if ( m_animationSubject != null && m_animationClip != null && m_animationClip.length > 0.0f ) {
				// Example: a state time of 1.5 on a 3 second clip gives 0.5; the length check
				// keeps a zero-length clip from dividing by zero.
				return m_animationSubject[ m_animationClip.name ].time / m_animationClip.length;
			}
			return 0f;
		}
	}
}
