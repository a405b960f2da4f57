/*
 * Ladder top dismount that fires the PullUpOnLadder game event once its entering transition
 * begins.
 */
using UnityEngine;

public class GirlLadderDetachTopState : HumanoidLadderDetachState
{
	// Constructor
	public GirlLadderDetachTopState(GameObject obj) : base(obj)
	{
	}

	// Overridden commands

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		GameEventManager.Instance.FireEvent(GameEvent.PullUpOnLadder, null, GameEventManager.DefaultGameEventArgs);
	}
}
