/*
 * Rising from wind cover: the entering transition clears Cuddle and InWindCoverPosition, and entry
 * turns the character controller's Bypass off again.
 */
using UnityEngine;

public class GirlTakeCoverRiseState : CharacterFidgetState
{
	// Components
	protected	GirlAnimController	m_girlCtrl;

	public GirlTakeCoverRiseState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	public override void OnEnterTransition()
	{
		m_girlCtrl.SetAnimFlag("Cuddle", false);
		m_girlCtrl.InWindCoverPosition = false;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		m_girlCtrl.CharController.Bypass = false;
	}
}
