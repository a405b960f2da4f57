/*
 * Sets its parent event's triggered flag when a character starts or stops one of three wind-safety
 * actions: taking cover, hunkering down or grabbing hold. Init resolves the subject, either the
 * mapped m_otherWindSafetySubject or the player's CharacterAnimBase. It hooks the subject's cover
 * and hunker events and, if the same object has a WindGrabBehavior, that component's grab event.
 * Term looks the component up again to remove the same handlers. Each handler checks parent state,
 * its own enable flag, the subject, the grab-hold flag and the start or stop phase.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2EventTaskWindSafety : CESEventTask
{
    public CharacterAnimBase    m_otherWindSafetySubject;
    /// <summary>
    /// True matches an action starting and false it ending; all three handlers compare this with
    /// args.m_started.
    /// </summary>
    public bool                 m_startedWindSafety = true;

    /// <summary>
    /// Optional filter used only by grab events; null accepts any grabbed object.
    /// </summary>
    public GameObject           m_windSafetyGrabObject;
    /// <summary>
    /// The three Is flags enable each action independently; with all of them false the task never
    /// fires.
    /// </summary>
    public bool                 m_windSafetyIsGrab = true;
    public bool                 m_windSafetyIsCover = true;
    public bool                 m_windSafetyIsHunker = true;

    CharacterAnimBase           m_theSubject;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.WindSafety;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_wind.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" +
            CES2Event.GetTaskTypeName(EventTaskType.WindSafety);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherWindSafetySubject = theObject.ValidateCESMapping<CharacterAnimBase>("m_otherWindSafetySubject", m_otherWindSafetySubject);
        if (m_otherWindSafetySubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherWindSafetySubject.gameObject, CESObjectType.Event));
        }

        m_windSafetyGrabObject = theObject.ValidateCESMapping("m_windSafetyGrabObject", m_windSafetyGrabObject);

        if (m_windSafetyGrabObject)
        {
            referenceList.Add(new CESReferenceObject(m_windSafetyGrabObject, CESObjectType.Event));
        }
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);

        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
            m_theSubject = m_otherWindSafetySubject;
        }
        else
        {
            GameObject playerObj = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (playerObj != null)
            {
                m_theSubject = playerObj.GetComponent<CharacterAnimBase>();
            }
        }

        if (m_theSubject != null)
        {
            m_theSubject.WindCoverOccurred += new CharacterAnimBase.WindCoverHandler(OnWindCover);
            m_theSubject.HunkerDownOccurred += new CharacterAnimBase.HunkerDownHandler(OnHunkerDown);

            // Grab events come from a separate component on the subject's object, so a subject
            // without one can still fire on cover and hunker.
            WindGrabBehavior windGrab = m_theSubject.GetComponent<WindGrabBehavior>();
            if (windGrab)
            {
                windGrab.WindGrabOccurred += new WindGrabBehavior.WindGrabHandler(OnWindGrab);
            }
        }
    }

    public override void Term()
    {
        if (m_theSubject)
        {
            m_theSubject.WindCoverOccurred -= new CharacterAnimBase.WindCoverHandler(OnWindCover);
            m_theSubject.HunkerDownOccurred -= new CharacterAnimBase.HunkerDownHandler(OnHunkerDown);

            WindGrabBehavior windGrab = m_theSubject.GetComponent<WindGrabBehavior>();
            if (windGrab)
            {
                windGrab.WindGrabOccurred -= new WindGrabBehavior.WindGrabHandler(OnWindGrab);
            }
        }
    }

    void OnWindCover(CharacterAnimBase animCtrl, WindCoverArgs args)
    {
        // Cover and hunker events count only when args.m_usingGrabHold is false, so a cover
        // reported during a grab hold is ignored here.
        if (m_parent.IsSystemActive && m_parent.IsActivated && m_windSafetyIsCover &&
            animCtrl == m_theSubject && !args.m_usingGrabHold && m_startedWindSafety == args.m_started)
        {
            m_parent.EventTriggered = true;
        }
    }

    void OnHunkerDown(CharacterAnimBase animCtrl, WindCoverArgs args)
    {
        if (m_parent.IsSystemActive && m_parent.IsActivated && m_windSafetyIsHunker &&
            animCtrl == m_theSubject && !args.m_usingGrabHold && m_startedWindSafety == args.m_started)
        {
            m_parent.EventTriggered = true;
        }
    }

    void OnWindGrab(WindGrabBehavior grabber, WindCoverArgs args)
    {
        // Compares the grabber's object with the subject's because this event comes from the
        // WindGrabBehavior, not the animation controller; here args.m_usingGrabHold must be true.
        if (m_parent.IsSystemActive && m_parent.IsActivated && m_windSafetyIsGrab &&
            grabber.gameObject == m_theSubject.gameObject && args.m_usingGrabHold && m_startedWindSafety == args.m_started)
        {
            if (m_windSafetyGrabObject == null || m_windSafetyGrabObject == args.m_object)
            {
                m_parent.EventTriggered = true;
            }
        }
    }
}
