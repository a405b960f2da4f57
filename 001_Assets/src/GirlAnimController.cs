/*
 * Defines animation states for the girl character. The fidget states react to entering or leaving
 * petting and hoodie fidgets by raising events on the controller or by clearing animator flags.
 * The rowing states check oar deployment on each update and read the interact input to set or
 * clear the "Paddle" flag. The forward and reverse stroke states, on each update, also push force
 * into the current boat, scaled by the animator's "PaddleStrength" value.
 */
using UnityEngine;

public class GirlPettingBeckonFidgetState : CharacterFidgetState
{
    /// <summary>
    /// Null when the shared controller is not a GirlAnimController; every override below
    /// dereferences it without a check, so these states need that controller type.
    /// </summary>
    protected GirlAnimController m_girlCtrl; // typed shortcut to the controller

    public GirlPettingBeckonFidgetState(GameObject obj) : base(obj)
    {
        m_girlCtrl = m_animCtrl as GirlAnimController;
    }

    public override void OnExit()
    {
        DoExit();
        // The event is raised after DoExit has run, with a true flag and no extra payload, to mark
        // that petting took place.
        if (m_girlCtrl.PettingOccurred != null)
            m_girlCtrl.PettingOccurred(m_girlCtrl, new InteractionArgs(null, true));
    }
}

public class GirlPettingFidgetState : CharacterFidgetState
{
    protected GirlAnimController m_girlCtrl; // typed shortcut to the controller

    public GirlPettingFidgetState(GameObject obj) : base(obj)
    {
        m_girlCtrl = m_animCtrl as GirlAnimController;
    }

    public override void OnEnterTransition()
    {
        DoEnterTransition();
        // Pet is reset once the enter transition starts, so the flag has to be set again before
        // another request can be seen.
        m_girlCtrl.SetAnimFlag("Pet", false);
    }
}

public class GirlSimplePettingFidgetState : CharacterFidgetState
{
    protected GirlAnimController m_girlCtrl; // typed shortcut to the controller

    public GirlSimplePettingFidgetState(GameObject obj) : base(obj)
    {
        m_girlCtrl = m_animCtrl as GirlAnimController;
    }

    public override void OnEnterTransition()
    {
		base.OnEnterTransition();
		// The same event is raised with true on the enter transition and with false on the exit
		// transition, so listeners get a start and end pair for each visit.
		if (m_girlCtrl.SimplePettingOccurred != null)
            m_girlCtrl.SimplePettingOccurred(m_girlCtrl, new InteractionArgs(null, true));
	}

	public override void OnExitTransition()
	{
		base.OnExitTransition();
		if (m_girlCtrl.SimplePettingOccurred != null)
            m_girlCtrl.SimplePettingOccurred(m_girlCtrl, new InteractionArgs(null, false));
	}
}


public class GirlHoodieWaitingFidgetState : CharacterFidgetState
{
    protected GirlAnimController m_girlCtrl; // typed shortcut to the controller

    public GirlHoodieWaitingFidgetState(GameObject obj) : base(obj)
    {
        m_girlCtrl = m_animCtrl as GirlAnimController;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // This event is raised on entering the state proper, not at the start of its transition.
        if (m_girlCtrl.SupriseRequestOccurred != null)
            m_girlCtrl.SupriseRequestOccurred(m_girlCtrl, new GameEventArgs());
    }

    public override void OnExit()
    {
        DoExit();
    }
}

public class GirlHoodieSurpriseFidgetState : CharacterFidgetState
{
    protected GirlAnimController m_girlCtrl; // typed shortcut to the controller

    public GirlHoodieSurpriseFidgetState(GameObject obj) : base(obj)
    {
        m_girlCtrl = m_animCtrl as GirlAnimController;
    }

    public override void OnEnterTransition()
    {
        DoEnterTransition();
        m_girlCtrl.SetAnimFlag("FidgetSurprise", false);
    }
}



public class GirlBoatingPaddleState : GirlAnimState
{
    public GirlBoatingPaddleState(GameObject obj) : base(obj)
    {
    }
}

public class GirlRowingIdleState : GirlAnimState
{
    public GirlRowingIdleState(GameObject obj) : base(obj)
    {
    }

    public override bool OnUpdate()
    {
        // player requested special?
        if (m_inTransition == false && m_girlCtrl.InputProxy.IsSpecialRequested())
            m_girlCtrl.SetAnimFlag("HoldingOar", false);

        // check for deployment
        m_girlCtrl.CheckOarDeployment();

        return true;
    }
}


public class GirlRowingPreStrokeIdleState : GirlAnimState
{
    public GirlRowingPreStrokeIdleState(GameObject obj) : base(obj)
    {
    }

    public override bool OnUpdate()
    {
        // check for deployment
        m_girlCtrl.CheckOarDeployment();

        // player requested stroke?
        if (m_girlCtrl.CurrentBoat != null && m_girlCtrl.InputProxy.IsInteractHeld())                
            m_girlCtrl.SetAnimFlag("Paddle", true);

        return true;
    }
}


public class GirlRowingStrokeState : GirlAnimState
{
    public GirlRowingStrokeState(GameObject obj) : base(obj)
    {
    }

    public override bool OnUpdate()
    {
        // check for deployment
        m_girlCtrl.CheckOarDeployment();

        // Releasing interact clears Paddle, and keeping it held leaves the flag set, so a held
        // button keeps the stroke going.
        if (m_girlCtrl.InputProxy.IsInteractHeld() == false)
            m_girlCtrl.SetAnimFlag("Paddle", false);

        return true;
    }
}

public class GirlRowingStrokeForwardState : GirlRowingStrokeState
{
    public GirlRowingStrokeForwardState(GameObject obj) : base(obj)
    {
    }

    public override bool OnUpdate()
    {
        // The base update runs the deployment check and the release test before force is added in
        // the same frame.
        base.OnUpdate();
        // Force is added on every update while the state is active, so its total depends on how
        // long the state lasts and on the animator-driven PaddleStrength.
        m_girlCtrl.CurrentBoat.AddRowingForce(m_girlCtrl.IsForwardDirection, true, m_girlCtrl.GetAnimFloat("PaddleStrength"));

        return true;
    }
}

public class GirlRowingStrokeReverseState : GirlRowingStrokeState
{
    public GirlRowingStrokeReverseState(GameObject obj) : base(obj)
    {
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();
        // Reverse flips the direction from IsForwardDirection and passes false where forward
        // passes true.
        m_girlCtrl.CurrentBoat.AddRowingForce(!m_girlCtrl.IsForwardDirection, false, m_girlCtrl.GetAnimFloat("PaddleStrength"));

        return true;
    }
}

public class GirlRowingPostStrokeIdleState : GirlAnimState
{
    public GirlRowingPostStrokeIdleState(GameObject obj) : base(obj)
    {
    }

    public override bool OnUpdate()
    {
        // check for deployment
        m_girlCtrl.CheckOarDeployment();

        if (m_girlCtrl.InputProxy.IsInteractHeld() == false)
            m_girlCtrl.SetAnimFlag("Paddle", false);

        return true;
    }
}

public class GirlRowingReturnState : GirlAnimState
{
    public GirlRowingReturnState(GameObject obj) : base(obj)
    {
    }

    public override bool OnUpdate()
    {
        // check for deployment
        m_girlCtrl.CheckOarDeployment();

        return true;
    }
}
