/*
 * Drives a dialog animation on a character's animator for a cutscene action, and can also play a
 * facial clip on the character's legacy Animation component. Init finds the subject and subscribes
 * to its state-change event, and Term removes that subscription. The subject is either the
 * inspector field or the PlayerManager player for the subject type. DoWork sets the animator
 * parameters. It then either completes at once or waits until the named completion state is
 * exited, which OnAnimationStateEvent detects.
 */
using UnityEngine;

public class CES2ActionTaskPlayerDialogAnimation : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.PlayerDialogAnimation;
	}

	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_player_dialog_anim.png";
	}

	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Animation ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.PlayerDialogAnimation );
	}

	/// <summary>
	/// Used as the subject only when the parent's subject type is Other.
	/// </summary>
	public CharacterAnimBase	m_otherPlayerDialog = null;
	public bool 				m_waitForClipCompletion = false;
	public string				m_animCompletionStateName;
	public int					m_animCompletionStateIdx;
	public int					m_dialogAnimIdx;
	public AnimationClip		m_facialAnimation = null;
	public float 				m_facialAnimationCrossFade = 0.0f;
	private CharacterAnimBase	m_theSubject = null;

	public override void Init(CES2Action parent) {
		base.Init(parent);
		
		if ( m_parent.m_subjectType == CESSubjectType.Other ) {
			m_theSubject = m_otherPlayerDialog;
		} else {
			GameObject theObject = PlayerManager.GetPlayer( m_parent.m_subjectType );
			if ( theObject ) {
				m_theSubject = theObject.GetComponent< CharacterAnimBase >();
			}
		}
		
		if ( m_theSubject ) {
			// Subscribing here and removing the handler in Term keeps each Init paired with one
			// removal, so a reused task does not receive events twice.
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
		DebugTools.BeginProfile("CES2ActionTaskPlayerDialogAnimation.DoWork");
		
		if ( m_theSubject ) {
			// The parameter is one greater than the index, so index 0 writes 1.
			m_theSubject.SetAnimInteger( "CurrentDialog", m_dialogAnimIdx + 1 );
			m_theSubject.SetAnimFlag( "Dialog", true );
			if ( m_theSubject.GetComponent<Animation>() != null && m_facialAnimation != null ) {
				// A positive cross-fade blends into the clip over that many seconds, while zero or
				// less starts it directly.
				if ( m_facialAnimationCrossFade > 0.0f )
					m_theSubject.animation.CrossFade(m_facialAnimation.name, m_facialAnimationCrossFade );
				else
					m_theSubject.animation.Play(m_facialAnimation.name );
			}
			if (!m_waitForClipCompletion) {
				m_parent.ActionCompleted = true;
			}
		} else {
			// With no subject there is nothing to wait on, so the action finishes immediately.
			m_parent.ActionCompleted = true;
		}
		
		DebugTools.EndProfile();
	}
	
	private void OnAnimationStateEvent( BasicAnimation anim, AnimStateArgs args ) {
		// Ignores events from other characters and events that arrive while the parent is
		// inactive.
		if ( m_parent.IsSystemActive && m_parent.IsActivated && anim == m_theSubject ) {
			// The state name is hashed on each call to match the event's hash, and completion
			// needs the exit transition of that state, not its entry.
			if ( args.m_animHash == Animator.StringToHash( m_animCompletionStateName ) && args.m_changeType == AnimStateChangeType.ExitTransition ) {
				m_parent.ActionCompleted = true;
			}
		}
	}	
	
	public override void OnInterrupt() {
		base.OnInterrupt();
		
		if ( m_theSubject ) {
			// Interrupting pushes the animator toward idle through the ForceIdle flag.
			m_theSubject.SetAnimFlag( "ForceIdle", true );
		}
	}
	
	public override bool UsesProgressBar() {
		// The bar shows only while the action is waiting on clip completion.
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
