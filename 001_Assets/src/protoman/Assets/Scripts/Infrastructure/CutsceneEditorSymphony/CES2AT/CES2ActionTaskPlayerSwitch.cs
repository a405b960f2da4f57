/*
 * Swaps which player actor is active, between Girl and Companion, and completes immediately.
 */
using UnityEngine;

public class CES2ActionTaskPlayerSwitch : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.PlayerSwitch;
	}
	
	public override string GetTaskIconPath() {
	    return "Assets/Gizmos/CES/ces_action_active_player.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.AI ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.PlayerSwitch );
	}
	
	public override void DoWork() {
		DebugTools.BeginProfile("CES2ActionTaskPlayerSwitch.DoWork");
		
		GameObject activePlayer = GameObjectSingleton<GamestateManager>.Instance.GetActivePlayer();
		GameObject inactivePlayer = GameObjectSingleton<GamestateManager>.Instance.GetInactivePlayer();
		
		// Nothing changes unless both an active and an inactive player exist.
		if ( activePlayer != null && inactivePlayer != null ) {
			GameObject girlThing = GameObjectSingleton<GamestateManager>.Instance.GetPlayer( ActorType.Girl );
			// If the active player is the Girl, control goes to Companion, and any other active
			// player hands control to the Girl.
			if ( activePlayer == girlThing ) {
				GameObjectSingleton<GamestateManager>.Instance.SetActivePlayer( ActorType.Companion );
			} else {
				GameObjectSingleton<GamestateManager>.Instance.SetActivePlayer( ActorType.Girl );
			}	
		}
		
		// Completes whether or not a switch happened.
		m_parent.ActionCompleted = true;
		
		DebugTools.EndProfile();
	}
}
