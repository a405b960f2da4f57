//----------------
// Class: CES2ActionTaskEnvironmental
// Desc:  This action will toggle the environmental effects like time of day, weather, conveyers
//----------------
using UnityEngine;
using System.Collections.Generic;   // For using List objects

// Class: CES2ActionTaskEnvironmental
// Desc:    This action will toggle the environmental effects like time of day, weather, conveyers
public class CES2ActionTaskEnvironmental : CESActionTask
{
	// Property overridden from CESActionTask class
	public override ActionTaskType GetTaskType()		{ return ActionTaskType.EnvironmentalEffects; }
	public override string GetTaskIconPath()			{ return "Assets/Gizmos/CES/ces_action_environment.png"; }
	public static string GetCategorizedType()			{ return CES2Object.GetTaskCategoryName(CESTaskCategory.Effects) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.EnvironmentalEffects); }

	// Members applicable for logic
	public bool m_enableEnvFx;							// Set this to true or false to enable/disable environmental fx

	private Endurance m_theSubject = null;
	
	// Function:	DoWork
	// Desc:	This function carries out the work of this action task.
	public override void DoWork()
	{
        // Without an active zone or an EnvironmentManager, the error is logged and the action
        // returns without completing.
        Zone theZone = ZoneManager.Instance.ActiveZoneObject;
        if (theZone == null)
        {
            Logging.LogError("No active zone for EnvironmentManager found");
            return;
        }

        EnvironmentManager environmentManager = theZone.EnvironmentManager;
        if (environmentManager == null)
        {
            Logging.LogError("No EnvironmentManager found");
            return;
        }
        
        // Profiling starts after the early returns, so those returns leave no profile block open.
        DebugTools.BeginProfile("CES2ActionTaskEnvironmental.DoWork");

        // The flag is inverted: enabling environmental fx clears the suspension, and disabling
        // sets it.
        environmentManager.SuspendTimeOfDayEffects = !m_enableEnvFx;

        m_parent.ActionCompleted = true;
        
        DebugTools.EndProfile();
    }
}
