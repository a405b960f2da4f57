/*
 * A cutscene action task that moves an animation's playhead to a normalized time. It works either
 * on a BasicAnimation via ForceAnimationPct or on a legacy Unity Animation by setting a state's
 * time and sampling. MapSubscriptions registers a "Normalized Time" channel whose updates flow
 * through UpdateNormalizedTime into the parent's UpdateSubscriptionValue. Init resolves the
 * subject and records the authored time as the baseline. DoWork pulls pending subscription values,
 * applies the time once and completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CES2ActionTaskAnimPlayhead : CESActionTask
{
    public BasicAnimation m_otherAnimationSubject = null;
    public Animation m_legacyAnimationSubject = null;
    public bool m_useLegacyAnim = false;
    public float m_normalizedTime = 0.0f;

    private BasicAnimation m_theMecanimSubject = null;
    private Animation m_theLegacySubject = null;

    /// <summary>
    /// Holds the authored m_normalizedTime, captured in Init after the subject is chosen. It is
    /// passed to UpdateSubscriptionValue as the baseline for incoming values.
    /// </summary>
    private float m_originalTime = 0.0f;

    // META
    public override ActionTaskType GetTaskType() {
        return ActionTaskType.AnimationPlayhead;
    }
    
    public override string GetTaskIconPath() {
        return "Assets/Gizmos/CES/ces_action_anim_skip.png";
    }

    public static string GetCategorizedType() {
        return CES2Object.GetTaskCategoryName( CESTaskCategory.Animation ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.AnimationPlayhead );
    }

    public override void AddReferences( CES2Object theObject, ref List<CESReferenceObject> referenceList ) {
        m_otherAnimationSubject = theObject.ValidateCESMapping<BasicAnimation>( "m_otherAnimationSubject", m_otherAnimationSubject );
        if ( m_otherAnimationSubject ) { referenceList.Add( new CESReferenceObject( m_otherAnimationSubject.gameObject, CESObjectType.Action ) ); }

        m_legacyAnimationSubject = theObject.ValidateCESMapping<Animation>( "m_legacyAnimationSubject", m_legacyAnimationSubject );
        if ( m_legacyAnimationSubject ) { referenceList.Add( new CESReferenceObject( m_legacyAnimationSubject.gameObject, CESObjectType.Action ) ); }
    }

    public override void MapSubscriptions() {
        m_parent.SubscriptionPackageList.Add( new SubscriptionPackage2( "Normalized Time", UpdateNormalizedTime ) );
    }
    
    public void UpdateNormalizedTime( float theValue, PublisherUpdateMethod method ) {
        m_parent.UpdateSubscriptionValue( ref m_normalizedTime, m_originalTime, theValue, method );
    }
    // META

	// RUNTIME
    public override void Init( CES2Action parent ) {
        base.Init( parent );

        if ( m_parent.m_subjectType == CESSubjectType.Other ) {
            if ( m_useLegacyAnim ) {
                m_theLegacySubject = m_legacyAnimationSubject;
            } else {
                m_theMecanimSubject = m_otherAnimationSubject;
            }
        } else {
            // For player subject types only a BasicAnimation is looked up; the legacy component
            // comes solely from the serialized reference.
            GameObject senderObject = PlayerManager.GetPlayer( m_parent.m_subjectType );
            if ( senderObject ) {
                m_theMecanimSubject = senderObject.GetComponent<BasicAnimation>();
            }
        }

        m_originalTime = m_normalizedTime;
    }

    public override void DoWork() {
        // Returns early when the subject for the chosen mode is missing, which leaves the action
        // incomplete.
        if ( (m_useLegacyAnim && m_theLegacySubject == null) || (!m_useLegacyAnim && m_theMecanimSubject == null) ) {
            return;
        }

        DebugTools.BeginProfile( "CES2ActionTaskAnimPlayhead.DoWork" );
            m_parent.UpdateSubscriptions();

            if ( m_useLegacyAnim ) {
                // The time is set only while the legacy Animation is playing, and only on the
                // first enabled state found. Sample then evaluates the current state times into
                // the pose either way.
                if ( m_theLegacySubject.isPlaying ) {
                    foreach ( AnimationState animState in m_theLegacySubject ) {
                        if ( animState.enabled ) {
                            animState.normalizedTime = m_normalizedTime;
                            break;
                        }
                    }
                }
                m_theLegacySubject.Sample( );
            } else {
                m_theMecanimSubject.ForceAnimationPct( m_normalizedTime );
            }

            m_parent.ActionCompleted = true;
        DebugTools.EndProfile();
    }
    // RUNTIME
}
