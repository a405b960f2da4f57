/*
 * A cutscene action task that attaches an Attachment to a set of AttachmentNodes, or detaches it.
 * AddReferences validates and registers both the optional explicit node holder and the attachment
 * itself. Init takes the node holder from that reference for the Other subject type, or from the
 * matching player. DoWork checks both objects, then calls Attach or Detach once and completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CES2ActionTaskAttachment : CESActionTask
{
    public AttachmentNodes m_otherAttachNodes = null;
    public Attachment m_attachment = null;
    public bool m_enableAttach = true;

    private AttachmentNodes m_theSubject = null;

    // META
    public override ActionTaskType GetTaskType() {
        return ActionTaskType.Attachment;
    }

    public override string GetTaskIconPath() {
        return "Assets/Gizmos/CES/ces_action_attach.png";
    }

    public static string GetCategorizedType() {
        return CES2Object.GetTaskCategoryName( CESTaskCategory.Transform ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.Attachment );
    }

    public override void AddReferences( CES2Object theObject, ref List<CESReferenceObject> referenceList ) {
        m_otherAttachNodes = theObject.ValidateCESMapping<AttachmentNodes>( "m_otherAttachNodes", m_otherAttachNodes );
        if ( m_otherAttachNodes ) { referenceList.Add( new CESReferenceObject( m_otherAttachNodes.gameObject, CESObjectType.Action ) ); }

        m_attachment = theObject.ValidateCESMapping<Attachment>( "m_attachment", m_attachment );
        if ( m_attachment ) { referenceList.Add( new CESReferenceObject( m_attachment.gameObject, CESObjectType.Action ) ); }
    }
    // META

	// RUNTIME
    public override void Init( CES2Action parent ) {
        base.Init( parent );

        if ( m_parent.m_subjectType == CESSubjectType.Other ) {
            m_theSubject = m_otherAttachNodes;
        } else {
            GameObject senderObject = PlayerManager.GetPlayer( m_parent.m_subjectType );
            if ( senderObject ) {
                m_theSubject = senderObject.GetComponent<AttachmentNodes>();
            }
        }
    }

    public override void DoWork() {
        // Both the nodes and the attachment must exist, even for detaching; otherwise DoWork
        // returns without completing.
        if ( m_theSubject == null || m_attachment == null ) {
            return;
        }
        
        // If either object is inactive in the hierarchy, an error is logged and DoWork returns,
        // leaving the action incomplete.
        if ( !m_theSubject.gameObject.activeInHierarchy || !m_attachment.gameObject.activeInHierarchy ) {
            Logging.LogError( "Trying to use disabled attachement or attachment nodes in CES2ActionTaskAttachment" );
            return;
        }

        DebugTools.BeginProfile( "CES2ActionTaskAttachment.DoWork" );
            if ( m_enableAttach ) {
                m_attachment.Attach( m_theSubject );
            } else {
                // Detach takes no node holder, so m_theSubject only gates this path through the
                // checks above.
                m_attachment.Detach();
            }

            m_parent.ActionCompleted = true;
        DebugTools.EndProfile();
    }
    // RUNTIME
}
