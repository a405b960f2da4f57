/*
 * Petting state that stops path following and orientation on entry, keeps the fox matched to the
 * cuddle target once the transition ends, and restores path control on exit.
 */
using UnityEngine;

public class FoxPettingState : FoxAnimState
{
	public FoxPettingState( GameObject obj ) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_foxCtrl.FollowPath(false);
		m_foxCtrl.OrientToPath(false);
		m_foxCtrl.DoImmediateCuddleMatch = false;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		if (!m_inTransition)
		{
			m_foxCtrl.MatchCuddleTarget();
		}
		return true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
		m_foxCtrl.SetAnimFlag("Pet",false);
		m_foxCtrl.ToggleFacingDirection();
	}

	public override void OnExit()
	{
		base.OnExit();
		m_foxCtrl.FollowPath(true);
		m_foxCtrl.OrientToPath(true);
		m_foxCtrl.DoImmediateCuddleMatch = false;
	}

	/// <summary>
	/// The EventPetLock animation event switches on immediate cuddle matching; entry and exit both
	/// reset it to false.
	/// </summary>
	public override void OnAnimationEventFired(string paramName)
	{
		switch( paramName )
		{
		case "EventPetLock":
			{
				m_foxCtrl.DoImmediateCuddleMatch = true;
				break;
			}
		}
	}
}
