/*
 * Swim idle states for the fox boy. The base state clears the uprighting flag and starts the
 * land-ignore grace window on entry, then each settled frame checks uprighting and idle sway,
 * listens for wind hunker input and fidgets; exit fades the fidget layer and stops sway. The
 * derived state also allows encouragement while active and starts an interaction whenever one is
 * possible.
 */
using UnityEngine;

public class FoxBoySwimIdleBaseState : CharacterSwimIdleState
{
	//-- References --
	protected FoxBoyAnimController m_foxBoyCtrl = null;

	public FoxBoySwimIdleBaseState( GameObject obj ) : base(obj)
	{
		m_foxBoyCtrl = m_animCtrl as FoxBoyAnimController;
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_foxBoyCtrl.OrientingToUpright = false;
		m_foxBoyCtrl.StartIgnoringLand();
	}

	public override void OnEnter()
	{
		base.OnEnter();
		m_foxBoyCtrl.StartFidgetTimer();
	}

	public override bool OnUpdate()
	{
		m_foxBoyCtrl.ListenForWindHunker();

		if (!m_inTransition)
		{
			m_foxBoyCtrl.CheckForUprighting();
			m_foxBoyCtrl.AdjustSwimIdleSway();
		}
		else
		{
			m_foxBoyCtrl.OrientingToUpright = false;
		}
		// A triggered fidget ends this update early with false, skipping the upright rotation and
		// the base update.
		if (m_foxBoyCtrl.CheckForFidget())
		{
			return false;
		}
		if (m_foxBoyCtrl.OrientingToUpright)
		{
			m_foxBoyCtrl.SetUprightWaterRotation(m_animCtrl.m_treadOrientSpeed);
		}
		base.OnUpdate();
		return true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
		m_foxBoyCtrl.FadeFidgetLayer(false);
		m_foxBoyCtrl.StopSwimIdleSwayTimer();
	}

	public override void OnExit()
	{
		base.OnExit();
		m_foxBoyCtrl.LockFidget = false;
		m_foxBoyCtrl.StopFidgetTimer();
	}
}

public class FoxBoySwimIdleState : FoxBoySwimIdleBaseState
{
	public FoxBoySwimIdleState( GameObject obj ) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_foxBoyCtrl.CanEncourage = true;
		m_foxBoyCtrl.AnimationIsInteraction = false;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		// Interaction starts straight from idle each frame the spirit activator can influence.
		if (m_foxBoyCtrl.CanInteract)
		{
			m_foxBoyCtrl.DoInteract(true);
		}
		return true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
		m_foxBoyCtrl.CanEncourage = false;
	}
}
