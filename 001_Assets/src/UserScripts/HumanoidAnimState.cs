/*
 * Gives humanoid states a typed controller, cast once from the base controller.
 */
using UnityEngine;

public class HumanoidAnimState : CharacterAnimState
{
	protected HumanoidAnimController m_humanCtrl;

	public HumanoidAnimState(GameObject obj)
		: base(obj)
	{
		m_humanCtrl = m_animCtrl as HumanoidAnimController;
	}
}
