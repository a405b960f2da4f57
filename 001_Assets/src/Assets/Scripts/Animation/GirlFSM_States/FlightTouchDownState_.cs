using UnityEngine;

public class FlightTouchDownState : GirlAnimState
{
	public FlightTouchDownState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Undoes the take-off setup: flying off, snapping and gravity back on, Swim cleared.
		m_girlCtrl.IsFlying = false;
		m_girlCtrl.CharController.SnapToGround = true;
		m_girlCtrl.CharController.UseGravity = true;
		m_girlCtrl.OrientToPath(true); // smooth transition on facing
		m_girlCtrl.SetAnimFlag("Swim", false);

		// signal girl has touched down after a flight
		GameEventManager.Instance.FireEvent(GameEvent.LandAfterFlight, null,
			new JumpLandArgs(m_animCtrl.CharController.GroundedObject, 
				JumpLandEventType.Normal));
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		// Forcing pitch speed to 1 each frame keeps the path correction smooth.
		m_girlCtrl.CurrentFlightPitchSpeed = 1f; // so path correction happens smoothly
		m_girlCtrl.AdjustFlightPitch(); // ensure transition smoothly
		return true;
	}

	public override void OnExit()
	{
		base.OnExit();
		// Clears flags left by the flight states, so the next flight does not land at once.
		m_girlCtrl.SetAnimFlag("TouchDown", false);
		m_girlCtrl.SetAnimFlag("ProjectileHit", false);
	}
}
