/*
 * Shared knockback behaviour. On the entering transition, it leaves bola aiming if a BolaAttack
 * component exists. It also tears down ladder and rope use and enables quadruped rotation
 * adjustment. That adjustment runs each update after the transition and is switched off again in
 * the exiting transition.
 */
using UnityEngine;

public class GirlKnockbackState : CharacterKnockbackState
{
	// Components
	protected	GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlKnockbackState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	// Overridden commands

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		BolaAttack bola = m_girlCtrl.GetComponent<BolaAttack>();
		// Unity's bool conversion treats a missing component as false, so characters without a
		// bola skip this block.
		if(bola)
		{
			// Exit bola-aiming mode.
			m_girlCtrl.SetAnimFlag("BolaDeploy", false);
			m_girlCtrl.BolaAimMode = false;
			bola.CleanUp();
		}

		m_girlCtrl.CleanUpLadder(false);
		m_girlCtrl.CleanUpRope(false);
		m_girlCtrl.ShouldAdjustQuadrupedRotation = true;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		if(!m_inTransition)
			m_girlCtrl.AdjustQuadrupedRotation();

		return true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();

		m_girlCtrl.QuadrupedRotationInProgress = false;
		m_girlCtrl.ShouldAdjustQuadrupedRotation = false;
	}

	public override void OnAnimationEventFired(string paramName)
	{
		// Pass the command along...
		base.OnAnimationEventFired(paramName);

		switch(paramName)
		{
			case "KnockbackRagdoll":
				break;
		}
	}
}
