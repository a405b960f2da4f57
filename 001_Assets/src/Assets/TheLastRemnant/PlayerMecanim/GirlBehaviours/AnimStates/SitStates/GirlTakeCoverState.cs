/*
 * Taking wind cover: the entering transition turns Bypass on for the character controller and
 * marks the cover position, and exit clears the WindCover flag.
 */
using UnityEngine;

public class GirlTakeCoverState : CharacterFidgetState
{
	// Components
	protected	GirlAnimController	m_girlCtrl;

	public GirlTakeCoverState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_girlCtrl.CharController.Bypass = true;
		m_girlCtrl.InWindCoverPosition = true;
	}

	public override void OnExit()
	{
		m_girlCtrl.SetAnimFlag("WindCover", false);
	}
}
