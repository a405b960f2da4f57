/*
 * Wind entry state with no fox behaviour beyond the shared base.
 */
using UnityEngine;

public class FoxWindEntryState : FoxAnimState
{
	
	public FoxWindEntryState(GameObject obj)
		: base(obj)
	{

	}
	
}
