/*
 * Reports whether an ActorController has its Bypass flag set. AddReferences passes the
 * other-subject controller through the owning object's mapping check and lists it as a condition
 * reference. Init picks the subject: the assigned controller for the Other type, or the
 * ActorController on the player object for a player type. CheckConditions then copies that
 * controller's Bypass value into the parent's ConditionSatisfied flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ConditionTaskBypassCharCtrl : CESConditionTask
{
	public ActorController m_otherActorController;
	private ActorController m_theSubject;
	
	//------------------------------------------------------------
    public CES2ConditionTaskBypassCharCtrl()
        : base()
    {
    }
	
	//------------------------------------------------------------
	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.BypassCharacterController;
	}
	
	//------------------------------------------------------------
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_charctrl_bypass.png";
	}
	//------------------------------------------------------------
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Physics) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.BypassCharacterController);
	}
	//------------------------------------------------------------
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherActorController = theObject.ValidateCESMapping<ActorController>("m_otherActorController", m_otherActorController);
		if (m_otherActorController)
		{
			referenceList.Add(new CESReferenceObject(m_otherActorController.gameObject, CESObjectType.Condition));
		}
	}
	//------------------------------------------------------------
	public override void Init(CES2Condition parent)
	{
		base.Init(parent);

		// The subject is resolved once here. A player object that appears after Init is not seen
		// until Init runs again.
		if ( m_parent.m_subjectType == CESSubjectType.Other )
		{
			m_theSubject = m_otherActorController;
		}
		else
		{
			GameObject go = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if(go)
			{
				m_theSubject = go.GetComponent<ActorController>();
			}
		}
	}
	//------------------------------------------------------------
	public override void CheckConditions()
	{
		// Without a resolved controller, the condition is false instead of reading Bypass from
		// null.
		if ( m_theSubject == null )
		{
			m_parent.ConditionSatisfied = false;
			return;
		}
		
		m_parent.ConditionSatisfied = m_theSubject.Bypass;
	}
}
