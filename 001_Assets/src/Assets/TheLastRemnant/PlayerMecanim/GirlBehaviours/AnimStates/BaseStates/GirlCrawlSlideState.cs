/*
 * Slide variant that adjusts quadruped rotation after the inherited slide update.
 */
using UnityEngine;

public class GirlCrawlSlideState : GirlSlideState
{
	public GirlCrawlSlideState(GameObject obj) : base(obj)
	{
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		m_girlCtrl.AdjustQuadrupedRotation();

		return true;
	}
}
