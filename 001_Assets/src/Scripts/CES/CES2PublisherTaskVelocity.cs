/*
 * Publishes the subject's speed, taken from a VelocityAggregate component when one is present and
 * otherwise from a non-kinematic Rigidbody. Init resolves the subject GameObject, caches both
 * components and decides once whether the subject is usable, logging a warning if it is not.
 * PublishValue returns 0 for an unusable subject. Otherwise it returns either one signed axis of
 * the velocity or the velocity's length signed by its x direction.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scalar object velocity
/// </summary>
public class CES2PublisherTaskVelocity : CESPublisherTask
{
	// Sequential
	public GameObject m_otherVelocitySubject;
	/// <summary>
	/// Only has an effect when the VelocityAggregate is a CharacterVelocity; with any other
	/// aggregate the velocity stays zero.
	/// </summary>
	public bool m_useRootMotionVelocity;
	public bool m_velocityUnidirectional;
	public MathUtils.AxisDirection m_velocityAxis;

	// Privates
	private GameObject m_theSubject;
	private VelocityAggregate m_velocity;
	private Rigidbody m_rigidbody;
	/// <summary>
	/// Decided once in Init, so a Rigidbody that becomes kinematic later is still read.
	/// </summary>
	private bool m_validSubject;
	
	#region Runtime
	public override PublisherTaskType GetTaskType()
	{
		return PublisherTaskType.Velocity;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_publish_velocity.png";
	}
	
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Physics) + "/" +
			CES2Publisher.GetTaskTypeName(PublisherTaskType.Velocity);
	}
	
	public override void AddReferences( CES2Object theObject, ref List<CESReferenceObject> referenceList )
	{
		m_otherVelocitySubject = theObject.ValidateCESMapping("m_otherVelocitySubject", m_otherVelocitySubject);
		if (m_otherVelocitySubject)
		{
			referenceList.Add(new CESReferenceObject(m_otherVelocitySubject, CESObjectType.Publisher));
		}
	}
	
	public override void Init( CES2Publisher parent )
	{
		base.Init(parent);
		
		if (m_parent.m_subjectType == CESSubjectType.Other)
		{
			m_theSubject = m_otherVelocitySubject;
		}
		else
		{
			m_theSubject = PlayerManager.GetPlayer(m_parent.m_subjectType);
		}

		m_validSubject = false;
		if (m_theSubject != null)
		{
			m_velocity = m_theSubject.GetComponent<VelocityAggregate>();
			
			//this is optionally used for everything but whether or not it's valid is dependent on the velocity instanced above.
			m_rigidbody = m_theSubject.rigidbody;
			
			// A VelocityAggregate alone makes the subject valid. A Rigidbody counts only when it
			// is not kinematic.
			m_validSubject = m_velocity != null || (m_rigidbody != null && m_rigidbody.isKinematic == false);
			
			//log either way so we know what the problem really is.
			if (!m_validSubject)
			{
				Logging.LogWarning("Velocity CES Publishers must either have a Velocity Aggregate script or have a non-kinematic rigidbody on subject");
			}
		}
	}
	
	public override float PublishValue()
	{
		if (!m_validSubject)
		{
			return 0;
		}
		
		Vector3 theVelocity = Vector3.zero;
		
		// This branch is only reached for a valid subject without a VelocityAggregate, which means
		// the non-kinematic Rigidbody must be set.
		if (m_velocity == null)
		{
			theVelocity = m_rigidbody.velocity;
		}
		else
		{
			if (m_useRootMotionVelocity)
			{
				CharacterVelocity cv = m_velocity as CharacterVelocity;
				if (cv != null)
				{
					theVelocity = cv.GetSmoothedRootMotionVelocity();
				}
			}
			else
			{
				theVelocity = m_velocity.GetSmoothedVelocity();
			}
		}
	
		float speed = 0;
		if (m_velocityUnidirectional)
		{
			switch (m_velocityAxis)
			{
			case MathUtils.AxisDirection.X_Axis:
				speed = theVelocity.x;
				break;
			case MathUtils.AxisDirection.Y_Axis:
				speed = theVelocity.y;
				break;
			case MathUtils.AxisDirection.Z_Axis:
				speed = theVelocity.z;
				break;
			}
		}
		else
		{
			speed = theVelocity.magnitude;
			// The sign comes from x alone. A velocity of (-3, 4, 0) gives -5, while (0, 4, 0)
			// gives +4 because Mathf.Sign returns 1 for zero.
			speed *= Mathf.Sign(theVelocity.x);
		}
		
		return speed;
	}
	#endregion
}
