using UnityEngine;

/// <summary>
/// The bear braces against the wind for a long while (entry and loop).
/// </summary>
public class BearBraceLongState : BearAnimState
{
	public BearBraceLongState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_BRACE_LONG, false);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		if (m_bearCtrl.CheckForFalling())
		{
			return false;
		}
		return true;
	}
}
