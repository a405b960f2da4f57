/*
 * Base fox state that caches the animation controller cast to FoxAnimController.
 */
using UnityEngine;

public class FoxAnimState : CharacterAnimState
{

	protected FoxAnimController m_foxCtrl;

	public FoxAnimState(GameObject obj)
		: base(obj)
	{

		m_foxCtrl = m_animCtrl as FoxAnimController;
	}
}
