/*
 * Manual drag state: it clears the Drag flag on entry and sets IsHoldingObject true on DragGrab
 * and false on DragRelease. Unlike the automatic variant, it leaves Stance and the companion
 * untouched.
 */
using UnityEngine;


public class FoxDragOilState : FoxAnimState
{
	
	public FoxDragOilState(GameObject obj)
		: base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		
		m_foxCtrl.SetAnimFlag("Drag", false);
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
