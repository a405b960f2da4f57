/*
 * Triggers the parent CES2Event when a chosen LiftCarryBehavior reports a given event type for a
 * specific carried object. Init resolves the behaviour, either the assigned one or the player's,
 * then subscribes to GameEventManager for LiftCarryEvent only. The handler matches the instigator,
 * the object and the event type. Term calls the base and unsubscribes for the same event.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2EventTaskLiftCarry : CESEventTask
{
    public LiftCarryBehavior m_otherLiftCarrySubject;

    /// <summary>
    /// Compared by equality with the argument's object, so when it is unassigned only events whose
    /// object is also null match.
    /// </summary>
    public GameObject m_liftCarriedObject;

    public LiftCarryBehavior.EventType m_evtType;

    private LiftCarryBehavior m_theSubject;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.LiftCarry;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_lift.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.LiftCarry);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherLiftCarrySubject = theObject.ValidateCESMapping<LiftCarryBehavior>("m_otherLiftCarrySubject", m_otherLiftCarrySubject);
        if ((bool)m_otherLiftCarrySubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherLiftCarrySubject.gameObject, CESObjectType.Event));
        }
        m_liftCarriedObject = theObject.ValidateCESMapping("m_liftCarriedObject", m_liftCarriedObject);
        if ((bool)m_liftCarriedObject)
        {
            referenceList.Add(new CESReferenceObject(m_liftCarriedObject, CESObjectType.Event));
        }
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);
        if (m_parent.m_subjectType == CESSubjectType.None)
        {
            m_theSubject = m_otherLiftCarrySubject;
        }
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if ((bool)player)
            {
                m_theSubject = player.GetComponent<LiftCarryBehavior>();
            }
        }
        // Subscribes even when no subject was resolved; the handler's null check then rejects
        // everything.
        GameEventManager.Instance.Subscribe(OnLiftCarryEvent, GameEvent.LiftCarryEvent);
    }

    public override void Term()
    {
        base.Term();
        GameEventManager.Instance.Unsubscribe(OnLiftCarryEvent, GameEvent.LiftCarryEvent);
    }

    private void OnLiftCarryEvent(GameEvent evt, GameObject instigator, GameEventArgs args)
    {
        // Returning early skips the argument cast while the parent is inactive.
        if (!m_parent.IsSystemActive || !m_parent.IsActivated)
        {
            return;
        }
        LiftCarryArgs liftCarryArgs = args as LiftCarryArgs;
        // A null cast result rejects events raised with other argument types. The instigator must
        // be the subject's own GameObject, and both the object and the event type must match
        // exactly.
        if (!(liftCarryArgs == null) && m_theSubject != null && instigator == m_theSubject.gameObject && !(liftCarryArgs.m_object != m_liftCarriedObject) && liftCarryArgs.m_type == m_evtType)
        {
            m_parent.EventTriggered = true;
        }
    }
}
