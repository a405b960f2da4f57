/*
 * Petting state without the lock event: path following and orientation are off from entry to exit,
 * the cuddle target is matched once settled, and SimplePet clears as exit begins.
 */
using UnityEngine;

public class FoxSimplePettingState : FoxAnimState
{
	public FoxSimplePettingState( GameObject obj ) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		m_foxCtrl.FollowPath(false);
		m_foxCtrl.OrientToPath(false);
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
		m_foxCtrl.SetAnimFlag("SimplePet",false);
	}

	public override void OnExit()
	{
		base.OnExit();
		m_foxCtrl.FollowPath(true);
		m_foxCtrl.OrientToPath(true);
	}
}
