/*
 * Checks whether a BasicAnimation is in a named animator state, optionally counting a transition
 * into that state as well. AddReferences passes the other-subject field through the owning
 * object's mapping check. Init resolves the subject: the assigned component for the Other type, or
 * the player object's BasicAnimation. CheckConditions compares the subject's current, and
 * optionally next, state hash with the hash of m_animStateName.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ConditionTaskAnimationState : CESConditionTask
{	
	public BasicAnimation	m_otherAnimStateSubject;

	/// <summary>
	/// When true, the condition passes as soon as a transition into the named state begins, before
	/// that state becomes current.
	/// </summary>
	public bool				m_animStateUseTrans = true;
	public string			m_animStateName;
	public int				m_animStateIdx; // backwards compatibility with old CES

	private BasicAnimation	m_theSubject;
	
	//------------------------------------------------------------
    public CES2ConditionTaskAnimationState()
        : base()
    {
    }
	
	//------------------------------------------------------------
	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.AnimationState;
	}
	
	//------------------------------------------------------------
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_animstate.png";
	}
	//------------------------------------------------------------
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.AnimationState);
	}
	//------------------------------------------------------------
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherAnimStateSubject = theObject.ValidateCESMapping<BasicAnimation>("m_otherAnimStateSubject", m_otherAnimStateSubject);
		if (m_otherAnimStateSubject)
		{
			referenceList.Add(new CESReferenceObject(m_otherAnimStateSubject.gameObject, CESObjectType.Condition));
		}
	}
	
	//------------------------------------------------------------
	public override void Init(CES2Condition parent)
	{
		base.Init(parent);

		if ( m_parent.m_subjectType == CESSubjectType.Other )
		{
			m_theSubject = m_otherAnimStateSubject;
		}
		else
		{
			GameObject go = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if(go)
			{
				m_theSubject = go.GetComponent<BasicAnimation>();
			}
		}
	}
	
	//------------------------------------------------------------
	public override void CheckConditions()
	{
		if ( m_theSubject == null )
		{
			m_parent.ConditionSatisfied = false;
			return;
		}
		
		// Matching uses Animator.StringToHash, so the name must hash to exactly the value the
		// subject reports. Any difference in the name means no match. The hash is recomputed on
		// every check.
		bool bCurrentState = ( m_theSubject.CurrentStateHash == Animator.StringToHash( m_animStateName ) );
		bool bTransState = false;
		
		if ( m_animStateUseTrans )
		{
			bTransState = ( m_theSubject.NextStateHash == Animator.StringToHash( m_animStateName ) );
		}
		
		// Example: the current state is Idle and the next state is Jump, with m_animStateName set
		// to "Jump". The result is true with transitions enabled and false without.
		m_parent.ConditionSatisfied = bCurrentState || bTransState;
	}
}
