/// <summary>
/// Animation state class for managing states relating to character motion.
/// </summary>
public class CharacterAnimState : AnimState
{
	#region Private/Protected Members
    /// <summary>
    /// The animation controller of the target.
    /// </summary>
    protected CharacterAnimBase m_animCtrl;
	#endregion

	#region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="CharacterAnimState"/> class.
    /// </summary>
    /// <param name="obj">The object.</param>
    public CharacterAnimState(UnityEngine.GameObject obj) : base(obj)
    {
        // GetComponent returns null when the target has no CharacterAnimBase. Every override below
        // uses m_animCtrl without a null check, so the target object must carry that component.
        m_animCtrl = m_target.GetComponent<CharacterAnimBase>();
    }
	#endregion
}

/// <summary>
/// The character idle animation state. Locates transition points that must be exited before queueing relevant animations.
/// </summary>
public class CharacterIdleState : CharacterAnimState
{
	#region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="CharacterIdleState"/> class.
    /// </summary>
    /// <param name="obj">The object.</param>
    public CharacterIdleState(UnityEngine.GameObject obj) : base(obj)
    {
    }
	#endregion

	#region CharacterAnimState
    /// <summary>
    /// Method called at the end of the transition.
    /// </summary>
    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        // Turns a jump queued during a turn into the Jump flag, then clears the queue so the jump
        // fires only once.
        if (m_animCtrl.QueuedJump)
        {
            m_animCtrl.SetAnimFlag("Jump", true);
            m_animCtrl.QueuedJump = false;
        }
        m_animCtrl.SetAnimFlag("ForceIdle", false);
        m_animCtrl.SetAnimFlag("Drop", false);
        m_animCtrl.SetAnimFlag("Plummet", false);
        m_animCtrl.CharController.ReportBottomCollision = true;
        m_animCtrl.CharController.OverrideGravity = -1f;
        m_animCtrl.AllowReaching = false;

    }

    /// <summary>
    /// Method called on first update frame.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        m_animCtrl.SetAnimSpeed(1f);
        m_animCtrl.ResetMotionSmoothing();
        m_animCtrl.IsInteractible = true;
        m_animCtrl.StopGoverningSpeed();
        m_animCtrl.SlipperyMotionType = SlipperyDriftType.Stopping;
        m_animCtrl.StartFidgetTimer();
        m_animCtrl.CleanupLedge();
        m_animCtrl.FollowPath(true);
        m_animCtrl.OrientToPath(true);
    }

    /// <summary>
    /// Manages the next target state.
    /// </summary>
    /// <returns>
    /// Continue executing update cycle?
    /// </returns>
    public override bool OnUpdate()
    {
        base.OnUpdate();
        // The fall and fidget checks wait until the incoming transition has finished. Returning
        // false ends this update cycle.
        if (!m_inTransition)
        {
            m_animCtrl.ResetJumpApex();
            m_animCtrl.ResetFallDetection();
            if (m_animCtrl.CheckForFalling())
            {
                return false;
            }
            // Not reached on a frame when a fall was detected.
            if (m_animCtrl.CheckForFidget())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Method called just before exiting.
    /// </summary>
    public override void OnExitTransition()
    {
        base.OnExitTransition();
        // Interaction is switched on in OnEnter and off as soon as the outgoing transition starts.
        m_animCtrl.IsInteractible = false;
        m_animCtrl.FadeFidgetLayer(false, true);
    }


    /// <summary>
    /// Method called just before exiting state.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        // Undoes what OnEnter started: the fidget timer and the Stopping drift type.
        m_animCtrl.StopFidgetTimer();
        m_animCtrl.LockFidget = false;
        m_animCtrl.StopPostSlideTimer();
        m_animCtrl.SlipperyMotionType = SlipperyDriftType.Ignore;
    }
	#endregion
}

public class CharacterMotionState : CharacterAnimState
{
    public CharacterMotionState(UnityEngine.GameObject obj) : base(obj)
    {
    }
	#region CharacterAnimState
    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        // Same hand-off as in the idle state, except that this one also records
        // InitialJumpPosition from the current position.
        if (m_animCtrl.QueuedJump)
        {
            m_animCtrl.SetAnimFlag("Jump", true);
            m_animCtrl.InitialJumpPosition = m_animCtrl.transform.position;
            m_animCtrl.QueuedJump = false;
            EventLogger.Instance.Log(EventLogger.EventType.Animation, m_animCtrl.gameObject, "Queued Motion Jump");
        }
        
        m_animCtrl.SetAnimFlag("Stance", false);
        m_animCtrl.CurrentStance = CharacterStance.Standing;
        m_animCtrl.CharController.ReportBottomCollision = true;
        m_animCtrl.CharController.OverrideGravity = -1f;
    }


    public override void OnEnter()
    {
        base.OnEnter();
        m_animCtrl.SlipperyMotionType = SlipperyDriftType.InMotion;
        m_animCtrl.CurrentWeight = m_animCtrl.GetAnimFloat("EffectiveWeight");
        m_animCtrl.IsInteractible = true;
        m_animCtrl.CleanupLedge();
        // Filtering is on while the state runs and is switched off as soon as the outgoing
        // transition starts.
        m_animCtrl.CharController.UseRootMotionLowPassFiltering = true;
        m_animCtrl.FollowPath(true);
        m_animCtrl.OrientToPath(true);
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();
        m_animCtrl.ResetJumpApex();
        m_animCtrl.ResetFallDetection();
        // The wall stop is checked only while this state is active.
        if (m_isActive)
        {
            if (m_animCtrl.CheckForWallStop(1f))
            {
                m_animCtrl.SetWallStop(true);
            }
        }
        // Jump apex and fall detection are reset even during the transition, but falling is
        // checked only after it.
        if (!m_inTransition)
        {
            if (m_animCtrl.CheckForFalling())
            {
                return false;
            }
        }
        // OnEnterTransition cleared Stance and set Standing, so only a flag raised after entry
        // switches the stance to Crouching.
        if (m_isActive && m_animCtrl.GetAnimFlag("Stance"))
        {
            m_animCtrl.CurrentStance = CharacterStance.Crouching;
        }
        return true;
    }

    public override void OnExitTransition()
    {
        base.OnExitTransition();
        m_animCtrl.IsInteractible = false;
        m_animCtrl.CharController.UseRootMotionLowPassFiltering = false;
        
    }

    public override void OnExit()
    {
        base.OnExit();
        m_animCtrl.SlipperyMotionType = SlipperyDriftType.Ignore;
    }

    public override void OnCapsuleIntersection()
    {
        base.OnCapsuleIntersection();
        // Moves the character back to PreviousPosition when its capsule intersects geometry.
        m_animCtrl.transform.position = m_animCtrl.PreviousPosition;
    }

	#endregion
}


/// <summary>
/// Turning state for character. Mainly useful for making sure progression towards turn transition is only performed by one state. 
/// The state is active for most of the turn, and becomes inactive in a straight forward motion state.
/// </summary>
public class CharacterTurnState : CharacterAnimState
{
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="CharacterTurnState"/> class.
    /// </summary>
    /// <param name="obj">The object.</param>
    public CharacterTurnState(UnityEngine.GameObject obj) : base(obj)
    {
    }
	#endregion

	#region CharacterAnimState
    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        // Clears the Turn request once it has been taken up. It is cleared again at exit in case
        // it was raised during the turn.
        m_animCtrl.SetAnimFlag("Turn", false);
        // Stays false for the whole incoming transition and becomes true only in OnEnter.
        m_animCtrl.TurnIsCurrentAnimationState = false;
        m_animCtrl.OnTurnInitiated();
    }


    public override void OnEnter()
    {
        base.OnEnter();
        m_animCtrl.TurnIsCurrentAnimationState = true;
        // Absolute speed starts at zero for the turn.
        m_animCtrl.CurrentAbsSpeed = 0f;

        // Drift becomes InMotion only for slippery turns. Otherwise it keeps its current value.
        if (m_animCtrl.IsSlipperyTurning())
        {
            m_animCtrl.SlipperyMotionType = SlipperyDriftType.InMotion;
        }
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        // Runs on every frame, including transition frames. The jump check below waits for the
        // transition to finish.
        m_animCtrl.Turn(1f, false, false, false);
        if (!m_inTransition)
        {
            if (m_animCtrl.CanJump())
            {
                // This only records the request. The Jump flag is raised later, when
                // CharacterIdleState or CharacterMotionState enters its transition.
                m_animCtrl.QueuedJump = true;
            }
        }
        // CurrentSpeed follows DesiredSpeed on every frame of the turn.
        m_animCtrl.CurrentSpeed = m_animCtrl.DesiredSpeed;
        return true;
    }

    public override void OnExitTransition()
    {
        base.OnExitTransition();
        m_animCtrl.SetAnimFlag("Turn", false);
        m_animCtrl.SetAnimFlag("LedgeLand", false);
        // LedgeBrink is cleared only when the character can use ledge-brink landings.
        if (m_animCtrl.m_canLedgeBrinkLand)
        {
            m_animCtrl.SetAnimFlag("LedgeBrink", false);
        }
        m_animCtrl.SetWallStop(false);
    }

    public override void OnExit()
    {
        base.OnExit();
        m_animCtrl.SetAnimFlag("Turn", false);
        // Paired with the OnTurnInitiated call in OnEnterTransition.
        m_animCtrl.OnTurnComplete();
    }

	#endregion
}

public class CharacterSlideState : CharacterAnimState
{	
	#region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="CharacterSlideState"/> class.
    /// </summary>
    /// <param name="obj">The object.</param>
    public CharacterSlideState(UnityEngine.GameObject obj) : base(obj)
    {
    }
	#endregion

	#region CharacterAnimState
    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        m_animCtrl.SetAnimFlag("Jump", false);
        m_animCtrl.SetAnimFlag("Drop", false);
        m_animCtrl.SetAnimFlag("SlideLand", false);
        //Getting entry speed.
        m_animCtrl.ControlledSlideEntrySpeed = m_animCtrl.CharController.lateralVelocity.magnitude;
        // Both checks stay off for the whole slide and are switched back on in OnExit.
        m_animCtrl.CharController.CheckSliding = false;
        m_animCtrl.CharController.UseVariableSpeedSlideCheck = false;
        m_animCtrl.StopBackslideDelayTimer();
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();
        // Unlike the idle state, the fall check here also runs during the transition.
        if (m_animCtrl.CheckForFalling())
            return false;
        // A null trigger skips the direction check. A failed check clears Sliding and ends the
        // cycle.
        if (m_animCtrl.ActiveSlideTrigger != null && !m_animCtrl.ActiveSlideTrigger.CheckDirection(m_animCtrl))
        {
            m_animCtrl.SetAnimFlag("Sliding", false);
            return false;
        }

        m_animCtrl.ControlSlideMotion();

        if (m_animCtrl.CanJump())
        {
            // InitialJumpPosition is recorded only on the frame the Jump flag first rises. Later
            // frames with CanJump still true keep the original position.
            if(!m_animCtrl.GetAnimFlag("Jump"))
                m_animCtrl.InitialJumpPosition = m_animCtrl.transform.position;

            m_animCtrl.SlideJumped = true;
            m_animCtrl.SetAnimFlag("Jump", true);
        }
        return true;
    }

    public override void OnExitTransition()
    {
        base.OnExitTransition();
        m_animCtrl.OnExitControlledSlide();
    }

    public override void OnExit()
    {
        base.OnExit();
        m_animCtrl.CharController.CheckSliding = true;
        m_animCtrl.CharController.UseVariableSpeedSlideCheck = true;
        m_animCtrl.SetAnimFlag("Land",false);
        m_animCtrl.SetAnimFlag("SlideLand", false);
    }
	#endregion
}


/// <summary>
/// Character state to manage playing backslide animations
/// </summary>
public class CharacterBackslideState : CharacterAnimState
{
	#region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="CharacterBackslideState"/> class.
    /// </summary>
    /// <param name="obj">The object.</param>
    public CharacterBackslideState(UnityEngine.GameObject obj)
        : base(obj)
    {
    }
	#endregion

	#region AnimState
    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        m_animCtrl.SetAnimFlag("Jump", false);
        m_animCtrl.SetAnimFlag("Drop", false);
        m_animCtrl.SetAnimFlag("SlideLand", false);
        m_animCtrl.ControlledSlideEntrySpeed = m_animCtrl.CharController.lateralVelocity.magnitude;
        // Only the variable-speed check is disabled here. CheckSliding is left unchanged, unlike
        // in the slide state.
        m_animCtrl.CharController.UseVariableSpeedSlideCheck = false;
        m_animCtrl.StopBackslideDelayTimer();
        m_animCtrl.AllowReaching = true;
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();
        if (m_animCtrl.CheckForFalling())
        {
            // Cleared before leaving on a fall, because AdjustQuadrupedRotation is no longer
            // reached.
            m_animCtrl.ShouldAdjustQuadrupedRotation = false;
            return false;
        }

        m_animCtrl.ControlSlideMotion();

        // Rotation is adjusted only after the transition has finished.
        if (!m_inTransition)
        {
            m_animCtrl.AdjustQuadrupedRotation();
        }

        return true;
    }

    public override void OnExitTransition()
    {
        base.OnExitTransition();
        m_animCtrl.OnExitControlledSlide();
    }

    public override void OnExit()
    {
        base.OnExit();
        // After a backslide, ledge push-back is turned on and the collider is reset.
        m_animCtrl.LedgePushBack = true;
        m_animCtrl.ResetCharacterCollider();
        m_animCtrl.CharController.UseVariableSpeedSlideCheck = true;
        m_animCtrl.SetAnimFlag("Land", false);
        m_animCtrl.SetAnimFlag("SlideLand", false);
    }
	#endregion
}

/// <summary>
/// Animation state class for managing states relating to stance transitions.
/// </summary>
public class CharacterStanceChangeState : CharacterAnimState
{
	#region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="CharacterStanceChangeState"/> class.
    /// </summary>
    /// <param name="obj">The object.</param>
    public CharacterStanceChangeState(UnityEngine.GameObject obj) : base(obj)
    {
    }
	#endregion

	#region AnimState
    /// <summary>
    /// Method called at the initial entry of a transition, compensating for end state lag (example: transitioning to state between idle and motion, or between idle and jump).
    /// </summary>
    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        m_animCtrl.SetAnimFlag("Stance", false);
    }

    /// <summary>
    /// Manages the next target state.
    /// </summary>
    /// <returns>
    /// True if we have not changed states, false otherwise.
    /// </returns>
    public override bool OnUpdate()
    {
        base.OnUpdate();

        if (!m_inTransition)
        {
            // Weight is resampled on each settled frame, not during the transition.
            m_animCtrl.CurrentWeight = m_animCtrl.GetAnimFloat("EffectiveWeight");
        }

        return true;
    }


    public override void OnExit()
    {
        base.OnExit();
        m_animCtrl.SetWallStop(false);
    }
	#endregion
}


/// <summary>
/// Animation state for managing states relating to crouching.
/// </summary>
public class CharacterCrouchIdleState : CharacterAnimState
{	
	#region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="CharacterCrouchIdleState"/> class.
    /// </summary>
    /// <param name="obj">The object.</param>
    public CharacterCrouchIdleState(UnityEngine.GameObject obj) : base(obj)
    {
    }
	#endregion

	#region AnimState
    /// <summary>
    /// Method called on first frame update. Should be used to set the focus latch and similar things before actual actions.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        m_animCtrl.IsInteractible = true;
        m_animCtrl.CurrentWeight = m_animCtrl.GetAnimFloat("EffectiveWeight");
        m_animCtrl.SetAnimFlag("Jump",false);
    }

    /// <summary>
    /// Manages the next target state.
    /// </summary>
    /// <returns>
    /// False if transitioning to a new state, true otherwise.
    /// </returns>
    public override bool OnUpdate()
    {
        base.OnUpdate();
        if (!m_inTransition)
        {
            m_animCtrl.CheckForTurn(true);
        }
        return true;
    }

    public override void OnExitTransition()
    {
        base.OnExitTransition();
        m_animCtrl.IsInteractible = false;
    }
	#endregion
}

/// <summary>
/// Animation state for managing states relating to crawling.
/// </summary>
public class CharacterCrawlingState : CharacterAnimState
{
	#region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="CharacterCrawlingState"/> class.
    /// </summary>
    /// <param name="obj">The object.</param>
    public CharacterCrawlingState(UnityEngine.GameObject obj) : base(obj)
    {
    }
	#endregion

	#region AnimState
    /// <summary>
    /// Method called at the end of the transition.
    /// </summary>
    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        m_animCtrl.SetWallStop(false);
        m_animCtrl.SetAnimFlag("Stance",false);
        m_animCtrl.SetAnimFlag("Jump", false);
        m_animCtrl.CurrentStance = CharacterStance.Crouching;
        // Stance is raised here only when no stance trigger is active.
        if(m_animCtrl.ActiveStanceTrigger == null)
        {
            m_animCtrl.SetAnimFlag("Stance", true);
        }
    }

    /// <summary>
    /// Method called on first frame update. Should be used to set the focus latch and similar things before actual actions.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        m_animCtrl.IsInteractible = true;
        m_animCtrl.CurrentWeight = m_animCtrl.GetAnimFloat("EffectiveWeight");
    }

    /// <summary>
    /// Manages the next target state.
    /// </summary>
    /// <returns>
    /// False if transitioning to a new state, true otherwise.
    /// </returns>
    public override bool OnUpdate()
    {
        base.OnUpdate();
        if (!m_inTransition)
        {
            m_animCtrl.CheckForTurn(true);
        }
        else
        {
            //backup check
            if (m_animCtrl.IsInMotionState())
                m_animCtrl.WallPushBack();
        }

        if(m_isActive && m_animCtrl.GetAnimFlag("Stance"))
        {
            m_animCtrl.CurrentStance = CharacterStance.Standing;
        }
        return true;
    }

    public override void OnExitTransition()
    {
        base.OnExitTransition();
        m_animCtrl.IsInteractible = false;
    }
	#endregion
}

/// <summary>
/// Animation state for managing states relating to wall stop.
/// </summary>
public class CharacterWallStopState : CharacterAnimState
{
    public CharacterWallStopState(UnityEngine.GameObject obj)
        : base(obj)
    {
    }

	#region AnimState
    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        m_animCtrl.IsInteractible = true;
    }

	/// <summary>
	/// Manages the next target state.
	/// </summary>
	/// <returns>
	/// The accept target state.
	/// </returns>
    public override bool OnUpdate()
    {
        base.OnUpdate();
        // Staying in wall stop is checked with factor 2, while CharacterMotionState enters it with
        // factor 1.
        int factor = 2;
        // When the check fails, the wall stop is cleared and the cycle ends for this frame.
        if (!m_animCtrl.CheckForWallStop(factor))
        {
            m_animCtrl.SetWallStop(false);
            return false;
        }
        m_animCtrl.AdjustToWallStop();
        // An inactive state drives speed 1, and an active settled state drives speed 0. During an
        // active transition, CurrentSpeed is left unchanged.
        if (!m_isActive)
        {
            m_animCtrl.CurrentSpeed = 1f;
        }
        else if (!m_inTransition)
        {
            m_animCtrl.CurrentSpeed = 0f;
        }
        // Jump takes priority over hunker, and hunker takes priority over release, so only one of
        // the three happens per frame.
        if (m_animCtrl.CanJump())
        {
            m_animCtrl.SetAnimFlag("Jump", true);
        }
        else if(m_animCtrl.m_canHunkerDown && !m_animCtrl.ProhibitHunkerDown && m_animCtrl.InputProxy.IsSpecialRequested())
        {
            m_animCtrl.SetAnimFlag("Hunker", true);
        }
        else if((m_animCtrl.IsForwardDirection && m_animCtrl.DesiredSpeed < 0.1f) || (!m_animCtrl.IsForwardDirection && m_animCtrl.DesiredSpeed > -0.1f))
        {
            m_animCtrl.SetWallStop(false);
        }
        return true;
    }

    public override void OnExit()
    {
        base.OnExit();
        m_animCtrl.SetWallStop(false);
    }
	#endregion
}

/// <summary>
/// Animation state for managing states relating to jumping.
/// </summary>
public class CharacterJumpStartState : CharacterAnimState
{
   	#region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="CharacterJumpStartState"/> class.
    /// </summary>
    /// <param name="obj">The object.</param>
    public CharacterJumpStartState(UnityEngine.GameObject obj) : base(obj)
    {
    }
	#endregion
	
	#region AnimState
    /// <summary>
    /// Method called at the initial entry of a transition, compensating for end state lag (example: transitioning to state between idle and jump).
    /// </summary>
    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        EventLogger.Instance.Log(EventLogger.EventType.Animation, m_animCtrl.gameObject, "Jump Start State Entry");
        m_animCtrl.ReverseJumping = false;
        m_animCtrl.SetAnimFlag("Jump", false);
        m_animCtrl.SetAnimFlag("LedgeLand", false);
        m_animCtrl.SetAnimFlag("SlideLand", false);
        // Ground snapping, slide checks, the slope limit and bottom reporting are off from
        // take-off. The idle and motion states set ReportBottomCollision back to true.
        m_animCtrl.CharController.SnapToGround = false;
        m_animCtrl.CharController.CheckSliding = false;
        m_animCtrl.CharController.UseSlopeLimit = false;
        m_animCtrl.CharController.ReportBottomCollision = false;
        m_animCtrl.CharController.TotalGroundedFrameCount = 0;
        m_animCtrl.RootMotionEnabled = false;
        // The start position is stored before SetJumpVelocities runs.
        m_animCtrl.InitialJumpPosition = m_animCtrl.transform.position;
        m_animCtrl.SetJumpVelocities();
        m_animCtrl.AllowReaching = true;
        m_animCtrl.DoingLedgeReach = false;
        m_animCtrl.IsJumping = true;
        m_animCtrl.JumpTapPending = true;
        m_animCtrl.DidSlipperyTurn = false;
        m_animCtrl.ResetJumpApex();
        m_animCtrl.FallWasFromPushBack = false;

        // CornerSlideJump is read before it is cleared, so the grace period applies only to jumps
        // started from a corner slide.
        if(m_animCtrl.m_allowJumpDuringCornerSlide)
        {
            if (m_animCtrl.GetAnimFlag("CornerSlideJump"))
            {
                m_animCtrl.SetJumpInfoGracePeriod();
            }
            m_animCtrl.SetAnimFlag("CornerSlideJump", false);
        }
        
    }

    /// <summary>
    /// Method called at the first update frame that is not in transition.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        //Set jumping
        m_animCtrl.IsJumping = true;
        // GroundCondition is written only for characters that use ground conditions.
        if (m_animCtrl.m_usesGroundConditions)
        {
            m_animCtrl.SetAnimFloat("GroundCondition", 0f);
        }
    }

    /// <summary>
    /// Manages the next target state.
    /// </summary>
    /// <returns>
    /// False if transitioning to a new state, true otherwise.
    /// </returns>
    public override bool OnUpdate()
    {
        base.OnUpdate();
        // The trajectory is managed on every frame, including transition frames. Ledge search
        // starts only after the transition.
        m_animCtrl.ManageTrajectory(true);

        if (!m_inTransition)
        {
            m_animCtrl.LookForLedge();
        }
        return true;
    }

    /// <summary>
    /// Method called just before exiting.
    /// </summary>
    public override void OnExitTransition()
    {
        base.OnExitTransition();
        // Swimming characters leave tread and cancel a pending drown death when a jump starts.
        if(m_animCtrl.m_canSwim)
        {
            m_animCtrl.SetAnimFlag("Tread", false);
            m_animCtrl.InterruptDrownDeath();
        }
        m_animCtrl.SetAnimFlag("Stance", false);
    }

    /// <summary>
    /// Method called at the end of a frame, transitioning to a new state.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        // The backup check is re-enabled when the jump start ends.
        m_animCtrl.CharController.IgnoreBackupCheck = false;
    }

	/// <summary>
	/// Method called when the character has a collision in its capsule shape.
	/// </summary>
	/// <param name="hit">
	/// An ActorControllerHit callback with information including transform and position of collider.
	/// </param>
    public override void OnCapsuleHit(ActorControllerHit hit)
    {
        base.OnCapsuleHit(hit);
        // Lands only on a bottom hit while the state is active. The Land-flag guard keeps repeated
        // hits from calling Land again.
        if (hit.side == ActorControllerHitSide.Bottom && m_isActive)
        {
            if (!m_animCtrl.GetAnimFlag("Land"))
            {
                m_animCtrl.Land();
            }
        }
    }

	#endregion
}
