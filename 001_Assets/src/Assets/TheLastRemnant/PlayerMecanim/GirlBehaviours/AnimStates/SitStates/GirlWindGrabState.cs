/*
 * Marks the wind cover position as soon as the transition into the grab begins.
 */
using UnityEngine;

public class GirlWindGrabState : GirlAnimState
{
	// Constructor
	public GirlWindGrabState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_girlCtrl.InWindCoverPosition = true;
	}
}
