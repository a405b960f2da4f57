/*
 * Panic pose on a ladder that keeps the head looking back while settled and clears LadderRelease
 * when it ends.
 */
using UnityEngine;

public class HumanoidLadderPanicState : HumanoidAnimState
{
	public HumanoidLadderPanicState(GameObject obj) : base(obj)
	{
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		if (!m_inTransition)
		{
			m_humanCtrl.DoTraversalHeadIK(m_humanCtrl.m_ladderLookBackAmount, true);
		}
		return true;
	}

	public override void OnExit()
	{
		base.OnExit();
		m_humanCtrl.SetAnimFlag("LadderRelease", false);
	}
}
