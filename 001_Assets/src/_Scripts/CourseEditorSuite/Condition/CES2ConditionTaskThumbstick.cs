using UnityEngine;

/// <summary>
/// Checks if the player is moving left/right/up/down using the thumbstick
/// </summary>
public class CES2ConditionTaskThumbstick : CESConditionTask
{
    //Task specific logic data
    public bool m_thumbHorizontal = false;
    public bool m_thumbPositive = false;
    
    //Run-time references
    private CharacterAnimBase m_theSubject = null;

    /// <summary>
    /// Get the identifying enum value for this task type
    /// </summary>
    /// <returns>The task type.</returns>
    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.Thumbstick;
    }

    /// <summary>
    /// Returns the asset path of the icon used to fill the object selector button
    /// </summary>
    /// <returns>The icon path.</returns>
    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_thumbstick.png";
    }

	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Input) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.Thumbstick);
	}
    
    public override void Init(CES2Condition parent)
    {
        base.Init(parent);

        // For an Other subject nothing is assigned, so m_theSubject stays null and the condition
        // is never satisfied.
        if (m_parent.m_subjectType != CESSubjectType.Other)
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
        if (m_thumbHorizontal)
        {
            // Horizontal input uses a 0.1 dead zone on DesiredSpeed. For example, 0.05 counts as
            // no input in either direction.
            if (Mathf.Abs(m_theSubject.DesiredSpeed) < 0.1f)
            {
                m_parent.ConditionSatisfied = false;
            }
            else
            {
                // m_thumbPositive picks the sign: true requires a positive value, false a negative
                // one.
                m_parent.ConditionSatisfied = (m_thumbPositive && m_theSubject.DesiredSpeed > 0) || (!m_thumbPositive && m_theSubject.DesiredSpeed < 0);
            }
        }
        else
        {
            // Vertical input needs a larger magnitude, 0.5, before a direction counts. For
            // example, 0.3 upward reads as not satisfied.
            if (Mathf.Abs(m_theSubject.DesiredVertical) < 0.5f)
            {
                m_parent.ConditionSatisfied = false;
            }
            else
            {
                m_parent.ConditionSatisfied = (m_thumbPositive && m_theSubject.DesiredVertical > 0) || (!m_thumbPositive && m_theSubject.DesiredVertical < 0);
            }
        }
    }
}
