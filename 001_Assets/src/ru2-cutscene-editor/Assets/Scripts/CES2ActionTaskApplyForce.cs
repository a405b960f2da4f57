/*
 * A cutscene action task that pushes a Rigidbody with a randomized force, either as a single
 * impulse or as a continuous force over fixed-update steps. DoWork builds the force from
 * m_appliedForce plus per-axis variance. For a one-shot it applies the force and completes; for
 * constant force it starts a timer unless the force is perpetual. DoFixedUpdate then applies the
 * force each physics step until the duration elapses. A "Force" subscription can change
 * m_appliedForce while running, and the force is re-randomized only when that value changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CES2ActionTaskApplyForce : CESActionTask
{
    public Rigidbody m_applyForceRigidBody = null;
    public Vector3 m_appliedForce = Vector3.zero;
    public Vector3 m_forceVariance = Vector3.zero;
    public bool m_constantForce = false;
    public bool m_perpetualForce = false;
    public float m_forceDuration = 0.0f;

    private Vector3 m_theForce = Vector3.zero;
    /// <summary>
    /// The last unrandomized force that m_theForce was derived from. DoFixedUpdate compares against
    /// it to detect subscription changes.
    /// </summary>
    private Vector3 m_baseForce = Vector3.zero;
    private Timer m_timer = null;
    private Rigidbody m_theSubject = null;
    
    /// <summary>
    /// The authored force captured in Init, used as the base for scaled and additive subscription
    /// updates.
    /// </summary>
    public Vector3 m_originalForce;

    // META
    public override ActionTaskType GetTaskType() {
        return ActionTaskType.ApplyForce;
    }

    public override string GetTaskIconPath() {
        return "Assets/Gizmos/CES/ces_action_force.png";
    }

    public static string GetCategorizedType() {
        return CES2Object.GetTaskCategoryName( CESTaskCategory.Physics ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.ApplyForce );
    }

    public override void AddReferences( CES2Object theObject, ref List<CESReferenceObject> referenceList ) {
        m_applyForceRigidBody = theObject.ValidateCESMapping<Rigidbody>( "m_applyForceRigidBody", m_applyForceRigidBody );
        if ( m_applyForceRigidBody ) { referenceList.Add( new CESReferenceObject( m_applyForceRigidBody.gameObject, CESObjectType.Action ) ); }
    }

    public override void MapSubscriptions() {
        m_parent.SubscriptionPackageList.Add( new SubscriptionPackage2( "Force", UpdateForce ) );
    }
    
    public void UpdateForce( float theValue, PublisherUpdateMethod method ) {
        // One scalar drives all three axes. With m_originalForce at (1,0,3) and a value of 2,
        // Override gives (2,2,2), Scaled gives (2,0,6) and Additive gives (3,2,5). Any other
        // method leaves m_appliedForce unchanged.
        switch ( method ) {
        case PublisherUpdateMethod.Override:
            m_appliedForce = new Vector3( theValue, theValue, theValue );
            break;
        case PublisherUpdateMethod.Scaled:
            m_appliedForce = m_originalForce * theValue;
            break;
        case PublisherUpdateMethod.Additive:
            m_appliedForce = m_originalForce + new Vector3( theValue, theValue, theValue );
            break;
        }
    }
    // META

	// RUNTIME
    public override void Init( CES2Action parent ) {
        base.Init( parent );

        m_timer = new Timer();

        if ( m_parent.m_subjectType == CESSubjectType.Other ) {
            m_theSubject = m_applyForceRigidBody;
        } else {
            GameObject senderObject = PlayerManager.GetPlayer( m_parent.m_subjectType );
            if ( senderObject ) {
                // Player subjects use the GameObject's rigidbody shortcut property.
                m_theSubject = senderObject.rigidbody;
            }
        }

        m_originalForce = m_appliedForce;
    }

    public override void DoWork() {
        if ( m_theSubject == null ) {
            return;
        }
        
        DebugTools.BeginProfile( "CES2ActionTaskApplyForce.DoWork" );
            m_parent.UpdateSubscriptions();

            m_baseForce = m_appliedForce;
            m_theForce = m_appliedForce;
            // Each axis is adjusted on its own by MathUtils.RandomAdjustByPercentage, using the
            // matching variance component.
            m_theForce.x = MathUtils.RandomAdjustByPercentage( m_theForce.x, m_forceVariance.x );
            m_theForce.y = MathUtils.RandomAdjustByPercentage( m_theForce.y, m_forceVariance.y );
            m_theForce.z = MathUtils.RandomAdjustByPercentage( m_theForce.z, m_forceVariance.z );

            // Constant and perpetual force starts no timer, so DoFixedUpdate keeps running through
            // its perpetual clause. Constant force with a duration runs while the timer is timing.
            if ( m_constantForce ) {
                if ( !m_perpetualForce ) {
                    m_timer.StartTiming();
                }
            } else {
                m_theSubject.AddForce( m_theForce, ForceMode.Impulse );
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
        // Nothing happens here in one-shot mode, since its timer never starts and the perpetual
        // clause requires constant force.
        if ( m_timer.IsTiming() || (m_constantForce && m_perpetualForce) ) {
            m_parent.UpdateSubscriptions();

            if ( m_constantForce ) {
                if ( m_appliedForce != m_baseForce ) {
                    m_baseForce = m_appliedForce;
                    m_theForce = m_appliedForce;
                    m_theForce.x = MathUtils.RandomAdjustByPercentage( m_theForce.x, m_forceVariance.x );
                    m_theForce.y = MathUtils.RandomAdjustByPercentage( m_theForce.y, m_forceVariance.y );
                    m_theForce.z = MathUtils.RandomAdjustByPercentage( m_theForce.z, m_forceVariance.z );
                }
                m_theSubject.AddForce( m_theForce, ForceMode.Force );
            }

            // A timed run stops and completes once m_forceDuration has elapsed.
            if ( m_timer.IsRunElapsed( m_forceDuration ) ) {
                m_timer.StopTiming();
                m_parent.ActionCompleted = true;
            }
        }
    }

    public override void OnInterrupt() {
        m_timer.StopTiming();
        m_parent.ActionCompleted = true;
    }
    
    public override bool UsesProgressBar() {
        // The bar is shown only while the action is activated, unfinished and has a positive
        // duration, so setups with a zero duration show none.
        return ( m_parent.IsActivated && !m_parent.ActionCompleted && m_forceDuration > 0.0f );
    }
    
    public override float ProgressBarPct
    {
        get
        {
            if ( m_timer != null ) {
                return m_timer.GetElapsedPercentage( m_forceDuration );
            } else {
                return 0.0f;
            }
        }
    }
    // RUNTIME
}
