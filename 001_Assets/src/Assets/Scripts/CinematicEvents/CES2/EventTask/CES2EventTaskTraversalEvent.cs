/*
 * Sets its parent event's triggered flag when a humanoid subject reports a ladder or rope
 * traversal event of the configured kind, optionally at one mount point. AddReferences resolves
 * the other subject and the mount transform through the owning object. Init picks the subject and
 * subscribes to LadderEventHappened when m_traversalSystemType is Ladders, and to
 * RopeEventHappened for every other type. Term must take the same branch to remove the handler, so
 * m_traversalSystemType should not change between the two calls. EventFired checks parent state,
 * sender and event type before the mount filter.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2EventTaskTraversalEvent : CESEventTask
{
    public HumanoidAnimController   m_otherTraversalSubject;
    /// <summary>
    /// Ladders selects the ladder event; any other value selects the rope event.
    /// </summary>
    public TraversalType            m_traversalSystemType;
    public TraversalEventType       m_traversalEventType;
    /// <summary>
    /// Optional filter; null accepts events at any mount point.
    /// </summary>
    public Transform                m_mountObject;

    HumanoidAnimController          m_theSubject;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.TraversalEvent;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_ladder.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" +
            CES2Event.GetTaskTypeName(EventTaskType.TraversalEvent);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherTraversalSubject = theObject.ValidateCESMapping<HumanoidAnimController>("m_otherTraversalSubject", m_otherTraversalSubject);
        if (m_otherTraversalSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherTraversalSubject.gameObject, CESObjectType.Event));
        }

        m_mountObject = theObject.ValidateCESMapping<Transform>("m_mountObject", m_mountObject);
        if (m_mountObject)
        {
            referenceList.Add(new CESReferenceObject(m_mountObject.gameObject, CESObjectType.Event));
        }
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);

        // Other uses the mapped controller, and any player subject type uses the
        // HumanoidAnimController on that player. A missing player leaves the subject null, so
        // nothing is subscribed.
        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
            m_theSubject = m_otherTraversalSubject;
        }
        else
        {
            GameObject playerObj = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (playerObj)
            {
                m_theSubject = playerObj.GetComponent<HumanoidAnimController>();
            }
        }

        if (m_theSubject)
        {
            if (m_traversalSystemType == TraversalType.Ladders)
            {
                m_theSubject.LadderEventHappened += new HumanoidAnimController.TraversalEventHandler(EventFired);
            }
            else
            {
                m_theSubject.RopeEventHappened += new HumanoidAnimController.TraversalEventHandler(EventFired);
            }
        }
    }

    public override void Term()
    {
        if (m_theSubject)
        {
            if (m_traversalSystemType == TraversalType.Ladders)
            {
                m_theSubject.LadderEventHappened -= new HumanoidAnimController.TraversalEventHandler(EventFired);
            }
            else
            {
                m_theSubject.RopeEventHappened -= new HumanoidAnimController.TraversalEventHandler(EventFired);
            }
        }
    }

    void EventFired(HumanoidAnimController humanCtrl, TraversalArgs args)
    {
        if (m_parent.IsSystemActive && m_parent.IsActivated && humanCtrl == m_theSubject &&
            args.m_event == m_traversalEventType)
        {
            // Compares the mapped transform with args.m_mountPoint. For example, with one specific
            // mount set, the same event type at a different mount does not fire.
            if (m_mountObject == null || m_mountObject == args.m_mountPoint)
            {
                m_parent.EventTriggered = true;
            }
        }
    }
}
