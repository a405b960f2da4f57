/*
 * Reports whether a legacy Animation component is currently playing a particular clip. It has no
 * Init step. AddReferences passes m_animationSubject through the owning object's mapping check,
 * and the check reads that field directly, so the parent's subject type does not change which
 * component is tested.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ConditionTaskAnimationClip : CESConditionTask 
{
	public Animation m_animationSubject;
	public AnimationClip m_animationClip;
	
	//------------------------------------------------------------
    public CES2ConditionTaskAnimationClip()
        : base()
    {
    }
	
	//------------------------------------------------------------
	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.AnimationClip;
	}
	
	//------------------------------------------------------------
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_animclip.png";
	}
	//------------------------------------------------------------
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.AnimationClip);
	}
	//------------------------------------------------------------
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_animationSubject = theObject.ValidateCESMapping<Animation>("m_animationSubject", m_animationSubject);
		if (m_animationSubject)
		{
			referenceList.Add(new CESReferenceObject(m_animationSubject.gameObject, CESObjectType.Condition));
		}		
	}
	
	//------------------------------------------------------------
	public override void CheckConditions()
	{
		// A missing or stopped Animation is false without walking its states.
		if ( m_animationSubject == null || !m_animationSubject.isPlaying )
		{
			m_parent.ConditionSatisfied = false;
			return;
		}

		// States are matched by name against the clip's name and must also be enabled. A state
		// that exists but is not running does not count. The first match returns true.
		foreach(AnimationState anim in m_animationSubject)
		{
			if(anim.name == m_animationClip.name && anim.enabled)
			{
				m_parent.ConditionSatisfied = true;
				return;
			}
		}
		
		m_parent.ConditionSatisfied = false;
	}
}
