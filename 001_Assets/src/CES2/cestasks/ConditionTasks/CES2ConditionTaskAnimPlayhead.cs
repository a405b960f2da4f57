/*
 * Compares how far an animation has played against m_normalizedTime, using either a legacy
 * Animation component or a Mecanim-based BasicAnimation. AddReferences runs both inspector fields
 * through the owning object's mapping check and records the non-null ones. Init chooses which
 * subject slot to fill. CheckConditions reads only the slot selected by m_useLegacyAnim and
 * applies the parent's Equals, GreaterThan or LessThan comparison.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ConditionTaskAnimPlayhead : CESConditionTask
{
	public BasicAnimation m_otherAnimationSubject;
	public Animation m_legacyAnimationSubject;
	
	public bool			m_useLegacyAnim;
	/// <summary>
	/// This is the threshold compared with the legacy state's normalizedTime or with
	/// BasicAnimation.CurrentStateElapsedPct. For legacy looping clips, normalizedTime keeps rising
	/// past 1, so 1.5 would mean halfway through the second loop.
	/// </summary>
	public float		m_normalizedTime;
	
	private BasicAnimation m_theMecanimSubject;
	private Animation m_theLegacySubject;
	
	//------------------------------------------------------------
    public CES2ConditionTaskAnimPlayhead()
        : base()
    {
    }
	
	//------------------------------------------------------------
	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.AnimationPlayhead;
	}
	
	//------------------------------------------------------------
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_anim_playhead.png";
	}
	//------------------------------------------------------------
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.AnimationPlayhead);
	}
	//------------------------------------------------------------
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherAnimationSubject = theObject.ValidateCESMapping<BasicAnimation>("m_otherAnimationSubject", m_otherAnimationSubject);
		if (m_otherAnimationSubject)
		{
			referenceList.Add(new CESReferenceObject(m_otherAnimationSubject.gameObject, CESObjectType.Condition));
		}

		m_legacyAnimationSubject = theObject.ValidateCESMapping<Animation>("m_legacyAnimationSubject", m_legacyAnimationSubject);
		if (m_legacyAnimationSubject)
		{
			referenceList.Add(new CESReferenceObject(m_legacyAnimationSubject.gameObject, CESObjectType.Condition));
		}
	}
	//------------------------------------------------------------
	public override void Init(CES2Condition parent)
	{
		base.Init(parent);

		// Only the Other subject type looks at m_useLegacyAnim. For player subjects, only the
		// Mecanim slot is filled, from the player object's BasicAnimation.
		if ( m_parent.m_subjectType == CESSubjectType.Other )
		{
			if ( m_useLegacyAnim )
			{
				m_theLegacySubject = m_legacyAnimationSubject;
			}
			else
			{
				m_theMecanimSubject = m_otherAnimationSubject;
			}
		}
		else
		{
			GameObject go = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if(go)
			{
				m_theMecanimSubject = go.GetComponent<BasicAnimation>();
			}
		}
	}
	
	//------------------------------------------------------------
	public override void CheckConditions()
	{
		// The null check follows m_useLegacyAnim, so it tests only the slot the check is about to
		// read.
		if ( (m_useLegacyAnim && m_theLegacySubject == null) ||
			 (!m_useLegacyAnim && m_theMecanimSubject == null) )
		{
			m_parent.ConditionSatisfied = false;
			return;
		}
		
		if ( m_useLegacyAnim )
		{
			bool stateFound = false;
			// Only the first enabled AnimationState decides the result, even when several are
			// blending. Example: the first enabled state is at 0.7 and the threshold is 0.5, so
			// GreaterThan is true.
			if ( m_theLegacySubject.isPlaying )
			{
				foreach(AnimationState anim in m_theLegacySubject)
				{
					if(anim.enabled)
					{
						stateFound = true;
						// Just check the first one...
						switch ( m_parent.m_varCompType )
						{
							case ComparisonType.Equals:
							m_parent.ConditionSatisfied = (anim.normalizedTime == m_normalizedTime);
							break;
							
							case ComparisonType.GreaterThan:
							m_parent.ConditionSatisfied = (anim.normalizedTime > m_normalizedTime);
							break;
							
							case ComparisonType.LessThan:
							m_parent.ConditionSatisfied = (anim.normalizedTime < m_normalizedTime);
							break;
						}
						
						break;
					}
				}
			}
			// This covers both an animation that is not playing and one with no enabled state.
			// Either way the condition is false.
			if ( !stateFound )
			{
				m_parent.ConditionSatisfied = false;
			}
		}
		else
		{
			switch ( m_parent.m_varCompType )
			{
				case ComparisonType.Equals:
				m_parent.ConditionSatisfied = (m_theMecanimSubject.CurrentStateElapsedPct == m_normalizedTime);
				break;
				
				case ComparisonType.GreaterThan:
				m_parent.ConditionSatisfied = (m_theMecanimSubject.CurrentStateElapsedPct > m_normalizedTime);
				break;
				
				case ComparisonType.LessThan:
				m_parent.ConditionSatisfied = (m_theMecanimSubject.CurrentStateElapsedPct < m_normalizedTime);
				break;
			}			
		}
	}
}
