/*
 * Stance change into crouching that records the Crouching stance when its entering transition
 * starts and pushes back from walls each update.
 */
using UnityEngine;

public class GirlCrouchState : GirlStanceChangeState
{
	// Constructor
	public GirlCrouchState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_girlCtrl.CurrentStance = CharacterStance.Crouching;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		m_girlCtrl.WallPushBack();

		return true;
	}
}
