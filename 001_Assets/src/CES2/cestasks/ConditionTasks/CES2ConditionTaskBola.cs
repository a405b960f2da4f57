/*
 * Tests a BolaAttack for one of two states, spinning or deployed, as chosen by m_bolaSpinning.
 * AddReferences passes the other-subject field through the owning object's mapping check and
 * records it when present. Init resolves the subject: the assigned BolaAttack for the Other type,
 * or the one on the player object. CheckConditions reads the chosen flag into the parent
 * condition.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ConditionTaskBola : CESConditionTask
{
	public BolaAttack		m_otherBolaSubject;
	/// <summary>
	/// Defaults to testing spinning. When cleared, the condition tests IsDeployed instead.
	/// </summary>
	public bool				m_bolaSpinning = true;
	
	private BolaAttack		m_theSubject;
	
	//------------------------------------------------------------
    public CES2ConditionTaskBola()
        : base()
    {
    }
	
	//------------------------------------------------------------
	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.Bola;
	}
	
	//------------------------------------------------------------
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_bola.png";
	}
	//------------------------------------------------------------
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.Bola);
	}
	//------------------------------------------------------------
	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherBolaSubject = theObject.ValidateCESMapping<BolaAttack>("m_otherBolaSubject", m_otherBolaSubject);
		if (m_otherBolaSubject)
		{
			referenceList.Add(new CESReferenceObject(m_otherBolaSubject.gameObject, CESObjectType.Condition));
		}
	}
	//------------------------------------------------------------
	public override void Init(CES2Condition parent)
	{
		base.Init(parent);

		if ( m_parent.m_subjectType == CESSubjectType.Other )
		{
			m_theSubject = m_otherBolaSubject;
		}
		else
		{
			GameObject go = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if(go != null)
			{
				m_theSubject = go.GetComponent<BolaAttack>();
			}
		}
	}
	//------------------------------------------------------------
	public override void CheckConditions()
	{
		// With no BolaAttack resolved, for example a player without that component, the condition
		// is false.
		if ( m_theSubject == null )
		{
			m_parent.ConditionSatisfied = false;
			return;
		}
		
		if ( m_bolaSpinning )
		{
			m_parent.ConditionSatisfied = m_theSubject.IsSpinning;
		}
		else
		{
			m_parent.ConditionSatisfied = m_theSubject.IsDeployed;
		}
	}
}
