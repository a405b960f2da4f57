/*
 * Scoot-back state that clears the ScootBack flag when its transition begins.
 */
using UnityEngine;

public class FoxScootBackState : FoxAnimState
{
	
	public FoxScootBackState(GameObject obj)
		: base(obj)
	{
		
	}
	
	public override void OnEnterTransition()
	{
		base.OnEnterTransition();
		
		m_foxCtrl.SetAnimFlag("ScootBack", false);
	}
}
