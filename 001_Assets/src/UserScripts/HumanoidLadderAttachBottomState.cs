/*
 * Bottom ladder mount. On top of the shared attach work, a stop request raises LadderRelease when
 * falling from ladders is enabled.
 */
using UnityEngine;

public class HumanoidLadderAttachBottomState : HumanoidLadderAttachState
{
	public HumanoidLadderAttachBottomState(GameObject obj) : base(obj)
	{
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		if (m_humanCtrl.m_canFallFromLadders && m_humanCtrl.InputProxy.IsInteractStopRequested(true))
		{
			m_humanCtrl.SetAnimFlag("LadderRelease", true);
		}
		return true;
	}
}
