/*
 * Clears InWindCoverPosition when the rise out of a wind grab exits.
 */
using UnityEngine;

public class GirlWindGrabRiseState : GirlAnimState
{
	// Constructor
	public GirlWindGrabRiseState(GameObject obj) : base(obj)
	{
	}

	public override void OnExit()
	{
		base.OnExit();
		m_girlCtrl.InWindCoverPosition = false;
	}
}
