/*
 * Leaving the cuddle: OnEnter resumes path following and the controller, and OnExit re-enables the
 * backup check that the intro turned off.
 */
using UnityEngine;


public class FoxWindCuddleOutroState : FoxAnimState
{

	public FoxWindCuddleOutroState(GameObject obj)
		: base(obj)
	{

	}

	public override void OnEnter()
	{
		base.OnEnter();

		m_foxCtrl.FollowPath(true);
		m_foxCtrl.CharController.Bypass = false;
	}

	public override void OnExit()
	{
		base.OnExit();

		m_foxCtrl.CharController.IgnoreBackupCheck = false;
	}

}
