/*
 * Jump fall state that, after the base handling, checks each capsule hit for a wall scramble
 * unless a transition is under way.
 */
using UnityEngine;


public class FoxJumpFallState : CharacterJumpFallState
{
	
	protected FoxAnimController m_foxCtrl;
	
	public FoxJumpFallState(GameObject obj)
		: base(obj)
	{
		m_foxCtrl = m_animCtrl as FoxAnimController;
	}

	public override void OnCapsuleHit(ActorControllerHit hit)
	{
		base.OnCapsuleHit(hit);

		if (!m_inTransition)
		{
			m_foxCtrl.CheckForWallScramble(hit);
		}
	}


}
