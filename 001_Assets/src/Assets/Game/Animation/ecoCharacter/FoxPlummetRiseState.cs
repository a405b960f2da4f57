/*
 * Plummet rise state that resets PlummetHeight on exit to -1, the fall state's default.
 */
using UnityEngine;

public class FoxPlummetRiseState : CharacterPlummetRiseState
{
	protected FoxAnimController m_foxCtrl;
	
	public FoxPlummetRiseState(GameObject obj)
		: base(obj)
	{
		m_foxCtrl = m_animCtrl as FoxAnimController;
	}


	public override void OnExit()
	{
		base.OnExit();

		m_foxCtrl.SetAnimFloat("PlummetHeight", -1f);
	}

}
