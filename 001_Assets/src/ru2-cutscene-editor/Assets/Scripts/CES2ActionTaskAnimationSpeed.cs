/*
 * A cutscene action task that sets playback speed, either on a BasicAnimation through
 * OverrideAnimSpeed or on the enabled states of a legacy Unity Animation. A "Speed" subscription
 * can feed the value. Once any update arrives, the task stops completing on its own and reapplies
 * the speed every DoUpdate until it is interrupted. Init resolves the subject, caches the legacy
 * states and stores the authored speed as the subscription baseline.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CES2ActionTaskAnimationSpeed : CESActionTask
{
    public BasicAnimation m_otherAnimSpeedSubject = null;
    public Animation m_legacyAnimSpeedSubject = null;
    public float m_animSpeed = 1.0f;
    public bool m_useLegacyAnimSpeed = false;

    private BasicAnimation m_theMecanimSubject = null;
    private Animation m_theLegacySubject = null;
    /// <summary>
    /// A snapshot of the legacy Animation's states taken in Init, so SetAnimSpeed walks a list
    /// instead of enumerating the component. It stays null for player subjects or when the legacy
    /// reference is missing.
    /// </summary>
    private List<AnimationState> m_legacyStates = null;
    public float m_originalSpeed = 0.0f;

    /// <summary>
    /// Set by UpdateSpeed and never cleared in this class. Once it is true, DoWork leaves the
    /// action open and completion comes only from OnInterrupt.
    /// </summary>
    public bool m_subscribingSpeed = false;
    
    // META
    public override ActionTaskType GetTaskType() {
        return ActionTaskType.AnimationSpeed;
    }

    public override string GetTaskIconPath() {
        return "Assets/Gizmos/CES/ces_action_animspeed.png";        
    }

    public static string GetCategorizedType() {
        return CES2Object.GetTaskCategoryName( CESTaskCategory.Animation ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.AnimationSpeed );
    }

    public override void AddReferences( CES2Object theObject, ref List<CESReferenceObject> referenceList ) {
        m_otherAnimSpeedSubject = theObject.ValidateCESMapping<BasicAnimation>( "m_otherAnimSpeedSubject", m_otherAnimSpeedSubject );
        if ( m_otherAnimSpeedSubject ) { referenceList.Add( new CESReferenceObject( m_otherAnimSpeedSubject.gameObject, CESObjectType.Action ) ); }
    }

    public override void MapSubscriptions() {
        m_parent.SubscriptionPackageList.Add( new SubscriptionPackage2( "Speed", UpdateSpeed ) );
    }

    public void UpdateSpeed( float theValue, PublisherUpdateMethod method ) {
        m_parent.UpdateSubscriptionValue( ref m_animSpeed, m_originalSpeed, theValue, method );
        m_subscribingSpeed = true;
    }
    // META

	// RUNTIME
    public override void Init( CES2Action parent ) {
        base.Init( parent );

        if ( m_parent.m_subjectType == CESSubjectType.Other ) {
            if ( m_useLegacyAnimSpeed ) {
                m_theLegacySubject = m_legacyAnimSpeedSubject;
                // The list is built only when the legacy subject exists, and states added to the
                // Animation after Init are not in it.
                if ( m_theLegacySubject != null ) {
                    m_legacyStates = new List<AnimationState>();
                    foreach ( AnimationState animState in m_theLegacySubject ) {
                        m_legacyStates.Add( animState );
                    }
                }
            } else {
                m_theMecanimSubject = m_otherAnimSpeedSubject;
            }
        } else {
            GameObject senderObject = PlayerManager.GetPlayer( m_parent.m_subjectType );
            if ( senderObject ) {
                m_theMecanimSubject = senderObject.GetComponent<BasicAnimation>();
            }
        }

        m_originalSpeed = m_animSpeed;
    }

    public override void DoWork() {
        if ( m_useLegacyAnimSpeed && m_theLegacySubject == null || !m_useLegacyAnimSpeed && m_theMecanimSubject == null ) {
            return;
        }
        
        DebugTools.BeginProfile( "CES2ActionTaskAnimationSpeed.DoWork" );
            m_parent.UpdateSubscriptions();

            SetAnimSpeed();

            // Without subscription input the speed is set once. For example, an m_animSpeed of 0.5
            // is applied and the action completes in the same call.
            if ( !m_subscribingSpeed ) {
                m_parent.ActionCompleted = true;
            }
        DebugTools.EndProfile();
    }

    private void SetAnimSpeed() {
        if ( m_useLegacyAnimSpeed ) {
            if ( m_theLegacySubject != null && m_legacyStates != null ) {
                for( int i = 0; i < m_legacyStates.Count; i++ ) {
                    AnimationState stateCached = m_legacyStates[i];
                    // Null or disabled cached states are skipped, so only states enabled at this
                    // moment get the new speed.
                    if ( stateCached != null && stateCached.enabled ) {
                        stateCached.speed = m_animSpeed;
                    }
                }
            }
        } else if ( m_theMecanimSubject != null ) {
            m_theMecanimSubject.OverrideAnimSpeed = m_animSpeed;
        }
    }

    public override void DoUpdate() {
        DebugTools.BeginProfile( "CES2ActionTaskAILocomoteToPoint.DoUpdate" );
            base.DoUpdate();
            // Pulls new subscription values before reapplying, so a publisher that changes Speed
            // is reflected on each update.
            m_parent.UpdateSubscriptions();
            SetAnimSpeed();
        DebugTools.EndProfile();
    }

    public override void OnInterrupt() {
        base.OnInterrupt();

        m_parent.ActionCompleted = true;
    }
    // RUNTIME
}
