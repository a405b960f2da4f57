/*
 * Animator states for drowning, the bola deploy, aim and throw sequence, and pushing or pulling an
 * object. The drown state only turns hand-splash animation events into HandSplash calls. The bola
 * states share BolaAimMode and ValidBolaAnimState on the controller: deploy shows the dangler, aim
 * turns aim mode on and shows the spinner, and throw starts the throw and fires on the "BolaFire"
 * event. Each returns false from OnUpdate when CheckForFalling reports a fall. Push and pull flag
 * the character as holding and interacting on entry, and restore the character controller's motion
 * settings on exit once no object is held.
 */
using UnityEngine;
using Ash;

public class HumanoidDrownState : CharacterDrownState
{
	protected HumanoidAnimController m_humanCtrl;
	public HumanoidDrownState(GameObject obj ) : base(obj )
	{	
		// The "as" cast leaves m_humanCtrl null if the controller is not a HumanoidAnimController.
		m_humanCtrl = m_animCtrl as HumanoidAnimController;
	}
	
		
	public override void OnAnimationEventFired(string paramName)
	{
		switch(paramName)
		{
			case "HandSplashRight":
				// HandSplash takes true for the left hand and false for the right.
				m_humanCtrl.HandSplash(false);
				break;
				
			case "HandSplashLeft":
				m_humanCtrl.HandSplash(true);
				break;
		}
	}
}

public class HumanoidBolaDeployState : HumanoidAnimState
{
	public HumanoidBolaDeployState( GameObject obj ) : base(obj)
	{
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		
		m_humanCtrl.BolaAimMode = false;
		m_humanCtrl.ValidBolaAnimState = true;
		m_humanCtrl.SetAnimFlag("BolaAimHadRested", false);
		
		if (m_humanCtrl.BolaAttackComponent)
		{
			m_humanCtrl.BolaAttackComponent.DisplayDangler(true);
			m_humanCtrl.BolaAttackComponent.AnimateDangler(true);
			
			// Deploying while moving faster than 0.1 sets RequireMoveStickRest, which stops the
			// aim state from dropping out of aim on movement.
			if (m_humanCtrl.CurrentAbsSpeed > 0.1f)
			{
				m_humanCtrl.BolaAttackComponent.RequireMoveStickRest = true;
			}
		}
	}
	
	public override bool OnUpdate()
	{
		base.OnUpdate();
		
		// Deploy and throw check for falling only outside the blend; the aim state checks even
		// while blending.
		if (!m_inTransition && m_animCtrl.CheckForFalling())
		{
			m_humanCtrl.BolaAimMode = false;
			return false;
		}
		
		return true;
	}
	
	public override void OnExit()
	{
		base.OnExit();
		
		if (m_humanCtrl.BolaAttackComponent)
		{
			m_humanCtrl.BolaAttackComponent.DisplayDangler(false);
		}
	}
}

public class HumanoidBolaAimState : HumanoidAnimState
{
	public HumanoidBolaAimState( GameObject obj ) : base( obj )
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		
		m_humanCtrl.BolaAimMode = true;
		m_humanCtrl.ValidBolaAnimState = true;
		
		if (m_humanCtrl.BolaAttackComponent)
		{
			m_humanCtrl.BolaAttackComponent.DisplaySpinner(true);
		}
	}
	
	public override bool OnUpdate()
	{
		base.OnUpdate();
		
		if (m_animCtrl.CheckForFalling())
		{
			m_humanCtrl.BolaAimMode = false;
			return false;
		}
		
		// Movement input above 0.1 leaves aim mode and then requires the aim stick to rest, unless
		// a move-stick rest is still pending.
		if (!m_inTransition && m_humanCtrl.BolaAttackComponent && Mathf.Abs(m_humanCtrl.DesiredSpeed) > 0.1f
			&& !m_humanCtrl.BolaAttackComponent.RequireMoveStickRest)
		{
			m_humanCtrl.BolaAimMode = false;
			m_humanCtrl.BolaAttackComponent.RequireAimStickRest = true;
		}
		
		return true;
	}
	
	public override void OnExit()
	{
		base.OnExit();
		
		if (m_humanCtrl.BolaAttackComponent)
		{
			m_humanCtrl.BolaAttackComponent.DisplaySpinner(false);
			// The deploy and aim flags are cleared only when a bola component exists.
			m_humanCtrl.SetAnimFlag("BolaDeploy", false);
			m_humanCtrl.SetAnimFlag("BolaAim", false);
		}
	}
}
public class HumanoidBolaThrowState : HumanoidAnimState
{
	public HumanoidBolaThrowState( GameObject obj ) : base( obj )
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		
		// The throw marks the bola animation state as no longer valid; deploy and aim set it true
		// again.
		m_humanCtrl.ValidBolaAnimState = false;
		m_humanCtrl.SetAnimFlag("BolaThrow", false);
		
		if (m_humanCtrl.BolaAttackComponent)
		{
			m_humanCtrl.BolaAttackComponent.StartThrow();
		}
	}
	
	public override bool OnUpdate()
	{
		base.OnUpdate();
		
		if (!m_inTransition && m_animCtrl.CheckForFalling())
		{
			m_humanCtrl.BolaAimMode = false;
			return false;
		}
		
		return true;
	}
	
	public override void OnAnimationEventFired(string paramName)
	{
		switch(paramName)
		{
			case "BolaFire":
				m_humanCtrl.BolaAimMode = false;
				
				// Fire happens only if the GameObject has a BolaAttack component.
				BolaAttack bola = m_humanCtrl.GetComponent<BolaAttack>();
				
				if (bola)
				{
					bola.Fire();
				}
				break;
		}
	}
}

public class HumanoidPushState : HumanoidAnimState
{
	public HumanoidPushState( GameObject obj ) : base(obj)
	{
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		
		m_humanCtrl.IsHoldingObject = true;
		m_humanCtrl.AnimationIsInteraction = true;
		m_humanCtrl.SetWallStop(false);
		m_humanCtrl.SetAnimFlag("Jump", false);
		m_humanCtrl.SetAnimFlag("Turn", false);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		m_humanCtrl.AdjustCharacterCollider(false, true, true, true);
		
		// Push-back happens only while active, blending, and no longer holding the object; a wall
		// stop is set if CheckForWallStop(1.0f) reports one.
		if (m_isActive && m_inTransition && !m_humanCtrl.IsHoldingObject)
		{
			m_humanCtrl.DoInteractionPushBack();
			
			if (m_humanCtrl.CheckForWallStop(1.0f))
			{
				m_humanCtrl.SetWallStop(true);
			}
		}
		
		return true;
	}
	
	public override void OnExitTransition()
	{
		base.OnExitTransition();
		m_humanCtrl.SetAnimSpeed(1.0f);
		//If we move around a rotator block, we need to make sure this anim flag is off
		m_humanCtrl.SetAnimFlag("LedgeLand", false);
	}
	
	public override void OnExit()
	{
		base.OnExit();
		
		m_humanCtrl.AnimationIsInteraction = false;
		
		PushPullBehavior pushPull = m_humanCtrl.GetComponent<PushPullBehavior>();
		
		// A disabled PushPullBehavior releases the object. If the component is missing,
		// IsHoldingObject keeps its value and the controller settings below are restored only when
		// it is already false.
		if (pushPull != null && !pushPull.enabled)
		{
			m_humanCtrl.IsHoldingObject = false;
		}
		
		if (!m_humanCtrl.IsHoldingObject)
		{
			m_humanCtrl.CharController.DoMotionValidation = true;
			m_humanCtrl.CharController.IgnoreBackupCheck = false;
			m_humanCtrl.CharController.AdjustRootMotionByAngle = true;
		}
	}
}

public class HumanoidPullState : HumanoidAnimState
{
	public HumanoidPullState( GameObject obj ) : base(obj)
	{
	}

	public override void OnEnter()
	{
		base.OnEnter();
		
		m_humanCtrl.IsHoldingObject = true;
		m_humanCtrl.AnimationIsInteraction = true;
		m_humanCtrl.SetWallStop(false);
		m_humanCtrl.SetAnimFlag("Jump", false);
		m_humanCtrl.SetAnimFlag("Turn", false);
	}

	public override bool OnUpdate()
	{
		// Pull only adjusts the collider each update, without the push state's push-back and
		// wall-stop check.
		m_humanCtrl.AdjustCharacterCollider(false, true, true, true);
		return true;
	}
	
	public override void OnExitTransition()
	{
		base.OnExitTransition();
		m_humanCtrl.SetAnimSpeed(1.0f);
		//If we move around a rotator block, we need to make sure this anim flag is off
		m_humanCtrl.SetAnimFlag("LedgeLand", false);
	}
	
	public override void OnExit()
	{
		base.OnExit();
		
		m_humanCtrl.AnimationIsInteraction = false;
		
		// Same release and restore logic as the push state's exit.
		PushPullBehavior pushPull = m_humanCtrl.GetComponent<PushPullBehavior>();
		
		if (pushPull != null && !pushPull.enabled)
		{
			m_humanCtrl.IsHoldingObject = false;
		}
		
		if (!m_humanCtrl.IsHoldingObject)
		{
			m_humanCtrl.CharController.DoMotionValidation = true;
			m_humanCtrl.CharController.IgnoreBackupCheck = false;
			m_humanCtrl.CharController.AdjustRootMotionByAngle = true;
		}
	}
}
