/*
 * Wind state with no fox behaviour beyond the shared base.
 */
using UnityEngine;

public class FoxWindAnytimeState : FoxAnimState
{
	
	public FoxWindAnytimeState(GameObject obj)
		: base(obj)
	{

	}
	
}
