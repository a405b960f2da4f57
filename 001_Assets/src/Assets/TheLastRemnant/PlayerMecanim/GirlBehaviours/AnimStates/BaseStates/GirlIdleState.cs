/*
 * Idle state that turns input into animator flags after a successful base update. A jump request
 * wins and picks take-off if flying is allowed, a boat dive if possible, or a plain jump. A
 * permitted special request comes next and starts hunkering. Otherwise, while active, it handles
 * oar holding, companion commands, carry collision and turning; while inactive it resets quadruped
 * rotation.
 */
using UnityEngine;

public class GirlIdleState : HumanoidIdleState
{
	// Components
	protected GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlIdleState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	// Overridden commands

	public override void OnEnter()
	{
		base.OnEnter();
		m_girlCtrl.SetAnimFlag("Cuddle", false);
	}

	public override bool OnUpdate()
	{
		// A false base result ends the update early and is passed on to the caller.
		if(!base.OnUpdate())
			return false;

		// Act upon special request.
		if(m_girlCtrl.CanJump())
		{
			if(m_girlCtrl.m_canFly)
				m_girlCtrl.SetAnimFlag("TakeOff", true);
			else if(m_girlCtrl.CanDiveFromBoat())
				m_girlCtrl.SetAnimFlag("DiveFromBoat", true);
			else
				m_girlCtrl.SetAnimFlag("Jump", true);
		}
		else if(m_girlCtrl.m_canHunkerDown && !m_girlCtrl.ProhibitHunkerDown && !m_girlCtrl.BracingRemoved && m_girlCtrl.InputProxy.IsSpecialRequested())
		{
			m_girlCtrl.SetAnimFlag("Hunker", true);
		}
		else if(m_isActive)
		{
			if(m_girlCtrl.IsOnABoat && !m_inTransition && m_girlCtrl.InputProxy.IsSpecialRequested())
				m_girlCtrl.SetAnimFlag("HoldingOar", true);

			if(m_girlCtrl.InputProxy.IsInteractGranted(InteractUsage.CommandCompanion) && !m_inTransition)
				m_girlCtrl.StartCommandGesture();
			// The usage is cleared after the grant check, so a usage set further down is only seen
			// by the next update's check.
			m_girlCtrl.SetInteractUsage(InteractUsage.CommandCompanion, false);

			if(m_girlCtrl.IsCarrying)
				m_girlCtrl.DoCarryCharacterCollision();

			if(!m_inTransition)
			{
				if(m_girlCtrl.IssueCommandPoint != null && m_girlCtrl.InputProxy.IsInteractRequested())
					m_girlCtrl.SetInteractUsage(InteractUsage.CommandCompanion, true);
				else
				{
					m_girlCtrl.EnsureProperFacingDirection();
					m_girlCtrl.CheckForTurn(true);
				}
			}
		}
		else m_girlCtrl.ResetQuadrupedRotation(false);

		// Facing and turn checks also run during an idle/motion transition, even when the jump or
		// hunker branch was taken.
		if(m_girlCtrl.IsInIdleMotionTransition())
		{
			m_girlCtrl.EnsureProperFacingDirection();
			m_girlCtrl.CheckForTurn(true);
		}

		return true;
	}

	public override void OnAnimationEventFired(string paramName)
	{
		switch(paramName)
		{
			case "Breath":
				break;
		}
	}
}
