/*
 * Consumes the RopeTieOff animator flag as the transition into this state begins.
 */
using UnityEngine;

public class GirlRopeHorizontalTieOffState : GirlAnimState
{
	// Constructor
	public GirlRopeHorizontalTieOffState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_girlCtrl.SetAnimFlag("RopeTieOff", false);
	}
}
