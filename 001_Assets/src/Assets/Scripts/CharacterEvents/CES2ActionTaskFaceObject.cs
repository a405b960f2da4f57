//----------------
// Class: CES2ActionTaskFaceObject
// Desc:  This action will rotate an object to face a reference object
//----------------
using System;
using UnityEngine;
using System.Collections.Generic;	// For using List objects

// Class: CES2ActionTaskFaceObject
// Desc:	This action will change the direction the object is facing
public class CES2ActionTaskFaceObject : CESActionTask
{
	// Property overridden from CESActionTask class
	public override ActionTaskType GetTaskType()		{ return ActionTaskType.FaceObject; }
	public override string GetTaskIconPath()			{ return "Assets/Gizmos/CES/ces_action_face.png"; }
	public static string GetCategorizedType()			{ return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.FaceObject); }


	// Members applicable for logic
	public Transform m_otherObjectToRotate;				// A transform of the object to rotate to face another object
	public CESSubjectType m_referenceObjType;			// The reference object to face towards (can be either player or actor)
	public Transform m_faceTowardsObject;				// The Transform of the object to turn towards
	/// <summary>
	/// Vector3.zero means "not set", so a target at the exact world origin falls back to the
	/// reference object.
	/// </summary>
	public Vector3 m_faceTowardsPosition = Vector3.zero;// Alternative position to face. This will take precedence over faceTowardsObject. Use if facing a specific location.
	public Vector3 m_offset = Vector3.zero;				// Optional amount to offset to the object
	/// <summary>
	/// Zero or less makes DoWork snap to the target at once instead of turning over time.
	/// </summary>
	public float m_faceSpeed = 10.0f;					// How long to take in seconds to complete the rotation

	private Transform m_theSubject = null;				// The object to be rotated
	private Transform m_refObject = null;				// The object we are facing towards	
	private float m_angle;								// How far to turn towards

	private Timer m_timer;
	
	/// <summary>
	/// Copies of m_faceTowardsPosition taken in Init, used as the base value for each published
	/// axis.
	/// </summary>
	public float m_originalX;
	public float m_originalY;
	public float m_originalZ;

	// Function: AddReferences
	// Desc:	This function will add all external references to the referenceList.
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		// Make sure our external references are valid
		m_otherObjectToRotate = theObject.ValidateCESMapping<Transform>("m_otherObjectToRotate", m_otherObjectToRotate);
		m_faceTowardsObject   = theObject.ValidateCESMapping<Transform>("m_faceTowardsObject", m_faceTowardsObject);

		// Add references to our reference list
		if(m_otherObjectToRotate)	referenceList.Add(new CESReferenceObject(m_otherObjectToRotate.gameObject, CESObjectType.Action ));
		if(m_faceTowardsObject)		referenceList.Add(new CESReferenceObject(m_faceTowardsObject.gameObject, CESObjectType.Action ));
	}

	/// <summary>
	/// Exposes each axis of the face-towards position as a subscription, so published values can
	/// drive it while the action runs.
	/// </summary>
	public override void MapSubscriptions()
	{
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("X Position",UpdateX));
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Y Position",UpdateY));
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Z Position",UpdateZ));
	}
	
	public void UpdateX(float theValue, PublisherUpdateMethod method)
	{
		// The ref goes straight into the vector's component. This only works because
		// m_faceTowardsPosition is a field, not a property.
		m_parent.UpdateSubscriptionValue(ref m_faceTowardsPosition.x, m_originalX, theValue, method);
	}
	
	public void UpdateY(float theValue, PublisherUpdateMethod method)
	{
		m_parent.UpdateSubscriptionValue(ref m_faceTowardsPosition.y, m_originalY, theValue, method);
	}

	public void UpdateZ(float theValue, PublisherUpdateMethod method)
	{
		m_parent.UpdateSubscriptionValue(ref m_faceTowardsPosition.z, m_originalZ, theValue, method);
	}
	
	// Function:	Init
	// Desc:	Initializes this action task
	public override void Init(CES2Action parent)
	{
		// Run the base method
		base.Init(parent);
		m_timer = new Timer();
		
		// Set the subject object if this is the case
		if(m_parent.m_subjectType == CESSubjectType.Actor)
		{
			m_theSubject = m_otherObjectToRotate;
		}
		else
		{
			GameObject thePlayer = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if(thePlayer)
			{	
				m_theSubject = thePlayer.transform as Transform;
			}
		}	

		// Set the object we are rotating towards
		if(m_referenceObjType == CESSubjectType.Actor)
		{
			m_refObject = m_faceTowardsObject;
		}
		else
		{	
			// Resolved once in Init. If the player is missing, m_refObject stays null and DoWork
			// then needs a non-zero m_faceTowardsPosition.
			GameObject thePlayer = PlayerManager.GetPlayer(m_referenceObjType);
			if(thePlayer)
			{	
				m_refObject = thePlayer.transform as Transform;
			}
		}	

		// Save these for subscription option later on
		m_originalX = m_faceTowardsPosition.x;
        m_originalY = m_faceTowardsPosition.y;
        m_originalZ = m_faceTowardsPosition.z;		
	}

	// Function:	DoWork
	// Desc:	This function carries out the work of this action task.
	public override void DoWork()
	{
        if (m_theSubject == null)
        {
            m_parent.ActionCompleted = true;
            return;
        }

        DebugTools.BeginProfile("CES2ActionTaskFaceObject.DoWork");

		// Published values are pulled first so the target position below is current.
		m_parent.UpdateSubscriptions();

		
		// cross product of forward vector in order to figure out angle of rotation
		// angle -180-180
		Vector3 offsetPosition = (m_faceTowardsPosition == Vector3.zero ? m_refObject.position : m_faceTowardsPosition) + m_offset;
		Vector3 otherObjPosition = offsetPosition	- m_theSubject.position;
		// Height is dropped so the turn is only about the vertical axis.
		otherObjPosition.y = 0;
		otherObjPosition.Normalize();

		// Vector3.Angle is unsigned (0 to 180), so the cross product's sign against up gives the
		// direction. A target to the right gives cross.y > 0 and keeps +90; a target to the left
		// gives -90.
		m_angle = Vector3.Angle(m_theSubject.forward, otherObjPosition );
		var cross = Vector3.Cross(m_theSubject.forward, otherObjPosition);
		float dot = Vector3.Dot(cross, Vector3.up);
		// Mathf.Sign(0) returns 1, so a target dead ahead or directly behind keeps a positive
		// angle.
		float sign = Mathf.Sign( dot );
		if( sign < 0 )
		{
			m_angle *= -1;			
		}

		if(m_faceSpeed <= 0)
		{
			CompleteFacing();
			m_parent.ActionCompleted = true;
		}
		else
		{	
			m_timer.StartTiming();	
		}

        DebugTools.EndProfile();
    }

	// Function:	DoUpdate
	// Desc:	This function carries out the work of this action task on multiple frames.
	public override void DoUpdate()
	{
        DebugTools.BeginProfile("CES2ActionTaskFaceObject.DoUpdate");

        base.DoUpdate();
		if(m_timer.IsTiming())
		{
			m_parent.UpdateSubscriptions();

			// Each frame turns m_angle * deltaTime / m_faceSpeed degrees, so the turns add up to
			// about m_angle over m_faceSpeed seconds. For example, 90 degrees over 2 s at 0.02 s
			// frames is 0.9 degrees per frame.
			float factor = (Time.deltaTime) / (m_faceSpeed);
			float amount = m_angle * factor;
			m_theSubject.Rotate(Vector3.up, amount);

			// Frame steps rarely add up to exactly m_angle, so CompleteFacing snaps to the exact
			// target at the end.
			if(m_timer.IsRunElapsed(m_faceSpeed))
            {
				CompleteFacing();
                m_timer.StopTiming();
                m_parent.ActionCompleted = true;
            }
		}
        
        DebugTools.EndProfile();
    }

	/// <summary>
	/// LookAt uses the full 3D direction, so unlike the yaw-only turn it can also tilt the subject
	/// toward a target above or below it.
	/// </summary>
	private void CompleteFacing()
	{
		Vector3 offsetPosition = (m_faceTowardsPosition == Vector3.zero ? m_refObject.position : m_faceTowardsPosition) + m_offset;
		m_theSubject.LookAt(offsetPosition);
	}

    // Function: OnInterrupt
    // Desc:    overridden from the base CESActionTask - called when this is interrupted while processing
    public override void OnInterrupt()
    {
        // Stopping the timer halts the rotation in DoUpdate. The subject keeps its partial turn,
        // and ActionCompleted is not set here.
        m_timer.StopTiming();
    }

    /*-----------------------------------------------------------------------------
	    UI RELATED FUNCTIONS
	 -----------------------------------------------------------------------------*/

	public override bool UsesProgressBar()
	{
		return m_parent.IsActivated && !m_parent.ActionCompleted && m_faceSpeed > 0;
	}

    public override float ProgressBarPct
	{
		get
		{
			if (m_timer != null)
			{
				return m_timer.GetElapsedPercentage(m_faceSpeed);
			}

			return 0.0f;
        }
	}
}
