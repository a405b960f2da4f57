/*
 * Decides whether a character is protected from wind by any of three means the designer can
 * enable: holding a wind grab post, standing in wind cover, or hunkering down. AddReferences
 * registers the editor-assigned character, and Init resolves the subject from it or from the
 * player picked by the parent's subject type. CheckConditions tests the enabled means in that
 * order and stops at the first that holds.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Checks safety conditions against wild wind, including grabbing a wind grab post, hunkering down or finding wind cover.
/// </summary>
public class CES2ConditionTaskWindSafety : CESConditionTask
{
    //Task specific logic data
    public CharacterAnimBase m_otherWindSafetySubject;
    /// <summary>
    /// Each flag enables one means. With all three false, CheckConditions always reports false.
    /// </summary>
    public bool m_useWindCover = true;
    public bool m_useGrabPosts = true;
    public bool m_useHunkerDown = true;
    private CharacterAnimBase m_theSubject = null;

    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.WindSafety;
    }

    /// <summary>
    /// Returns the asset path of the icon used to fill the object selector button
    /// </summary>
    /// <returns>The icon path.</returns>
    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_wind.png";
    }

	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.WindSafety);
	}

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherWindSafetySubject = theObject.ValidateCESMapping<CharacterAnimBase>("m_otherWindSafetySubject", m_otherWindSafetySubject);
        if (m_otherWindSafetySubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherWindSafetySubject.gameObject, CESObjectType.Condition));
        }
    }

    public override void Init(CES2Condition parent)
    {
        base.Init(parent);

        // The subject is assigned only here. A missing player or CharacterAnimBase leaves it null,
        // and every check then fails.
        if (m_parent.m_subjectType == CESSubjectType.Other)
            m_theSubject = m_otherWindSafetySubject;
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (player != null)
            {
                m_theSubject = player.GetComponent<CharacterAnimBase>();
            }
        }
    }


    public override void CheckConditions()
    {
        if (m_theSubject == null)
        {
            m_parent.ConditionSatisfied = false;
            return;
        }
        //first check on whether we're using a post
        WindGrabBehavior grabScript = m_theSubject.GetComponent<WindGrabBehavior>();
        // A grab only counts when the subject has a WindGrabBehavior that is active and holds a
        // non-null InteractiveObject. The component is looked up again on every check.
        if (m_useGrabPosts && grabScript != null && grabScript.IsActive && grabScript.InteractiveObject != null)
        {
            m_parent.ConditionSatisfied = true;
            return;
        }
        if (m_useWindCover && m_theSubject.InWindCoverPosition)
        {
            m_parent.ConditionSatisfied = true;
            return;
        }
        if (m_useHunkerDown && m_theSubject.IsHunkeringDown)
        {
            m_parent.ConditionSatisfied = true;
            return;
        }
        // Reached when none of the enabled means applies to the subject.
        m_parent.ConditionSatisfied = false;
    }
}
