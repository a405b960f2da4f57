using UnityEngine;

/// <summary>
/// The bear shakes the water off its fur (lightly or heavily).
/// </summary>
public class BearWaterShakeState : BearAnimState
{
	public BearWaterShakeState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_WATER_SHAKE_LIGHT, false);
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_WATER_SHAKE_HEAVY, false);
	}
}
