using UnityEngine;

public class GirlWindGrabIdleState : GirlAnimState
{
	// Constructor
	public GirlWindGrabIdleState(GameObject obj) : base(obj)
	{
	}

	// Overrides

	public override void OnEnter()
	{
		base.OnEnter();

		// Reset the 'spun' flag, so animation would be allowed again.
		m_girlCtrl.WindGrabSpun = false;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		// Target matching runs every frame, including during transitions.
		m_girlCtrl.MatchWindGrabTarget();

		return true;
	}
}
