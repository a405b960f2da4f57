/*
 * Animator state for a teeter-totter swing. It freezes the animator speed and, once the transition
 * in has finished, drives the clip position each update from the platform's movement timer, then
 * restores normal speed on exit.
 */
using UnityEngine;

public class SpiritTeeterTotterMoveState : AnimState
{
	protected SpiritTeeterTotter m_spiritPlat;

	public SpiritTeeterTotterMoveState(GameObject obj):base(obj)
	{
		m_spiritPlat = m_target.GetComponent<SpiritTeeterTotter>();
	}


	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_spiritPlat.SetAnimFlag(SpiritTeeterTotter.PARAM_LEFT_DOWN, false);
		m_spiritPlat.SetAnimFlag(SpiritTeeterTotter.PARAM_RIGHT_DOWN, false);
		// UpdateTeeterMovement does nothing until this flag is set, so the swing progress starts
		// only once this state's transition begins.
		m_spiritPlat.TeeterMoving = true;
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		
		// halt animation and let s derive the animation progress
		m_spiritPlat.SetAnimSpeed(0.0f);
	}
	
	public override bool OnUpdate()
	{
		base.OnUpdate();


		// compute proper animation position
		if(m_inTransition == false)
		{
			m_spiritPlat.UpdateTeeterMovement();
		}

		return true;
	}
	
	public override void OnExitTransition()
	{
		base.OnExitTransition();

		m_spiritPlat.SetAnimSpeed(1.0f);
	}
}
