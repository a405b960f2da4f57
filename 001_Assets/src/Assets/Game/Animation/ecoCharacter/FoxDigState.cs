/*
 * Dig loop state; its update returns true whatever the base returns.
 */
using UnityEngine;


public class FoxDigState : FoxAnimState
{
	
	public FoxDigState(GameObject obj)
		: base(obj)
	{
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		return true;
	}
}
