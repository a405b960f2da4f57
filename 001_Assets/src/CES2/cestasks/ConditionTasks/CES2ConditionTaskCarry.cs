/*
 * Tests whether an actor's lift-and-carry behaviour is active on an object, and optionally whether
 * that object is a particular one. AddReferences passes m_liftCarriedObject through the owning
 * object's mapping check and records it when present. Init resolves the subject:
 * m_otherLiftCarrySubject for the Other type, or the LiftCarryBehavior on the player object.
 * CheckConditions mirrors the activation check, but against the carry behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ConditionTaskCarry : CESConditionTask
{
	public LiftCarryBehavior m_otherLiftCarrySubject;
	/// <summary>
	/// Left null, carrying anything satisfies the condition. When set, only this exact object does.
	/// </summary>
	public GameObject m_liftCarriedObject;	
	
	private LiftCarryBehavior m_theSubject;
	
	//------------------------------------------------------------
    public CES2ConditionTaskCarry()
        : base()
    {
    }
	
	//------------------------------------------------------------
	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.Carrying;
	}
	
	//------------------------------------------------------------
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_carry.png";
	}
	//------------------------------------------------------------
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.Carrying);
	}
	//------------------------------------------------------------
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{			
		m_liftCarriedObject = theObject.ValidateCESMapping("m_liftCarriedObject", m_liftCarriedObject);
		if (m_liftCarriedObject)
		{
			referenceList.Add(new CESReferenceObject(m_liftCarriedObject, CESObjectType.Condition));
		}
	}
	//------------------------------------------------------------
	public override void Init(CES2Condition parent)
	{
		base.Init(parent);

		if ( m_parent.m_subjectType == CESSubjectType.Other )
		{
			m_theSubject = m_otherLiftCarrySubject;
		}
		else
		{
			GameObject go = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if(go)
			{
				m_theSubject = go.GetComponent<LiftCarryBehavior>();
			}
		}
	}
	//------------------------------------------------------------
	public override void CheckConditions()
	{
		// Without a resolved carry behaviour, the condition is false.
		if ( m_theSubject == null )
		{
			m_parent.ConditionSatisfied = false;
			return;
		}
		
		// Check to see if the player is activating
		if (m_theSubject.IsActive && m_theSubject.InteractiveObject != null) 
		{
			// Example: the subject is active on a crate. If m_liftCarriedObject is null, the
			// result is true. If it is that same crate, the result is true. If it is any other
			// object, the result is false.
			if ( m_liftCarriedObject == null )
			{
				m_parent.ConditionSatisfied = true;
			}
			else
			{
				m_parent.ConditionSatisfied = (m_theSubject.InteractiveObject == m_liftCarriedObject);
			}
		} 
		else 
		{
			// Nothing to activate here
			m_parent.ConditionSatisfied = false;
		}
	}
}
