using UnityEngine;

public class HumanoidTurnState : CharacterTurnState
{
	protected HumanoidAnimController m_humanCtrl;

	public HumanoidTurnState(GameObject obj) : base(obj)
	{
		m_humanCtrl = m_animCtrl as HumanoidAnimController;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		if (m_humanCtrl.m_canUseLadders)
		{
			// Mounting stays blocked on every update of a turn.
			m_humanCtrl.CanMountLadder = false;
		}
		if (m_humanCtrl.m_canUseRopes)
		{
			m_humanCtrl.CanMountRope = false;
			// We're turning in place, this means we can't possibly be mounting or dismounting ladders/ropes
			m_humanCtrl.CleanUpLadderParams();
			m_humanCtrl.CleanUpRopeParams();
		}
		return true;
	}
}
