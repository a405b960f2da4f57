/*
 * A cutscene action task that sets whether a character may play fidget animations. AddReferences
 * validates the optional explicit subject and registers it. Init picks the subject: the explicit
 * reference when the parent's subject type is Other, or else the CharacterAnimBase on the matching
 * player. DoWork writes the inverted flag to ProhibitFidget.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CES2ActionTaskAllowFidgets : CESActionTask
{
    public CharacterAnimBase m_otherFidgetObject = null;
    public bool m_allowFidgets = false;

    private CharacterAnimBase m_theSubject = null;

    // META
    public override ActionTaskType GetTaskType() {
        return ActionTaskType.AllowFidgets;
    }

    public override string GetTaskIconPath() {
        return "Assets/Gizmos/CES/ces_action_fidget.png";
    }

    public static string GetCategorizedType() {
        return CES2Object.GetTaskCategoryName( CESTaskCategory.Animation ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.AllowFidgets );
    }

    public override void AddReferences( CES2Object theObject, ref List<CESReferenceObject> referenceList ) {
        m_otherFidgetObject = theObject.ValidateCESMapping<CharacterAnimBase>( "m_otherFidgetObject", m_otherFidgetObject );
        if ( m_otherFidgetObject ) { referenceList.Add( new CESReferenceObject( m_otherFidgetObject.gameObject, CESObjectType.Action ) ); }
    }
    // META

	// RUNTIME
    public override void Init( CES2Action parent ) {
        base.Init( parent );

        // Other means the serialized reference is used as it is; any other subject type is passed
        // straight to PlayerManager.GetPlayer.
        if ( m_parent.m_subjectType == CESSubjectType.Other ) {
            m_theSubject = m_otherFidgetObject;
        } else {
            GameObject senderObject = PlayerManager.GetPlayer( m_parent.m_subjectType );
            if ( senderObject ) {
                m_theSubject = senderObject.GetComponent<CharacterAnimBase>();
            }
        }
    }

    public override void DoWork() {
        DebugTools.BeginProfile( "CES2ActionTaskAllowFidgets.DoWork" );
            // The action is marked complete only when a subject was resolved, so a missing subject
            // leaves it incomplete.
            if ( m_theSubject != null ) {
                m_theSubject.ProhibitFidget = !m_allowFidgets;
                m_parent.ActionCompleted = true;
            }
        DebugTools.EndProfile();
    }
    // RUNTIME
}
