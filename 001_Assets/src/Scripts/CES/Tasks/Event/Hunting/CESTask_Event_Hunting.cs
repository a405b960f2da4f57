/*
 * Triggers the parent CES2Event when a chosen Hunting component performs a given kind of hunting
 * event against a given Targetable. Unlike most event tasks here, it does not use an event on the
 * component itself. Instead it listens to every GameEvent from GameEventManager, forwards only
 * HuntingAttack events that carry HuntingArgs, and compares hunter, event type and damaged object.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2EventTaskHunting : CESEventTask
{
    public Hunting m_otherHunter;

    public HuntingEventType m_huntingEventType;

    /// <summary>
    /// Compared by equality with args.m_damagedObj, so when this is left unassigned the task fires
    /// only for arguments whose damaged object is also null.
    /// </summary>
    public Targetable m_huntingDamagedObject;

    private Hunting m_theSubject;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.Hunting;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_hunting.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.Hunting);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherHunter = theObject.ValidateCESMapping<Hunting>("m_otherHunter", m_otherHunter);
        if ((bool)m_otherHunter)
        {
            referenceList.Add(new CESReferenceObject(m_otherHunter.gameObject, CESObjectType.Event));
        }
        m_huntingDamagedObject = theObject.ValidateCESMapping<Targetable>("m_huntingDamagedObject", m_huntingDamagedObject);
        if ((bool)m_huntingDamagedObject)
        {
            referenceList.Add(new CESReferenceObject(m_huntingDamagedObject.gameObject, CESObjectType.Event));
        }
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);
        if (m_parent.m_subjectType == CESSubjectType.None)
        {
            m_theSubject = m_otherHunter;
        }
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if ((bool)player)
            {
                m_theSubject = player.GetComponent<Hunting>();
            }
        }
        if ((bool)m_theSubject)
        {
            // The global subscription happens only when a subject was resolved, so a missing
            // hunter leaves the task silent.
            GameEventManager.Instance.Subscribe(OnGameEvent, EventSourceType.Any);
        }
    }

    public override void Term()
    {
        GameEventManager.Instance.Unsubscribe(OnGameEvent);
    }

    private void OnGameEvent(GameEvent evt, GameObject obj, GameEventArgs args)
    {
        // Every other GameEvent passes through this switch with no effect.
        switch (evt)
        {
            case GameEvent.HuntingAttack:
                if (args is HuntingArgs)
                {
                    // A null or destroyed sender becomes a null hunter, which can then only match
                    // a null m_theSubject.
                    OnHuntingEvent((bool)obj ? obj.GetComponent<Hunting>() : null, args as HuntingArgs);
                }
                break;
        }
    }

    private void OnHuntingEvent(Hunting hunter, HuntingArgs args)
    {
        if (m_parent.IsSystemActive && m_parent.IsActivated && m_theSubject == hunter && m_huntingEventType == args.m_type && m_huntingDamagedObject == args.m_damagedObj)
        {
            m_parent.EventTriggered = true;
        }
    }
}
