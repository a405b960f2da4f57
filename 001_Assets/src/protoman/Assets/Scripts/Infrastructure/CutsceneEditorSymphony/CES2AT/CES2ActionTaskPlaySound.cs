using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cutscene action task that plays an audio item once, at the mapped m_soundSource when it is set
/// and without a position otherwise, and completes in the same DoWork. AddReferences swaps the
/// source for its validated mapping and lists it as a reference when present.
/// </summary>
public class CES2ActionTaskPlaySound : CESActionTask {
	
	public string		m_audioItemId;				// Audio item id to play
	public Transform	m_soundSource;				// Object the sound plays at (none: not positioned)
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.PlaySound;
	}
	
	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_sound.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Audio ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.PlaySound );
	}
	
	public override void AddReferences( CES2Object theObject, ref List< CESReferenceObject > referenceList ) {
		// The field takes whatever ValidateCESMapping returns, and only a non-null result is added
		// to the reference list.
		m_soundSource = theObject.ValidateCESMapping< Transform >( "m_soundSource", m_soundSource );
		if ( m_soundSource ) {
			referenceList.Add( new CESReferenceObject( m_soundSource.gameObject, CESObjectType.Action ) );
		}
	}
	
	public override void DoWork() {
		DebugTools.BeginProfile("CES2ActionTaskPlaySound.DoWork");
		
		if ( m_soundSource != null ) {
			AudioController.Play( m_audioItemId, m_soundSource );
		} else {
			AudioController.Play( m_audioItemId );
		}
		// The action completes as soon as playback is asked for, without waiting for the sound or
		// checking whether it started.
		m_parent.ActionCompleted = true;
		
		DebugTools.EndProfile();
	}
}
