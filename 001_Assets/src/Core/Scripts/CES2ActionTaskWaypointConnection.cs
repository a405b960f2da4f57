/*
 * Opens or closes one connection of a waypoint and, optionally, the matching connection back from
 * the waypoint it leads to. DoWork needs the waypoint's parent to hold a WaypointSystem, which is
 * used to look up the other end.
 */
using UnityEngine;

public class CES2ActionTaskWaypointConnection : CESActionTask
{
	public Waypoint m_waypoint;
	public int m_connWptId;
	public bool m_twoDirectionalWaypoint;
	
	private Waypoint m_otherWaypoint;
	public bool m_doWaypointConnect = true;
	
	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.WaypointConnection;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_wpt.png";
	}

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.WaypointConnection);
    }
	
	public override void AddReferences(CES2Object theObject, ref System.Collections.Generic.List<CESReferenceObject> referenceList)
	{
		// validate
		m_waypoint = theObject.ValidateCESMapping<Waypoint>("m_waypoint", m_waypoint);
		
		if(m_waypoint)
			referenceList.Add(new CESReferenceObject(m_waypoint.gameObject, CESObjectType.Action));
	}
	
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskWaypointConnection.DoWork");
		
		if(m_waypoint != null && m_waypoint.transform.parent != null)
		{
			WaypointSystem wptSys = m_waypoint.transform.parent.GetComponent<WaypointSystem>();
			
			if(wptSys)
			{
				// m_connWptId is a position in ConnectionList, while the connection's m_id names
				// the target waypoint for GetWaypoint.
				WptConnection conn = m_waypoint.ConnectionList[m_connWptId];
				
				if(conn != null)
				{
					conn.m_allowConnection = m_doWaypointConnect;
					
					if(m_twoDirectionalWaypoint)
					{
						// must do both
						Waypoint tempWpt = wptSys.GetWaypoint(conn.m_id);
						
						if(tempWpt)
						{
							// The reverse connection is found by this waypoint's UniqueID and gets
							// the same m_doWaypointConnect flag.
							WptConnection conn2 = tempWpt.FindConnection(m_waypoint.UniqueID);
							
							if(conn2 != null)
								conn2.m_allowConnection = m_doWaypointConnect;
						}
					}
					
					// ActionCompleted is set only on this path, whether or not the reverse
					// connection was found.
					m_parent.ActionCompleted = true;
				}
			}
		}

		DebugTools.EndProfile();
	}
}
