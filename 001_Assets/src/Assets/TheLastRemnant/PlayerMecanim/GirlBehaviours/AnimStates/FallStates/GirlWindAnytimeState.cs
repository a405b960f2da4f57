/*
 * Wind state that adds no behaviour beyond the typed controller from GirlAnimState.
 */
using UnityEngine;

public class GirlWindAnytimeState : GirlAnimState
{
	public GirlWindAnytimeState(GameObject obj) : base(obj)
	{
	}
}
