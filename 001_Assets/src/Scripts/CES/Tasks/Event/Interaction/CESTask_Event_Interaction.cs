/*
 * Triggers the parent CES2Event when the girl or companion character starts or ends an
 * interaction, depending on m_onInteractEnable. Init subscribes to InteractionOccurred on that
 * character's CharacterAnimBase, and Term unsubscribes. Parents with any other subject type never
 * subscribe, so those never fire.
 */
using UnityEngine;

public class CES2EventTaskInteraction : CESEventTask
{
    /// <summary>
    /// True waits for an interaction to start, false waits for one to end.
    /// </summary>
    public bool m_onInteractEnable = true;

    private CharacterAnimBase m_theSubject;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.Interaction;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_xbtn.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.Interaction);
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);
        // Only the Girl and Companion subject types are handled, each looking up its ActorType
        // player.
        if (m_parent.m_subjectType == CESSubjectType.Girl)
        {
            GameObject player = PlayerManager.GetPlayer(ActorType.Girl);
            if ((bool)player)
            {
                m_theSubject = player.GetComponent<CharacterAnimBase>();
                if ((bool)m_theSubject)
                {
                    m_theSubject.InteractionOccurred += OnInteraction;
                }
            }
        }
        else if (m_parent.m_subjectType == CESSubjectType.Companion)
        {
            GameObject player = PlayerManager.GetPlayer(ActorType.Companion);
            if ((bool)player)
            {
                m_theSubject = player.GetComponent<CharacterAnimBase>();
                if ((bool)m_theSubject)
                {
                    m_theSubject.InteractionOccurred += OnInteraction;
                }
            }
        }
    }

    public override void Term()
    {
        base.Term();
        if ((bool)m_theSubject)
        {
            m_theSubject.InteractionOccurred -= OnInteraction;
        }
    }

    private void OnInteraction(CharacterAnimBase animCtrl, InteractionArgs args)
    {
        if (m_parent.IsSystemActive && m_parent.IsActivated)
        {
            // This assigns rather than only setting true, so a notification in the opposite
            // direction clears EventTriggered while the parent is active.
            m_parent.EventTriggered = args.m_started == m_onInteractEnable;
        }
    }
}
