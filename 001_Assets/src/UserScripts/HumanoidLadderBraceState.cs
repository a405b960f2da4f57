/*
 * Brace on a ladder. It flags the character as hunkering down, tells HunkerDownOccurred listeners
 * when it starts and ends (for non-AI characters only), and keeps the character aligned to the
 * ladder.
 */
using UnityEngine;

public class HumanoidLadderBraceState : HumanoidAnimState
{
	public HumanoidLadderBraceState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_animCtrl.IsHunkeringDown = true;
		if (!m_animCtrl.InputProxy.IsAI() && m_animCtrl.HunkerDownOccurred != null)
		{
			m_animCtrl.HunkerDownOccurred(m_animCtrl, new WindCoverArgs(null, false, true));
		}
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		m_humanCtrl.AdjustToLadderAxis();
		// Releasing the special input clears Hunker, but only for non-AI characters that can
		// hunker down.
		if (m_animCtrl.m_canHunkerDown && !m_animCtrl.InputProxy.IsAI() && !m_animCtrl.InputProxy.IsSpecialHeld())
		{
			m_animCtrl.SetAnimFlag("Hunker", false);
		}
		return true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
		if (!m_animCtrl.InputProxy.IsAI() && m_animCtrl.HunkerDownOccurred != null)
		{
			m_animCtrl.HunkerDownOccurred(m_animCtrl, new WindCoverArgs(null, false, false));
		}
		// The flag is cleared only after the end notice has gone out.
		m_animCtrl.IsHunkeringDown = false;
	}
}
