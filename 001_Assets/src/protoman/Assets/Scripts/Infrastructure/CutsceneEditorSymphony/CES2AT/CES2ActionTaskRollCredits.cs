using UnityEngine;

/// <summary>
/// Shows the credits panel and completes when its position tween finishes, not when DoWork returns.
/// </summary>
public class CES2ActionTaskRollCredits : CESActionTask {
	
	public override ActionTaskType GetTaskType() {
		return ActionTaskType.RollCredits;
	}
	
	//-----------------------------------------------------
	public override string GetTaskIconPath() {
		return "Assets/Gizmos/CES/ces_action_credits.png";
	}
	
	public static string GetCategorizedType() {
		return CES2Object.GetTaskCategoryName( CESTaskCategory.Miscellaneous ) + "/" + CES2Action.GetTaskTypeName( ActionTaskType.RollCredits );
	}

	public override void DoWork() {
		DebugTools.BeginProfile("CES2ActionTaskRollCredits.DoWork");
		
		UIManager uiManager = Game.AcquireComponent<UIManager>();
		MenuPanel creditsPanel = uiManager.ShowCredits();
		creditsPanel.m_ignoreStack = true;  // make the "Credits Menu" transient and NAVIGATE BACK" doesn't close this "ces credits menu"
		TweenPosition tweenPosition = creditsPanel.GetComponentInChildren<TweenPosition>();
		// Completion of this action comes only from this callback.
		tweenPosition.AddOnFinished( OnFinished );
		tweenPosition.ignoreTimeScale = false; // make the tween update when slomo happens, so it doesn't get out of alignment with audio
		CreditsMenu creditsMenu = creditsPanel.GetComponent<CreditsMenu>();
		creditsMenu.m_isMenu = false;
		
		DebugTools.EndProfile();
	}
	
	public void OnFinished() {
		m_parent.ActionCompleted = true;
	}
}
