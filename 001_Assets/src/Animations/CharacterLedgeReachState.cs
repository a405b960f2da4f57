/*
 * Moves the character into a ledge reach. Entering sets the HangApproach blend, stops path
 * following and the controller, and starts the reach. Updates keep matching the hang target and
 * clear the AllowReaching flag once no target remains.
 */
using UnityEngine;

public class CharacterLedgeReachState : CharacterAnimState
{
	public CharacterLedgeReachState(GameObject obj) : base(obj)
	{

	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_animCtrl.SetAnimFlag("Reach", false);
		m_animCtrl.SetAnimFlag("Hang", false);

		float apr = 0.0f;
		if(m_animCtrl.LedgeApproachBelow)
		{
			// Approaching from below scales with speed: speed 2 and angle 0.25 give 0.5.
			// Approaching from above is always 1.
			apr = m_animCtrl.CurrentAbsSpeed * m_animCtrl.m_ledgeApproachBelowAngle;
		}
		else
		{
			apr = 1f;
		}
		m_animCtrl.SetAnimFloat("HangApproach", apr);

		m_animCtrl.FollowPath(false);
		m_animCtrl.CharController.Bypass = true;
		m_animCtrl.StartLedgeReach();
		m_animCtrl.DoingLedgeReach = true;
		m_animCtrl.OverrideSpeed = -1f;
		m_animCtrl.IsJumping = false;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		if(m_animCtrl.HangTargetObject == null)
		{
			m_animCtrl.SetAnimFlag("AllowReaching", false);
		}

		m_animCtrl.MatchHangReachTarget();

        return true;
	}
}
