using UnityEngine;

/// <summary>
/// Enables watching for an AI script to change states
/// </summary>
public class CES2EventTaskAIStateChange : CESEventTask
{
    //Task specific logic data
    public BaseAI m_otherStateChangeSubject;
    public int m_AIStateID = 0;
    public string m_AIStateName;
    public bool m_enteredState;
    private BaseAI m_theSubject = null;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.AIStateChange;
    }

    /// <summary>
    /// Returns the asset path of the icon used to fill the object selector button
    /// </summary>
    /// <returns>The icon path.</returns>
    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_aistate.png";
    }

	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Event.GetTaskTypeName(EventTaskType.AIStateChange);
	}

    public override void Init(CES2Event parent)
    {
        base.Init(parent);

        if (m_parent.m_subjectType == CESSubjectType.Other)
            m_theSubject = m_otherStateChangeSubject;
        else
        {
            GameObject player = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (player)
                m_theSubject = player.GetComponent<BaseAI>();
        }
        // Subscribes only when a subject resolved. Otherwise this handler never runs and the event
        // never triggers.
        if (m_theSubject != null)
            m_theSubject.AIStateChanged += OnAIStateChanged;
    }

    private void OnAIStateChanged(BaseAI ai, StateChangeArgs args)
    {
        // Changes while the system or parent is inactive are ignored, leaving EventTriggered as it
        // was.
        if (m_parent.IsSystemActive && m_parent.IsActivated)
        {
            // Every state change on the subject overwrites EventTriggered, so a later non-matching
            // change sets it back to false. Matching uses m_AIStateID only; m_AIStateName is not
            // consulted.
            m_parent.EventTriggered = (m_theSubject == ai && args.m_stateID == m_AIStateID 
                                    && args.m_entered == m_enteredState);
        }
    }
}
