/*
 * States for the worker loop, each looking up BlizzardManAI on the actor. Adze and shovel run the
 * shared tool timer and then go to TRAVERSE, and their OnExit points the next destination at the
 * other tool. Traverse walks there and enters the matching tool state on arrival. Distracted walks
 * to the shovel spot and converses, pursue stops conversing and goes to victory on arrival, and
 * victory keeps the worker still.
 */
using UnityEngine;

public class BlizzardManAIState : AIState
{
	// Constructor
	public BlizzardManAIState(int stateId, GameObject obj) : base(stateId, obj)
    {
        m_blizManAI = m_actor.GetComponent<BlizzardManAI>();
    }

	protected BlizzardManAI m_blizManAI;
}

public class BlizzardManAdzeAIState : BlizzardManAIState
{
	public BlizzardManAdzeAIState(int stateId, GameObject obj) : base(stateId, obj)
	{
		// Nothing important is done within initialization method.
	}

	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);
		m_blizManAI.StartToolTimer();
		m_blizManAI.PlayToolAnimation(true);
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		if (m_blizManAI.IsToolTimeComplete(true))
		{
			m_blizManAI.StopToolTimer();
			m_blizManAI.GotoState((int)BlizzardManAIStateID.TRAVERSE);
		}
	}

	/// <summary>
	/// OnExit runs on any exit, including an interruption before the timer ends, so the next
	/// destination becomes the shovel either way.
	/// </summary>
	public override void OnExit()
	{
		base.OnExit();
		m_blizManAI.NextDestinationIsAdze = false; // done with adze, go to shovel next
	}
}

public class BlizzardManShovelAIState : BlizzardManAIState
{
	public BlizzardManShovelAIState(int stateId, GameObject obj) : base(stateId, obj)
	{
		// Nothing important is done within initialization method.
	}

	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);

		m_blizManAI.PlayToolAnimation(true);

		// Get a time stamp
		m_blizManAI.StartToolTimer();
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		if (m_blizManAI.IsToolTimeComplete(false))
		{
			m_blizManAI.StopToolTimer();

			// Continue to the traversal state
			m_blizManAI.GotoState((int)BlizzardManAIStateID.TRAVERSE);
		}
	}

	public override void OnExit()
	{
		base.OnExit();

		// Leaving the shovel always points the next trip at the adze spot.
		m_blizManAI.NextDestinationIsAdze = true;
	}
}

public class BlizzardManTraverseAIState : BlizzardManAIState
{
    public BlizzardManTraverseAIState(int stateId, GameObject obj) : base(stateId, obj)
	{
		// Nothing important is done within initialization method.
	}

    /// <summary>
    /// The worker drops its tool first. If NextDestination is null, no move is issued and the state
    /// waits for an arrival event.
    /// </summary>
    public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);

		m_blizManAI.PlayToolAnimation(false);

		// Move to the next tool location
		if (m_blizManAI.NextDestination != null)
		{
			m_blizManAI.ClampSpeed = m_blizManAI.m_traversalSpeed;
			m_blizManAI.ShouldUpdatePath = true;
			m_blizManAI.MoveToPoint(m_blizManAI.NextDestination.position);
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		m_blizManAI.UpdateDestination();
	}

	/// <summary>
	/// The next tool was set by the exit of the previous tool state; for example, leaving ADZE sets
	/// false, so arrival enters SHOVEL. The arriving flag is ignored and base is not called.
	/// </summary>
	public override void OnReachedDestination(bool arriving)
	{
		m_blizManAI.GotoState(m_blizManAI.NextDestinationIsAdze ? (int)BlizzardManAIStateID.ADZE : (int)BlizzardManAIStateID.SHOVEL);
	}
}

public class BlizzardManDistractedAIState : BlizzardManAIState
{
    public BlizzardManDistractedAIState(int stateId, GameObject obj) : base(stateId, obj)
	{
		// Nothing important is done within initialization method.
	}

    public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);

        // Forcing the flag false means the distracted walk always heads for the shovel spot, and a
        // later traverse will head there too unless a tool state exits first.
        m_blizManAI.NextDestinationIsAdze = false;

		// Move to the next tool location
		if (m_blizManAI.NextDestination != null)
		{
			m_blizManAI.ClampSpeed = m_blizManAI.m_traversalSpeed;
			m_blizManAI.ShouldUpdatePath = true;
			m_blizManAI.MoveToPoint(m_blizManAI.NextDestination.position);
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		m_blizManAI.UpdateDestination();
	}

	/// <summary>
	/// Any reached-destination event starts Converse without changing state;
	/// BlizzardManAIPursueState turns it off on entry.
	/// </summary>
	public override void OnReachedDestination(bool arriving)
	{
		m_blizManAI.Converse(true);
	}
}

public class BlizzardManAIPursueState : NonPlayerAIPursueState
{
	public BlizzardManAIPursueState(int stateId, GameObject obj) : base(stateId, obj)
	{
		m_blizManAI = m_nonPlayerAI as BlizzardManAI;
	}

	public override void OnEnter(int previousStateID = -1)
	{
		base.OnEnter(previousStateID);
		m_blizManAI.Converse(false);
		// Raises the speed cap to 1 from the traversal speed that the walking states set, 0.2 by
		// default.
		m_blizManAI.ClampSpeed = 1f;
	}

	public override void OnReachedDestination(bool arriving)
	{
		base.OnReachedDestination(arriving);
		if (arriving)
		{
			m_blizManAI.GotoState((int)BlizzardManAIStateID.VICTORY);
		}
	}

	protected BlizzardManAI m_blizManAI;
}

public class BlizzardManAIVictoryState : BlizzardManAIState
{
	public BlizzardManAIVictoryState(int stateId, GameObject obj) : base(stateId, obj)
	{
		// Nothing important is done within initialization method.
	}

	/// <summary>
	/// StopMoving is called on every update, so no earlier move order can resume while in victory.
	/// </summary>
	public override void OnUpdate()
	{
		base.OnUpdate();
		m_blizManAI.StopMoving();
	}
}
