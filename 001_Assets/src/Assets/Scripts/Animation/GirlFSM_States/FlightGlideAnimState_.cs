using UnityEngine;

public class FlightGlideAnimState : GirlAnimState
{
	public FlightGlideAnimState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnter()
	{
		base.OnEnter();
		m_girlCtrl.SetAnimFlag("ProjectileHit", false);
	}
	
	// initiate flap on button press, and correct pitch if dive or rise
	public override bool OnUpdate()
	{
		base.OnUpdate();

		// allow flap control
		if (!m_inTransition && m_girlCtrl.CanJump() && m_girlCtrl.CanFlap)
		{
			m_girlCtrl.SetAnimFlag("Flap", true);
		}

		// update path and pitch
		if (m_isActive)
		{
			// Glide passes false where the flap state passes true.
			m_girlCtrl.UpdateFlightPath(false);
			m_girlCtrl.AdjustFlightPitch();
		}

		return true;
	}

	public override void OnCapsuleHit(ActorControllerHit hit)
	{
		base.OnCapsuleHit(hit);
		if (hit.side == ActorControllerHitSide.Bottom)
		{
			// Stays set until FlightTouchDownState exits.
			m_girlCtrl.SetAnimFlag("TouchDown", true);
		}
	}
}
