/*
 * Automatic drag state: it clears both Drag and DragAuto on entry and adjusts the collider on
 * every update, active or not. IsHoldingObject follows the DragGrab and DragRelease events, and on
 * exit the state clears Stance and turns the target's CompanionAI back on.
 */
using UnityEngine;


public class FoxDragOilAutoState : FoxAnimState
{
	
	public FoxDragOilAutoState(GameObject obj)
		: base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		
		m_foxCtrl.SetAnimFlag("Drag", false);
		m_foxCtrl.SetAnimFlag("DragAuto", false);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		m_foxCtrl.AdjustCharacterCollider(true, true, true, false);

		return true;
	}

	public override void OnExit()
	{
		base.OnExit();

		m_foxCtrl.SetAnimFlag("Stance", false);
		CompanionAI companion = m_target.GetComponent<CompanionAI>();
		// The Unity object check skips targets that have no CompanionAI.
		if (companion)
		{
			companion.AIEnabled = true;
		}
	}

	public override void OnAnimationEventFired(string paramName)
	{
		switch (paramName)
		{
			case "DragGrab":
				m_foxCtrl.IsHoldingObject = true;
				break;
			case "DragRelease":
				m_foxCtrl.IsHoldingObject = false;
				break;
			default:
				break;
		}
	}
}
