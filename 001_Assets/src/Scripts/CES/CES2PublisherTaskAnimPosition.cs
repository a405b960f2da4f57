/*
 * Publishes how far an animation has played, as a float, read from either a legacy Animation
 * component or a BasicAnimation subject. AddReferences validates the inspector-assigned components
 * and records their GameObjects. Init picks which component to read from the parent publisher's
 * subject type, and PublishValue reads that component each time it is polled. PublishValue relies
 * on the fields Init fills, so it yields 0 until Init has resolved a subject.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Animation playhead for various types of animation controllers
/// </summary>
public class CES2PublisherTaskAnimPosition : CESPublisherTask
{
	// Sequential
	public BasicAnimation m_otherAnimationSubject;
	public Animation m_legacyAnimationSubject;
	/// <summary>
	/// Selects the legacy Animation path. Init only uses it when the parent's subject type is
	/// Other; player subjects always resolve to a BasicAnimation.
	/// </summary>
	public bool m_useLegacyAnim;

	private BasicAnimation m_theMecanimSubject;
	private Animation m_theLegacySubject;
	/// <summary>
	/// Init takes this snapshot of the legacy component's states once, so later polls walk a list
	/// instead of enumerating the Animation each time.
	/// </summary>
	private List<AnimationState> m_legacyStates;
	
	#region Runtime
	public override PublisherTaskType GetTaskType()
	{
		return PublisherTaskType.AnimationPlayhead;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_publish_anim_playhead.png";
	}
	
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" +
			CES2Publisher.GetTaskTypeName(PublisherTaskType.AnimationPlayhead);
	}
	
	public override void AddReferences( CES2Object theObject, ref List<CESReferenceObject> referenceList )
	{
		m_otherAnimationSubject = theObject.ValidateCESMapping<BasicAnimation>("m_otherAnimationSubject", m_otherAnimationSubject);
		if (m_otherAnimationSubject)
		{
			referenceList.Add(new CESReferenceObject(m_otherAnimationSubject.gameObject, CESObjectType.Publisher));
		}
		
		m_legacyAnimationSubject = theObject.ValidateCESMapping<Animation>("m_legacyAnimationSubject", m_legacyAnimationSubject);
		if (m_legacyAnimationSubject)
		{
			referenceList.Add(new CESReferenceObject(m_legacyAnimationSubject.gameObject, CESObjectType.Publisher));
		}
	}
	
	public override void Init( CES2Publisher parent )
	{
		base.Init(parent);
		
		// Other means the inspector-assigned components are used. Any other subject type looks up
		// the player and reads its BasicAnimation.
		if (m_parent.m_subjectType == CESSubjectType.Other)
		{
			if (m_useLegacyAnim)
			{
				m_theLegacySubject = m_legacyAnimationSubject;
				m_legacyStates = new List<AnimationState>();
				foreach (AnimationState state in m_theLegacySubject)
				{
					m_legacyStates.Add(state);
				}
			}
			else
			{
				m_theMecanimSubject = m_otherAnimationSubject;
			}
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
		if ((m_useLegacyAnim && m_legacyAnimationSubject == null) ||
			(!m_useLegacyAnim && m_theMecanimSubject == null))
		{
			return 0;
		}
		
		if (m_useLegacyAnim && m_theLegacySubject != null)
		{
			if (m_theLegacySubject.isPlaying && m_legacyStates != null)
			{
				// Returns the first enabled state in snapshot order, so when two states blend only
				// the earlier one's time is reported. normalizedTime is not clamped, so a looping
				// clip on its second pass reports values above 1.
				for( int i=0; i<m_legacyStates.Count; i++ )
				{
					AnimationState theState = m_legacyStates[i];
					if (theState != null && theState.enabled)
					{
						return theState.normalizedTime;
					}
				}
			}
		}
		else
		{
			return m_theMecanimSubject.CurrentStateElapsedPct;
		}
		
		
		// Reached when the legacy component is not playing or none of its states is enabled.
		return 0;
	}
	#endregion
}
