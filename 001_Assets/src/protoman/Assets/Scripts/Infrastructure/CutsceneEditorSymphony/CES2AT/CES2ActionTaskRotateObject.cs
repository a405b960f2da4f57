/*
 * Rotates a transform about one world or local axis by an angle over a duration, once, in a loop
 * or ping-ponging. Init finds the subject, creates the timer and stores the authored angle and
 * duration as originals. MapSubscriptions registers "Angle" and "Duration" so that published
 * values can change those fields relative to the originals. DoWork refreshes subscriptions,
 * captures the start and end rotations, and either starts timing or rotates instantly. DoUpdate
 * turns the subject a step each frame, and at each cycle end it snaps, reverses or resets.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ActionTaskRotateObject : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.RotateObject;
	}

	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_rotate.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Transform ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.RotateObject );
	}
	
	public Transform				m_objectToRotate = null;
	public MathUtils.AxisDirection	m_rotateAxis;
	public bool						m_localRotation = true;
	public float					m_rotateAngle;
	public float					m_rotateDuration;
	public ActionLoopType			m_rotateLoopType = ActionLoopType.Single;
	
	private Transform				m_theSubject = null;
	private Timer					m_timer = null;
	private bool					m_reverse = false;
	private Quaternion				m_initialRot;
	private Quaternion				m_finalRot;
	
	/// <summary>
	/// Set from the authored values in Init and passed as the base for each subscription update.
	/// </summary>
	public float					m_originalAngle = 0f;				// Subscription (Important that this is public to allow copying)
	public float					m_originalDuration = 0f;			// Subscription (Important that this is public to allow copying)
	
	//-------------------------------------------
	public override void AddReferences( CES2Object theObject, ref List< CESReferenceObject > referenceList ) {
		// The field is replaced by the ValidateCESMapping result and its GameObject is recorded as
		// an Action reference when present.
		m_objectToRotate = theObject.ValidateCESMapping< Transform >( "m_objectToRotate", m_objectToRotate );

		if ( m_objectToRotate ) {
			referenceList.Add( new CESReferenceObject( m_objectToRotate.gameObject, CESObjectType.Action ) );
		}
	}
	
	//-------------------------------------------
	public override void MapSubscriptions() {
		m_parent.SubscriptionPackageList.Add ( new SubscriptionPackage2 ( "Angle", UpdateAngle ) );
		m_parent.SubscriptionPackageList.Add ( new SubscriptionPackage2 ( "Duration", UpdateDuration ) );
	}
	
	//-------------------------------------------
	public void UpdateAngle ( float theValue, PublisherUpdateMethod method ) {
		m_parent.UpdateSubscriptionValue ( ref m_rotateAngle, m_originalAngle, theValue, method );
	}
	
	//-------------------------------------------
	public void UpdateDuration ( float theValue, PublisherUpdateMethod method ) {
		m_parent.UpdateSubscriptionValue ( ref m_rotateDuration, m_originalDuration, theValue, method );
	}	
	
	//-------------------------------------------
	public override void Init( CES2Action parent ) {
		base.Init(parent);

		if ( m_parent.m_subjectType == CESSubjectType.Other ) {
			m_theSubject = m_objectToRotate;
		} else {
			GameObject theObject = PlayerManager.GetPlayer( m_parent.m_subjectType );
			if ( theObject != null ) {
				m_theSubject = theObject.transform;
			}
		}
		
		// Without a subject no timer is created, and DoWork and DoUpdate return early.
		if ( m_theSubject == null ) {
			return;
		}
		
		m_timer = new Timer();
		
		m_originalAngle    = m_rotateAngle;
		m_originalDuration = m_rotateDuration;
	}
	
	//-------------------------------------------
	private void DoRotate( float rotationAngle ) {
		Vector3 axis = GetRotateAxis();
		Space rotationType = Space.World;
		if ( m_localRotation ) {
			rotationType = Space.Self;
		}	
		m_theSubject.Rotate( axis, rotationAngle, rotationType );
	}
	
	//-------------------------------------------
	private void SetupRotations() {
		if ( m_localRotation ) {
			m_initialRot = m_theSubject.localRotation;
			// In local mode, multiplying on the right applies the turn in the object's own frame,
			// matching Space.Self in DoRotate. In world mode, multiplying on the left applies it
			// about the world axis, matching Space.World.
			m_finalRot = m_theSubject.localRotation * Quaternion.AngleAxis( m_rotateAngle, GetRotateAxis() );
		} else {
			m_initialRot = m_theSubject.rotation;
			m_finalRot = Quaternion.AngleAxis( m_rotateAngle, GetRotateAxis() ) * m_theSubject.rotation;
		}
	}
	
	//-------------------------------------------
	public override void DoWork() {

		if ( m_theSubject == null ) {
			return;
		}
		
		DebugTools.BeginProfile("CES2ActionTaskRotateObject.DoWork");
		
		// Subscriptions refresh before SetupRotations so that the end rotation uses the current
		// angle.
		m_parent.UpdateSubscriptions ();
		
		SetupRotations();
		
		// check for duration, if zero, then we do no timing at all
		if ( m_rotateDuration > 0.0f ) {
			m_timer.StartTiming();
		} else {
			// A duration of zero or less rotates by the whole angle in one step and completes.
			DoRotate( m_rotateAngle );
			m_parent.ActionCompleted = true;
		}
		
		DebugTools.EndProfile();
	}
	
	//-------------------------------------------
	private Vector3 GetRotateAxis() {
		switch ( m_rotateAxis ) {
			case MathUtils.AxisDirection.X_Axis : { return new Vector3( 1.0f, 0.0f, 0.0f ); }
			case MathUtils.AxisDirection.Y_Axis : { return new Vector3( 0.0f, 1.0f, 0.0f ); }
			case MathUtils.AxisDirection.Z_Axis : { return new Vector3( 0.0f, 0.0f, 1.0f ); }
		}
		// Any other axis value gives a zero vector.
		return Vector3.zero;
	}
	
	//-------------------------------------------
	public override void DoUpdate() {
		DebugTools.BeginProfile("CES2ActionTaskRotateObject.DoUpdate");
		
		base.DoUpdate();
		
		if ( m_theSubject == null ) {
			return;
		}
		
		// Subscriptions are refreshed every frame, so a published angle or duration changes the
		// rate during a cycle. Each frame turns by angle / duration × deltaTime, negated while
		// reversed, and this step is applied before the end-of-cycle check. For example, 90
		// degrees over 2 seconds with a 1/60 s frame gives 0.75 degrees.
		m_parent.UpdateSubscriptions ();
		
		// determine the rotation amount based on duration
		float delta = ( ( m_rotateAngle / m_rotateDuration ) * Time.deltaTime ) * ( ( m_reverse ) ? -1 : 1 );
		
		// perform the rotation
		DoRotate( delta );
		
		// trigger at end of cycle
		if ( m_timer.IsRunElapsed( m_rotateDuration ) ) {
			// single
			if ( m_rotateLoopType == ActionLoopType.Single ) {
				// snap to the final rotation
				if ( m_localRotation ) {
					// The per-frame steps rarely add up to exactly the angle, so single mode snaps
					// to the rotation computed in SetupRotations.
					m_theSubject.transform.localRotation = m_finalRot;
				} else {
					m_theSubject.transform.rotation = m_finalRot;
				}
				
				m_timer.StopTiming();
				m_parent.ActionCompleted = true;
			} else {
			// looping
				if ( m_rotateLoopType == ActionLoopType.PingPong ) {
					// Ping-pong flips the direction and keeps the current orientation, so the next
					// cycle turns back toward the start.
					m_reverse = !m_reverse;
				} else {
					// for non-ping-pong, we reset the original transform before doing the next loop
					if ( m_localRotation ) {
						// Other loop types jump back to the starting rotation, so each cycle
						// repeats the same turn.
						m_theSubject.localRotation = m_initialRot;
					} else {
						m_theSubject.rotation = m_initialRot;
					}
				}
				// Restarting the timer begins the next cycle, and looping modes never set
				// completion here.
				m_timer.StartTiming();
			}
		}
		
		DebugTools.EndProfile();
	}
	
	//-------------------------------------------
	public override void OnInterrupt() {		
		// Interruption stops the timer and completes, leaving the object at its current
		// orientation.
		m_timer.StopTiming();
		m_parent.ActionCompleted = true;
	}	
	
	//-------------------------------------------
	public override bool UsesProgressBar() {
		// Only timed rotations show progress.
		return m_parent.IsActivated && !m_parent.ActionCompleted && m_rotateDuration > 0.0f;
	}
	
	//-------------------------------------------
	public override float ProgressBarPct { 
		get {
			if ( m_timer != null ) {
				// Reports the elapsed fraction of the current cycle's duration.
				return m_timer.GetElapsedPercentage( m_rotateDuration );
			} else {
				return 0f;
			}
		} 
	}	
}
