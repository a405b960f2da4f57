//----------------
// Class: CES2ActionTaskEndLevel
// Desc:  This action will end a level
//----------------
using UnityEngine;
using System.Collections.Generic;   // For using List objects

// Class: CES2ActionTaskEndLevel
// Desc:    This action will end a level.
public class CES2ActionTaskEndLevel : CESActionTask
{
	// Property overridden from CESActionTask class
	public override ActionTaskType GetTaskType()		{ return ActionTaskType.EndLevel; }
	public override string GetTaskIconPath()			{ return "Assets/Gizmos/CES/ces_action_endlevel.png"; }
	public static string GetCategorizedType()			{ return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.EndLevel); }

	// Function:	DoWork
	// Desc:	This function carries out the work of this action task.
	public override void DoWork()
	{
        DebugTools.BeginProfile("CES2ActionTaskEndLevel.DoWork");

        // Hands off to the GamestateManager singleton. The action completes in the same call and
        // does not wait for the level to end.
        GameObjectSingleton<GamestateManager>.Instance.EndGame();

        m_parent.ActionCompleted = true;
        
        DebugTools.EndProfile();
	}
}
