/*
 * Tests whether the companion is digging into a morphable object, and optionally whether that
 * object is a particular MorphGroup. AddReferences passes m_digMorpher through the owning object's
 * mapping check and records it. Init always takes the DigBehavior from the Companion player,
 * whatever the parent's subject type. CheckConditions looks up a MorphGroup on the dig target and
 * compares it with m_digMorpher.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ConditionTaskDig : CESConditionTask
{
	public MorphGroup m_digMorpher;
	
	private DigBehavior m_theSubject;
	
	//------------------------------------------------------------
    public CES2ConditionTaskDig()
        : base()
    {
    }
	
	//------------------------------------------------------------
	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.Digging;
	}
	
	//------------------------------------------------------------
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_dig.png";
	}
	//------------------------------------------------------------
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.Digging);
	}
	//------------------------------------------------------------
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{			
		m_digMorpher = theObject.ValidateCESMapping<MorphGroup>("m_digMorpher", m_digMorpher);
		if (m_digMorpher)
		{
			referenceList.Add(new CESReferenceObject(m_digMorpher.gameObject, CESObjectType.Condition));
		}
	}
	
	//------------------------------------------------------------
	public override void Init(CES2Condition parent)
	{
		base.Init(parent);

		// The subject is hard-wired to the Companion, so setting a different subject type on the
		// parent does not change who is checked.
		GameObject go = PlayerManager.GetPlayer(CESSubjectType.Companion);
		if(go)
		{
			m_theSubject = go.GetComponent<DigBehavior>();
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
		
		// Check to see if the player is digging
		if (m_theSubject.IsActive && m_theSubject.InteractiveObject != null) 
		{
			// The dig target counts only if it carries a MorphGroup component. Active digging on
			// anything else is false.
			MorphGroup theMorpher = m_theSubject.InteractiveObject.GetComponent<MorphGroup>();
			if ( theMorpher )
			{
				// A null m_digMorpher accepts any MorphGroup. Otherwise the target's MorphGroup
				// must be the same component instance.
				if ( m_digMorpher == null )
				{
					m_parent.ConditionSatisfied = true;
				}
				else
				{
					m_parent.ConditionSatisfied = (theMorpher == m_digMorpher);
				}
			}
			else
			{
				m_parent.ConditionSatisfied = false;
			}
		} 
		else 
		{
			// Nothing to activate here
			m_parent.ConditionSatisfied = false;
		}
	}
}
