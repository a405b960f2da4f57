/*
 * Pushed back off a ledge into a fall. The entry transition clears Drop, sets the pushback flags,
 * disables reaching, switches to root motion with motion validation off, and starts a jump
 * trajectory from the current position. Every update adjusts the collider and checks for floor
 * before the base update. OnExit turns validation back on and clears InLedgePushbackAnimation.
 */
using UnityEngine;

public class FoxLedgePushBackState : FoxAnimState
{
	
	public FoxLedgePushBackState(GameObject obj)
		: base(obj)
	{
		
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_foxCtrl.SetAnimFlag("Drop", false);

		m_foxCtrl.FallWasFromPushBack = true;
		m_foxCtrl.LedgePushBack = true;
		m_foxCtrl.AllowReaching = false;

		m_foxCtrl.CharController.Bypass = false;
		m_foxCtrl.RootMotionEnabled = true;
		m_foxCtrl.CharController.DoMotionValidation = false;

		m_animCtrl.InitialJumpPosition = m_animCtrl.transform.position;

		// Both velocities are zeroed before AddJumpTrajectory, so the trajectory is added with no
		// initial velocity from the position just recorded.
		m_foxCtrl.TrajectoryVelocityX = 0f;
		m_foxCtrl.TrajectoryVelocityY = 0f;

		m_animCtrl.AddJumpTrajectory();

		m_foxCtrl.InLedgePushbackAnimation = true;

		EventLogger.Instance.Log(
			EventLogger.EventType.Animation,
			m_animCtrl.gameObject,
			"Pushback State Enter Trans");
	}
	
	public override void OnEnter()
	{
		base.OnEnter();

		m_foxCtrl.AdjustCharacterCollider(true, true, true, true);

		EventLogger.Instance.Log(
			EventLogger.EventType.Animation,
			m_animCtrl.gameObject,
			"Pushback State Enter");
	}

	public override bool OnUpdate()
	{
		m_foxCtrl.AdjustCharacterCollider(true, true, true, true);
		m_foxCtrl.CheckFloorOnLedgePushBack();

		return base.OnUpdate();
	}


	public override void OnExit()
	{
		base.OnExit();

		// FallWasFromPushBack and LedgePushBack stay set after exit; FoxWallScrambleState clears
		// them.
		m_foxCtrl.CharController.DoMotionValidation = true;

		m_foxCtrl.InLedgePushbackAnimation = false;

		EventLogger.Instance.Log(
			EventLogger.EventType.Animation,
			m_animCtrl.gameObject,
			"Pushback State Exit");
	}
}
