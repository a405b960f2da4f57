/*
 * Checks whether an AI actor is in a given AI state and writes the result into the parent
 * condition's ConditionSatisfied flag. AddReferences runs the inspector-assigned actor through the
 * owning object's mapping check and records it as a referenced object. Init must run before
 * CheckConditions, because Init picks the subject: the assigned actor for the Other subject type,
 * or the BaseAI on the player object otherwise. Each check then asks that subject whether it is in
 * state m_AIStateID.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ConditionTaskAIState : CESConditionTask
{
	public BaseAI m_otherAIStateActor;
	public int m_AIStateID;
	public string m_AIStateName;
	private BaseAI m_theSubject;
	
	//------------------------------------------------------------
    public CES2ConditionTaskAIState()
        : base()
    {
    }
	
	//------------------------------------------------------------
	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.AIState;
	}
	
	//------------------------------------------------------------
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_aistate.png";
	}
	//------------------------------------------------------------
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.AIState);
	}
	//------------------------------------------------------------
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		// The field is replaced by whatever the mapping check returns. Only a non-null result is
		// added to the reference list.
		m_otherAIStateActor = theObject.ValidateCESMapping<BaseAI>("m_otherAIStateActor", m_otherAIStateActor);
		if (m_otherAIStateActor)
		{
			referenceList.Add(new CESReferenceObject(m_otherAIStateActor.gameObject, CESObjectType.Condition));
		}
	}
	//------------------------------------------------------------
	public override void Init(CES2Condition parent)
	{
		base.Init(parent);

		// For any subject type other than Other, the BaseAI comes from the player object that
		// PlayerManager returns. If no player object exists, the subject stays unset.
		if ( m_parent.m_subjectType == CESSubjectType.Other )
		{
			m_theSubject = m_otherAIStateActor;
		}
		else
		{
			GameObject go = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if(go)
			{
				m_theSubject = go.GetComponent<BaseAI>();
			}
		}
	}
	//------------------------------------------------------------
	public override void CheckConditions()
	{
		// With no resolved subject, for example a player type with no spawned player, the
		// condition reads false instead of failing.
		if ( m_theSubject == null )
		{
			m_parent.ConditionSatisfied = false;
			return;
		}
		
		m_parent.ConditionSatisfied = m_theSubject.IsInState(m_AIStateID);
	}
}
