/*
 * Adze-pulling state with no behaviour beyond GirlAnimState.
 */
using UnityEngine;

public class GirlPullAdzeState : GirlAnimState
{
	public GirlPullAdzeState(GameObject obj) : base(obj)
	{
	}
}
