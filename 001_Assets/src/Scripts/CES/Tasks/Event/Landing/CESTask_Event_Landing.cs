/*
 * Triggers the parent CES2Event when a chosen character lands, optionally on a specific object and
 * with a specific landing type. Init resolves the character, either the assigned CharacterAnimBase
 * or the player's, then subscribes to all GameEventManager events. The handler keeps only Land
 * events sent by that character's GameObject. Term unsubscribes the handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CES2EventTaskLanding : CESEventTask
{
    public CharacterAnimBase m_otherLandingSubject;

    /// <summary>
    /// Optional: when null, a landing on any object is accepted.
    /// </summary>
    public Transform m_landingObject;

    public JumpLandEventType m_landingType;

    private CharacterAnimBase m_theSubject;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.Landing;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_landing.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" + CES2Event.GetTaskTypeName(EventTaskType.Landing);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherLandingSubject = theObject.ValidateCESMapping<CharacterAnimBase>("m_otherLandingSubject", m_otherLandingSubject);
        if ((bool)m_otherLandingSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherLandingSubject.gameObject, CESObjectType.Event));
        }
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);
        if (m_parent.m_subjectType == CESSubjectType.None)
        {
            m_theSubject = m_otherLandingSubject;
        }
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if ((bool)player)
            {
                m_theSubject = player.GetComponent<CharacterAnimBase>();
            }
        }
        // Subscribes even if no subject was found; the handler then rejects every event because of
        // the null check.
        GameEventManager.Instance.Subscribe(OnGameEvent, EventSourceType.Any);
    }

    private void OnGameEvent(GameEvent evt, GameObject obj, GameEventArgs args)
    {
        // The sender must be exactly the subject's GameObject, so landings by other characters are
        // ignored.
        if (m_parent.IsSystemActive && m_parent.IsActivated && evt == GameEvent.Land && !(m_theSubject == null) && !(obj != m_theSubject.gameObject))
        {
            JumpLandArgs jumpLandArgs = args as JumpLandArgs;
            // With no landing object and JumpLandEventType.ALL, any Land event from the subject
            // that carries JumpLandArgs triggers; setting either filter requires an exact match on
            // the corresponding argument.
            if (jumpLandArgs != null && (!(m_landingObject != null) || !(jumpLandArgs.m_landObject != m_landingObject)) && (m_landingType == JumpLandEventType.ALL || jumpLandArgs.m_landType == m_landingType))
            {
                m_parent.EventTriggered = true;
            }
        }
    }

    public override void Term()
    {
        GameEventManager.Instance.Unsubscribe(OnGameEvent);
    }
}
