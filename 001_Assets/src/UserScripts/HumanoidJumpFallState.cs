/*
 * Fall state for humanoids that clears the rope and ladder jump-origin flags when the fall ends.
 */
using UnityEngine;

public class HumanoidJumpFallState : CharacterJumpFallState
{
	protected HumanoidAnimController m_humanCtrl;

	public HumanoidJumpFallState(GameObject obj) : base(obj)
	{
		m_humanCtrl = m_animCtrl as HumanoidAnimController;
	}

	public override void OnExit()
	{
		base.OnExit();
		m_humanCtrl.JumpedFromRope = false;
		m_humanCtrl.JumpedFromLadder = false;
	}
}
