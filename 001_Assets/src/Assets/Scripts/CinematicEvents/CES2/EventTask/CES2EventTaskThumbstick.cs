/*
 * Sets its parent event's triggered flag when the player's animation component reports a
 * thumbstick push along the configured axis and direction. Init looks up a subject only for player
 * subject types. With subject type Other no handler is attached and the task never fires. Term
 * detaches the handler added in Init.
 */
using UnityEngine;

public class CES2EventTaskThumbstick : CESEventTask
{
    /// <summary>
    /// True matches horizontal pushes and false vertical ones.
    /// </summary>
    public bool                 m_thumbHorizontal;
    /// <summary>
    /// True matches the positive direction of the chosen axis. Both fields must equal the event
    /// args; for example, horizontal true and positive false matches only a horizontal push with
    /// m_positive false.
    /// </summary>
    public bool                 m_thumbPositive;

    BasicAnimation              m_theSubject;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.Thumbstick;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_thumbstick.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Input) + "/" +
            CES2Event.GetTaskTypeName(EventTaskType.Thumbstick);
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);

        if (m_parent.m_subjectType != CESSubjectType.Other)
        {
            GameObject playerObj = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (playerObj)
            {
                m_theSubject = playerObj.GetComponent<BasicAnimation>();
            }
        }

        if (m_theSubject != null)
        {
            m_theSubject.ThumbstickEventOccurred += new BasicAnimation.ThumbstickEventHandler(OnThumbstickEvent);
        }
    }

    public override void Term()
    {
        if (m_theSubject)
        {
            m_theSubject.ThumbstickEventOccurred -= new BasicAnimation.ThumbstickEventHandler(OnThumbstickEvent);
        }
    }

    void OnThumbstickEvent(BasicAnimation obj, ThumbstickEventArgs args)
    {
        if (m_parent.IsSystemActive && m_parent.IsActivated && obj == m_theSubject &&
            args.m_horizontal == m_thumbHorizontal && args.m_positive == m_thumbPositive)
        {
            m_parent.EventTriggered = true;
        }
    }
}
