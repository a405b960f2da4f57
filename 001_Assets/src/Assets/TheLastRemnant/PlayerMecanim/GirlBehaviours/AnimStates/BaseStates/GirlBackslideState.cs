/*
 * Backslide state that fires a Slide game event on every update, not just once, then reshapes the
 * collider with the first flag off.
 */
using UnityEngine;

public class GirlBackslideState : CharacterBackslideState
{
	// Components
	protected	GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlBackslideState(GameObject obj) : base(obj)
	{
		// Unlike the as casts elsewhere, this cast throws if the controller is not a
		// GirlAnimController.
		m_girlCtrl = (GirlAnimController)m_animCtrl;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		GameEventManager.Instance.FireEvent(GameEvent.Slide, null, GameEventManager.DefaultGameEventArgs);

		// Adjustments
		m_girlCtrl.AdjustCharacterCollider(false, true, true, true);

		return true;
	}
}
