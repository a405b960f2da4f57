/*
 * Dig state that clears the BasicDig flag when its transition begins.
 */
using UnityEngine;


public class FoxBasicDigState : FoxAnimState
{
	
	public FoxBasicDigState(GameObject obj)
		: base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		
		m_foxCtrl.SetAnimFlag("BasicDig", false);
	}
}
