/*
 * Sets whether player input is ignored and completes at once, then starts a coroutine from
 * BELVONIACinematicUtils on the GamestateManager singleton.
 */
using UnityEngine;

public class CES2ActionTaskPlayerInput : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.EnablePlayerInput;
	}

	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_input.png";
	}

	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Input ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.EnablePlayerInput );
	}

	public bool			m_enableInput = false;
	
	public override void DoWork() {
		DebugTools.BeginProfile( "CES2ActionTaskPlayerInput.DoWork" );
		
		// When m_enableInput is true the ignore flag is cleared, and when it is false the flag is
		// set.
		InputSystem.SetPlayerInputIgnored( !m_enableInput );
		
		m_parent.ActionCompleted = true;
		
		DebugTools.EndProfile();
		
		// This starts after the action is already marked complete, so completion does not wait for
		// the coroutine.
		GameObjectSingleton< GamestateManager >.Instance.StartCoroutine( BELVONIACinematicUtils.FixAIPausedAfterCinematicCoroutine() );
	}
}
