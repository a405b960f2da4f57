/*
 * Cutscene action task that plays a dialog line and can wait for it to finish. Init picks the
 * speaker, the mapped m_otherDialogSpeaker for subject type Other or else the transform of the
 * object PlayerManager returns, and acquires the DialogManager. DoWork plays the line through
 * AudioController at the speaker, or unpositioned when there is none, then hands the playing
 * AudioObject and any subtitles parsed from the srt file to the DialogManager. When waiting, the
 * action completes on the manager's next AudioClipFinished; otherwise it completes at once. Term
 * and OnInterrupt remove the handler, and an interrupt also stops the manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ActionTaskPlayDialog : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.PlayDialog;
	}
	
	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_dialog.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Gameplay ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.PlayDialog );
	}
	
	public string			m_audioItemId;					// Dialog line audio item id
	public TextAsset		m_srtFile;						// Subtitles of the line (srt)
	public Transform		m_otherDialogSpeaker = null;	// Speaker when the subject is Other
	public bool				m_waitForCompletion = true;
	private Transform		m_theSubject = null;
	private DialogManager	m_dialogManager = null;
	
	public override void AddReferences( CES2Object theObject, ref List< CESReferenceObject > referenceList ) {
		m_otherDialogSpeaker = theObject.ValidateCESMapping< Transform >( "m_otherDialogSpeaker", m_otherDialogSpeaker );
		if ( m_otherDialogSpeaker ) {
			referenceList.Add( new CESReferenceObject( m_otherDialogSpeaker.gameObject, CESObjectType.Action ) );
		}
	}
	
	public override void Init( CES2Action parent ) {
		base.Init( parent );
		
		if ( m_parent.m_subjectType == CESSubjectType.Other ) {
			m_theSubject = m_otherDialogSpeaker;
		} else {
			GameObject theObject = PlayerManager.GetPlayer( m_parent.m_subjectType );
			if ( theObject ) {
				m_theSubject = theObject.transform;
			}
		}
		
		// Acquired here in Init, so DoWork, Term and OnInterrupt all use the same manager.
		m_dialogManager = Game.Acquire< DialogManager >();
	}
	
	public override void Term() {
		base.Term();
		
		if ( m_dialogManager != null ) {
			m_dialogManager.AudioClipFinished -= OnDialogLineComplete;
		}
	}
	
	public override void DoWork() {
		DebugTools.BeginProfile("CES2ActionTaskPlayDialog.DoWork");
		
		// The line is played at the speaker's transform when there is one and without a position
		// otherwise.
		AudioObject line = ( m_theSubject != null ) ? AudioController.Play( m_audioItemId, m_theSubject ) : AudioController.Play( m_audioItemId );
		
		// If no line started or there is no manager to run it, the action completes at once and
		// nothing is subscribed.
		if ( line == null || m_dialogManager == null ) {
			m_parent.ActionCompleted = true;
			DebugTools.EndProfile();
			return;
		}
		
		// Without an srt file the manager gets null subtitles.
		DialogManager.Subtitle[] subtitles = ( m_srtFile != null ) ? DialogManager.ParseSubtitlesSrt( m_srtFile.text ) : null;
		m_dialogManager.SetAudio( line, subtitles );
		
		if ( m_waitForCompletion ) {
			m_dialogManager.AudioClipFinished += OnDialogLineComplete;
		} else {
			m_parent.ActionCompleted = true;
		}
		
		DebugTools.EndProfile();
	}
	
	private void OnDialogLineComplete( DialogManager manager, DialogManager.AudioClipArgs args ) {
		// The handler removes itself first, so a finished line completes the action once; the clip
		// args are not checked, so any clip the manager reports finished counts.
		manager.AudioClipFinished -= OnDialogLineComplete;
		
		// The action is completed only if the system is active and this action is still activated.
		if ( m_parent.IsSystemActive && m_parent.IsActivated ) {
			m_parent.ActionCompleted = true;
		}
	}
	
	public override void OnInterrupt() {
		base.OnInterrupt();
		
		if ( m_dialogManager != null ) {
			m_dialogManager.AudioClipFinished -= OnDialogLineComplete;
			m_dialogManager.Stop();
		}
		// An interrupt completes the action even when there was no manager to stop.
		m_parent.ActionCompleted = true;
	}
}
