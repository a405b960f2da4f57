/*
 * Ledge-brink landing state that ends any push-pull interaction on every update after the
 * inherited landing update.
 */
using UnityEngine;

public class GirlLedgeBrinkLandState : CharacterLedgeBrinkLandState
{
	// Components
	protected GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlLedgeBrinkLandState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	// Overridden commands

	public override bool OnUpdate()
	{
		base.OnUpdate();

		m_girlCtrl.EndPushPull();

		return true;
	}
}
