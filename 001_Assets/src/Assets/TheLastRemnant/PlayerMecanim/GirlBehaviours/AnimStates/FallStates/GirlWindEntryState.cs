/*
 * Wind entry state that adds no behaviour beyond the typed controller from GirlAnimState.
 */
using UnityEngine;

public class GirlWindEntryState : GirlAnimState
{
	public GirlWindEntryState(GameObject obj) : base(obj)
	{
	}
}
