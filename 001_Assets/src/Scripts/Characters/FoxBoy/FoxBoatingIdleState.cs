/*
 * Boating idle: pauses path following on entry, matches the boat's position each settled frame,
 * and resumes path following when the exit transition starts.
 */
using UnityEngine;

public class FoxBoatingIdleState : FoxIdleState
{
	public FoxBoatingIdleState( GameObject obj ) : base(obj)
	{
	}

	public override void OnEnter()
	{
		base.OnEnter();
		m_foxCtrl.FollowPath(false);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();
		if (!m_inTransition)
		{
			m_foxCtrl.MatchBoatPosition();
		}
		return true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
		m_foxCtrl.FollowPath(true);
	}
}
