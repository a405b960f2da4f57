using UnityEngine;

public class FlightFlapAnimState : GirlAnimState
{
	public FlightFlapAnimState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		// Cleared on entry, so the glide state must set Flap again before another flap.
		m_girlCtrl.SetAnimFlag("Flap", false);
		// Exhaustion is sampled once per flap, at entry.
		m_girlCtrl.SetAnimFloat("FlapExhaustion", m_girlCtrl.ExhaustionLevel);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		// but once state complete, head towards the destination
		if (!m_isActive || !m_inTransition)
		{
			m_girlCtrl.UpdateFlightPath(true);
			m_girlCtrl.AdjustFlightPitch();
		}

		return true;
	}

	public override void OnCapsuleHit(ActorControllerHit hit)
	{
		base.OnCapsuleHit(hit);
		if (hit.side == ActorControllerHitSide.Bottom)
		{
			m_girlCtrl.SetAnimFlag("TouchDown", true);
		}
	}

	// handle flap event
	public override void OnAnimationEventFired(string paramName)
	{
		switch (paramName)
		{
			case "FlapEvent":
				// Counted once per animation event, not per state entry.
				m_girlCtrl.CurrentFlap++;
				// on flap event, fire wing flap event for audio etc
				GameEventManager.Instance.FireEvent(GameEvent.WingFlap, null,
					GameEventManager.DefaultGameEventArgs);
				break;
		}
	}
}
