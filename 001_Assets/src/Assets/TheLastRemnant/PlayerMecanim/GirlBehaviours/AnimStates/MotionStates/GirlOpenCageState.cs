/*
 * Consumes the OpenCage animator flag as the transition into this state begins.
 */
using UnityEngine;

public class GirlOpenCageState : GirlAnimState
{
	// Constructor
	public GirlOpenCageState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_girlCtrl.SetAnimFlag("OpenCage", false);
	}
}
