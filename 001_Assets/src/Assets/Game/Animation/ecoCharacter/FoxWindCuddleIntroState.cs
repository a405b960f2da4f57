/*
 * Entering the wind cuddle: it stops path following, bypasses the character controller, ignores
 * the backup check and marks the wind cover position, then matches the cuddle target while active.
 */
using UnityEngine;


public class FoxWindCuddleIntroState : FoxAnimState
{

	public FoxWindCuddleIntroState(GameObject obj)
		: base(obj)
	{
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_foxCtrl.FollowPath(false);
		m_foxCtrl.CharController.IgnoreBackupCheck = true;
		m_foxCtrl.InWindCoverPosition = true;
		m_foxCtrl.CharController.Bypass = true;
		m_foxCtrl.DoImmediateCuddleMatch = false;
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		if (m_isActive)
		{
			m_foxCtrl.MatchCuddleTarget();
		}

		return true;
	}

}
