/*
 * Runs the take-off. Entry turns gravity off and sets the swim flag to force the character up.
 * Nothing moves forward until the "TookOff" animation event marks her as flying. After that, each
 * update thrusts her forward at take-off speed.
 */
using UnityEngine;

public class FlightTakeOffState : GirlAnimState
{
	private bool m_tookOff;

	public FlightTakeOffState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_girlCtrl.SetAnimFlag("TakeOff", false);
		m_girlCtrl.OverrideFlightPitchSpeed = 1f;
		m_girlCtrl.CharController.UseGravity = false;
		m_girlCtrl.SetAnimFlag("Swim", true); // force up
		// This is reset on every entry, so a repeated take-off waits again for its own event.
		m_tookOff = false;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		if (m_tookOff) // once state is updated, we fly, thrusting forward
		{
			m_girlCtrl.Swim(m_girlCtrl.m_takeOffSpeed);
		}
		return true;
	}

	public override void OnExit()
	{
		base.OnExit();
		m_girlCtrl.CharController.ReportBottomCollision = true;
		m_girlCtrl.OnSpawnSwimming();
	}
	
	// handle take off event
	public override void OnAnimationEventFired(string paramName)
	{
		switch (paramName)
		{
			case "TookOff":
				m_girlCtrl.IsFlying = true;
				m_girlCtrl.CharController.SnapToGround = false;
				m_girlCtrl.CharController.ReportBottomCollision = false;
				m_tookOff = true;
				break;
		}
	}
}
