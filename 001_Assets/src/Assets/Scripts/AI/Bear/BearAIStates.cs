/*
 * Bear FSM states that hand their work to BearAI, each caching m_predatorAI cast to BearAI when it
 * is built. Victory locks the FSM on entry and holds the bear still while it roars, death plays
 * the death animation, and stalk forwards enter, update and arrival to BearAI's stalk methods.
 */
using UnityEngine;

public class BearAIVictoryState : PredatorAIVictoryState
{
    public BearAIVictoryState(int stateId, GameObject obj) : base(stateId, obj)
    {
        m_bearAI = m_predatorAI as BearAI;
    }

	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);
        m_bearAI.LockFSM = true;
	}

    public override void OnUpdate()
    {
        // While roaring, destinations are cleared and movement is stopped on every update; the
        // base victory logic runs only until SetGore sets FinishedKillRoar.
        if (m_bearAI.RoarInsteadOfGore)
        {
            m_bearAI.ResetDestinations();
            m_bearAI.StopMoving();
        }

        if (!m_bearAI.FinishedKillRoar)
        {
            base.OnUpdate();
        }
    }

    protected BearAI m_bearAI;
}

public class BearAIDeathState : PredatorAIState
{
    public BearAIDeathState(int stateId, GameObject obj) : base(stateId, obj)
    {
        m_bearAI = m_predatorAI as BearAI;
    }

	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);
        m_bearAI.PlayDeathAnimation();
	}

    protected BearAI m_bearAI;
}

public class BearAIStalkState : PredatorAIState
{
    public BearAIStalkState(int stateId, GameObject obj) : base(stateId, obj)
    {
        m_bearAI = m_predatorAI as BearAI;
    }

    public override void OnEnter(int previousStateID = -1)
    {
        base.OnEnter(previousStateID);
        m_bearAI.BeginStalking();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        m_bearAI.UpdateStalking();
    }

    public override void OnReachedDestination(bool arriving)
    {
        base.OnReachedDestination(arriving);
        // Base handling always runs, but only a real arrival advances the stalk pattern.
        if (arriving)
        {
            m_bearAI.OnReachStalkDestination();
        }
    }

    protected BearAI m_bearAI;
}
