/*
 * Ledge landing state that ends any push-pull on every update and clears the LedgeStumble animator
 * flag when the state exits, so the stumble variant does not carry over.
 */
using UnityEngine;

public class GirlLedgeLandState : CharacterLedgeLandState
{
	// Components
	protected GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlLedgeLandState(GameObject obj) : base(obj)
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

	public override void OnExit()
	{
		base.OnExit();

		m_girlCtrl.SetAnimFlag("LedgeStumble", false);
	}
}
