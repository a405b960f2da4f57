/*
 * Calls a named method on an assigned GameObject through Unity's SendMessage, then marks the
 * action complete.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CES2ActionTaskRunScript : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.RunScript;
	}
	
	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_script.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Miscellaneous ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.RunScript );
	}
	
	public GameObject	m_scriptObject = null;
	public string  m_scriptFunction;
	
	public override void AddReferences( CES2Object theObject, ref List< CESReferenceObject > referenceList ) {
		// The field is replaced by the ValidateCESMapping result for "m_scriptObject" and recorded
		// as an Action reference when present.
		m_scriptObject = theObject.ValidateCESMapping( "m_scriptObject", m_scriptObject );

		if ( m_scriptObject ) {
			referenceList.Add( new CESReferenceObject( m_scriptObject, CESObjectType.Action ) );
		}
	}
	
	public override void DoWork() {
		DebugTools.BeginProfile( "CES2ActionTaskRunScript.DoWork" );
		
		if ( m_scriptObject ) {
			// SendMessage calls the method with that name on each MonoBehaviour of the object and
			// runs synchronously, so completion is set after the method returns.
			m_scriptObject.SendMessage( m_scriptFunction );
			m_parent.ActionCompleted = true;
		}
		
		DebugTools.EndProfile();
	}
}
