/*
 * Decides whether a chosen character's swimming state matches two configured flags. AddReferences
 * registers the editor-assigned character. Init then picks either that character or the player
 * named by the parent's subject type, and CheckConditions writes the comparison result to the
 * parent's ConditionSatisfied.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Checks whether a Gamesprite is swimming
/// </summary>
public class CES2ConditionTaskSwimming : CESConditionTask
{
    //Task specific logic data
    public bool m_isSwimming = true;
    public bool m_isSubmerged = true;
    public CharacterAnimBase m_otherSwimmingSubject;
    private CharacterAnimBase m_theSubject = null;

    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.Swimming;
    }

    /// <summary>
    /// Returns the asset path of the icon used to fill the object selector button
    /// </summary>
    /// <returns>The icon path.</returns>
    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_swimming.png";
    }

	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.Swimming);
	}
    
    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        // The field is overwritten with what ValidateCESMapping returns, and only a non-null
        // result is added to the reference list.
        m_otherSwimmingSubject = theObject.ValidateCESMapping<CharacterAnimBase>("m_otherSwimmingSubject", m_otherSwimmingSubject);
        if (m_otherSwimmingSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherSwimmingSubject.gameObject, CESObjectType.Condition));
        }
    }

    public override void Init(CES2Condition parent)
    {
        base.Init(parent);

        // m_theSubject is assigned only here, so CheckConditions reports false until Init has run
        // and found a subject.
        if (m_parent.m_subjectType == CESSubjectType.Other)
            m_theSubject = m_otherSwimmingSubject;
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (player)
                m_theSubject = player.GetComponent<CharacterAnimBase>();
        }
    }

    public override void CheckConditions()
    {
        if (m_theSubject == null)
        {
            m_parent.ConditionSatisfied = false;
            return;
        }
        // Both flags must match. With m_isSwimming true and m_isSubmerged false, a character
        // swimming at the surface passes and one under water fails.
        m_parent.ConditionSatisfied = (m_theSubject.IsSwimming == m_isSwimming && m_theSubject.IsSubmerged == m_isSubmerged);
    }
}
