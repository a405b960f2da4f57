//----------------
// Class: CES2ActionTaskEnablePlayerDamage
// Desc:  This action will toggle a player's ability to take damage.
//----------------
using UnityEngine;
using System.Collections.Generic;   // For using List objects

// Class: CES2ActionTaskEnablePlayerDamage
// Desc:    This action will toggle a player's ability to take damage.
public class CES2ActionTaskEnablePlayerDamage : CESActionTask
{
	// Property overridden from CESActionTask class
	public override ActionTaskType GetTaskType()		{ return ActionTaskType.EnablePlayerDamage; }
	public override string GetTaskIconPath()			{ return "Assets/Gizmos/CES/ces_action_godmode.png"; }
	public static string GetCategorizedType()			{ return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.EnablePlayerDamage); }

	// Members applicable for logic
	public bool m_enablePlayerDamage = true;			// True if we want to enable, False if we want to disable			
	
	// Function:	DoWork
	// Desc:	This function carries out the work of this action task.
	public override void DoWork()
	{
        DebugTools.BeginProfile("CES2ActionTaskEnablePlayerDamage.DoWork");

        // If no PlayerHealthManager is found, the damage setting is left as it was, but the action
        // still completes.
        PlayerHealthManager healthManager = Game.AcquireComponent<PlayerHealthManager>();
		if(healthManager != null)
		{
			healthManager.EnableDamage = m_enablePlayerDamage;
		}

        // The setting is applied in a single call, so the action never waits.
        m_parent.ActionCompleted = true;
        
        DebugTools.EndProfile();
    }
}
