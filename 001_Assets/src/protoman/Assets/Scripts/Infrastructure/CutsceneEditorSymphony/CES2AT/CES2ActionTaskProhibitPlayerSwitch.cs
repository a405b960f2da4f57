/*
 * Sets the GamestateManager flag that prohibits player switching, then completes.
 */
using UnityEngine;

public class CES2ActionTaskProhibitPlayerSwitch : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.ProhibitPlayerSwitch;
	}

	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_prohibitswitch.png";
	}

	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Input ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.ProhibitPlayerSwitch );
	}
	
	public bool	m_prohibitSwitch = true;
	
	public override void DoWork() {
		DebugTools.BeginProfile( "CES2ActionTaskProhibitPlayerSwitch.DoWork" );
		
		// When no GamestateManager instance exists the flag is left untouched, but the action
		// still completes so the cutscene goes on.
		if ( GameObjectSingleton< GamestateManager >.HasInstance() ) {
			GameObjectSingleton< GamestateManager >.Instance.ProhibitPlayerSwitching = m_prohibitSwitch;
		}
		
		m_parent.ActionCompleted = true;
		
		DebugTools.EndProfile();
	}
}
