/*
 * A cutscene action task that spins a Rigidbody with a randomized torque, either as one impulse or
 * as a continuous torque over fixed-update steps. DoWork builds the torque from m_appliedTorque
 * and per-axis variance. It then either applies an impulse and completes, or starts the timer.
 * DoFixedUpdate applies the torque each physics step while the timer runs or perpetually. For
 * player subjects, DoWork also overwrites the body's constraints before any torque is applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CES2ActionTaskApplyTorque : CESActionTask
{
    public Rigidbody m_applyTorqueRigidBody = null;
    public Vector3 m_appliedTorque = Vector3.zero;
    public Vector3 m_torqueVariance = Vector3.zero;
    public bool m_constantTorque = false;
    public bool m_perpetualTorque = false;
    public float m_torqueDuration = 0.0f;

    private Vector3 m_theTorque = Vector3.zero;
    /// <summary>
    /// The unrandomized torque behind m_theTorque. A mismatch with m_appliedTorque triggers a fresh
    /// randomization in DoFixedUpdate.
    /// </summary>
    private Vector3 m_baseTorque = Vector3.zero;
    private Timer m_timer = null;
    private Rigidbody m_theSubject = null;

    /// <summary>
    /// The authored torque saved in Init, used as the base for scaled and additive subscription
    /// values.
    /// </summary>
    public Vector3 m_originalTorque;

    // META
    public override ActionTaskType GetTaskType() {
        return ActionTaskType.ApplyTorque;
    }

    public override string GetTaskIconPath() {
        return "Assets/Gizmos/CES/ces_action_torque.png";
    }

    public static string GetCategorizedType() {
        return CES2Object.GetTaskCategoryName( CESTaskCategory.Physics ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.ApplyTorque );
    }

    public override void AddReferences( CES2Object theObject, ref List<CESReferenceObject> referenceList ) {
        m_applyTorqueRigidBody = theObject.ValidateCESMapping<Rigidbody>( "m_applyTorqueRigidBody", m_applyTorqueRigidBody );
        if ( m_applyTorqueRigidBody ) { referenceList.Add( new CESReferenceObject( m_applyTorqueRigidBody.gameObject, CESObjectType.Action ) ); }
    }

    public override void MapSubscriptions() {
        m_parent.SubscriptionPackageList.Add( new SubscriptionPackage2( "Torque", UpdateTorque ) );
    }

    public void UpdateTorque( float theValue, PublisherUpdateMethod method ) {
        // With m_originalTorque at (0,5,0) and a value of 3, Override gives (3,3,3), Scaled gives
        // (0,15,0) and Additive gives (3,8,3). Unlisted methods keep the current torque.
        switch ( method ) {
        case PublisherUpdateMethod.Override:
            m_appliedTorque = new Vector3( theValue, theValue, theValue );
            break;
        case PublisherUpdateMethod.Scaled:
            m_appliedTorque = m_originalTorque * theValue;
            break;
        case PublisherUpdateMethod.Additive:
            m_appliedTorque = m_originalTorque + new Vector3( theValue, theValue, theValue );
            break;
        }
    }
    // META

	// RUNTIME
    public override void Init( CES2Action parent ) {
        base.Init( parent );

        m_timer = new Timer();
        if ( m_parent.m_subjectType == CESSubjectType.Other ) {
            m_theSubject = m_applyTorqueRigidBody;
        } else {
            GameObject senderObject = PlayerManager.GetPlayer( m_parent.m_subjectType );
            if ( senderObject ) {
                m_theSubject = senderObject.rigidbody;
            }
        }

        m_originalTorque = m_appliedTorque;
    }

    public override void DoWork() {
        if ( m_theSubject == null ) {
            return;
        }

        DebugTools.BeginProfile( "CES2ActionTaskApplyTorque.DoWork" );
            m_parent.UpdateSubscriptions();

            // Assigning constraints replaces the whole flag set. A player body ends up with only
            // its Z position frozen, and any earlier rotation or position freezes are cleared.
            // Other subjects keep their constraints.
            if ( m_parent.m_subjectType != CESSubjectType.Other ) {
                m_theSubject.constraints = RigidbodyConstraints.FreezePositionZ;
            }

            // m_baseTorque records the value randomized here, so DoFixedUpdate rerolls the
            // variance only after a subscription changes m_appliedTorque.
            m_baseTorque = m_appliedTorque;
            m_theTorque = m_appliedTorque;
            m_theTorque.x = MathUtils.RandomAdjustByPercentage( m_theTorque.x, m_torqueVariance.x );
            m_theTorque.y = MathUtils.RandomAdjustByPercentage( m_theTorque.y, m_torqueVariance.y );
            m_theTorque.z = MathUtils.RandomAdjustByPercentage( m_theTorque.z, m_torqueVariance.z );

            // Perpetual constant torque skips the timer; the second clause in DoFixedUpdate keeps
            // it running without one.
            if ( m_constantTorque ) {
                if ( !m_perpetualTorque ) {
                    m_timer.StartTiming(); 
                }
            } else {
                m_theSubject.AddTorque( m_theTorque, ForceMode.Impulse );
                m_parent.ActionCompleted = true;
            }
        DebugTools.EndProfile();
    }

    public override bool UsesFixedUpdateLoop {
        get {
            return true;
        }
    }

    public override void DoFixedUpdate() {
        // Runs while timed or perpetual. Pending subscription values are pulled first so that a
        // changed torque takes effect in this step.
        if ( m_timer.IsTiming() || (m_constantTorque && m_perpetualTorque) ) {
            m_parent.UpdateSubscriptions();

            if ( m_constantTorque ) {
                if ( m_appliedTorque != m_baseTorque ) {
                    m_baseTorque = m_appliedTorque;
                    m_theTorque = m_appliedTorque;
                    m_theTorque.x = MathUtils.RandomAdjustByPercentage( m_theTorque.x, m_torqueVariance.x );
                    m_theTorque.y = MathUtils.RandomAdjustByPercentage( m_theTorque.y, m_torqueVariance.y );
                    m_theTorque.z = MathUtils.RandomAdjustByPercentage( m_theTorque.z, m_torqueVariance.z );
                }
                // ForceMode.Force spreads the torque over the physics step, unlike the single
                // Impulse used for one-shot runs.
                m_theSubject.AddTorque( m_theTorque, ForceMode.Force );
            }

            // A timed run stops and completes once m_torqueDuration has elapsed.
            if ( m_timer.IsRunElapsed( m_torqueDuration ) ) {
                m_timer.StopTiming();
                m_parent.ActionCompleted = true;
            }
        }
    }

    public override void OnInterrupt() {
        // An interruption stops any timed run and completes the action in every mode.
        m_timer.StopTiming();
        m_parent.ActionCompleted = true;
    }
    
    public override bool UsesProgressBar() {
        return ( m_parent.IsActivated && !m_parent.ActionCompleted && m_torqueDuration > 0.0f );
    }
    
    public override float ProgressBarPct
    {
        get
        {
            if ( m_timer != null ) {
                // Reports elapsed progress against m_torqueDuration; before Init creates the timer
                // it reports 0.
                return m_timer.GetElapsedPercentage( m_torqueDuration );
            } else {
                return 0.0f;
            }
        }
    }
    // RUNTIME
}
