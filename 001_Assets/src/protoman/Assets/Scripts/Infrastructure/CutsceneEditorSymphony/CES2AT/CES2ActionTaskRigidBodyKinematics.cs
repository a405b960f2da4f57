/*
 * Makes a rigidbody kinematic or, after a short delay, dynamic again. Init picks the subject and
 * creates a timer. DoWork always makes the body kinematic first. When dynamic is requested,
 * DoUpdate waits for the timer to pass 0.1 seconds before clearing the flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ActionTaskRigidBodyKinematics : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.RigidBodyKinematics;
	}

	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_rigidbody.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Physics ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.RigidBodyKinematics );
	}
	
	public bool		m_isRigidBodyKinematic = true;
	public Rigidbody	m_rigidBody = null;
	
	/// <summary>
	/// The field is replaced with what ValidateCESMapping returns for "m_rigidBody", and its
	/// GameObject is recorded as an Action reference when present.
	/// </summary>
	public override void AddReferences( CES2Object theObject, ref List< CESReferenceObject > referenceList ) {
		m_rigidBody = theObject.ValidateCESMapping< Rigidbody >( "m_rigidBody", m_rigidBody );
	
		if ( m_rigidBody ) {
			referenceList.Add( new CESReferenceObject( m_rigidBody.gameObject, CESObjectType.Action ) );
		}
	}	
	
	private Timer 			m_dynamicWaitTimer;
	private Rigidbody		m_theSubject;
	
	public override void Init( CES2Action parent ) {
		base.Init(parent);
		
		m_dynamicWaitTimer = new Timer();

		// For Other the assigned rigidbody is used, and for any other subject type the player's
		// rigidbody from PlayerManager.
		if ( m_parent.m_subjectType == CESSubjectType.Other ) {
			m_theSubject = m_rigidBody;
		} else {
			GameObject theObject = PlayerManager.GetPlayer( m_parent.m_subjectType );
			if ( theObject ) {
				m_theSubject = theObject.rigidbody;
			}
		}
	}
	
	public override void DoWork() {			
		DebugTools.BeginProfile("CES2ActionTaskRigidBodyKinematics.DoWork");
		
		if ( m_theSubject != null ) {
			m_theSubject.isKinematic = true;						
			
			if (m_isRigidBodyKinematic) {
				m_parent.ActionCompleted = true;
			} else {
				// The timer starts only here, so DoUpdate's elapsed check never passes in the
				// kinematic case.
				m_dynamicWaitTimer.StartTiming();
			}
		}
		
		DebugTools.EndProfile();
	}
	
	public override void DoUpdate() {
		DebugTools.BeginProfile("CES2ActionTaskRigidBodyKinematics.DoUpdate");
		
		base.DoUpdate();
		
		// After 0.1 seconds the body is made non-kinematic, gets a downward impulse of 0.001 and
		// the action completes.
		if ( m_dynamicWaitTimer.IsRunElapsed( 0.1f ) ) {
			m_theSubject.isKinematic = false;	
			m_theSubject.AddForce( Vector3.down * 0.001f, ForceMode.Impulse );
			m_dynamicWaitTimer.StopTiming();
			m_parent.ActionCompleted = true;	
		}
		
		DebugTools.EndProfile();
	}
}
