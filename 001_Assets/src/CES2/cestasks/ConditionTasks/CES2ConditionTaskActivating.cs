/*
 * Tests whether an actor's activate behaviour is busy with an interactive object, and optionally
 * whether that object is a specific one. AddReferences passes both inspector fields through the
 * owning object's mapping check and records the non-null results as condition references. Init
 * chooses the subject once: the assigned ActivateBehavior for the Other type, or the one on the
 * player object. CheckConditions reads that subject on each call and sets the parent's
 * ConditionSatisfied flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ConditionTaskActivating : CESConditionTask
{
	public ActivateBehavior	m_otherActivateSubject;
	public GameObject		m_activatedObject;
	private ActivateBehavior m_theSubject;
	
	//------------------------------------------------------------
    public CES2ConditionTaskActivating()
        : base()
    {
    }
	
	//------------------------------------------------------------
	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.Activating;
	}
	
	//------------------------------------------------------------
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_activation.png";
	}
	//------------------------------------------------------------
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.Activating);
	}
	//------------------------------------------------------------
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherActivateSubject = theObject.ValidateCESMapping<ActivateBehavior>("m_otherActivateSubject", m_otherActivateSubject);
		if (m_otherActivateSubject)
		{
			referenceList.Add(new CESReferenceObject(m_otherActivateSubject.gameObject, CESObjectType.Condition));
		}
		
		// This field is a GameObject, so it uses the non-generic mapping overload and is added to
		// the reference list directly, without a component lookup.
		m_activatedObject = theObject.ValidateCESMapping("m_activatedObject", m_activatedObject);
		if (m_activatedObject)
		{
			referenceList.Add(new CESReferenceObject(m_activatedObject, CESObjectType.Condition));
		}	
	}
	//------------------------------------------------------------
	public override void Init(CES2Condition parent)
	{
		base.Init(parent);

		// The subject is fixed here. A player object that appears after Init is not picked up
		// until Init runs again.
		if ( m_parent.m_subjectType == CESSubjectType.Other )
		{
			m_theSubject = m_otherActivateSubject;
		}
		else
		{
			GameObject go = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if(go)
			{
				m_theSubject = go.GetComponent<ActivateBehavior>();
			}
		}
	}
	//------------------------------------------------------------
	public override void CheckConditions()
	{
		// A missing subject counts as not activating, so the condition is false.
		if ( m_theSubject == null )
		{
			m_parent.ConditionSatisfied = false;
			return;
		}
		
		// Check to see if the player is activating
		if (m_theSubject.IsActive && m_theSubject.InteractiveObject != null) 
		{
			// A null target means activating anything satisfies the condition. Otherwise it must
			// be the same object, compared by reference. For example, if the subject is active on
			// a door while m_activatedObject is a lever, the result is false.
			if ( m_activatedObject == null )
			{
				m_parent.ConditionSatisfied = true;
			}
			else
			{
				m_parent.ConditionSatisfied = (m_theSubject.InteractiveObject == m_activatedObject);
			}
		} 
		else 
		{
			// Nothing to activate here
			m_parent.ConditionSatisfied = false;
		}
	}
}
