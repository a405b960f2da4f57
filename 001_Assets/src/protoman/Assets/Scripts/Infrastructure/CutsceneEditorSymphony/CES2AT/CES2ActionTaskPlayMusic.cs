using UnityEngine;

/// <summary>
/// Fire-and-forget task: asks AudioController to play the music item m_audioItemId and, in the same
/// DoWork, marks the action completed without checking the result.
/// </summary>
public class CES2ActionTaskPlayMusic : CESActionTask {
	
	public string m_audioItemId;		// Music audio item id to play
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.PlayMusic;
	}
	
	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_music.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Audio ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.PlayMusic );
	}
	
	public override void DoWork() {
		DebugTools.BeginProfile("CES2ActionTaskPlayMusic.DoWork");
		
		AudioController.PlayMusic( m_audioItemId );
		m_parent.ActionCompleted = true;
		
		DebugTools.EndProfile();
	}
}
