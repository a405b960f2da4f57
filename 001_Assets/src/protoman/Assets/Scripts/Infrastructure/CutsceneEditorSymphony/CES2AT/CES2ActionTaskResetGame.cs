/*
 * Queues a "reset" command on the debug console and completes immediately.
 */
using UnityEngine;

public class CES2ActionTaskResetGame : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.ResetGame;
	}
	
	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_resetgame.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Demo ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.ResetGame );
	}
	
	public override void DoWork() {
		DebugTools.BeginProfile( "CES2ActionTaskResetGame.DoWork" );
		
		DebugConsole console = Game.Acquire< DebugConsole >();
		// A missing console is logged as an error instead of blocking, and the action completes
		// either way.
		if ( console != null ) {
			console.QueueCommand( "reset" );
		} else {
			Logging.LogError( "Debug console is NULL" );
		}
		
		m_parent.ActionCompleted = true;
		
		DebugTools.EndProfile();
	}
}
