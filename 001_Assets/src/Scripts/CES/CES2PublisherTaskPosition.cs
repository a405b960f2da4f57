/*
 * Publishes one coordinate of an object's world position, optionally taken from its Deadzone
 * component instead. Init resolves the subject once: the inspector-assigned Transform for subject
 * type Other, or the player's transform otherwise. PublishValue reads the position on each poll
 * and returns 0 while no subject was resolved.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scalar object position
/// </summary>
public class CES2PublisherTaskPosition : CESPublisherTask
{
	// Sequential
	public Transform m_otherPositionObject;
	public MathUtils.AxisDirection m_positionAxis;
	
	// Privates
	private Transform m_theSubject;
	/// <summary>
	/// Unlike the Distance task, this task looks up the Deadzone on every poll, so toggling this
	/// flag or adding the component at runtime takes effect immediately.
	/// </summary>
	public bool m_useDeadzone = false;
	public bool m_includePrediction = false;
	
	#region Runtime
	public override PublisherTaskType GetTaskType()
	{
		return PublisherTaskType.Position;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_publish_position.png";
	}
	
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" +
			CES2Publisher.GetTaskTypeName(PublisherTaskType.Position);
	}
	
	public override void AddReferences( CES2Object theObject, ref List<CESReferenceObject> referenceList )
	{
		m_otherPositionObject = theObject.ValidateCESMapping<Transform>("m_otherPositionObject", m_otherPositionObject);
		if (m_otherPositionObject)
		{
			referenceList.Add(new CESReferenceObject(m_otherPositionObject.gameObject, CESObjectType.Publisher));
		}
	}
	
	public override void Init( CES2Publisher parent )
	{
		base.Init(parent);
		
		if (m_parent.m_subjectType == CESSubjectType.Other)
		{
			m_theSubject = m_otherPositionObject;
		}
		else
		{
			GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (player != null)
			{
				m_theSubject = player.transform;
			}
		}
	}
	
	public override float PublishValue()
	{
		if (m_theSubject == null)
		{
			return 0;
		}
		
		Vector3 pos = m_theSubject.position;
		
		if (m_useDeadzone)
		{
			Deadzone dz = m_theSubject.GetComponent<Deadzone>();
			if (dz != null)
			{
				// Prediction selects DeadzonePosition; otherwise DeadzoneRawPosition is used.
				// Either one fully replaces the transform position before the axis is picked.
				pos = m_includePrediction
					? dz.DeadzonePosition
						: dz.DeadzoneRawPosition;
			}
		}
		
		switch (m_positionAxis)
		{
		case MathUtils.AxisDirection.X_Axis:
			return pos.x;
		case MathUtils.AxisDirection.Y_Axis:
			return pos.y;
		case MathUtils.AxisDirection.Z_Axis:
			return pos.z;
		}
		
		// Only reached for an axis value other than X, Y or Z.
		return 0;
		
	}
	#endregion
}
