using UnityEngine;

public class GirlJumpStartState : CharacterJumpStartState
{
	// Components
	protected GirlAnimController	m_girlCtrl;

	// Constructor
	public GirlJumpStartState(GameObject obj) : base(obj)
	{
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}

	// Overridden commands

	public override void OnEnterTransition()
	{
		base.OnEnterTransition();

		// Clean any ladder objects that might have survived from a previous state.
		m_girlCtrl.CleanUpLadderObjects();

		// Fire event.
		GameEventManager.Instance.FireEvent(GameEvent.Jump, null, GameEventManager.DefaultGameEventArgs);
	}

	public override bool OnUpdate()
	{
		base.OnUpdate();

		// Ends any push or pull every frame of the jump start, transitions included.
		m_girlCtrl.EndPushPull();

		return true;
	}
}
