/*
 * Publishes the distance between two transforms, either as a straight-line length or as a signed
 * difference along one axis. The from side follows the parent publisher's subject type and the to
 * side follows m_distanceToType. Each side is either the inspector-assigned Transform or a
 * player's transform, resolved once in Init along with any Deadzone components. PublishValue reads
 * the live positions, optionally swaps in deadzone positions, and returns 0 whenever either end is
 * missing or inactive.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Distance between two objects
/// </summary>
public class CES2PublisherTaskDistance : CESPublisherTask
{
	// Sequential
	public Transform m_otherDistanceFrom;
	/// <summary>
	/// Picks the to side independently of the parent's subject type, so a player can be measured
	/// against another player or against a scene object.
	/// </summary>
	public CESSubjectType m_distanceToType;
	public Transform m_otherDistanceTo;
	public bool m_distanceUsePlaneXY;
	/// <summary>
	/// When set, only the m_distanceAxis component of the difference is published, keeping its
	/// sign. Otherwise the vector length is used.
	/// </summary>
	public bool m_uniDirectionalDistance;
	public MathUtils.AxisDirection m_distanceAxis;
	/// <summary>
	/// Read in Init as well as in PublishValue: the Deadzone components are only fetched if this is
	/// set when Init runs.
	/// </summary>
	public bool m_useDeadzone = false;
	public bool m_includePrediction = false;
	
	// Temps
	private Transform m_distanceFrom;
	private Transform m_distanceTo;
	
	/// <summary>
	/// Deadzone of the from object; m_deadzone2 belongs to the to object.
	/// </summary>
	private Deadzone m_deadzone1;
	private Deadzone m_deadzone2;

	#region Runtime
	public override PublisherTaskType GetTaskType()
	{
		return PublisherTaskType.Distance;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_publish_distance.png";
	}
	
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" +
			CES2Publisher.GetTaskTypeName(PublisherTaskType.Distance);
	}
	
	public override void AddReferences( CES2Object theObject, ref List<CESReferenceObject> referenceList )
	{
		m_otherDistanceFrom = theObject.ValidateCESMapping<Transform>("m_otherDistanceFrom", m_otherDistanceFrom);
		if (m_otherDistanceFrom)
		{
			referenceList.Add(new CESReferenceObject(m_otherDistanceFrom.gameObject, CESObjectType.Publisher));
		}
		
		m_otherDistanceTo = theObject.ValidateCESMapping<Transform>("m_otherDistanceTo", m_otherDistanceTo);
		if (m_otherDistanceTo)
		{
			referenceList.Add(new CESReferenceObject(m_otherDistanceTo.gameObject, CESObjectType.Publisher));
		}
	}
	
	public override void Init( CES2Publisher parent )
	{
		base.Init(parent);
		
		if (m_parent.m_subjectType == CESSubjectType.Other)
		{
			m_distanceFrom = m_otherDistanceFrom;
		}
		else
		{
			GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (player)
			{
				m_distanceFrom = player.transform;
			}
		}
		
		if (m_useDeadzone && m_distanceFrom != null)
		{
			m_deadzone1 = m_distanceFrom.GetComponent<Deadzone>();
		}
		
		if (m_distanceToType == CESSubjectType.Other)
		{
			m_distanceTo = m_otherDistanceTo;
		}
		else
		{
			GameObject player = PlayerManager.GetPlayer(m_distanceToType);
			if (player)
			{
				m_distanceTo = player.transform;
			}
		}
		if (m_useDeadzone && m_distanceTo != null)
		{
			m_deadzone2 = m_distanceTo.GetComponent<Deadzone>();
		}
	}
	
	public override float PublishValue()
	{
		// A null or hierarchy-inactive end on either side publishes 0, which cannot be told apart
		// from two coincident objects.
		if (m_distanceTo == null	|| m_distanceFrom == null	||
			!m_distanceTo.gameObject.activeInHierarchy			||
			!m_distanceFrom.gameObject.activeInHierarchy)
		{
			return 0;
		}
	
		float theDistance = 0;
		
		// fromPosition takes the to object's position and toPosition takes the from object's, so
		// the axis differences below come out as to minus from.
		Vector3 fromPosition = m_distanceTo.position;
		Vector3 toPosition = m_distanceFrom.position;
		
		if (m_useDeadzone)
		{
			// m_deadzone1 belongs to the from object, so it replaces toPosition. With prediction
			// enabled DeadzonePosition is used; otherwise DeadzoneRawPosition is.
			if (m_deadzone1 != null)
			{
				toPosition = m_includePrediction
					? m_deadzone1.DeadzonePosition
						: m_deadzone1.DeadzoneRawPosition;
			}
			if (m_deadzone2 != null)
			{
				fromPosition = m_includePrediction
					? m_deadzone2.DeadzonePosition
						: m_deadzone2.DeadzoneRawPosition;
			}
		}
	
		if (m_uniDirectionalDistance)
		{
			// Example: from object at x=2 and to object at x=5 with X_Axis gives 3; swapping the
			// objects gives -3.
			switch (m_distanceAxis)
			{
			case MathUtils.AxisDirection.X_Axis:
				theDistance = fromPosition.x - toPosition.x;
				break;
			case MathUtils.AxisDirection.Y_Axis:
				theDistance = fromPosition.y - toPosition.y;
				break;
			case MathUtils.AxisDirection.Z_Axis:
				theDistance = fromPosition.z - toPosition.z;
				break;
			}
		}
		else
		{
			Vector3 distVector = fromPosition - toPosition;
			// Dropping z measures in the XY plane. A difference of (3, 4, 12) gives 5 with this
			// flag set and 13 without it.
			if (m_distanceUsePlaneXY)
			{
				distVector.z = 0;
			}
			
			theDistance = distVector.magnitude;
		}

		return theDistance;
	}
	#endregion
}
