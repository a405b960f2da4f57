/*
 * A cutscene action task that enables or disables knock-back on a character. AddReferences
 * validates and registers the optional explicit subject. Init resolves the subject from that
 * reference or from the player matching the parent's subject type. DoWork writes m_allowKnockBack
 * to AllowKnockBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CES2ActionTaskAllowKnockBack : CESActionTask
{
    public CharacterAnimBase m_otherKnockBackSubject = null;
    public bool m_allowKnockBack = false;

    private CharacterAnimBase m_theSubject = null;

    // META
    public override ActionTaskType GetTaskType() {
        return ActionTaskType.AllowKnockBack;
    }

    public override string GetTaskIconPath() {
        return "Assets/Gizmos/CES/ces_action_knockback.png";
    }

    public static string GetCategorizedType() {
        return CES2Object.GetTaskCategoryName( CESTaskCategory.Animation ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.AllowKnockBack );
    }

    public override void AddReferences( CES2Object theObject, ref List<CESReferenceObject> referenceList ) {
        // The validated result replaces the field, and only a non-null reference adds its
        // GameObject to the reference list.
        m_otherKnockBackSubject = theObject.ValidateCESMapping<CharacterAnimBase>( "m_otherKnockBackSubject", m_otherKnockBackSubject );
        if ( m_otherKnockBackSubject ) { referenceList.Add( new CESReferenceObject( m_otherKnockBackSubject.gameObject, CESObjectType.Action ) ); }
    }
    // META

	// RUNTIME
    public override void Init( CES2Action parent ) {
        base.Init( parent );

        if ( m_parent.m_subjectType == CESSubjectType.Other ) {
            m_theSubject = m_otherKnockBackSubject;
        } else {
            GameObject senderObject = PlayerManager.GetPlayer( m_parent.m_subjectType );
            if ( senderObject != null ) {
                m_theSubject = senderObject.GetComponent<CharacterAnimBase>();
            }
        }
    }

    public override void DoWork() {
        // With no resolved subject, DoWork returns before profiling starts and without flagging
        // completion.
        if ( m_theSubject == null ) {
            return;
        }

        DebugTools.BeginProfile( "CES2ActionTaskAllowKnockBack.DoWork" );
            m_theSubject.AllowKnockBack = m_allowKnockBack;

            // Completion follows the single assignment; the task does no per-frame work.
            m_parent.ActionCompleted = true;
        DebugTools.EndProfile();
    }
    // RUNTIME
}
