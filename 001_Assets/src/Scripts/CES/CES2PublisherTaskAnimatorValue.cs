/*
 * Publishes the current value of a named float animator parameter, read through a BasicAnimation
 * component. Init uses the inspector-assigned component when the parent's subject type is Other
 * and the player's own component otherwise. PublishValue queries that component by name on every
 * poll and returns 0 while none was resolved.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Animator parameter value
/// </summary>
public class CES2PublisherTaskAnimatorValue : CESPublisherTask
{
	// Sequential
	public BasicAnimation m_otherAnimationSubject;
	/// <summary>
	/// Name passed to GetAnimFloat on every poll. It must match a float parameter on the subject's
	/// animator.
	/// </summary>
	public string m_paramName;
	
	public int m_paramIdx;

	private BasicAnimation m_theMecanimSubject;

	#region Runtime
	public override PublisherTaskType GetTaskType()
	{
		return PublisherTaskType.AnimatorValue;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_publish_mecanim.png";
	}
	
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" +
			CES2Publisher.GetTaskTypeName(PublisherTaskType.AnimatorValue);
	}

	public override void AddReferences( CES2Object theObject, ref List<CESReferenceObject> referenceList )
	{
		m_otherAnimationSubject = theObject.ValidateCESMapping<BasicAnimation>("m_otherAnimationSubject", m_otherAnimationSubject);
		if (m_otherAnimationSubject)
		{
			referenceList.Add(new CESReferenceObject(m_otherAnimationSubject.gameObject, CESObjectType.Publisher));
		}
	}
	
	public override void Init( CES2Publisher parent )
	{
		base.Init(parent);
		
		if (m_parent.m_subjectType == CESSubjectType.Other)
		{
			m_theMecanimSubject = m_otherAnimationSubject;
		}
		else
		{
			GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (player)
			{
				m_theMecanimSubject = player.GetComponent<BasicAnimation>();
			}
		}
	}
	
	public override float PublishValue()
	{
		if (m_theMecanimSubject == null)
		{
			return 0;
		}
	
		// The parameter is looked up by name each time rather than cached, so a change to
		// m_paramName takes effect on the next poll.
		return m_theMecanimSubject.GetAnimFloat(m_paramName);
	}
	#endregion
}
