/*
 * Carry variant that clears the LedgeBrink flag both when its entering transition starts and again
 * on exit.
 */
using UnityEngine;

public class GirlCarryBrinkState : GirlCarryState
{
	// Constructor
	public GirlCarryBrinkState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_girlCtrl.SetAnimFlag("LedgeBrink", false);
	}

	public override void OnExit()
	{
		base.OnExit();
		m_girlCtrl.SetAnimFlag("LedgeBrink", false);
	}
}
