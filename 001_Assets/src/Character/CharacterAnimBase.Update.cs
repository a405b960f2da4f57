using System;
using UnityEngine;

[RequireComponent(typeof(VelocityAggregate))]
public abstract partial class CharacterAnimBase : BasicAnimation
{
	#region Initialization
	/// <summary>
	/// Input and timers are refreshed first, and base.PreUpdate runs last so it sees this frame's
	/// values.
	/// </summary>
	protected override void PreUpdate()
	{
        // spawning while swimming: schedule the swim spawn and hold off gravity for a bit
        if (SpawnSwimming && GameObjectUniqueSingleton<Game>.HasInstance())
        {
            TimerManager timerManager = Game.Acquire<TimerManager>();
            if (timerManager != null) 
            { 
                // The swim spawn runs once after SWIM_SPAWN_DELAY. Without a TimerManager it is
                // not scheduled, but gravity is still turned off.
                timerManager.CreateOneShotTimer(PlayerSpawner.SWIM_SPAWN_DELAY, OnSpawnSwimming);
            }
            // Cleared so the spawn is only scheduled once.
            SpawnSwimming = false;
            m_charCtrl.CancelGravityTimer();
            m_charCtrl.UseGravity = false;
        }

        GetDirectionalInput();
        
        // Adjust Speed
        m_currentSpeedVal = Mathf.SmoothDamp( m_currentSpeedVal, m_desiredSpeed, ref m_motionSmoothingVel, m_motionSmoothingSpeed );

        // CheckForTurn returns false while this timer runs.
        if (m_prohibitTurnTimer.IsRunElapsed(m_prohibitedTurnDuration))
        {
           m_prohibitTurnTimer.StopTiming();
        }

        AdjustWindAnimationWeight();

		if (m_usesGroundConditions)
		{
			UpdateSlipperyWildness();
		}

		// If we're in "swim stun" state, check to see if we've exceeded our stun time
		if (m_swimStunTimer.IsRunElapsed(m_swimStunnedTime))
		{
			// set the "swim stun" off so we can return to normal
			if (!m_anim.GetBool(PARAM_SWIM_STUN_END))
			{
				// Stun ends in two stages. With 2 s stunned and 1 s recovery: at 2 s the end flag
				// is raised, and at 3 s both flags clear and the timer stops.
				m_anim.SetBool(PARAM_SWIM_STUN_END, true);
			}

			// see if we're now past the full recovery time
			if (m_swimStunTimer.IsRunElapsed(m_swimStunnedTime + m_swimStunRecoveryTime))
			{
				m_swimStunTimer.StopTiming();
				m_anim.SetBool(PARAM_SWIM_STUN_END, false);
                // This setter fires a Stun game event.
                IsSwimStunned = false;
			}
		}

        // make sure we're not treading while swimming under water
        if (m_canSwim && IsSwimming && IsSubmerged && !m_swimDiveTimer.IsTiming()
            && !float.IsNegativeInfinity(m_waterLevelElevation) && m_swimBreathBone != null)
        {
            // Negative infinity means no water level and skips this check. A breath bone at or
            // above the surface drops the swim bool.
            if (m_swimBreathBone.position.y >= m_waterLevelElevation)
            {
                m_anim.SetBool(PARAM_SWIM, false);
            }
        }

        // see if we need to stop pointing in a different direction as we dive
        if (m_swimDiveTimer.IsRunElapsed(m_swimDiveHeadingLock))
        {
            m_swimDiveTimer.StopTiming();
        }

		if (ActiveParentingTrigger != null)
		{
			if (AutoparentedAndUnderWater(m_underwaterParentRelease))
			{
				Unparent();
			}
			else if (AutoparentIsUnderWater(ActiveParentingTrigger, 0f) 
			    && m_usesGroundConditions && !IsOnABoat )
			{
				m_anim.SetFloat(PARAM_GROUND_CONDITION, 1f);
			}
		}

        UpdateRigidbodyPosition();

        // lets the boat know if we're in the center and whether we're facing it enough to jump
        if (m_canBoat)
        {
            m_anim.SetBool(PARAM_BOAT_CENTER, (CurrentBoat != null && CurrentBoat.IsInCenterSegment(CharacterCapsuleCenterPoint)));
            m_anim.SetBool(PARAM_FACING_BOAT_CENTER, (CurrentBoat != null && CurrentBoat.IsFacingCenter(transform)));
        }

        // Runs after the rigidbody and boat updates.
        base.PreUpdate();
	}

	protected override void PostUpdate()
	{
        // The base runs first, so everything below sees its results.
        base.PostUpdate();

        UpdateJumpTrajectories();

        // Fidget Lock
        if (LockFidget)
        {
            // Fidget lock zeroes the speeds and their animator parameters every frame.
            m_currentSpeedVal = m_currentAbsSpeedVal = 0;
            m_desiredVertical = 0;
            m_anim.SetFloat(PARAM_SPEED, 0);
            m_anim.SetFloat(PARAM_ABS_SPEED, 0);
            m_anim.SetFloat(PARAM_VERTICAL_SPEED, 0);
            m_anim.SetFloat(PARAM_ABS_VERTICAL_SPEED, 0);
        }

        UpdateFidgetLayer();
        CheckForBackslide();

		// force repulse if we're in a repulsion trigger
		if (ActiveRepulsionTrigger != null)
		{
			Repulse();
		}

		// if we've passed our window in which we can jump in the middle of a corner slide, stop it here
        if (m_allowJumpDuringCornerSlide && m_cornerSlideJumpTimer.IsRunElapsed(m_cornerSlideJumpWindow))
		{
			m_cornerSlideJumpTimer.StopTiming();
			// -1 marks that no pre-slide speed is stored.
			m_lastPreCornerSlideSpeed = -1;
			EventLogger.Instance.Log (EventLogger.EventType.Animation, gameObject, "Grace Jump Window Closed");
		}

        // No longer actively turning off the wall stop backup check - we use it to 
        // force descension from terrible ledges
        if (m_ledgeRegrabBanTimer.IsRunElapsed(m_ledgeRegrabBanTime))
        {
            m_charCtrl.IgnoreBackupCheck = false;
            m_ledgeRegrabBanTimer.StopTiming();
        }

        if (m_canKnockBack && CheckForWindKnockBack())
        {
            m_knockedBack = true;
            m_knockbackHit = false;
            // While knocked back, the rest of PostUpdate is skipped: vertical speed, drift,
            // mourning and the post-slide timer.
            return;
        }
        else
        {
            if (m_knockbackTimer.IsRunElapsed(m_knockbackMinimumTime))
            {
                ResetKnockBack();
            }
        }

        if (m_hasVerticalSpeedParams)
        {
            m_anim.SetFloat(PARAM_VERTICAL_SPEED, m_desiredVertical);
            m_anim.SetFloat(PARAM_ABS_VERTICAL_SPEED, Mathf.Abs(m_desiredVertical));
        }

        if (!IsSwimming && !IsDrowning)
        {
            // On slippery ground the drift stick trails actual speed and never falls below the
            // deadzone, so momentum keeps drifting after the stick is released.
            if (m_usesGroundConditions && m_anim.GetFloat(PARAM_GROUND_CONDITION) < -0.1f)
            {
                m_laggedDriftStick = Mathf.Lerp(m_laggedDriftStick, m_currentAbsSpeedVal, Time.deltaTime * m_slipperyLagFactor);
                m_laggedDriftStick = Mathf.Clamp(m_laggedDriftStick, DEADZONE_H, 1f);
            }
            else
            {
                m_laggedDriftStick = m_currentAbsSpeedVal;
            }

            MomentumDrift();
        }

		if (m_mourningTimer.IsRunElapsed(m_mournOpportunity))
		{
			m_anim.SetBool("Mourn", false);
			m_mourningTimer.StopTiming();
		}
        
        // if we're in a post-slide state, turn off the condition if we're outside of the depth, otherwise
        // decrement the timer and reset the condition back to normal if the time is up
        if (m_postSlideTimer.IsTiming())
        {
        	// Outside any ground condition trigger, the condition is held at neutral while the
        	// timer runs.
        	if (ActiveGroundConditionTrigger == null)
        	{
        		m_anim.SetFloat(PARAM_GROUND_CONDITION, 0f);
        	}

        	if (m_postSlideTimer.IsRunElapsed(m_postSlideSlipperyTime))
        	{
        		StopPostSlideTimer();
        	}
        }
	}

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // Apply additional downward force if needed
        ApplyDownwardForce();

        // Check to see if we're in a repulsion well, and ramp up downward force
        // if we are.
        DetectGravityWell();
    }

    public void ResetMotionSmoothing()
    {
        m_motionSmoothingVel = 0f;
    }

    /// <summary>
    /// Performs immediate optimized rigidbody motion now.  When OnAnimatorMove occurs, simply accumulate
    /// the motion in AccumulatedMovement.
    /// </summary>
    protected virtual void LateUpdate()
    {
        // All motion gathered this frame is applied once here and then cleared. Motion added after
        // this waits for the next frame. Bypass moves the transform directly, with no collision.
        if ( m_charCtrl == null || m_charCtrl.Bypass )
        {
            transform.position += m_accumulatedMovement;
        }
        else
        {
            // This function now checks for many many things before actually moving, and will adjust
            // for ledges and other terrain irregularities.  For designers that want to create custom
            // animation hacks, use the setting on the characterController to allow/disallow ledge snapping.
            m_charCtrl.Move(m_accumulatedMovement);
        }
		
        ClearAccumulatedMotion();
    }

    /// <summary>
    /// Contributions within a frame are summed, not replaced.
    /// </summary>
    public void AddAccumulatedMotion( Vector3 vMove )
    {
        m_accumulatedMovement += vMove;
    }

    protected void ClearAccumulatedMotion()
    {
        m_accumulatedMovement = Vector3.zero;
    }

    #endregion

    #region Debug

    // Any state adding items should call base first
    public override void ReportDebugInfo(DebugInfo dbg)
    {
        base.ReportDebugInfo(dbg);

        dbg.AddField("Velocity", Velocity.magnitude, 3);
        dbg.AddField("Ledge Trigger", (ActiveLedgeTrigger == null) ? "None" : ActiveLedgeTrigger.gameObject.name);
        dbg.AddField("Hang Object", (HangTargetObject == null) ? "None" : HangTargetObject.gameObject.name);
        if (m_usesWind)
        {
            dbg.AddField("Wind Intensity", WeatherManager.WindIntensity, 2);
            if (m_canHunkerDown)
            {
                dbg.AddField("Is Wind Bracing", IsHunkeringDown);
            }
        }
        if (m_canSwim)
        {
            dbg.AddField("Swim Trigger", (ActiveSwimTrigger == null) ? "None" : ActiveSwimTrigger.gameObject.name);
            dbg.AddField("Is Swimming", IsSwimming);
            dbg.AddField("Is Submerged", IsSubmerged);
            dbg.AddField("Desired Swim Vec", DesiredSwimVector.normalized, 2);
        }
    }

    #endregion

    #region InputProxyReset

    public void OnSwitchToAI()
    {
        if (m_interaction != null && m_interaction.IsInteracting())
        {
            ForceInteractionStop = true;
        }
        ClearInteractUsages();

        if (m_interaction)
        {
            m_interaction.ClearPendingInteraction();
        }
        // -1 turns both overrides off; a speed override only applies at 0 or above.
        OverrideSpeed = -1;
        OverrideJumpHeight = -1;
        m_trajectoryStickHorz = 0;
    }

    /// <summary>
    /// Zeroes speed so the player does not inherit the AI's stick, and cancels any queued jump.
    /// </summary>
    public virtual void OnSwitchFromAI()
    {
        m_desiredSpeed = m_currentSpeedVal = 0;
        OverrideSpeed = -1;
        OverrideJumpHeight = -1;
        m_trajectoryStickHorz = 0;

        m_anim.SetBool(PARAM_JUMP, false);
        ForceJump = false;
    }

    #endregion

    #region Character State

    /// <summary>
    /// Mourning is skipped while swimming. PostUpdate clears it after m_mournOpportunity.
    /// </summary>
    public virtual void ReactToPartnerDeath(DeathReactionType reactionType)
    {
        if (reactionType == DeathReactionType.None)
            return;

        if (IsSwimming)
            return;

        m_anim.SetBool("Mourn", true);
        m_mourningTimer.StartTiming();
    }

    #endregion

    #region Input Proxy
    public virtual void SetPlayerInputProxy(int index)
    {
        m_inputProxy = new PlayerAnimInputProxy(index, this);

        SetupAI();
    }

    public virtual void SetupAI() {}
    public virtual void EnableAIInputProxy(bool enable) {}
    public virtual void EnableAI(bool enable) {}

    #endregion

    #region Events

    /// <summary>
    /// Boat events are only handled when they name this character.
    /// </summary>
    protected virtual void OnGameEvent(GameEvent evt, GameObject obj, GameEventArgs args)
    {
        switch (evt)
        {
            case GameEvent.EnduranceStateStrained:
                if (IsSwimming)
                {
                    m_anim.SetBool(PARAM_DROWN, true);
                    m_anim.SetBool(PARAM_SWIM_DROWN, true);
                }
                break;

            case GameEvent.ObjectDisabled:
                HandleObjectDisabled(obj);
                break;
            
            case GameEvent.BoatEntry:
                if (obj == gameObject)
                {
                    BoatEventArgs boatArgs = args as BoatEventArgs;
                    OnBoatEntered(boatArgs.m_boat);
                }
                break;
            case GameEvent.BoatExit:
                if (obj == gameObject)
                {
                    BoatEventArgs boatArgs = args as BoatEventArgs;
                    OnBoatExited(boatArgs.m_boat);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only a fatal crush while swimming submerged switches to the drown animations.
    /// </summary>
    protected void OnHealthChange(PlayerHealth playerHealth, HealthArgs args)
    {
        if (playerHealth == m_health && args.m_health <= 0 
            && args.m_type == DamageType.Crush && m_canSwim
            && IsSwimming && IsSubmerged)
        {
            m_anim.SetBool(PARAM_DROWN, true);
            m_anim.SetBool(PARAM_SWIM_DROWN, true);
        }
    }

    /// <summary>
    /// Checks all independant objects that have been disabled and 
    /// alters state if necessary (i.e. we've disabled our ledgetrigger, drop state)
    /// </summary>
    /// <param name="obj"></param>
    protected virtual void HandleObjectDisabled(GameObject obj)
    {
        // check if the object disabled was our ledge trigger
        if (ActiveLedgeTrigger != null)
        {
            // Inactive children are included, since the disabled object's children are themselves
            // inactive.
            LedgeTrigger[] lts = obj.GetComponentsInChildren<LedgeTrigger>(true);
            foreach (LedgeTrigger lt in lts)
            {
                if (ActiveLedgeTrigger == lt)
                {
                    // An underwater ledge drops into treading, any other ledge into a fall.
                    if (ActiveLedgeIsUnderWater)
                    {
                        m_anim.SetBool(PARAM_LEDGE_TREAD, true);
                    }
                    else
                    {
                        m_anim.SetBool(PARAM_DROP, true);
                    }
                    m_charCtrl.UnparentFromObject();
                    ActiveLedgeTrigger = null;
                    HangTargetObject = null;
                }
            }
        }

        if (ActiveParentingTrigger != null)
        {
            // check if the object disabled is the character's current parent.	
            if (transform.IsChildOf(obj.transform))
            {
                m_charCtrl.UnparentFromObject();
                ActiveParentingTrigger = null;
            }
            else
            {
            	// just in case
            	AutoparentCharacter apc = obj.GetComponentInChildren<AutoparentCharacter>();
            	// Covers a parent held by an AutoparentCharacter below the disabled object rather
            	// than the object itself.
            	if (apc != null && apc.TheParent != null && transform.IsChildOf(apc.TheParent))
            	{
	            	m_charCtrl.UnparentFromObject();
	                ActiveParentingTrigger = null;            		
            	}
            }
        }
    }

    #endregion

    #region LookAtPoints

    public bool IsLookingAtPoint { get; set; }

    /// <summary>
    /// Returns 0 and leaves the out parameter unchanged when nothing qualifies. With look-at points
    /// enabled, m_gazeUponBone must be set.
    /// </summary>
    protected float GetLookAtPointWeight(ref LookAtPoint theLookAtPoint)
    {
        if (!m_canUseLookAtPoints)
        {
            return 0f;
        }

        // use the gaze bone to get our gaze position
        Vector3 gazePosition = m_gazeUponBone.position;

        // for each one, see if it's eligible to have our attention, and ultimately
        // find the one with the strongest request
        m_lookAts.Clear();

        if (m_lookAtPointSystem.GetPointInfluence(gazePosition, m_lookAts) && m_lookAts != null && m_lookAts.Count > 0)
        {
            int closestIndex = -1;
            float closestDistance = float.MaxValue;
            for (int i = 0; i < m_lookAts.Count; i++)
            {
                LookAtPoint point = m_lookAts[i];
                if (!point.IsApplicable(gameObject) || point.IsCompleted)
                {
                    continue;
                }

                // Squared distance keeps the ordering and avoids a square root.
                float sqrDistance = Vector3.SqrMagnitude(point.GetFocusPosition() - gazePosition); 
                if (sqrDistance < closestDistance)
                {
                    closestDistance = sqrDistance;
                    closestIndex = i;
                }
            }

            // if we have found a suitable point, get the strength on it and return it
            if (closestIndex >= 0)
            {
                theLookAtPoint = m_lookAts[closestIndex];

                // take into account whether the point is located infront of rather behind us
                Vector3 toTarget = theLookAtPoint.GetFocusPosition() - gazePosition;
                // toTarget is not normalized, so nearby points in front are damped. 0.5 units
                // ahead gives 0.5, and 1 unit or more gives 1. Points behind give 0.
                float dirPct = Mathf.Clamp01(Vector3.Dot(toTarget, transform.forward));

                // and grab the percentage request that we got from the system
                float gazeWeight = theLookAtPoint.GetPercentage(gazePosition) * dirPct;
                IsLookingAtPoint = gazeWeight > 0;
                
                return gazeWeight;
            }
        }

        // if nothing is found, return 0 to blend the lookat layer out
        IsLookingAtPoint = false;
        return 0f;
    }
    #endregion

    #region Stun

    public void OnStunned()
    {
        if (m_canSwim && IsSwimming && !IsSwimStunned)
        {
            // do this for all characters (because of Lark's posture)
            m_anim.SetBool(PARAM_SWIM_STUN, true);
            IsSwimStunned = true;
        }
    }

    public bool IsSwimStunned
    {
        get
        {
            return m_swimStunned;
        }
        set
        {
            m_swimStunned = value;
            // The event fires on every set, even when the value does not change.
            GameEventManager.Instance.FireEvent(GameEvent.Stun, gameObject, new StunnedArgs(m_swimStunned));
        }
    }

    public void StartStunRecovery()
    {
        m_swimStunTimer.StartTiming();
    }

    public bool IsInSwimStunRecovery
    {
        get { return m_swimStunTimer.IsTiming(); }
    }
    #endregion

    #region Root Motion
    public bool RootMotionEnabled
    {
        get { return m_anim.applyRootMotion; }
        set
        { 
            m_anim.applyRootMotion = value; 
            EventLogger.Instance.Log (EventLogger.EventType.Animation, gameObject, "Root Motion Set to " + value.ToString());
        }
    }
    #endregion

    #region Speed Governers

    public AnimationCurve SpeedGovernerCurve { get; set; }

    public void StartGoverningSpeed(float time, AnimationCurve curve)
    {
        m_speedGovernorDuration = time;
        SpeedGovernerCurve = curve;
        m_speedGovernorTimer.StartTiming();
    }

    /// <summary>
    /// Caps speed magnitude at the curve value and keeps its sign: a cap of 0.4 turns -0.9 into
    /// -0.4. Governing stops after the duration.
    /// </summary>
    protected void GovernSpeed()
    {
        if (!m_speedGovernorTimer.IsTiming())
        {
            return;
        }

        float percentage = SpeedGovernerCurve.Evaluate(m_speedGovernorTimer.GetElapsedPercentage(m_speedGovernorDuration));

        if (m_desiredSpeed >= 0f)
        {
            m_desiredSpeed = Mathf.Clamp(m_desiredSpeed, 0f, percentage);
        }
        else
        {
            m_desiredSpeed = Mathf.Clamp(m_desiredSpeed, -percentage, 0f);
        }

        if (m_speedGovernorTimer.IsRunElapsed(m_speedGovernorDuration))
        {
            StopGoverningSpeed();
        }
    }

    public void StopGoverningSpeed()
    {
        m_speedGovernorTimer.StopTiming();
    }
    #endregion

    #region Character Directionality
    /// <summary>
    /// Stick input from the player
    /// </summary>
    protected override void GetDirectionalInput()
    {
        // Order matters. The extent clamp runs before the thumbstick events, so pushing into a
        // blocked edge does not fire them.
        if ( m_inputProxy != null )
        {
            float oldSpeed = m_desiredSpeed;
            float oldStance = m_desiredVertical;

            if (OverrideSpeed >= 0)
            {
                m_desiredSpeed = OverrideSpeed * GetDirectionSign();
            }
            else
            {
                m_desiredSpeed = m_inputProxy.GetDesiredSpeed();
                
                // Governing only applies to stick input, not to OverrideSpeed.
                GovernSpeed();
            }

            if ( Mathf.Abs(m_desiredSpeed) > DEADZONE_H )
            {
                if (m_nonZeroSpeedTimer.IsTiming())
                {
                    // Holds how long the stick has been continuously pushed, reset when it returns
                    // to the deadzone.
                    m_nonZeroBurstLength = m_nonZeroSpeedTimer.GetElapsed();
                }
                else
                {
                    m_nonZeroSpeedTimer.StartTiming();
                    m_nonZeroBurstLength = 0;
                }
            }
            else
            {
                m_nonZeroSpeedTimer.StopTiming();
            }

            m_desiredVertical = m_inputProxy.GetDesiredStance();
                        
            HandleScreenExtents();

            // trigger just as thumbstick alerts
            if (Mathf.Abs(oldSpeed) <= DEADZONE_H && Mathf.Abs(m_desiredSpeed) > DEADZONE_H && ThumbstickEventOccurred != null)
            {
                ThumbstickEventOccurred(this, new ThumbstickEventArgs(true, (m_desiredSpeed > 0f)));
            }
            if (Mathf.Abs(oldStance) <= DEADZONE_H && Mathf.Abs(m_desiredVertical) > DEADZONE_H && ThumbstickEventOccurred != null)
            {
                ThumbstickEventOccurred(this, new ThumbstickEventArgs(false, (m_desiredVertical > 0f)));
            }
        }
    }

    protected void PollForScreenExtents()
    {
        Camera cam = CameraManager.Instance.ActiveCamera;
        if (cam == null)
        {
            return;
        }

        DynamicCamera dynCam = cam.GetComponent<DynamicCamera>();
        if (dynCam)
        {
            PlayerExtentsArgs args = null;
            if (dynCam.CameraExtentsViolated( this, ref args ))
            {
                m_restrictDirectionX = args.m_playerOffscreenX;
                m_restrictDirectionY = args.m_playerOffscreenY;

                if (m_restrictDirectionX)
                {
                    // Positive units mean the forward direction is blocked.
                    m_restrictedDirectionX = (args.m_units.x > 0f) ? CurrentDirection.DirForward : CurrentDirection.DirBackward;
                }

                if (m_restrictDirectionY)
                {
                    m_restrictedDirectionY = (args.m_units.y > 0f) ? CurrentDirection.DirForward : CurrentDirection.DirBackward;
                }

                // The delay timer starts only while the input pushes against the blocked edge.
                if (!IsExtentAnimating && !ExtentsAreBeingObeyed())
                {
                    StartExtentsTimer();
                }
            }
            else
            {
                m_restrictDirectionX = false;
                m_restrictDirectionY = false;
                StopExtentsTimer();
            }
        }
    }

    protected virtual void HandleScreenExtents()
    {
        PollForScreenExtents();

        // if we are restricting direction, we haven't yet toggled the camera
        // mode, and we've gone past the threshold time, finally do it now.
        // (we don't do it if the player is a CPU - otherwise they'll always end up in 
        // expand mode by accident).
        if ( m_restrictDirectionX )
        {
            // The extents animation needs a human player facing and pushing the blocked way, not
            // jumping, for at least m_extentsAnimDelayTime.
            if ( ( ( m_restrictedDirectionX == CurrentDirection.DirForward && m_desiredSpeed > DEADZONE_H ) ||
                 ( m_restrictedDirectionX == CurrentDirection.DirBackward && m_desiredSpeed < -DEADZONE_H ) ))
            {
                // extents only on non CPU and if we have hit our extents thresholding
                // time
                if (m_canUseExtents && !InputProxy.IsAI() && m_curDirection == m_restrictedDirectionX && !IsJumping
                    && m_camExtentTimer.IsRunElapsed(m_extentsAnimDelayTime) )
                {
                    StopExtentsTimer();
                    m_anim.SetBool("Extents", true);
                }
            }

            // Blocked forward allows only negative speed; blocked backward allows only positive.
            m_desiredSpeed = m_restrictedDirectionX == CurrentDirection.DirForward ? Mathf.Min(m_desiredSpeed, 0f) : Mathf.Max(0f, m_desiredSpeed);
        }
        else if (m_canUseExtents)
        {
            m_anim.SetBool("Extents", false);
        }

        if (m_restrictDirectionY)
        {
            m_desiredVertical = m_restrictedDirectionY == CurrentDirection.DirForward ? Mathf.Min(m_desiredVertical, 0f) : Mathf.Max(0f, m_desiredVertical);
        }
    }

    protected void OnCameraExtentsReached( PlayerExtentsArgs args  )
    {
        if (gameObject != null && args.m_player == gameObject)
        {
            m_restrictDirectionX = args.m_playerOffscreenX;
            m_restrictDirectionY = args.m_playerOffscreenY;
            if (m_restrictDirectionX)
            {
                m_restrictedDirectionX = (args.m_units.x > 0f) ? CurrentDirection.DirForward : CurrentDirection.DirBackward;
            }
            if (m_restrictDirectionY)
            {
                m_restrictedDirectionY = (args.m_units.y > 0f) ? CurrentDirection.DirForward : CurrentDirection.DirBackward;
            }
        }
    }

    public bool ExtentsAreViolatedX
    {
        get { return m_restrictDirectionX; }
    }

    public bool ExtentsAreViolatedY
    {
        get { return m_restrictDirectionY; }
    }

    public CurrentDirection RestrictedDirectionX
    {
        get { return m_restrictedDirectionX; }
    }

    public CurrentDirection RestrictedDirectionY
    {
        get { return m_restrictedDirectionY; }
    }

    /// <summary>
    /// By default, the player will hit and/or bounce off of the camera extent.  If this property
    /// is false, the player will pop off the side of the screen instead.  This is useful during
    /// states where horizontal stopping isn't desirable (such as while falling, sliding, or in ledge states),
    /// but should still be true during states where, say, the player should bounce off of the corner
    /// while walking or running.
    /// </summary>
    public virtual bool CameraExtentsActAsWall 
    {
        // Reading this sets both wall-stop flags, so read it before reading them.
        get
        {
            // if we allow the player to pop off the side of the screen during a plummet fall
            if (IsFalling || IsInPlummetFallState() || IsInSlideState() || IsInLedgeStates())
            {
                CameraExtentsWallStopsVertical = false;
                CameraExtentsWallStopsHorizontal = IsJumping || IsFalling;
                return CameraExtentsWallStopsHorizontal;
            }
            else
            {
                CameraExtentsWallStopsVertical = true;
                CameraExtentsWallStopsHorizontal = true;
                return true;
            }
        }
    }

    public bool CameraExtentsWallStopsVertical { get; set; }
    public bool CameraExtentsWallStopsHorizontal { get; set; }

    /// <summary>
    /// Uses raw input, not the already-clamped m_desiredSpeed.
    /// </summary>
    public virtual bool ExtentsAreBeingObeyed()
    {
        float speed = m_inputProxy.GetDesiredSpeed();
        if (!ExtentsAreViolatedX || (RestrictedDirectionX == CurrentDirection.DirForward && speed < DEADZONE_H) ||
            (RestrictedDirectionX == CurrentDirection.DirBackward && speed > -DEADZONE_H))
        {
            return true;
        }

        return false;
    }

    protected void StartExtentsTimer()
    {
        if (!m_camExtentTimer.IsTiming() && !IsExtentAnimating)
        {
            m_camExtentTimer.StartTiming();
        }
    }

    public void StopExtentsTimer()
    {
        m_camExtentTimer.StopTiming();
    }

    public bool IsExtentAnimating { get; set; }

    public float GetDirectionSign()
    {
        return IsForwardDirection ? 1f : -1f;
    }

    public float OverrideSpeed { get; set; }  // An autopilot for speed

    public float OverrideJumpHeight { get; set; }  // A Jump Lock

    /// <summary>
    /// Only AI characters are ever prevented from turning.
    /// </summary>
    public void ProhibitTurnForDuration()
    {
        if (m_inputProxy.IsAI())
            m_prohibitTurnTimer.StartTiming();
    }

	public float ProhibitedTurnDuration 
	{ 
		get { return m_prohibitedTurnDuration; }
		set { m_prohibitedTurnDuration = value; }
	}

    /// <summary>
    /// Input inside the deadzone keeps the last direction. Passing false for setParam checks for a
    /// turn without starting it.
    /// </summary>
    public bool CheckForTurn(bool setParam = true)
    {
        if (m_prohibitTurnTimer.IsTiming())
            return false;

        if (m_desiredSpeed > DEADZONE_H)
        {
            m_curDirection = CurrentDirection.DirForward;
        }
        else if (m_desiredSpeed < -DEADZONE_H)
        {
            m_curDirection = CurrentDirection.DirBackward;
        }

        if (m_curDirection != m_prevDirection)
        {
            if (setParam)
            {
                m_anim.SetBool(PARAM_TURN, true);
            }
            
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

    #region Turning

    public bool ForceTurn { get; set; }  // An autopilot for turning
    public Vector3 TurnAxis { get; set; }
    public bool DoingTurn { get; set; }   // True only when we're actively turning the character 

    public Vector3 TurnPoint
    {
        get { return m_turnPoint; }
        set
        {
            m_turnPoint = value;
			// Stores the parent and its position so Turn can follow the parent's x movement.
			TurnParent = transform.parent;
			TurnParentInitialPos = (TurnParent == null ? Vector3.zero : TurnParent.position);
        }
    }
    protected Transform TurnParent { get; set; }
    protected Vector3 TurnParentInitialPos { get; set; }

    public bool TurnAroundCapsuleCenter { get; set; }
    public bool TurnIsCurrentAnimationState { get; set; }

    /// <summary>
    /// 0 at start, 1 once the full 180 degrees is done.
    /// </summary>
    public float CurrentTurnPercentage
    {
        get
        {
            return m_cumulativeTurn / 180f;
        }
    }

    /// <summary>
    /// Performs a small world-space rotation over the time left in an animation.  Applied from
    /// the TurnState, only (so without some tinkering, it won't get called if you have ForceTurn
    /// set and don't run the turn at least once).  If DoingTurn is false, we told the system NOT
    /// to do the turn manually, and should allow Root Motion to do it.
    /// </summary>
    /// <returns>The number of units turned (or that WOULD have been turned) this frame; Used to turn off root motion in the state machine</returns>
    public int Turn(float durationPct = 1f, bool ignoreDirection = false, bool invertDirection = false, bool validateTurn = false)
    {
        // A paused animation never turns.
        float animSpeed = GetAnimSpeed();
        if (animSpeed == 0f)
        {
            return 0;
        }
            
        AnimatorStateInfo animInfo = TurnIsCurrentAnimationState ? m_currentAnimState : m_nextAnimState;

        // get our total turn time, accounting for playback speed
        float turnTime = (animInfo.length * durationPct) / animSpeed;

        // invertDirection only applies when ignoreDirection is true; otherwise facing sets the
        // sign.
        float multiplier = invertDirection ? -1f : 1f;

        // facing direction defines which way we need to spin.
        if (!ignoreDirection)
        {
            multiplier = IsForwardDirection ? -1f : 1f; 
        }

        // we want a total 180*m_curDriftSign degree turn for REPS and LEM (i.e. 54 total in proper unit space),
        // over time (assuming a constant animation speed) and NOT affected by the frames
        // in the animation (which is why we can't just use '180')
        float delta = 0;
        if ( !MathUtils.Approximately(turnTime, 0f, 1e-5f) )
        {
            // Spreads 180 degrees over the animation time. Length 0.6 s at speed 1.5 gives 0.4 s,
            // which is 7.5 degrees per frame at 60 fps.
            delta = ( 180f / turnTime ) * Time.deltaTime * multiplier;
        }

        // update and crop our total turned angle (just to prevent overages if root
        // motion will be overriding this rotation).
        if (m_cumulativeTurn >= 180f)
        {
            return 0;
        }

        float delta2 = ( 180f - m_cumulativeTurn );
        // Clamps the last step so the total never passes 180.
        delta = Mathf.Sign( delta ) * Mathf.Min( Mathf.Abs( delta ), delta2 );

        // in case we're clamping, only add what we're actually turning into the cumulative
        m_cumulativeTurn += Mathf.Abs( delta );

        Vector3 forward = TurnPoint;
        if (TurnAroundCapsuleCenter)
        {
			if (TurnParent == null)
			{
				forward = TurnPoint;
			}
			else
			{
				// Only the parent's x movement is followed.
				Vector3 deltaTurn = new Vector3(TurnParent.position.x - TurnParentInitialPos.x,0f,0f);
				forward = TurnPoint + deltaTurn;
			}	
        }
        else
        {
            forward = transform.position;
        }

        // The validated turn returns the controller's collision result; the direct rotation always
        // returns 0.
        if (validateTurn)
        {
           return m_charCtrl.Rotate(forward, TurnAxis, delta);
        }
        else
        {
            transform.RotateAround(forward, TurnAxis, delta);
            return 0;
        }
    }

    public void ResetCumulativeTurn()
    {
        m_cumulativeTurn = 0;
    }

    /// <summary>
    /// Called when we first need to run our turn - usually on entry into TurnState or 
    /// some other trigger.
    /// </summary>
    public virtual void OnTurnInitiated()
    {
        TurnPoint = TurnCenterPoint;
        TurnAxis = transform.up;
        TurnAroundCapsuleCenter = true;
        FollowPath( false );
        ResetMotionSmoothing();
        StartSlipperyTurn();
        // Root motion stays off while the turn is driven by hand; OnTurnComplete turns it back on.
        RootMotionEnabled = false;
        DoingTurn = true;
        ResetCumulativeTurn();
    }

    /// <summary>
    /// Called when we're done turning and prepare to transition out of TurnState.
    /// </summary>
    public virtual void OnTurnComplete()
    {
        FollowPath( true );
        SetWallStop( false );
        ResetMotionSmoothing();
        DoingTurn = false;
        ForceTurn = false;
        QueuedJump = false;
        RootMotionEnabled = true; // re-enable now that we're done turning
        m_curDriftSpeed = -m_curDriftSpeed; // without this, our character's hair lunges forward a few frames
        ResetCumulativeTurn();
    }

    public void EnsureProperFacingDirection()
    {
        if (m_pathController == null || !m_pathController.Following || !m_pathController.enabled)
        {
            return;
        }

        // Check if we're facing the wrong way.  Can happen if we're in plummet fall and spinning around
        // a corner, for example.
        float dot = Vector3.Dot(transform.forward,Vector3.right);
        if (!DoingTurn && !m_anim.GetBool(PARAM_TURN))
        {
            // Only applies during path following, and never mid-turn or with the turn bool raised.
            if ((dot < 0f && IsForwardDirection) ||
                (dot > 0f && !IsForwardDirection))
            {
                FlipFacingDirection();
            }
        }
    }
    #endregion

    #region Fear

    protected void UpdateFearRun()
    {
        // handle fear look back 
        if (m_anim.GetFloat("Fear") > 0f && m_currentAbsSpeedVal > m_fearDecorationThreshold)
        {
            // A lookback starts once per pending flag, not on every frame of fear.
            if (FearDecoratorPending)
            {
                FearDecoratorPending = false;
                m_fearDecoraterTimer.StartTiming();
            }

            if (m_fearDecoraterTimer.IsTiming())
            {
                m_anim.SetFloat("FearDecoration", m_fearLookbackCurve.Evaluate(m_fearDecoraterTimer.GetElapsedPercentage(m_fearLookbackDuration)));

                if (m_fearDecoraterTimer.IsRunElapsed(m_fearLookbackDuration))
                {
                    m_fearDecoraterTimer.StopTiming();
                }
            }
        }
    }
    #endregion

    #region Wall Stop

    public void CheckForKnockbackCollision()
    {
        // if this isn't here, I present the following scenario: when K.O.ed, you're moving away from the wall stop.
        // however, K.O.'s override your facing direction, which would mean that you're now moving TOWARDS the
        // wall stop.  This would cause immediate re-interruption of the knockback because we check if we have
        // a wall stop STILL (i.e. we're not actually past the wall stop).  This causes the player to be stuck in knockback
        // mode for bizarrely long.

        Vector3 dir = m_velocity.GetSmoothedLateralVelocity();
        Vector3 pos = transform.position;
        pos.y += m_wallStopHeight;

        Ray ray = new Ray(pos, dir.normalized);

        if (Physics.SphereCast(ray,m_wallStopRadius, m_wallStopDistance, PhysicsUtils.IgnoreCharactersMask))
        {
            // Hitting something along the smoothed lateral velocity reverts to the previous
            // position.
            transform.position = m_prevPosition;
        }
    }

    public bool CheckForWallStop(float distanceFactor = 1f)
    {
        Vector3 pos = transform.position;
        pos.y += m_wallStopHeight;

        Ray ray = new Ray(pos, transform.forward);

        return CastForWallStop(ray, distanceFactor);
    }

    protected virtual bool CastForWallStop(Ray ray, float distanceFactor = 1f)
    {
        RaycastHit hit;
        if (Physics.SphereCast(ray, m_wallStopRadius, out hit, m_wallStopDistance * distanceFactor, PhysicsUtils.IgnoreCharactersMask))
        {
            float stopDist = m_wallStopDistance;

	        // if the normal faces up to the ceiling, it's possible that the sphere cast is catching the bottom
	        // corner of the wall, rather than the wall itself.  This could NEVER be true when we're
	        // up against a wall if the normal was aimed in reasonable facing direction, but it very much 
	        // CAN be true if we're underneath the outside corner of a wall (and we're frequently, since
	        // wall slides put us there)
	        // so, if it is, readjust wall stop here so we can avoid touching it
	        float angle =Vector3.Angle(-GetDirectionSign() * Vector3.right, hit.normal);
	        if (!MathUtils.Approximately(angle, 0, 1e-5f))
	        {
	        	// make sure our wall stop point isn't still inside of the wall
	        	float offset = Mathf.Tan(angle * Mathf.Deg2Rad) * m_wallStopHeight;
	        	// Covers a slanted hit normal. At 30 degrees with a height of 0.5, about 0.29 is
	        	// added to the stop distance.
	        	stopDist += Mathf.Abs(offset);
	        }

            // The stop point lies behind the hit, against facing.
            m_wallStopPoint = hit.point - transform.forward * stopDist;

            if (!m_anim.GetBool(PARAM_WALLSTOP))
			{
				EventLogger.Instance.Log (EventLogger.EventType.Animation, gameObject, "Detected Wall Stop");
			}
            return true;
        }

        return false;
    }

    /// <summary>
    /// Eases only x toward the stop point, through the accumulated motion.
    /// </summary>
    public void AdjustToWallStop()
    {
        Vector3 pos = transform.position;
        pos.x = Mathf.Lerp(pos.x, m_wallStopPoint.x, Time.deltaTime * m_wallStopAdjustSpeed);
        AddAccumulatedMotion(pos - transform.position);
    }

    public void SetWallStop(bool on)
    {
        if (on)
        {
            // we don't actually trigger other aspects of wind stop if we're in wind mode - instead
            // we use SkidCover to transition into the WindTakeCover 
            if (m_usesWind && InWindCoverTrigger)
            {
                m_anim.SetBool(PARAM_WIND_COVER, true);
            }
            else
            {
                m_anim.SetBool(PARAM_WALLSTOP, true);

                if (WallStopOccurred != null)
                {
                    WallStopOccurred(this, new InteractionArgs(null, true));
                }
            }
        }
        else
        {
            // In wind mode no wall-stop event fires on release, but the wall-stop bool is cleared
            // either way.
            if (m_usesWind)
            {
                m_anim.SetBool(PARAM_WIND_COVER, false);
            }
            else if (WallStopOccurred != null)
            {
                WallStopOccurred(this, new InteractionArgs(null, false));
            }

            m_anim.SetBool(PARAM_WALLSTOP, false);
        }
    }


    /// <summary>
    /// Nudges character back to idle position - if stick is pressed.
    /// </summary>
    public void WallPushBack()
    {
        if (m_wallPushbackRaycastBone == null)
        {
            return;
        }

        // what we've hit may come from a different plane - we need to visualize that here.
        bool hitFound;
        RaycastHit hit;
        hit = new RaycastHit();

        // The ray starts 0.25 behind the bone so surfaces touching the bone are still hit.
        Ray ray = new Ray(m_wallPushbackRaycastBone.position - transform.forward * 0.25f, transform.forward);

        hitFound = false;
        float testDistance = m_crouchNudgeThreshold;

        if (Physics.Raycast(ray, out hit, testDistance * 2, PhysicsUtils.IgnorePlayerMask))
        {
            // Accounting for the 0.25 back-offset, hits count within m_crouchNudgeThreshold of the
            // bone.
            if (hit.distance < (testDistance + 0.25f))
            {
                hitFound = true;
            }
        }

        if (hitFound)
        {
            // Zero speed uses the idle nudge and full speed the motion nudge. The push is on x,
            // against facing.
            float nudge = Mathf.Lerp(m_wallPushbackNudgeAmount, m_wallPushbackMotionNudgeAmount, CurrentAbsSpeed);
            float nudgeDelta = nudge * Time.deltaTime;
            AddAccumulatedMotion(new Vector3(m_curDirection == CurrentDirection.DirForward ? -nudgeDelta : nudgeDelta, 0f, 0f));
        }
    }

    #endregion
}
