/*
 * Publishes the subject's current health from a PlayerHealth component, either as a percentage or
 * as raw health. Init takes the inspector-assigned component when the parent's subject type is
 * Other and the player's component otherwise. PublishValue reads it on each poll and returns 0
 * while none was resolved.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Current health of the subject
/// </summary>
public class CES2PublisherTaskHealth : CESPublisherTask
{
	// Sequential
	public PlayerHealth m_otherHealthSubject;
	/// <summary>
	/// Defaults to publishing CurrentPct; clear it to publish CurrentHealth instead.
	/// </summary>
	public bool m_healthAsPct = true;
	
	// Privates
	private PlayerHealth m_theSubject;
	
	#region Runtime
	public override PublisherTaskType GetTaskType()
	{
		return PublisherTaskType.Health;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_publish_health.png";
	}
	
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" +
			CES2Publisher.GetTaskTypeName(PublisherTaskType.Health);
	}
	
	public override void AddReferences( CES2Object theObject, ref List<CESReferenceObject> referenceList )
	{
		m_otherHealthSubject = theObject.ValidateCESMapping<PlayerHealth>("m_otherHealthSubject", m_otherHealthSubject);
		if (m_otherHealthSubject)
		{
			referenceList.Add(new CESReferenceObject(m_otherHealthSubject.gameObject, CESObjectType.Publisher));
		}
	}
	
	public override void Init( CES2Publisher parent )
	{
		base.Init(parent);
		
		if (m_parent.m_subjectType == CESSubjectType.Other)
		{
			m_theSubject = m_otherHealthSubject;
		}
		else
		{
			GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (player != null)
			{
				m_theSubject = player.GetComponent<PlayerHealth>();
			}
		}
	}
	
	public override float PublishValue()
	{
		if (m_theSubject == null)
		{
			return 0;
		}
		
		// The 0 returned when no subject was resolved looks the same as a subject at zero health.
		return m_healthAsPct ? m_theSubject.CurrentPct : m_theSubject.CurrentHealth;
	}
	#endregion
}
