/*
 * Loads the next zone through the ZoneManager acquired from Game and marks the action complete
 * within the same DoWork call.
 */
using UnityEngine;

public class CES2ActionTaskTraverseZoneConnector : CESActionTask
{
	public int m_connectorId = -1;
	
	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.TraverseZoneConnector;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_zone_conn.png";
	}

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.TraverseZoneConnector);
    }
	
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskTraverseZoneConnector.DoWork");
		
		ZoneManager tempZoneManager = Game.Acquire<ZoneManager>();
		
		// Without a manager the profile section is closed and the method returns with
		// ActionCompleted left unset.
		if(tempZoneManager == null)
		{
			DebugTools.EndProfile();
			return;
		}
		
		tempZoneManager.LoadNextZone();
		
		m_parent.ActionCompleted = true;
		
		DebugTools.EndProfile();
	}
}
