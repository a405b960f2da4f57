using UnityEngine;

/// <summary>
/// The bear roars and turns around in combat: the turn starts with the combat turn event of the animation and spins
/// the bear by hand over the rest of the state.
/// </summary>
public class BearCombatTurnState : BearAnimState
{
	public BearCombatTurnState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_bearCtrl.SetAnimFlag(BearAnimController.PARAM_ROAR_TURN, false);
		m_bearCtrl.DoingBearTurn = false;
		m_bearCtrl.TurnPoint = m_bearCtrl.TurnCenterPoint;
		m_bearCtrl.TurnAxis = m_bearCtrl.transform.up;
		m_bearCtrl.TurnAroundCapsuleCenter = true;
		m_bearCtrl.TurnIsCurrentAnimationState = false;
		m_bearCtrl.ResetCumulativeTurn();
	}

	public override void OnEnter()
	{
		base.OnEnter();
		m_bearCtrl.TurnIsCurrentAnimationState = true;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		if (m_bearCtrl.DoingBearTurn)
		{
			m_bearCtrl.Turn(m_bearCtrl.m_roarTurnPct);
		}
		return true;
	}

	public override void OnAnimationEventFired(string paramName)
	{
		base.OnAnimationEventFired(paramName);
		if (paramName == BearAnimController.EVENT_COMBAT_TURN)
		{
			m_bearCtrl.DoingBearTurn = true;
		}
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
		if (m_bearCtrl.DoingBearTurn)
		{
			m_bearCtrl.DoingBearTurn = false;
			m_bearCtrl.ToggleFacingDirection();
		}
		m_bearCtrl.ResetCumulativeTurn();
	}
}
