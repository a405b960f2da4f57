/*
 * Landing state that clears WallScramble when its transition begins; its controller is cast from
 * m_quadrupedCtrl.
 */
using UnityEngine;


public class FoxJumpLandState : QuadrupedJumpLandState
{

	protected FoxAnimController m_foxCtrl;
	
	public FoxJumpLandState(GameObject obj)
		: base(obj)
	{
		m_foxCtrl = m_quadrupedCtrl as FoxAnimController;
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		
		m_foxCtrl.SetAnimFlag("WallScramble", false);
	}
}
