/*
 * Triggers the parent CES2Event when a chosen PushPullBehavior starts or stops moving an object,
 * with an optional filter on push versus pull. Init resolves the behaviour, either the assigned
 * one or the player's, and subscribes to its ObjectPushPulled event. Term unsubscribes from the
 * same component.
 */
using System.Collections.Generic;
using UnityEngine;
using Ash;

public class CES2EventTaskPushPull : CESEventTask
{
    public PushPullBehavior m_otherPushPullSubject;

    public GameObject m_pushPulledObject;

    private PushPullBehavior m_theSubject;

    /// <summary>
    /// True matches the start of a push or pull, false matches its end.
    /// </summary>
    public bool m_pushPullStarted = true;

    /// <summary>
    /// When false, direction is ignored and m_isPushing has no effect.
    /// </summary>
    public bool m_pushPullDifferentiation = true;

    /// <summary>
    /// With differentiation on, true requires a push and false requires a pull.
    /// </summary>
    public bool m_isPushing = true;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.PushPull;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_push.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.PushPull);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherPushPullSubject = theObject.ValidateCESMapping<PushPullBehavior>("m_otherPushPullSubject", m_otherPushPullSubject);
        if ((bool)m_otherPushPullSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherPushPullSubject.gameObject, CESObjectType.Event));
        }
        m_pushPulledObject = theObject.ValidateCESMapping("m_pushPulledObject", m_pushPulledObject);
        if ((bool)m_pushPulledObject)
        {
            referenceList.Add(new CESReferenceObject(m_pushPulledObject, CESObjectType.Event));
        }
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);
        if (m_parent.m_subjectType == CESSubjectType.None)
        {
            m_theSubject = m_otherPushPullSubject;
        }
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if ((bool)player)
            {
                m_theSubject = player.GetComponent<PushPullBehavior>();
            }
        }
        if ((bool)m_theSubject)
        {
            m_theSubject.ObjectPushPulled += PushPullFired;
        }
    }

    public override void Term()
    {
        if ((bool)m_theSubject)
        {
            m_theSubject.ObjectPushPulled -= PushPullFired;
        }
    }

    private void PushPullFired(PushPullBehavior pusher, PushPullArgs args)
    {
        // For example, with started true, differentiation true and m_isPushing false, only the
        // start of a pull triggers. A null m_pushPulledObject accepts any object.
        if (m_parent.IsSystemActive && m_parent.IsActivated && pusher == m_theSubject && (m_pushPulledObject == null || args.m_object == m_pushPulledObject) && args.m_started == m_pushPullStarted && (!m_pushPullDifferentiation || m_isPushing == args.m_pushing))
        {
            m_parent.EventTriggered = true;
        }
    }
}
