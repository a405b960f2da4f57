/*
 * Publishes the subject's desired movement input from its CharacterAnimBase component, choosing
 * the horizontal or vertical value with m_thumbHorizontal. Init resolves the component once from a
 * player, and PublishValue reads it on each poll.
 */
using UnityEngine;

/// <summary>
/// Thumbstick input of the subject
/// </summary>
public class CES2PublisherTaskThumbstick : CESPublisherTask
{
	// Sequential
	public bool m_thumbHorizontal;
	
	// Privates
	private CharacterAnimBase m_theSubject;
	
	#region Runtime
	public override PublisherTaskType GetTaskType()
	{
		return PublisherTaskType.Thumbstick;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_publish_thumbstick.png";
	}
	
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Input) + "/" +
			CES2Publisher.GetTaskTypeName(PublisherTaskType.Thumbstick);
	}
	
	public override void Init( CES2Publisher parent )
	{
		base.Init(parent);
		
		// Only player subjects are resolved. With subject type Other the subject stays null, so
		// every poll returns 0.
		if (m_parent.m_subjectType != CESSubjectType.Other)
		{
			GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (player)
			{
				m_theSubject = player.GetComponent<CharacterAnimBase>();
			}
		}
	}
	
	public override float PublishValue()
	{
		if (m_theSubject == null)
		{
			return 0;
		}
		
		if (m_thumbHorizontal)
		{
			// The horizontal choice maps to DesiredSpeed; DesiredVertical is used otherwise.
			return m_theSubject.DesiredSpeed;
		}
		else
		{
			return m_theSubject.DesiredVertical;
		}
	}
	#endregion
}
