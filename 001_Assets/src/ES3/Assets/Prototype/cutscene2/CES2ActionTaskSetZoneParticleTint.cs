/*
 * Applies m_particleTint to the zone that ZoneManager reports as active, then completes in the
 * same call.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CES2ActionTaskSetZoneParticleTint : CESActionTask
{
    public Color m_particleTint = Color.white;

	public override ActionTaskType GetTaskType()
    {
        return ActionTaskType.SetZoneParticleTint;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_action_setZoneParticleTint.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Effects) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.SetZoneParticleTint);
    }
       
	public override void DoWork()
	{
        DebugTools.BeginProfile("CES2ActionTaskSetZoneParticleTint.DoWork");
		Zone zoneToUpdate = ZoneManager.Instance.ActiveZoneObject;
        // With no active zone it only logs an editor warning.
        if(zoneToUpdate != null)
        {
            zoneToUpdate.ParticleTint = m_particleTint;
        }
        else
        {
            Logging.LogWarningInEditor("CES2ActionTaskSetZoneParticleTint.DoWork - no Zone GameObject was found!");
        }

		// Completes whether or not a zone was found.
		m_parent.ActionCompleted = true;
		DebugTools.EndProfile();
	}
}
