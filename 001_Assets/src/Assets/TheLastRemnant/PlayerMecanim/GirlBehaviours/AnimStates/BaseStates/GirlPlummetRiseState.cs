/*
 * Recovery from a plummet. After the entering transition, it checks for knockback collision while
 * grounded with a positive crouch rotation factor. On each update where a jump is possible, it
 * also raises the animation speed by a fixed increment. OnExit restores speed 1 and clears
 * PlummetHeight. The PlummetStanding event stops slippery drift and quadruped rotation.
 */
using UnityEngine;

public class GirlPlummetRiseState : CharacterPlummetRiseState
{
	// Components
	protected GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlPlummetRiseState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();

		m_girlCtrl.ShouldAdjustQuadrupedRotation = true;
	}

	public override void OnExit()
	{
		base.OnExit();

		m_girlCtrl.SetAnimFloat("PlummetHeight", 0.0f);
		m_girlCtrl.SetAnimSpeed(1.0f);
		m_girlCtrl.QuadrupedRotationInProgress = false;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		if(!m_inTransition)
		{
			if(m_girlCtrl.CharController.IsGrounded && m_girlCtrl.GetAnimFloat("CrouchRotationFactor") > 0.0f)
				m_girlCtrl.CheckForKnockbackCollision();

			if(m_girlCtrl.CanJump())
			{
				// Speed accumulates across updates; for example, 1.0 with an increment of 0.1
				// reaches 1.3 after three such updates, until OnExit resets it to 1.
				float speed = m_girlCtrl.GetAnimSpeed();
				m_girlCtrl.SetAnimSpeed(speed + m_girlCtrl.m_knockbackRecoveryIncrement);
			}
		}
		else if(m_isActive)
			m_animCtrl.ResetQuadrupedRotation(false);

		return true;
	}

	public override void OnAnimationEventFired(string paramName)
	{
		// Pass the command along...
		base.OnAnimationEventFired(paramName);

		switch(paramName)
		{
			case "PlummetStanding":
				m_girlCtrl.SlipperyMotionType = SlipperyDriftType.Ignore;
				m_girlCtrl.QuadrupedRotationInProgress = false;
				m_girlCtrl.ShouldAdjustQuadrupedRotation = false;
				break;
		}
	}
}
