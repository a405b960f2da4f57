/*
 * A cutscene action task that overrides the weight of one named animation layer on a
 * BasicAnimation. The subject comes from the explicit reference when the parent's subject type is
 * Other, and otherwise from the matching player. DoWork looks up the layer by m_layerName each
 * time it runs and applies m_weight through OverrideLayerWeight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CES2ActionTaskAnimationLayer : CESActionTask
{
    public BasicAnimation m_otherAnimLayerSubject = null;
    /// <summary>
    /// DoWork resolves this name to an index through GetLayerIndex.
    /// </summary>
    public string m_layerName = null;
    public int m_layerIndex = 0;
    public float m_weight = 0.0f;

    private BasicAnimation m_theSubject = null;

    // META
    public override ActionTaskType GetTaskType() {
        return ActionTaskType.AnimationLayerWeight;
    }

    public override string GetTaskIconPath() {
        return "Assets/Gizmos/CES/ces_action_anim_mask.png";
    }

    public static string GetCategorizedType() {
        return CES2Object.GetTaskCategoryName( CESTaskCategory.Animation ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.AnimationLayerWeight );
    }

    public override void AddReferences( CES2Object theObject, ref List<CESReferenceObject> referenceList ) {
        m_otherAnimLayerSubject = theObject.ValidateCESMapping<BasicAnimation>( "m_otherAnimLayerSubject", m_otherAnimLayerSubject );
        if ( m_otherAnimLayerSubject ) { referenceList.Add( new CESReferenceObject( m_otherAnimLayerSubject.gameObject, CESObjectType.Action ) ); }
    }
    // META

	// RUNTIME
    public override void Init( CES2Action parent ) {
        base.Init( parent );

        if ( m_parent.m_subjectType == CESSubjectType.Other ) {
            m_theSubject = m_otherAnimLayerSubject;
        } else {
            GameObject senderObject = PlayerManager.GetPlayer( m_parent.m_subjectType );
            if ( senderObject ) {
                m_theSubject = senderObject.GetComponent<BasicAnimation>();
            }
        }
    }

    public override void DoWork() {
        if ( m_theSubject == null ) {
            return;
        }

        DebugTools.BeginProfile( "CES2ActionTaskAnimationLayer.DoWork" );
            int layerIndex = m_theSubject.GetLayerIndex( m_layerName );
            // Only an index above 0 is applied. A lookup that gives 0 or less leaves the weight
            // untouched and ActionCompleted unset. For example, a name resolving to index 2 gets
            // m_weight, while one resolving to 0 does not.
            if ( layerIndex > 0 ) {
                m_theSubject.OverrideLayerWeight( layerIndex, m_weight );

                m_parent.ActionCompleted = true;
            }
        DebugTools.EndProfile();
    }
    // RUNTIME
}
