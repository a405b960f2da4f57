/*
 * Consumes the RemoveAdze animator flag as the transition into this state begins.
 */
using UnityEngine;

public class GirlRemoveAdzeState : GirlAnimState
{
	public GirlRemoveAdzeState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		m_girlCtrl.SetAnimFlag("RemoveAdze", false);
	}
}
