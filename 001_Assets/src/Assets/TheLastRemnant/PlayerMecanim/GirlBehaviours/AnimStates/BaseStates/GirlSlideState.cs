/*
 * Slide state that fires the Slide game event on every update; its direct cast throws if the
 * controller has another type.
 */
using UnityEngine;

public class GirlSlideState : CharacterSlideState
{
	// Components
	protected	GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlSlideState(GameObject obj) : base(obj)
	{
		m_girlCtrl = (GirlAnimController)m_animCtrl;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		GameEventManager.Instance.FireEvent(GameEvent.Slide, null, GameEventManager.DefaultGameEventArgs);

		return true;
	}
}
