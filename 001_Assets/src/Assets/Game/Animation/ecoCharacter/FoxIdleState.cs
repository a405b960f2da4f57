/*
 * Grounded idle state for the fox. On each update after the base, a jump request becomes
 * DiveFromBoat when a boat dive is possible and Jump otherwise, and a special request sets Hunker
 * when hunkering is allowed and bracing is intact. Outside transitions, a special request while
 * CanHunt is set also fires a Stalk event and sets Stance; without it the fox may sit, or has its
 * facing and turn checked. OnEnter re-allows ledge wall jumps and clears Cuddle.
 */
using UnityEngine;





public class FoxIdleState : QuadrupedIdleState
{

	protected FoxAnimController m_foxCtrl;
	
	public FoxIdleState(GameObject obj)
		: base(obj)
	{
		m_foxCtrl = m_animCtrl as FoxAnimController;
	}

	public override void OnEnter()
	{
		base.OnEnter();

		m_foxCtrl.ProhibitLedgeWallJump = false;
		m_foxCtrl.SetAnimFlag("Cuddle", false);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		if (m_foxCtrl.CanJump())
		{
			if (m_foxCtrl.CanDiveFromBoat())
			{
				m_foxCtrl.SetAnimFlag("DiveFromBoat", true);
			}
			else
			{
				m_foxCtrl.SetAnimFlag("Jump", true);	
			}
		}
		else if (m_foxCtrl.m_canHunkerDown && !m_foxCtrl.ProhibitHunkerDown && !m_foxCtrl.BracingRemoved
			&& m_foxCtrl.InputProxy.IsSpecialRequested())
		{
			m_foxCtrl.SetAnimFlag("Hunker", true);
		}

		if (!m_inTransition)
		{

			if (m_foxCtrl.CanHunt && m_foxCtrl.InputProxy.IsSpecialRequested())
			{
				m_foxCtrl.FireHuntingEvent(HuntingEventType.Stalk);
				m_foxCtrl.SetAnimFlag("Stance", true);
			}
			else
			{

				if (m_foxCtrl.IsTimeToSit())
				{
					m_foxCtrl.ToggleSit();
					// Returning right after ToggleSit skips the facing and turn checks for this
					// frame.
					return true;
				}

				m_foxCtrl.EnsureProperFacingDirection();
				m_foxCtrl.CheckForTurn(true);
			}
		}
		else if (m_foxCtrl.IsInIdleMotionTransition())
		{
			// During a transition, facing and turns are still corrected when the controller
			// reports an idle-motion transition.
			m_foxCtrl.EnsureProperFacingDirection();
			m_foxCtrl.CheckForTurn(true);
		}

		return true;
	}

}
