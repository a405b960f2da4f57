/*
 * Holds the wind cuddle: while active it keeps matching the cuddle target and clears Cuddle once
 * the absolute DesiredSpeed passes 0.1, so 0.2 clears it but 0.05 does not. Leaving restores path
 * following, the controller and cover position, then the backup check.
 */
using UnityEngine;


public class FoxWindCuddleState : FoxAnimState
{

	public FoxWindCuddleState(GameObject obj)
		: base(obj)
	{

	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		if (m_isActive)
		{
			m_foxCtrl.MatchCuddleTarget();

			if (Mathf.Abs(m_foxCtrl.DesiredSpeed) > 0.1f)
			{
				m_foxCtrl.SetAnimFlag("Cuddle", false);
			}
		}

		return true;
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();

		m_foxCtrl.FollowPath(true);
		m_foxCtrl.CharController.Bypass = false;
		m_foxCtrl.InWindCoverPosition = false;
	}

	public override void OnExit()
	{
		base.OnExit();

		m_foxCtrl.CharController.IgnoreBackupCheck = false;
	}

}
