using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves a subject to a destination transform, or to m_teleportPosition and m_teleportRotation when
/// none is resolved. Player subjects also lose their velocity.
/// </summary>
public class CES2ActionTaskTeleportObject : CESActionTask
{
	public Transform m_otherObjectToTeleport;		// Object which should be teleported by this action task, if destination subject is set to OBJECT_REF
	public CESSubjectType m_teleportDestinationType;// Which object should be teleported by this action task -- specified thru the dropdown
	public Transform m_teleportDestination;			// Where the object should be teleported to -- if null, defaults to m_teleportPosition and m_teleportRotation
	public bool m_useTeleportRotation;				// Whether or not we're setting rotation as well as position
	public Vector3 m_teleportPosition;				// Where we're moving the object to -- in Local space only!
	public Vector3 m_teleportRotation;				// Rotation to set the object -- in euler angles
	public bool m_useLocalPosition;
	/// <summary>
	/// Public so they are serialized, but Init overwrites both from the authored values.
	/// </summary>
	public Vector3 m_originalDestPos;				// original destination position (for subscriptions resets)
	public Vector3 m_originalDestRot;				// original destination rotation (for subscriptions resets)

	private Transform m_theSubject;
	private Transform m_theDestination;

	#region task type

	public override ActionTaskType GetTaskType() { return ActionTaskType.TeleportObject; }
	public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_teleport.png"; }

	static public string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.TeleportObject); }

	#endregion

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherObjectToTeleport = theObject.ValidateCESMapping<Transform>("m_otherObjectToTeleport", m_otherObjectToTeleport);
		if(m_otherObjectToTeleport) referenceList.Add(new CESReferenceObject(m_otherObjectToTeleport.gameObject, CESObjectType.Action));

		m_teleportDestination = theObject.ValidateCESMapping<Transform>("m_teleportDestination", m_teleportDestination);
		if(m_teleportDestination) referenceList.Add(new CESReferenceObject(m_teleportDestination.gameObject, CESObjectType.Action));
	}

	#region action subscriptions

	public override void MapSubscriptions()
	{
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Position X", UpdatePosX));
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Position Y", UpdatePosY));
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Position Z", UpdatePosZ));

		// rotation
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Rotation X", UpdateRotX));
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Rotation Y", UpdateRotY));
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Rotation Z", UpdateRotZ));
	}

	/// <summary>
	/// Position subscriptions apply only while m_teleportDestination is unassigned. Rotation
	/// subscriptions also need m_useTeleportRotation.
	/// </summary>
	public void UpdatePosX(float theValue, PublisherUpdateMethod method)
	{
		// if destination is set, disable
		if(m_teleportDestination == null)
			m_parent.UpdateSubscriptionValue(ref m_teleportPosition.x, m_originalDestPos.x, theValue, method);
	}

	public void UpdatePosY(float theValue, PublisherUpdateMethod method)
	{
		// if destination is set, disable
		if(m_teleportDestination == null)
			m_parent.UpdateSubscriptionValue(ref m_teleportPosition.y, m_originalDestPos.y, theValue, method);
	}

	public void UpdatePosZ(float theValue, PublisherUpdateMethod method)
	{
		// if destination is set, disable
		if(m_teleportDestination == null)
			m_parent.UpdateSubscriptionValue(ref m_teleportPosition.z, m_originalDestPos.z, theValue, method);
	}

	public void UpdateRotX(float theValue, PublisherUpdateMethod method)
	{
		// if destination is set, disable
		if(m_teleportDestination == null && m_useTeleportRotation)
			m_parent.UpdateSubscriptionValue(ref m_teleportRotation.x, m_originalDestRot.x, theValue, method);
	}

	public void UpdateRotY(float theValue, PublisherUpdateMethod method)
	{
		// if destination is set, disable
		if(m_teleportDestination == null && m_useTeleportRotation)
			m_parent.UpdateSubscriptionValue(ref m_teleportRotation.y, m_originalDestRot.y, theValue, method);
	}

	public void UpdateRotZ(float theValue, PublisherUpdateMethod method)
	{
		// if destination is set, disable
		if(m_teleportDestination == null && m_useTeleportRotation)
			m_parent.UpdateSubscriptionValue(ref m_teleportRotation.z, m_originalDestRot.z, theValue, method);
	}

	#endregion

	private void SetPosition(Vector3 newPos)
	{
		if(!m_theSubject)
			return;

		// m_useLocalPosition decides whether the value goes to localPosition or to position. This
		// holds whether it came from a destination or from m_teleportPosition.
		if(m_useLocalPosition)
			m_theSubject.localPosition = newPos;
		else
			m_theSubject.position = newPos;
	}

	public override void Init(CES2Action parent)
	{
		base.Init(parent);

		// The subject and the destination are resolved separately. Each uses its own field for
		// OBJECT_REF and a player lookup otherwise. A player that is not found leaves that
		// reference null.
		if(m_parent.m_subjectType == CESSubjectType.OBJECT_REF)
		{
			m_theSubject = m_otherObjectToTeleport;
		}
		else
		{
			GameObject obj = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if(obj)
				m_theSubject = obj.transform;
		}

		if(m_teleportDestinationType == CESSubjectType.OBJECT_REF)
		{
			m_theDestination = m_teleportDestination;
		}
		else
		{
			GameObject dest = PlayerManager.GetPlayer(m_teleportDestinationType);
			if(dest)
				m_theDestination = dest.transform;
		}

		// cache the original value of our teleport settings
		m_originalDestPos = m_teleportPosition;
		m_originalDestRot = m_teleportRotation;
	}

	public override void DoWork()
	{
		// With no subject the action returns without completing.
		if(!m_theSubject)
			return;

		DebugTools.BeginProfile("CES2ActionTaskTeleportObject.DoWork");

		// update subscriptions prior to setting any positions
		m_parent.UpdateSubscriptions();

		SetPosition(m_theDestination != null ? m_theDestination.position : m_teleportPosition);

		if(m_useTeleportRotation)
		{
			// A destination supplies its world rotation. Otherwise m_teleportRotation is applied
			// as world Euler angles.
			if(m_theDestination != null)
			{
				m_theSubject.rotation = m_theDestination.rotation;
			}
			else
			{
				m_theSubject.eulerAngles = m_teleportRotation;
			}
		}

		// Only player subjects get their trajectory, fall detection and velocity cleared. An
		// OBJECT_REF subject keeps its motion.
		if(m_parent.m_subjectType != CESSubjectType.OBJECT_REF)
		{
			CharacterAnimBase anim = m_theSubject.GetComponent<CharacterAnimBase>();
			if(anim != null)
			{
				anim.TrajectoryVelocityX = anim.TrajectoryVelocityY = 0.0f;

				// Also reset fall detection
				anim.ResetFallDetection();
			}

			// remove velocity
			VelocityAggregate vel = m_theSubject.GetComponent<VelocityAggregate>();
			if(vel != null)
				vel.ClearVelocity();
		}

		m_parent.ActionCompleted = true;

		DebugTools.EndProfile();
	}
}
