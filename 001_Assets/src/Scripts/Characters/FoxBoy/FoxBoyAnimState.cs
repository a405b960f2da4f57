/*
 * Base for fox boy animation states, caching the controller typed as FoxBoyAnimController.
 */
using UnityEngine;

public class FoxBoyAnimState : GirlAnimState
{
	protected FoxBoyAnimController m_foxBoyCtrl = null;

	public FoxBoyAnimState( GameObject obj ) : base(obj)
	{
		m_foxBoyCtrl = m_girlCtrl as FoxBoyAnimController;
	}
}
