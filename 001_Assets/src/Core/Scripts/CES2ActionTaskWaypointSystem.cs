/*
 * Assigns a WaypointSystem to an AI and resets its destinations. Init resolves the AI once, either
 * from the mapped BaseAI or from the player object for the subject type. DoWork then applies the
 * system and completes in a single call.
 */
using UnityEngine;

public class CES2ActionTaskWaypointSystem : CESActionTask
{
	public BaseAI m_otherWaypointSubject;
	public WaypointSystem m_waypointSystem;

	private BaseAI m_theSubject;

	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.WaypointSystem;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_wpts.png";
	}

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.WaypointSystem);
    }
	
	public override void AddReferences(CES2Object theObject, ref System.Collections.Generic.List<CESReferenceObject> referenceList)
	{
		// validate
		m_otherWaypointSubject = theObject.ValidateCESMapping<BaseAI>("m_otherWaypointSubject", m_otherWaypointSubject);
		
		// Each mapped object is registered only if it survives validation.
		if(m_otherWaypointSubject)
			referenceList.Add(new CESReferenceObject(m_otherWaypointSubject.gameObject, CESObjectType.Action));
		
		m_waypointSystem = theObject.ValidateCESMapping<WaypointSystem>("m_waypointSystem", m_waypointSystem);
		
		if(m_waypointSystem)
			referenceList.Add(new CESReferenceObject(m_waypointSystem.gameObject, CESObjectType.Action));
	}

	public override void Init(CES2Action parent)
	{
		base.Init(parent);
		
		if(m_parent.m_subjectType == CESSubjectType.Subject)
			m_theSubject = m_otherWaypointSubject;
		else
		{
			GameObject obj = PlayerManager.GetPlayer(m_parent.m_subjectType);
			
			// If there is no player object or it has no BaseAI component, the subject stays null
			// and DoWork completes without changing anything.
			if(obj != null)
				m_theSubject = obj.GetComponent<BaseAI>();
		}
	}
	
	public override void DoWork()
	{
		if(m_theSubject == null)
		{
			// Returns before BeginProfile, so no profile section is opened on this path.
			m_parent.ActionCompleted = true;
			return;
		}

		DebugTools.BeginProfile("CES2ActionTaskWaypointSystem.DoWork");
		m_theSubject.SetWaypoints(m_waypointSystem);
		m_theSubject.ResetDestinations();
		m_parent.ActionCompleted = true;
		DebugTools.EndProfile();
	}
}
