/*
 * Changes the girl's costume to m_costumeType when she has a PlayerCostume component, and
 * completes the parent action in that same call whether or not she has one.
 */
using UnityEngine;

public class CES2ActionTaskPlayerCostume : CESActionTask {
	
	public CostumeType m_costumeType;		// Costume the girl changes into
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.PlayerCostume;
	}
	
	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_costume.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Gameplay ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.PlayerCostume );
	}
	
	public override void DoWork() {
		DebugTools.BeginProfile("CES2ActionTaskPlayerCostume.DoWork");
		
		PlayerCostume costume = PlayerManager.GetComponent<PlayerCostume>( ActorType.Girl );
		if ( costume != null ) {
			costume.Costume = m_costumeType;
		}
		m_parent.ActionCompleted = true;
		
		DebugTools.EndProfile();
	}
}
