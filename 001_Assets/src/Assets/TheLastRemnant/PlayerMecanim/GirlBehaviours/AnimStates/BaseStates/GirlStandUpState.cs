/*
 * Stance change that records the Standing stance as soon as its entering transition begins.
 */
using UnityEngine;

public class GirlStandUpState : GirlStanceChangeState
{
	// Constructor
	public GirlStandUpState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_girlCtrl.CurrentStance = CharacterStance.Standing;
	}
}
