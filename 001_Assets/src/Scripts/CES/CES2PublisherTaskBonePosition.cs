/*
 * Publishes one world-space coordinate of a chosen attachment node on a character. Init resolves
 * the AttachmentNodes component once: from the inspector for subject type Other, or from the
 * player's GameObject otherwise. PublishValue then fetches the node's Transform on each poll and
 * returns the coordinate selected by m_positionAxis.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scalar bone position
/// </summary>
public class CES2PublisherTaskBonePosition : CESPublisherTask
{
	// Sequential
	public AttachmentNodes m_otherNodesSubject;
	public AttachmentNode m_selectedNode;
	public MathUtils.AxisDirection m_positionAxis;
	
	// Privates
	private AttachmentNodes m_theSubject;

	#region Runtime
	public override PublisherTaskType GetTaskType()
	{
		return PublisherTaskType.BonePosition;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_publish_bone.png";
	}
	
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" +
			CES2Publisher.GetTaskTypeName(PublisherTaskType.BonePosition);
	}
	
	public override void AddReferences( CES2Object theObject, ref List<CESReferenceObject> referenceList )
	{
		m_otherNodesSubject = theObject.ValidateCESMapping<AttachmentNodes>("m_otherNodesSubject", m_otherNodesSubject);
		if (m_otherNodesSubject)
		{
			referenceList.Add(new CESReferenceObject(m_otherNodesSubject.gameObject, CESObjectType.Publisher));
		}
	}
	
	public override void Init( CES2Publisher parent )
	{
		base.Init(parent);
		
		if (m_parent.m_subjectType == CESSubjectType.Other)
		{
			m_theSubject = m_otherNodesSubject;
		}
		else
		{
			GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (player)
			{
				m_theSubject = player.GetComponent<AttachmentNodes>();
			}
		}
	}
	
	public override float PublishValue()
	{
		if (m_theSubject == null)
		{
			return 0;
		}
		
		// The node is looked up on every poll, so a node that appears after Init is picked up, and
		// a missing node yields 0.
		Transform node = m_theSubject.GetNode(m_selectedNode);
		if (node != null)
		{
			// Reads world position, not local. For example, a node at (1, 2.5, 0) with Y_Axis
			// publishes 2.5.
			switch (m_positionAxis)
			{
			case MathUtils.AxisDirection.X_Axis:
				return node.position.x;
			case MathUtils.AxisDirection.Y_Axis:
				return node.position.y;
			case MathUtils.AxisDirection.Z_Axis:
				return node.position.z;
			}
		}
		
		// Also reached for an axis value other than X, Y or Z.
		return 0;
		
	}
	#endregion
}
