/*
 * Grounded locomotion for the fox. A false base update ends the frame at once. A jump request
 * becomes Plummet on slippery ground and DiveFromBoat or Jump otherwise, and it ends the frame; a
 * special request can set Hunker. Outside transitions, a missed quick dash while CanHunt is set
 * starts stalking and stops the dash timer; otherwise facing and turns are checked.
 */
using UnityEngine;

public class FoxMotionState : QuadrupedMotionState
{

	protected FoxAnimController m_foxCtrl;

	
	public FoxMotionState(GameObject obj)
		: base(obj)
	{

		m_foxCtrl = m_animCtrl as FoxAnimController;
	}

	public override void OnEnter()
	{
		base.OnEnter();

		m_foxCtrl.ProhibitLedgeWallJump = false;
	}

	public override bool OnUpdate()
	{
		if (base.OnUpdate() == false)
		{
			return false;
		}

		if ( m_foxCtrl.CanJump() )
		{
			// With ground conditions in use, a GroundCondition below m_slipperyWildThreshold, such
			// as 0.2 against 0.3, turns the jump into Plummet.
			if (m_foxCtrl.m_usesGroundConditions && m_foxCtrl.GetAnimFloat("GroundCondition") < m_foxCtrl.m_slipperyWildThreshold)
			{
				m_foxCtrl.SetAnimFlag("Plummet", true);
			}
			else
			{
				if (m_foxCtrl.GetAnimFlag("Jump") == false)
				{
					m_foxCtrl.InitialJumpPosition = m_foxCtrl.transform.position;
				}

				if (m_foxCtrl.CanDiveFromBoat())
				{
					m_foxCtrl.SetAnimFlag("DiveFromBoat", true);
				}
				else
				{
					m_foxCtrl.SetAnimFlag("Jump", true);
					EventLogger.Instance.Log(
						EventLogger.EventType.Animation, 
						m_foxCtrl.gameObject, 
						"Motion Jump (Mecanim Flag)");
				}
			}

			// Returning here skips the hunker, hunting and turn checks on any frame with a jump
			// request.
			return true;
		}
		else if (m_foxCtrl.m_canHunkerDown && !m_foxCtrl.ProhibitHunkerDown && !m_foxCtrl.BracingRemoved
			&& m_foxCtrl.InputProxy.IsSpecialRequested())
		{
			m_foxCtrl.SetAnimFlag("Hunker", true);
		}

		if (!m_inTransition)
		{
			if (m_foxCtrl.CanHunt && m_foxCtrl.QuickDashMissed())
			{
				m_foxCtrl.FireHuntingEvent(HuntingEventType.Stalk);
				m_foxCtrl.SetAnimFlag("Stance", true);
				m_foxCtrl.StopDashTimer();
			}
			else
			{
				m_foxCtrl.EnsureProperFacingDirection();
				m_foxCtrl.CheckForTurn(true);	
			}
		}
		else if (m_foxCtrl.IsInIdleMotionTransition())
		{
			m_foxCtrl.EnsureProperFacingDirection();	
			m_foxCtrl.CheckForTurn(true);
		}

		return true;
	}

}
