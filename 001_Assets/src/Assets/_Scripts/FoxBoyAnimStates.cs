using UnityEngine;
using System;

/// <summary>
/// FoxBoy's special Anim States.  In many cases they need 
/// to call special functions on his move script.  Place those kinds
/// of functions here.
/// </summary>
public class FoxBoyInteractIdleState : FoxBoySwimIdleBaseState
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FoxBoyInteractIdleState"/> class.
    /// </summary>
    /// <param name="obj">Object.</param>
    public FoxBoyInteractIdleState(GameObject obj) : base(obj)
    {
    }

    /// <summary>
    /// Ons the enter transition.
    /// Sets some animation flags on the controller.
    /// </summary>
    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        // The flag is assigned after the base call, so this value is the one left in place
        // whatever the base transition sets.
        m_foxBoyCtrl.AnimationIsInteraction = true;
    }


    /// <summary>
    /// Ons the update.
    /// Tracking the boy's interactions.
    /// </summary>
    /// <returns><c>true</c>, if update was oned, <c>false</c> otherwise.</returns>
    public override bool OnUpdate()
    {
        base.OnUpdate();

        // This state only turns interaction off. FoxBoySwimState and the burst state are the ones
        // that turn it on while CanInteract holds.
        if (!m_foxBoyCtrl.CanInteract)
        {
            m_foxBoyCtrl.DoInteract(false);
        }

        // This always reports true, whatever base.OnUpdate returned.
        return true;
    }
}

/// <summary>
/// Setting up a base FSM state for FoxBoy.  This is done
/// so that we can have common elements.  
/// </summary>
public class FoxBoySwimBaseState : CharacterSwimState
{
    /// <summary>
    /// The fox boy animation controller.
    /// </summary>
    protected FoxBoyAnimController m_foxBoyCtrl = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="FoxBoySwimBaseState"/> class.
    ///  Also grabbing a reference to the Controller so we can easily access it.
    /// </summary>
    /// <param name="obj">Object.</param>
    public FoxBoySwimBaseState(GameObject obj) : base(obj)
    {
        // The "as" cast gives null when m_animCtrl is not a FoxBoyAnimController. Every override
        // below dereferences m_foxBoyCtrl without a check, so these states only work on a FoxBoy
        // controller.
        m_foxBoyCtrl = m_animCtrl as FoxBoyAnimController;
    }

    /// <summary>
    /// Listen for a wind key update.
    /// </summary>
    /// <returns><c>true</c>, if update was oned, <c>false</c> otherwise.</returns>
    public override bool OnUpdate()
    {
        // Listen for a wind update.
        m_foxBoyCtrl.ListenForWindHunker();

        // Wind hunker listening runs before the character swim update, and the base result is
        // passed through unchanged.
        return base.OnUpdate();
    }
}


/// <summary>
/// FoxBoy's swim state.  In many cases he needs to specifically 
/// set interaction flags.
/// </summary>
public class FoxBoySwimState : FoxBoySwimBaseState
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FoxBoySwimState"/> class.
    /// </summary>
    /// <param name="obj">Object.</param>
    public FoxBoySwimState(GameObject obj) : base(obj)
    {
    }

    /// <summary>
    /// Ons the enter transition.  Resetting the fox's interaction flag.
    /// </summary>
    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        // This clears the flag that the interact states set to true on their enter transition.
        m_foxBoyCtrl.AnimationIsInteraction = false;
    }

    /// <summary>
    /// Checking to see if the player can interact and prompting him to so if so.
    /// </summary>
    /// <returns><c>true</c>, if update was oned, <c>false</c> otherwise.</returns>
    public override bool OnUpdate()
    {
        // This runs the wind hunker listen and the character swim update before the interaction
        // check. The base result is discarded.
        base.OnUpdate();

        // DoInteract(true) is called on every frame that CanInteract holds, not just once.
        if (m_foxBoyCtrl.CanInteract)
        {
            m_foxBoyCtrl.DoInteract(true);
        }

        return true;
    }
}


/// <summary>
/// FoxBoy's interact swim state.  He needs to specifically set
/// interaction flags.
/// </summary>
public class FoxBoyInteractSwimState : FoxBoySwimBaseState
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FoxBoyInteractSwimState"/> class.
    /// </summary>
    /// <param name="obj">Object.</param>
    public FoxBoyInteractSwimState(GameObject obj) : base(obj)
    {
    }

    /// <summary>
    /// Ons the enter transition.
    /// Sets up some animation flags.
    /// </summary>
    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        // This is set after the base call, matching FoxBoyInteractIdleState.
        m_foxBoyCtrl.AnimationIsInteraction = true;
    }

    /// <summary>
    /// Ons the update.
    /// Checks for interactions and adjusts the idle
    /// while this animation is in place.
    /// </summary>
    /// <returns><c>true</c>, if update was oned, <c>false</c> otherwise.</returns>
    public override bool OnUpdate()
    {
        base.OnUpdate();
        // The look is adjusted every frame, before the check that may end the interaction.
        m_foxBoyCtrl.AdjustInteractLook();

        // Once interaction is no longer possible, it is switched off from inside this state.
        if (!m_foxBoyCtrl.CanInteract)
        {
            m_foxBoyCtrl.DoInteract(false);
        }

        return true;
    }
}


/// <summary>
/// FoxBoys's special burst state.
/// </summary>
public class FoxBoySwimBurstState : CharacterSwimBurstState
{
    /// <summary>
    /// The fox boy controller.
    /// </summary>
    protected FoxBoyAnimController m_foxBoyCtrl = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="FoxBoySwimBurstState"/> class.
    /// </summary>
    /// <param name="obj">Object.</param>
    public FoxBoySwimBurstState(GameObject obj) : base(obj)
    {
        // This is the same cast as in FoxBoySwimBaseState; a non-FoxBoy controller leaves this
        // null.
        m_foxBoyCtrl = m_animCtrl as FoxBoyAnimController;
    }

    /// <summary>
    /// Ons the update.
    /// Checks for interactions and also for a wind key update.
    /// </summary>
    /// <returns><c>true</c>, if update was oned, <c>false</c> otherwise.</returns>
    public override bool OnUpdate()
    {
        base.OnUpdate();

        // Here the interaction check runs before the wind hunker listen, the reverse of the
        // FoxBoySwimBaseState order.
        if (m_foxBoyCtrl.CanInteract)
        {
            m_foxBoyCtrl.DoInteract(true);
        }

        // Need to listen for a wind key update because most swim states do this.
        m_foxBoyCtrl.ListenForWindHunker();

        // This always reports true, whatever the burst update returned.
        return true;
    }
}


/// <summary>
/// FoxBoys's special bubble idle state.
/// </summary>
public class FoxBoyBubbleIdeState : CharacterBubbleIdleState
{
    /// <summary>
    /// The fox boy controller.
    /// </summary>
    protected FoxBoyAnimController m_foxBoyCtrl = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="FoxBoyBubbleIdeState"/> class.
    /// </summary>
    /// <param name="obj">Object.</param>
    public FoxBoyBubbleIdeState(GameObject obj) : base(obj)
    {
        m_foxBoyCtrl = m_animCtrl as FoxBoyAnimController;
    }

    /// <summary>
    /// Ons the enter transition.
    /// Resetting some animation flags.
    /// </summary>
    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        // FoxBoy can interact in a bubble.
        m_foxBoyCtrl.CanEncourage = true;
    }

    /// <summary>
    /// Adjusting the fox and listening for a hunker call.
    /// </summary>
    /// <returns><c>true</c>, if update was oned, <c>false</c> otherwise.</returns>
    public override bool OnUpdate()
    {
        // Need to listen for a wind key update because the NPC swim states do this.
        m_foxBoyCtrl.ListenForWindHunker();

        // Wind hunker listening runs before the bubble idle update, whose result is returned.
        return base.OnUpdate();
    }

    /// <summary>
    /// Ons the exit transition.
    /// Resetting the interaction flag.
    /// </summary>
    public override void OnExitTransition()
    {
        base.OnExitTransition();

        // CanEncourage is cleared on the exit transition, pairing with the set in
        // OnEnterTransition. Within these states it is only set true while in the bubble idle
        // state.
        m_foxBoyCtrl.CanEncourage = false;
    }
}


/// <summary>
/// Fox boys special state that allows the timer to work correctly
/// and also to check for uprighting.
/// </summary>
public class FoxBoyMournState : PlayerMournState
{
    /// <summary>
    ///  A reference to the controller that we can access.
    /// </summary>
    protected FoxBoyAnimController m_foxBoyCtrl = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="FoxBoyMournState"/> class.
    /// </summary>
    /// <param name="obj">Object.</param>
    public FoxBoyMournState(GameObject obj) : base(obj)
    {
        m_foxBoyCtrl = m_animCtrl as FoxBoyAnimController;
    }

    /// <summary>
    /// Ons the enter.  Reset the swim speed.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        // The swim speed is reset after the base enter logic has run.
        m_foxBoyCtrl.ResetSwimSpeed();
    }

    /// <summary>
    /// Ons the update.  Checks for uprighting and 
    /// where uprighting logic should happen.
    /// </summary>
    /// <returns><c>true</c>, if update was oned, <c>false</c> otherwise.</returns>
    public override bool OnUpdate()
    {
        // Need to set up a condition for uprighting.
        if (!m_inTransition)
        {
            // Uprighting is only checked outside a transition. During a transition
            // OrientingToUpright is forced false, so the else branch below runs base.OnUpdate
            // instead.
            m_foxBoyCtrl.CheckForUprighting();
        }
        else
        {
            // Forcing this false stops an upright rotation from carrying on into the transition.
            m_foxBoyCtrl.OrientingToUpright = false;
        }


        // Need to orient to move controller upright direction while 
        // we are transition out.  Make sure we turn a bit more slowly
        // for this one.  
        if (m_foxBoyCtrl.OrientingToUpright)
        {
            // While orienting upright, base.OnUpdate is skipped entirely. That way only this
            // rotation, at the slower tread orient speed, is applied on these frames.
            m_foxBoyCtrl.SetUprightWaterRotation(m_animCtrl.m_treadOrientSpeed, true);
        }
        else
        {
            // Call the super. OnUpdate will orient to the password target and set the
            // paddling speed.
            base.OnUpdate();
        }


        return true;
    }
}

/// <summary>
/// Reach out state.
/// Fox Boy needs to interrupt this if he is
/// listening.  
/// </summary>
public class FoxBoyReachOutState : FoxBoyAnimState
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FoxBoyReachOutState"/> class.
    /// </summary>
    /// <param name="obj">Object.</param>
    public FoxBoyReachOutState(GameObject obj) : base(obj) { }

    /// <summary>
    /// Ons the enter transition.
    /// Intially sets up the fox's held input state.
    /// </summary>
    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        // IsReachingOut stays true from the enter transition until OnExit clears it.
        m_foxBoyCtrl.IsReachingOut = true;
        // The ReachOut flag is cleared as soon as the state is entered. DodgeBola, Encourage and
        // FidgetSurprise follow the same pattern in their states.
        m_foxBoyCtrl.SetAnimFlag("ReachOut", false);
    }

    /// <summary>
    /// Ons the enter.
    /// Resets swim speed.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        m_foxBoyCtrl.ResetSwimSpeed();
    }


    /// <summary>
    /// Checks in update to see if a swim state update needs to interupt.
    /// </summary>
    /// <returns><c>true</c>, if update was oned, <c>false</c> otherwise.</returns>
    public override bool OnUpdate()
    {
        // Check for interruptions.
        m_foxBoyCtrl.CheckForReachOutInterrupt();

        // The interrupt check runs before the base update on every frame.
        return base.OnUpdate();
    }

    /// <summary>
    /// Return from a reach out interrupt.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        // This pairs with the set in OnEnterTransition. The AbortReachOut flag is cleared here as
        // well.
        m_foxBoyCtrl.IsReachingOut = false;
        m_foxBoyCtrl.SetAnimFlag("AbortReachOut", false);
    }
}


/// <summary>
/// Fox boy's unique extents reached intro state.
/// Allows orientatiaton to upright on the appropriate side
/// and also stops extents timer as appropriate.
/// </summary>
public class FoxBoyExtentsReachedIntroState : PlayerExtentsReachedIntroState
{
    /// <summary>
    /// The fox boy controller.
    /// </summary>
    protected FoxBoyAnimController m_foxBoyCtrl = null;


    /// <summary>
    /// Initializes a new instance of the <see cref="FoxBoyExtentsReachedIntroState"/> class.
    /// </summary>
    /// <param name="obj">Object.</param>
    public FoxBoyExtentsReachedIntroState(GameObject obj) : base(obj)
    {
        // This is the same cast as in FoxBoySwimBaseState; it is null for any other controller
        // type.
        m_foxBoyCtrl = m_animCtrl as FoxBoyAnimController;
    }

    /// <summary>
    /// Ons the enter.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        // The extents timer is stopped after the base enter logic, so whatever the base does on
        // enter cannot leave it running.
        m_foxBoyCtrl.StopExtentsTimer();

        // Set swim speed to 0 so we can get a nice looking idle to 
        // idle-extents transition.
        m_foxBoyCtrl.SetAnimFloat("SwimSpeed", 0f);
    }

    /// <summary>
    /// Ons the update.
    /// </summary>
    /// <returns><c>true</c>, if update was oned, <c>false</c> otherwise.</returns>
    public override bool OnUpdate()
    {
        // We need to check for uprighting here because we want to make
        // sure Fox Boy is always oriented upright while it tries to go under.
        if (!m_inTransition)
        {
            // The same pattern as the mourn state applies: uprighting is checked only outside a
            // transition, and is forced off during one so base.OnUpdate takes over.
            m_foxBoyCtrl.CheckForUprighting();
        }
        else
        {
            m_foxBoyCtrl.OrientingToUpright = false;
        }


        // Need to orient to move controller upright direction while
        // we are transition out.  Make sure we turn a bit more slowly
        // for this one.
        if (m_foxBoyCtrl.OrientingToUpright)
        {
            m_foxBoyCtrl.SetUprightWaterRotation(m_animCtrl.m_treadOrientSpeed, true);
        }
        else
        {
            // Call the super. OnUpdate will orient to the password target and set the
            // paddling speed.
            base.OnUpdate();
        }


        return true;
    }
}


/// <summary>
/// Fox boys unique extents reached loop state.
/// Will roll him upright after a frame or two.
/// </summary>
public class FoxBoyExtentsReachedLoopState : PlayerExtentsReachedLoopState
{
    /// <summary>
    /// The fox boy controller.
    /// </summary>
    protected FoxBoyAnimController m_foxBoyCtrl = null;
  
    /// <summary>
    /// Initializes a new instance of the <see cref="FoxBoyExtentsReachedLoopState"/> class.
    /// </summary>
    /// <param name="obj">Object.</param>
    public FoxBoyExtentsReachedLoopState(GameObject obj) : base(obj)
    {
        m_foxBoyCtrl = m_animCtrl as FoxBoyAnimController;
    }


    /// <summary>
    /// Ons the update.  Checks for uprighting and where uprighting
    /// logic should happen.
    /// </summary>
    /// <returns><c>true</c>, if update was oned, <c>false</c> otherwise.</returns>
    public override bool OnUpdate()
    {
        if (!m_inTransition)
        {
            m_foxBoyCtrl.CheckForUprighting();
        }
        else
        {
            m_foxBoyCtrl.OrientingToUpright = false;
        }


        // Need to orient to move controller upright direction while 
        // we are transition out.  Make sure we turn a bit more slowly
        // for this one.
        if (m_foxBoyCtrl.OrientingToUpright)
        {
            // Unlike the intro and mourn states, base.OnUpdate below still runs every frame here,
            // even while the upright rotation is applied.
            m_foxBoyCtrl.SetUprightWaterRotation(m_animCtrl.m_treadOrientSpeed, true);

            if (!m_foxBoyCtrl.IsSwimOrienting)
            {
                // SwimRoll is zeroed only once IsSwimOrienting reports false, so the roll value is
                // left alone while a swim orient is still in progress.
                m_foxBoyCtrl.SetAnimFloat("SwimRoll", 0f);
            }
        }


        // Call the super. OnUpdate will orient to the password target and set the
        // paddling speed.
        base.OnUpdate();



        return true;
    }
}


/// <summary>
/// Fox Boys special extents reached outro state that will monitor upright.
/// </summary>
public class FoxBoyExtentsReachedOutroState : PlayerExtentsReachedOutroState
{
    /// <summary>
    /// The fox boy ctrl.
    /// </summary>
    protected FoxBoyAnimController m_foxBoyCtrl = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="FoxBoyExtentsReachedOutroState"/> class.
    /// </summary>
    /// <param name="obj">Object.</param>
    public FoxBoyExtentsReachedOutroState(GameObject obj) : base(obj)
    {
        m_foxBoyCtrl = m_animCtrl as FoxBoyAnimController;
    }


    /// <summary>
    /// Ons the update.  Checks for uprighting and 
    /// where uprighting logic should happen.
    /// </summary>
    /// <returns><c>true</c>, if update was oned, <c>false</c> otherwise.</returns>
    public override bool OnUpdate()
    {
        // Return true to exit from the state parent since
        // setting back to idle is causing some issues.

        return true;
    }
}


/// <summary>
/// FoxBoys's special bola dodge state.
/// </summary>
public class FoxBoyBolaDodgeState : FoxBoyAnimState
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FoxBoyBolaDodgeState"/> class.
    /// </summary>
    /// <param name="obj">Object.</param>
    public FoxBoyBolaDodgeState(GameObject obj) : base(obj) { }

	/// <summary>
    /// Ons the enter transition.
    /// Sets up additional flags in the controoller so it knows
    /// that FoxBoy is dodging a bo.a
    /// </summary>
    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        // This stays true from the enter transition until OnExit clears it.
        m_foxBoyCtrl.IsDodgingBola = true;
        m_foxBoyCtrl.SetAnimFlag("DodgeBola", false);
    }

	/// <summary>
    /// Ons the exit.
    /// Disables the flag that says FoxBoy is dodgine.a
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        // This pairs with the set in OnEnterTransition.
        m_foxBoyCtrl.IsDodgingBola = false;
    }
}


/// <summary>
/// FoxBoys's special encourage state.
/// </summary>
public class FoxBoyEncourageState : FoxBoyAnimState
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FoxBoyEncourageState"/> class.
    /// </summary>
    /// <param name="obj">Object.</param>
    public FoxBoyEncourageState(GameObject obj) : base(obj) {}

    /// <summary>
    /// Ons the enter transition.
    /// </summary>
    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        // This stays true from the enter transition until OnExit clears it.
        m_foxBoyCtrl.IsEncouraging = true;
        m_foxBoyCtrl.SetAnimFlag("Encourage", false);
    }

    /// <summary>
    /// Ons the exit.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        // This pairs with the set in OnEnterTransition.
        m_foxBoyCtrl.IsEncouraging = false;
    }
}


/// <summary>
/// FoxBoys's special hoodie surprise state.
/// </summary>
public class FoxBoyHoodieSurpriseState : FoxBoyAnimState
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FoxBoyHoodieSurpriseState"/> class.
    /// </summary>
    /// <param name="obj">Object.</param>
    public FoxBoyHoodieSurpriseState(GameObject obj) : base(obj) { }

    /// <summary>
    /// Ons the enter transition.
    /// Resetting some flags so FoxBoy stays put.
    /// </summary>
    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        m_foxBoyCtrl.SetAnimFlag("FidgetSurprise", false);
        // Path following and path orienting are switched off for the whole state. They are set
        // back to true on the exit transition, not restored to their earlier values.
        m_foxBoyCtrl.FollowPath(false);
        m_foxBoyCtrl.OrientToPath(false);
    }

    /// <summary>
    /// Checks to see if fox boy needs to be pointed at a surprise.
    /// This function will be called again if the player moves.
    /// </summary>
    /// <returns><c>true</c>, if update was oned, <c>false</c> otherwise.</returns>
    public override bool OnUpdate()
    {
        // The base result is discarded; this state always reports true.
        base.OnUpdate();

        // Don't need to look at the surprise if we are in water so check.
        m_foxBoyCtrl.CheckForUprighting();

        // Fix the orient guiding him to upright so it isnt set incorrectly.
        if (m_foxBoyCtrl.OrientingToUpright)
        {
            // This uses the surprise upright speed rather than the tread orient speed used by the
            // swim and extents states.
            m_foxBoyCtrl.SetUprightWaterRotation(m_foxBoyCtrl.m_suprirseUprightSpeed, true);
        }

        // If we are still in transition wait to look at the surprise.
        if (!m_inTransition && !m_foxBoyCtrl.IsSwimOrienting)
        {
            // The surprise target is matched only after the transition has finished and no swim
            // orient is active. Otherwise two rotations would be driven in the same frame.
            m_foxBoyCtrl.MatchSupriseTarget();
        }

        return true;
    }


    /// <summary>
    /// Ons the exit transition.
    /// </summary>
    public override void OnExitTransition()
    {
        base.OnExitTransition();

        // These are re-enabled unconditionally, pairing with the disables in OnEnterTransition.
        m_foxBoyCtrl.FollowPath(true);
        m_foxBoyCtrl.OrientToPath(true);
    }
}
