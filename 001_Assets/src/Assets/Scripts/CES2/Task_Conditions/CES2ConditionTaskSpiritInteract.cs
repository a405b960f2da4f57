/*
 * Reports whether a SpiritActivator can currently influence. It uses the level-assigned activator
 * when the parent's subject type is Level, and otherwise the player's SpiritActivator component.
 * Init stores the resolved activator and CheckConditions reads its CanInfluence flag on each
 * evaluation.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2ConditionTaskSpiritInteract : CESConditionTask
{
	public SpiritActivator				m_otherActivator;

	private SpiritActivator				m_theSubject;

	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.SpiritInteracting;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_spirit_inter.png";
	}
	
	static public string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" +
			   CES2Condition.GetTaskTypeName(ConditionTaskType.SpiritInteracting);
	}

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherActivator = theObject.ValidateCESMapping<SpiritActivator>("m_otherActivator", m_otherActivator);
		if (m_otherActivator)
		{
			referenceList.Add(new CESReferenceObject(m_otherActivator.gameObject, CESObjectType.Condition));
		}
	}

	public override void Init(CES2Condition parent)
	{
		base.Init(parent);
		if (m_parent.m_subjectType == CESSubjectType.Level)
		{
			m_theSubject = m_otherActivator;
		}
		else
		{
			GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
			// A player lacking the component yields null, so later checks report false.
			if (player)
				m_theSubject = player.GetComponent<SpiritActivator>();
		}
	}

	public override void CheckConditions()
	{
		if (m_theSubject == null )
		{
			m_parent.ConditionSatisfied = false;
		}
		else
		{
			// No comparison value is configured; the result is CanInfluence itself.
			m_parent.ConditionSatisfied = m_theSubject.CanInfluence;
		}
	}
}
