/*
 * Animation state that the spirit platform uses for its move and return states. When a transition
 * starts, it clears the platform's motion flags, and its Trickster flag when that is enabled.
 */
using UnityEngine;

public class SpiritAnimState : AnimState
{
	protected SpiritPlatform m_spiritPlat;

	public SpiritAnimState(GameObject obj)
		: base(obj)
	{
		m_spiritPlat = m_target.GetComponent<SpiritPlatform>();
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		if (m_spiritPlat.m_animateMotion)
		{
			m_spiritPlat.SetAnimFlag(SpiritPlatform.PARAM_MOVE, false);
			m_spiritPlat.SetAnimFlag(SpiritPlatform.PARAM_RETURN, false);
			m_spiritPlat.SetAnimFlag("Complete", false);
		}
		if (m_spiritPlat.m_animateTrickster)
		{
			m_spiritPlat.SetAnimFlag("Trickster", false);
		}
	}
}
