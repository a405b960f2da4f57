/*
 * Tracks whether the girl or the companion is in an interaction by listening to the
 * InteractionOccurred event on its CharacterAnimBase. Init subscribes and Term unsubscribes, so
 * the two must be called in pairs. Between them, OnInteraction records the latest started flag and
 * CheckConditions just reports it.
 */
using UnityEngine;

public class CES2ConditionTaskInteracting : CESConditionTask
{
    /// <summary>
    /// Latest started flag from an interaction event; false until the first event arrives.
    /// </summary>
    private bool m_isInteracting;
    private CharacterAnimBase m_theSubject;


    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.Interacting;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_interact.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.Interacting);
    }


    public override void Init(CES2Condition parent)
    {
        base.Init(parent);

        // Only the Girl and Companion subject types subscribe; any other type leaves the flag at
        // false.
        if (m_parent.m_subjectType == CESSubjectType.Girl)
        {
            GameObject player = PlayerManager.GetPlayer(CESSubjectType.Girl);
            if (player)
            {
                m_theSubject = player.GetComponent<CharacterAnimBase>();
                if (m_theSubject)
                {
                    m_theSubject.InteractionOccurred += OnInteraction;
                }
            }
        }
        else if (m_parent.m_subjectType == CESSubjectType.Companion)
        {
            GameObject player = PlayerManager.GetPlayer(CESSubjectType.Companion);
            if (player)
            {
                m_theSubject = player.GetComponent<CharacterAnimBase>();
                if (m_theSubject)
                {
                    m_theSubject.InteractionOccurred += OnInteraction;
                }
            }
        }
    }

    public override void Term()
    {
		base.Term();

        if (m_theSubject)
        {
            m_theSubject.InteractionOccurred -= OnInteraction;
        }
    }

    private void OnInteraction(CharacterAnimBase animCtrl, InteractionArgs args)
    {
        // Events from other characters are ignored, so only the subscribed subject changes the
        // flag.
        if (animCtrl == m_theSubject)
        {
            m_isInteracting = args.m_started;
        }
    }

    public override void CheckConditions()
    {
        m_parent.ConditionSatisfied = m_isInteracting;
    }
}
