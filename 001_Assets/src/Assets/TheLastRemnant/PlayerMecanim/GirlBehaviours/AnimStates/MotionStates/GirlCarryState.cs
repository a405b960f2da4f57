/*
 * Base carrying state that resolves carry collision on every update and checks facing and turning
 * only outside transitions.
 */
using UnityEngine;

public class GirlCarryState : GirlAnimState
{
	// Constructor
	public GirlCarryState(GameObject obj) : base(obj)
	{
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		m_girlCtrl.DoCarryCharacterCollision();

		if(!m_inTransition)
		{
			m_girlCtrl.EnsureProperFacingDirection();
			m_girlCtrl.CheckForTurn(true);
		}

		return true;
	}
}
