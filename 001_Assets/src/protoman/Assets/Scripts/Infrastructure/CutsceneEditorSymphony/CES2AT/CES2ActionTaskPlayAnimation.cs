/*
 * Cutscene action task that plays a named Animator state on a subject and may wait for that state
 * to end. Init picks the subject, the mapped m_otherAnimSubject for subject type Other or else the
 * BasicAnimation on the object PlayerManager returns, and subscribes to its AnimStateChanged,
 * which Term undoes. DoWork starts the state with Play or CrossFade and completes the action at
 * once unless m_waitForClipCompletion is set. In that case OnAnimationStateEvent completes it when
 * the subject reports that state's exit transition. While waiting, the progress bar reads the
 * subject's CurrentStateElapsedPct.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ActionTaskPlayAnimation : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.PlayMecanimAnimation;
	}
	
	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_anim.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Animation ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.PlayMecanimAnimation );
	}
	
	public BasicAnimation		m_otherAnimSubject = null;
	public string				m_animStateName;
	public float				m_crossFade = 0.0f;
	public bool					m_waitForClipCompletion = false;
	private BasicAnimation		m_theSubject = null;
	
	public override void AddReferences( CES2Object theObject, ref List< CESReferenceObject > referenceList ) {
		// The field takes whatever ValidateCESMapping returns, and the subject is listed as a
		// reference only when that result is not null.
		m_otherAnimSubject = theObject.ValidateCESMapping< BasicAnimation >( "m_otherAnimSubject", m_otherAnimSubject );
		if ( m_otherAnimSubject ) {
			referenceList.Add( new CESReferenceObject( m_otherAnimSubject.gameObject, CESObjectType.Action ) );
		}
	}
	
	public override void Init( CES2Action parent ) {
		base.Init( parent );
		
		if ( m_parent.m_subjectType == CESSubjectType.Other ) {
			m_theSubject = m_otherAnimSubject;
		} else {
			GameObject theObject = PlayerManager.GetPlayer( m_parent.m_subjectType );
			if ( theObject ) {
				m_theSubject = theObject.GetComponent< BasicAnimation >();
			}
		}
		
		// With no subject nothing is subscribed, so the action can then only be completed by the
		// no-animator branch of DoWork.
		if ( m_theSubject ) {
			m_theSubject.AnimStateChanged += OnAnimationStateEvent;
		}
	}
	
	public override void Term() {
		base.Term();
		
		if ( m_theSubject ) {
			m_theSubject.AnimStateChanged -= OnAnimationStateEvent;
		}
	}
	
	public override void DoWork() {
		DebugTools.BeginProfile("CES2ActionTaskPlayAnimation.DoWork");
		
		Animator animator = m_theSubject ? m_theSubject.GetComponent< Animator >() : null;
		if ( animator != null ) {
			// A cross fade of zero or less switches to the state at once with Play and no blend.
			if ( m_crossFade > 0.0f ) {
				animator.CrossFade( m_animStateName, m_crossFade );
			} else {
				animator.Play( m_animStateName );
			}
			if ( !m_waitForClipCompletion ) {
				m_parent.ActionCompleted = true;
			}
		} else {
			// Without an Animator the action is completed so it does not wait for a state event
			// that cannot come.
			Logging.LogWarning( "CES2ActionTaskPlayAnimation: no animator to play " + m_animStateName + " on" );
			m_parent.ActionCompleted = true;
		}
		
		DebugTools.EndProfile();
	}
	
	private void OnAnimationStateEvent( BasicAnimation anim, AnimStateArgs args ) {
		// Events are ignored unless the cutscene system is active, this action is activated and
		// the event comes from this task's own subject.
		if ( m_parent.IsSystemActive && m_parent.IsActivated && anim == m_theSubject ) {
			// Only the exit transition of the state whose name hashes to the reported hash
			// completes the action; every other change of state is ignored.
			if ( args.m_animHash == Animator.StringToHash( m_animStateName ) && args.m_changeType == AnimStateChangeType.ExitTransition ) {
				m_parent.ActionCompleted = true;
			}
		}
	}
	
	/// <summary>
	/// The bar is shown only while a wait for the state is still pending.
	/// </summary>
	public override bool UsesProgressBar() {
		return m_parent.IsActivated && !m_parent.ActionCompleted && m_waitForClipCompletion;
	}
	
	public override float ProgressBarPct {
		get {
			if ( m_theSubject != null ) {
				return m_theSubject.CurrentStateElapsedPct;
			} else {
				return 0f;
			}
		}
	}
}
