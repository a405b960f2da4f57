/*
 * Sets its parent event's triggered flag when a chosen spirit object raises a spirit-platform
 * event of the configured type. AddReferences resolves the spirit object and the optional platform
 * through the owning object. Init subscribes to the spirit object's event and Term removes that
 * handler, so nothing can match before Init runs. The handler checks that the parent is active,
 * then compares the sender, the event type and, for attach or detach events only, the attached
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2EventTaskSpiritPlatform : CESEventTask
{
    /// <summary>
    /// The spirit object whose SpiritPlatEventOccurred is watched; with none set, Init subscribes
    /// nothing and the task never fires.
    /// </summary>
    public SpiritObject                 m_spiritPlat;
    public SpiritObjectEventType        m_spiritPlatEventType;
    /// <summary>
    /// Optional filter used only for Attach and Detach events; null accepts any attached object.
    /// </summary>
    public GameObject                   m_spiritPlatPlatform;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.SpiritPlatform;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_spirit.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" +
            CES2Event.GetTaskTypeName(EventTaskType.SpiritPlatform);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_spiritPlat = theObject.ValidateCESMapping<SpiritObject>("m_spiritPlat", m_spiritPlat);
		if (m_spiritPlat)
		{
			referenceList.Add(new CESReferenceObject(m_spiritPlat.gameObject, CESObjectType.Event));
		}

        m_spiritPlatPlatform = theObject.ValidateCESMapping("m_spiritPlatPlatform", m_spiritPlatPlatform);
        if (m_spiritPlatPlatform)
        {
            referenceList.Add(new CESReferenceObject(m_spiritPlatPlatform, CESObjectType.Event));
        }
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);
        if (m_spiritPlat)
        {
            m_spiritPlat.SpiritPlatEventOccurred += OnSpiritPlatEvent;
        }
    }

    public override void Term()
    {
        if (m_spiritPlat)
        {
            m_spiritPlat.SpiritPlatEventOccurred -= OnSpiritPlatEvent;
        }
    }

    void OnSpiritPlatEvent(SpiritObject plat, SpiritObjectEventArgs args)
    {
        if (m_parent.IsSystemActive && m_parent.IsActivated)
        {
            // Only attach and detach are filtered by platform; for any other type the platform
            // check is skipped even when m_spiritPlatPlatform is set. For example, type Attach
            // with a platform set fires only when args.m_object is that platform.
            bool attachEvent = (m_spiritPlatEventType == SpiritObjectEventType.Attach || m_spiritPlatEventType == SpiritObjectEventType.Detach);
            if (plat == m_spiritPlat && args.m_eventType == m_spiritPlatEventType && 
                (!attachEvent || m_spiritPlatPlatform == null || m_spiritPlatPlatform == args.m_object))
            {
                m_parent.EventTriggered = true;
            }
        }
    }
}
