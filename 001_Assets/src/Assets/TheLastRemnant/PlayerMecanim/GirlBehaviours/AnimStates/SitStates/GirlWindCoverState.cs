/*
 * Fidget state that routes its entering transition and exit to DoEnterTransition and DoExit.
 */
using UnityEngine;

public class GirlWindCoverState : CharacterFidgetState
{
	public GirlWindCoverState(GameObject obj) : base(obj)
	{
	}

	public override void OnEnterTransition()
	{
		DoEnterTransition();
	}

	public override void OnExit()
	{
		DoExit();
	}
}
