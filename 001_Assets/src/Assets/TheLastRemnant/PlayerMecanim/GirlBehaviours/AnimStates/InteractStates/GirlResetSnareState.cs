/*
 * Consumes the Snare animator flag as the transition into this state begins.
 */
using UnityEngine;

public class GirlResetSnareState : GirlAnimState
{
	public GirlResetSnareState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_girlCtrl.SetAnimFlag("Snare", false);
	}
}
