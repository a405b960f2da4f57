using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enables watching for an active behavior to fire an activation (ahieve an alter state).  This can be used to watch for collision or
/// trigger behaviors as well.
/// </summary>
public class CES2EventTaskActivation : CESEventTask
{
    //Task specific logic data
    public ActivateBehavior m_otherActivationSubject;
    public GameObject m_activatedObject;
    private ActivateBehavior m_theSubject = null;
    public bool m_startedActivating = true;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.Activation;
    }

    /// <summary>
    /// Returns the asset path of the icon used to fill the object selector button
    /// </summary>
    /// <returns>The icon path.</returns>
    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_activate.png";
    }

	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.Activation);
	}

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_otherActivationSubject = theObject.ValidateCESMapping<ActivateBehavior>("m_otherActivationSubject", m_otherActivationSubject);
        if (m_otherActivationSubject)
        {
            referenceList.Add(new CESReferenceObject(m_otherActivationSubject.gameObject, CESObjectType.Event));
        }
        m_activatedObject = theObject.ValidateCESMapping("m_activatedObject", m_activatedObject);
        if (m_activatedObject)
        {
            referenceList.Add(new CESReferenceObject(m_activatedObject, CESObjectType.Event));
        }
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);

        if (m_parent.m_subjectType == CESSubjectType.Other)
            m_theSubject = m_otherActivationSubject;
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (player)
                m_theSubject = player.GetComponent<ActivateBehavior>();
        }
        // The handler is attached only for a resolved subject, and Term detaches it under the same
        // test.
        if (m_theSubject)
            m_theSubject.ObjectActivated += ActivationFired;
    }

    public override void Term()
    {
        if (m_theSubject)
            m_theSubject.ObjectActivated -= ActivationFired;
    }

    private void ActivationFired(ActivateBehavior activator, InteractionArgs args)
    {
        // Both the activator and the activated object must match. A null m_activatedObject matches
        // only a null args.m_object.
        if (!m_parent.IsSystemActive || !m_parent.IsActivated)
            return;
        //first check that the activating object matches
        if (m_theSubject != activator || m_activatedObject != args.m_object)
            return;
        // m_startedActivating is matched against args.m_started to choose which edge fires. This
        // only ever sets true; nothing here clears EventTriggered.
        if (args.m_started == m_startedActivating)
            m_parent.EventTriggered = true;
    }
}
