/*
 * Tests one state of a spirit platform, either IsInUse or IsInMotion as chosen by m_spiritType.
 * The platform comes directly from the validated inspector reference, with no player lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2ConditionTaskSpiritPlatform : CESConditionTask
{
	public SpiritPlatformBase				m_spiritPlat;
	public SpiritPlatConditionType			m_spiritType;

	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.SpiritPlatform;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_spirit.png";
	}
	
	static public string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" +
			   CES2Condition.GetTaskTypeName(ConditionTaskType.SpiritPlatform);
	}

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_spiritPlat = theObject.ValidateCESMapping<SpiritPlatformBase>("m_spiritPlat", m_spiritPlat);
		if (m_spiritPlat)
		{
			referenceList.Add(new CESReferenceObject(m_spiritPlat.gameObject, CESObjectType.Condition));
		}
	}

	public override void CheckConditions()
	{
		// Without a platform, the condition is false for every m_spiritType.
		if (m_spiritPlat == null)
		{
			m_parent.ConditionSatisfied = false;
		}
		else
		{
			// Only the two listed condition types set the result; any other value leaves
			// ConditionSatisfied unchanged.
			switch (m_spiritType)
			{
				case SpiritPlatConditionType.IsInUse:
					m_parent.ConditionSatisfied = m_spiritPlat.IsInUse;
					break;
				case SpiritPlatConditionType.InMotion:
					m_parent.ConditionSatisfied = m_spiritPlat.IsInMotion;
					break;
			}
		}
	}
}
