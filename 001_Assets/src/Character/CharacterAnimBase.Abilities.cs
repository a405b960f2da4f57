/*
 * Drives a character's ground-slip, wind, knockback, interaction, collider and jump behaviour,
 * mostly by reading and writing Animator parameters. Each frame, UpdateSlipperyWildness and
 * AdjustWindAnimationWeight update animator floats. MomentumDrift then combines slippery-ground
 * drift with GetWindRelatedDrift into one smoothed drift speed, which becomes a per-frame
 * translation. Jumps start in SetJumpVelocities, which fills the TrajectoryVelocityX/Y setters and
 * records a debug trajectory. UpdateJumpTrajectories and CompleteJumpTrajectory age and finish
 * those records, and CheckJumpTapTimer decides how long a held jump keeps its lift. The
 * ground-condition float is shared throughout: below -0.1 counts as slippery, and above DEADZONE_H
 * counts as trudging.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

public abstract partial class CharacterAnimBase : BasicAnimation
{
    /// <summary>
    /// While the character is fast on ground below the wildness threshold, this alternates between
    /// a calm interval and a wild burst on one timer, then smooths the animator's wildness float
    /// toward 1 during bursts and 0 otherwise.
    /// </summary>
    void UpdateSlipperyWildness()
    {
        float targetVal = 0;
        
        if (m_currentAbsSpeedVal > WILD_SLIPPERY_SPEED && m_anim.GetFloat(PARAM_GROUND_CONDITION) < m_slipperyWildThreshold)
        {
            // Entering the fast slippery state always begins with a calm phase of the configured
            // base duration.
            if (!m_slipperyTimer.IsTiming())
            {
                m_slipperyTimer.StartTiming();
                
                m_slipperyIsWild = false;

                m_slipperyDurationReal = m_slipperyDuration;
            }
            else if (m_slipperyTimer.IsRunElapsed(m_slipperyIsWild ? m_slipperyDurationReal : m_slipperyInterval))
            {
                if (m_slipperyIsWild)
                {
                    // Speed above the wild threshold is scaled by a fixed span. Mathf.Lerp clamps
                    // its factor, so any speed past the span gives the minimum interval.
                    float pct = (m_currentAbsSpeedVal - WILD_SLIPPERY_SPEED) / 0.35000002f;

                    // Faster speeds give shorter calm intervals. At pct 0.5, the base interval is
                    // midway between the maximum and the minimum.
                    float baseInterval = Mathf.Lerp(m_maxSlipperyInterval, m_minSlipperyInterval, pct);
                    
                    // Random.value lies in 0..1, so the next calm interval lies between base and
                    // 2*base - min. With base 3 and min 1, it is 3 to 5.
                    m_slipperyInterval = baseInterval + Random.value * (baseInterval - m_minSlipperyInterval);
                }
                else
                {
                    // The next burst lasts between 1 and 1.25 times the base duration. A base of 2
                    // gives 2 to 2.5.
                    m_slipperyDurationReal = m_slipperyDuration + Random.value * m_slipperyDuration * 0.25f;
                }
                
                m_slipperyIsWild = !m_slipperyIsWild;

                m_slipperyTimer.StartTiming();
            }

            targetVal = m_slipperyIsWild ? 1 : 0;
        }
        else
        {
            // Leaving the fast slippery state cancels any phase, so the next entry restarts with a
            // calm phase.
            m_slipperyTimer.StopTiming();
            m_slipperyIsWild = false;

            targetVal = 0;
        }
        
        float newVal = Mathf.SmoothDamp(m_anim.GetFloat(PARAM_SLIPPERY_WILDNESS), targetVal, ref m_slipperyWildSmoothVel, m_slipperyWildSmoothing);
            
        m_anim.SetFloat(PARAM_SLIPPERY_WILDNESS, newVal);
    }

    public float SpecificSlipperyDriftFactor { get; set; }

    /// <summary>
    /// Captures the facing direction only on the first call. Later calls keep that direction until
    /// MomentumDrift clears DidSlipperyTurn.
    /// </summary>
    public void StartSlipperyTurn()
    {
        if (!DidSlipperyTurn)
        {
            m_slipperyTurnTimer.StartTiming();
            m_initTurnDirection = transform.forward;
        }

        DidSlipperyTurn = true;
    }

    public bool DidSlipperyTurn { get; set; }

    public bool IsSlipperyTurning()
    {
        return m_slipperyTurnTimer.IsTiming();
    }

    public SlipperyDriftType SlipperyMotionType { get; set; }
    public bool AllowWindDrift { get; set; }
    public bool SlowWindMotionAnimation { get; set; }
    public bool IsHunkeringDown { get; set; }
    public bool ProhibitHunkerDown { get; set; }

    public bool BracingRemoved
    {
        // A null console variable means bracing is not removed.
        get { return m_removeBrace != null && m_removeBrace.Integer > 0; }
    }

    protected float EffectiveWindSpeed
    {
        get
        {
            var speed = WeatherManager.WindSpeed;

            // Wind below the minimum is treated as calm, so weak wind gives neither drift nor
            // knockback.
            if (speed < m_windMinToAffectPlayer)
                speed = 0;

            return speed;
        }
    }

    public bool WindDriftIgnored { get; set; }

    /// <summary>
    /// Returns a signed horizontal drift speed from wind: positive along the facing direction,
    /// negative when the wind opposes the facing. It returns 0 whenever wind should not move the
    /// character.
    /// </summary>
    public float GetWindRelatedDrift()
    {
        // Clearing WindDriftIgnored here and at the final return makes the flag last until one
        // drift evaluation consumes it. The cover and extents exits leave it set.
        if (!m_usesWind || !AllowWindDrift || WindImmune || WindDriftIgnored)
        {
            ResetDrift();

            WindDriftIgnored = false;
            return 0;
        }

        // Weak animated wind returns 0 but keeps the current drift so it can decay. Being in cover
        // wipes it immediately.
        if (InWindCoverPosition || Mathf.Abs(m_curAnimWindSpeed) < m_ignoreWindDrift)
        {
            if (InWindCoverPosition)
                ResetDrift();
            
            return 0;
        }

        bool reverse = (WeatherManager.WindIsInForwardDirection != IsForwardDirection);

        float windSpeed = EffectiveWindSpeed;

        bool invalidDir = RestrictedDirectionX == CurrentDirection.DirForward,
             windIsFwd = WeatherManager.WindIsInForwardDirection;

        // Past the X extents, drift is cancelled when the restricted direction matches the wind's
        // direction. This stops the wind pushing the character further out.
        if (ExtentsAreViolatedX && invalidDir == windIsFwd)
        {
            ResetDrift();
            return 0f;
        }

        if (ActiveWindDriftTrigger != null)
            windSpeed *= ActiveWindDriftTrigger.m_mitigationFactor;

        windSpeed *= WindMitigationFromAnimation;


        // Hunkering subtracts a flat amount, floored at zero. Wind 5 with a decrease of 2 leaves
        // 3.
        if (IsHunkeringDown)
            windSpeed = Mathf.Max(0, windSpeed - m_hunkerDriftDecrease);

        WindDriftIgnored = false;
        return windSpeed * m_windDriftFactor * (reverse ? -1f : 1f);
    }

    public float WindMitigationFromAnimation { get; set; }

    public float AnimDriftSpeed { get; set; }
    
    public void ResetDrift()
    {
        AnimDriftSpeed = m_curDriftSpeed = 0;
    }

    /// <summary>
    /// On leaving a controlled slide, this may force a post-slide slippery ground condition, then
    /// seeds the drift from the slide speed so MomentumDrift continues the slide smoothly.
    /// </summary>
    public void OnExitControlledSlide()
    {
        if (!m_usesGroundConditions)
            return;

        SlipperyMotionType = SlipperyDriftType.InMotion;
        
        // Post-slide slipperiness applies only after a forward slide, outside any ground-condition
        // trigger, and when the character is nearly stopped.
        if (!SlideWasBackwards && ActiveGroundConditionTrigger == null && m_doPostSlideSlippery && m_currentAbsSpeedVal < DEADZONE_H)
        {
            m_postSlideTimer.StartTiming();
            m_anim.SetFloat(PARAM_GROUND_CONDITION, -m_postSlideSlipperiness);
        }
        
        float slipperiness = m_anim.GetFloat(PARAM_GROUND_CONDITION);

        if (slipperiness < -0.1f)
        {
            // A slide velocity of 6 with slipperiness -0.5 seeds a drift of 6 * 0.5 / 2 = 1.5.
            m_curDriftSpeed = m_curControlledSlideVelocity.magnitude * Mathf.Abs(slipperiness) / 2f;
            SlipperyMotionType = SlipperyDriftType.InMotion;
        }
    }

    public bool SlideWasBackwards { get; set; }

    public void StopPostSlideTimer()
    {
        m_postSlideTimer.StopTiming();
    }

    /// <summary>
    /// Computes this frame's drift from slippery ground, slope and wind. It smooths that into
    /// m_curDriftSpeed, exposes it as AnimDriftSpeed, and applies it along the facing direction in
    /// the X-Y plane.
    /// </summary>
    public void MomentumDrift()
    {
        //Ignore any momentum drifting if this character has an active slide or a violated capsule
        if (ActiveSlideTrigger != null || m_charCtrl.CapsuleIsViolated)
        {
            WindDriftIgnored = true;
            ResetDrift();
            return;
        }

        // AnimDriftSpeed is zeroed first and only reassigned after smoothing, so it never holds a
        // stale value between the early exits.
        AnimDriftSpeed = 0;

        float slipperiness = 0;
        bool isSlippery = false;

        float driftSpeed = 0;
        Vector3 dir = transform.forward;
        
        if (m_usesGroundConditions)
        {
            slipperiness = m_anim.GetFloat(PARAM_GROUND_CONDITION);
            isSlippery = slipperiness < -0.1f;

            //Store the time needed to turn
            m_slipperyTurnDuration = m_slipperyMaxTurnTime * Mathf.Abs(slipperiness);

            if (m_slipperyTurnTimer.IsRunElapsed(m_slipperyTurnDuration))
                m_slipperyTurnTimer.StopTiming();
            
            if (isSlippery && SlipperyMotionType != SlipperyDriftType.Ignore)
            {
                // The lagged stick value is clamped between the dead zone and the wild threshold
                // before it scales the maximum drift.
                float stickClamp = Mathf.Clamp(m_laggedDriftStick, DEADZONE_H, WILD_SLIPPERY_SPEED);

                float drift = stickClamp * m_slipperyMaxDrift * SpecificSlipperyDriftFactor;

                switch (SlipperyMotionType)
                {
                    // While stopping, driftSpeed stays 0 apart from slope drift, so the smoothed
                    // speed decays. Once it falls below the dead zone, the turn reference is
                    // released.
                    case SlipperyDriftType.Stopping:

                        //Use the motion pre-stop for direction reference
                        if (DidSlipperyTurn)
                        {
                            dir = m_initTurnDirection;
                        }
                    
                        if (m_curDriftSpeed < DEADZONE_H)
                            DidSlipperyTurn = false;

                        break;

                    case SlipperyDriftType.InMotion:
                        
                        // During a slippery turn, no stick drift is added. For the first 75% of
                        // the turn, drift keeps pointing the old way. With a 0.8s turn, that is
                        // the first 0.6s.
                        if (m_slipperyTurnTimer.IsTiming())
                        {
                            driftSpeed = 0;
                            
                            if (m_slipperyTurnTimer.IsRunNotElapsed(m_slipperyTurnDuration * 0.75f))
                                dir = m_initTurnDirection;
                            
                        }
                        else
                        {
                            DidSlipperyTurn = false;

                            driftSpeed = drift;
                        }
                        
                        break;

                    case SlipperyDriftType.Landing:

                        // On landing, the horizontal trajectory speed carries over as drift.
                        driftSpeed = Mathf.Abs(m_trajectoryVelocityHorz);
                        break;
                }

                    //account for the angle of the terrain
                    if (m_charCtrl.IsGrounded)
                    {
                        // This takes the slope angle in degrees from the ground normal. It is
                        // signed by whether the character faces along the normal, which is
                        // downhill. A 10° slope with factor 0.01 adds ±0.1.
                        var dot = Vector3.Dot(Vector3.up, m_charCtrl.GroundedInfo.normal);
                        var angle = Mathf.Acos(dot) * Mathf.Rad2Deg;

                        var alignment = Vector3.Dot(transform.forward, m_charCtrl.GroundedInfo.normal);
                        var angleDrift = angle * Mathf.Sign(alignment) * m_angleDriftFactor;

                        driftSpeed += angleDrift;
                    }

                // Everything computed above is scaled by the slipperiness magnitude, so
                // slipperiness -0.5 halves it.
                float slideCeiling = Mathf.Abs(slipperiness);
                driftSpeed *= slideCeiling;
            }
        }

        if (m_usesWind)
        {
                float windDrift = GetWindRelatedDrift();

                // Slippery ground amplifies wind. Slipperiness -0.6 with a factor of 0.5
                // multiplies the wind drift by 1.3.
                if (isSlippery)
                    windDrift *= 1f + (-slipperiness * m_windSlipperyFactor);

                driftSpeed += windDrift;
        }

        // This moves a fraction deltaTime * friction of the gap each frame. With friction 5 and a
        // 0.02s frame, that is 10%. Lerp clamps the fraction, so a product of 1 or more jumps
        // straight to the target.
        m_curDriftSpeed = Mathf.Lerp(m_curDriftSpeed, driftSpeed,
            Time.deltaTime * m_slipperyFrictionFactor);

        AnimDriftSpeed = m_curDriftSpeed;
        
        if (isSlippery || m_postSlideTimer.IsTiming())
        {
            if(m_usesGroundConditions)
                m_anim.SetFloat(PARAM_IDLE_SLIPPERY_DRIFT, Mathf.Clamp01(Mathf.Abs(AnimDriftSpeed) / m_slipperyIdleThresh));
        }
        else
        {
            if(m_usesGroundConditions)
                m_anim.SetFloat(PARAM_IDLE_SLIPPERY_DRIFT, 0f);
            
            // With no slipperiness and effectively calm wind, the drift is dropped at once instead
            // of easing out.
            if (m_usesWind && Mathf.Abs(EffectiveWindSpeed) < DEADZONE_H)
                ResetDrift();
        }

        // Zeroing z keeps drift in the X-Y plane. If the character faced purely along z,
        // normalized returns zero and no drift is applied.
        dir.z = 0;
        var finalTranslation = dir.normalized * m_curDriftSpeed * Time.deltaTime;

        // When the controller is bypassed, the transform moves directly. Otherwise the translation
        // is added to the accumulated motion.
        if (m_charCtrl.Bypass)
        {
            Vector3 newPos = transform.position;
            newPos += finalTranslation;
            transform.position = newPos;
        }
        else
        {
            AddAccumulatedMotion(finalTranslation);
        }
    }

    public bool InWindSafety { get; set; }
    public virtual bool WindImmune { get { return InWindSafety || m_doingLedgePushBack || DoingLedgeReach || IsLedgeLanding || IsLedgeBrinking || IsInLedgeStates(); } }
    /// <summary>
    /// Counts as in wind only above the drift-ignore level times the full-animation wind speed.
    /// </summary>
    public bool InWind { get { return !InWindSafety && EffectiveWindSpeed > m_ignoreWindDrift * m_windFullAnimation; } }

    public bool AllowKnockBack { get; set; }
    public bool IsInKnockback { get; set; }
    public bool KnockbackWasExplicitlyFromWind { get; set; }

    public bool KnockbackWasForward
    {
        get { return m_knockbackWasForward; }
        set
        {
            m_knockbackWasForward = value;
            // Mirrors the direction into the plummet animator float as 1 for forward and 0 for
            // backward.
            m_anim.SetFloat(PARAM_PLUMMET_DIR, m_knockbackWasForward ? 1 : 0);
        }
    }

    public bool IsInPlummetRise { get; set; }

    public void StartKnockBackTimer()
    {
        m_knockbackTimer.StartTiming();
    }

    public void ResetKnockBack()
    {
        m_knockedBack = false;
        m_knockbackTimer.StopTiming();
    }

    protected virtual bool KnockbackThresholdMet(bool headwind)
    {
        // Squared magnitudes are compared, so no square root is needed. Headwind and tailwind each
        // have their own speed limit.
        return m_velocity.GetSmoothedLateralVelocity().sqrMagnitude > (headwind ? (m_headwindKnockbackSpeed * m_headwindKnockbackSpeed) : (m_tailwindKnockbackSpeed * m_tailwindKnockbackSpeed));
    }

    protected bool ShouldIgnoreKnockback()
    {
        return !m_canKnockBack || !AllowKnockBack || InWindCoverPosition || WindImmune || DoingTurn || IsSwimming || IsDrowning || IsInLedgeHangState() || IsDangling;
    }

    /// <summary>
    /// Returns true and sets a forward or backward knockback animator flag when wind should knock
    /// the character back. A strong gust always does; weaker wind does so only if the character is
    /// already moving with the push fast enough.
    /// </summary>
    protected bool CheckForWindKnockBack()
    {
        if (ShouldIgnoreKnockback())
            return false;

        if (Mathf.Abs(EffectiveWindSpeed) < 1f)
            return false;

        // While the minimum knockback time has not passed, both knockback flags are held false so
        // a new knockback cannot start.
        if (m_knockbackTimer.IsRunNotElapsed(m_knockbackMinimumTime))
        {
            m_anim.SetBool(PARAM_KNOCKBACK_FWD, false);
            m_anim.SetBool(PARAM_KNOCKBACK_BKWD, false);
            return false;
        }

        // Wind blows along world ±X. A head wind is one that points against the character's
        // facing.
        Vector3 windDir = WeatherManager.WindIsInForwardDirection ? Vector3.right : -Vector3.right;

        bool headWind = Vector3.Dot(windDir, transform.forward) < 0;

        Vector3 motionDir = m_velocity.GetSmoothedLateralVelocity();

        bool goingForward = Vector3.Dot(transform.forward, motionDir.normalized) > 0;

        float windStrength = EffectiveWindSpeed;

        if (IsHunkeringDown)
            windStrength = Mathf.Max(0, windStrength - m_hunkerDriftDecrease);

        // A gust above the gust speed knocks back immediately, whatever the motion.
        if (Mathf.Abs(windStrength) > m_gustKnockbackSpeed)
        {
            m_anim.SetBool(headWind ? PARAM_KNOCKBACK_BKWD : PARAM_KNOCKBACK_FWD, true);
            KnockbackWasForward = !headWind;
            DoingWindLedgeKnockback = false;
            KnockbackWasExplicitlyFromWind = true;
            return true;
        }

        // Below gust strength, knockback is considered only when traversing, or when moving
        // backward into a head wind or forward with a tail wind.
        if (IsTraversing || (headWind && !goingForward) || (!headWind && goingForward))
        {
            if (KnockbackThresholdMet(headWind))
            {
                if (m_knockbackTimer.IsRunElapsed(m_knockbackMinimumTime))
                {
                    if (IsTraversing)
                        InterruptTraversal();

                    m_anim.SetBool(headWind ? PARAM_KNOCKBACK_BKWD : PARAM_KNOCKBACK_FWD, true);
                    KnockbackWasForward = !headWind;
                    DoingWindLedgeKnockback = false;
                    KnockbackWasExplicitlyFromWind = true;
                    return true;
                }
            }
            else
            {
                // Falling under the speed threshold cancels any knockback in progress and stops
                // its timer.
                ResetKnockBack();
            }
        }

        return false;
    }

    /// <summary>
    /// Smooths the animated wind value toward -1..1, where positive is head wind. It feeds that
    /// into the wind animator float and the layer-2 weight, then derives HeadwindSpeed.
    /// </summary>
    public void AdjustWindAnimationWeight()
    {
        if (!m_usesWind)
            return;

        float windStrength = 0;
        bool headWind;
        
        if (!InWindSafety)
        {
            headWind = (WeatherManager.WindIsInForwardDirection != IsForwardDirection);
            
            // Wind at half the full-animation speed gives ±0.5. Anything past full clamps to ±1.
            windStrength = Mathf.Clamp01(EffectiveWindSpeed / m_windFullAnimation) * (headWind ? 1 : -1);
        }
        else
        {
            // In wind safety, the target is 0, and the head-wind test reuses the sign of the
            // current value so the slowdown eases out.
            headWind = m_curAnimWindSpeed > 0;
        }
        
        m_curAnimWindSpeed = Mathf.SmoothDamp(m_curAnimWindSpeed, windStrength, ref m_windSmoothingVel, m_windAnimSmoothing);

        if(m_usesWind)
            m_anim.SetFloat(PARAM_WIND_SPEED, m_curAnimWindSpeed);

        // A negative override weight is read as no override, so only then is the layer weight
        // driven here.
        if (GetOverrideLayerWeight(2) < 0)
        {
            // The mask layer reaches full weight at the mask wind speed. Full animation 10 with
            // mask 5 gives mod 2, so 0.3 becomes weight 0.6.
            float mod = m_windFullAnimation / m_windFullMaskAnimation;
            SetLayerWeight(2, Mathf.Clamp01(Mathf.Abs(m_curAnimWindSpeed) * mod));
        }

        if (SlowWindMotionAnimation && headWind && m_curAnimWindSpeed > DEADZONE_H)
        {
            //Reduce speed based on the max speed limit due to wind
            float reduction = (1f - m_curAnimWindSpeed) * (1f - m_maxWindWalkSpeed);
            // At full head wind, speed is multiplied by the maximum wind walk speed. With a
            // maximum of 0.4 and wind 0.5, the factor is (0.5 * 0.6) + 0.4 = 0.7.
            HeadwindSpeed = Mathf.Abs((reduction + m_maxWindWalkSpeed) * m_currentAbsSpeedVal);
        }
        else
        {
            HeadwindSpeed = m_currentAbsSpeedVal;
        }
    }

    public bool InWindCoverPosition
    {
        get
        {
            return m_inWindCoverPosition;
        }
        set
        {
            m_inWindCoverPosition = value;

            // The grab object is cleared before the event fires, so listeners leaving cover see
            // that nothing is grabbed.
            if (!m_inWindCoverPosition)
                WindGrabObject = null;

            if (WindCoverOccurred != null)
                WindCoverOccurred(this, new WindCoverArgs(null, WindGrabObject != null, m_inWindCoverPosition));
        }
    }

    public Transform WindCoverPosition { get; set; }

    public bool InWindCoverTrigger { get; set; }
    public Transform WindGrabObject { get; set; }

    public float HeadwindSpeed { get; set; }
    
    public bool HunkerEnteredFromMotion { get; set; }

    public bool MotionClearedInHunker { get; set; }

    public void SetInteractUsage(InteractUsage usage, bool valid)
    {
        m_interactUsages[(int)usage] = valid;
    }

    public bool GetInteractUsage(InteractUsage usage)
    {
        return GetInteractUsage((int) usage);
    }
    
    public bool GetInteractUsage(int nUsage)
    {
        return m_interactUsages[nUsage];
    }

    /// <summary>
    /// Grants a usage only if it is set and no lower-indexed usage is set. If usages 0 and 2 are
    /// set, asking for 2 returns false because 0 takes priority.
    /// </summary>
    public bool IsInteractGranted(InteractUsage usage)
    {
        int targetUsage = (int)usage;

        for (int i = 0; i <= targetUsage; i ++)
        {
            if (GetInteractUsage(i))
            {
                if (i < targetUsage)
                    return false;
                else if (i == targetUsage)
                    return true;
            }
        }
        
        return false;
    }

    public void ClearInteractUsages()
    {
        for (int i = 0; i < m_interactUsages.Length; i ++)
            m_interactUsages[i] = false;
    }

    public virtual bool CanChangeStance(bool up)
    {
        // Changing stance needs the stick past half travel in the requested direction.
        bool stickUsed = up ? DesiredVertical > 0.5f : DesiredVertical < -0.5f;

        return stickUsed && !ProhibitStanceChange;
	}

    public bool AllowPullUp { get; set; }
    public bool AllowLedgeDrop { get; set; }

    public bool CanPullUp()
    {
		// Pull-up needs the stick up, or a non-downward stick with speed input toward the facing
		// side. That is positive speed facing forward, or speed at or below -0.1 facing backward.
		return AllowPullUp && ((DesiredVertical > 0.5f || (DesiredVertical >= 0 && DesiredSpeed >= DEADZONE_H && IsForwardDirection)) || (DesiredVertical >= 0 && DesiredSpeed <= -0.1f && !IsForwardDirection));
	}

    public bool CanDrop()
    {
		return AllowLedgeDrop && DesiredVertical < -0.5f;
	}

    public virtual bool CanJump()
    {
       return !LockFidget && m_inputProxy.IsJumpRequested();
    }

    public bool QueuedJump { get; set; }
    
    public virtual bool CanToggle()
    {
        bool shouldToggle = false;

        if (m_inputProxy != null)
            shouldToggle = m_inputProxy.IsToggleRequested();
        
        return shouldToggle;
    }

    public void ResetCharacterCollider()
    {
        m_charCtrl.ResetCollider();
    }

    /// <summary>
    /// Scales the collider from animator curves, as fractions of the initial radius and height plus
    /// offsets to the initial centre.
    /// </summary>
    public void AdjustCharacterCollider(bool radius = true, bool height = true, bool centerY = true, bool centerZ = true)
    {
        if (radius)
        {
            float radiusPct = m_anim.GetFloat(PARAM_COLL_RADIUS);
            float curRadius = radiusPct * m_charCtrl.InitialRadius;

            // A non-positive radius or height aborts the rest, so later parts keep their previous
            // values.
            if (curRadius > 0)
                m_charCtrl.radius = curRadius;
            else
                return;
        }

        if (height)
        {
            float heightPct = m_anim.GetFloat(PARAM_COLL_HEIGHT);
            float curHeight = heightPct * m_charCtrl.InitialHeight;

            if (curHeight > 0)
                m_charCtrl.height = curHeight;
            else
                return;
        }

        if (centerY || centerZ)
        {
            float newCenterY = m_charCtrl.InitialCenter.y + (centerY ? m_anim.GetFloat(PARAM_COLL_Y) : 0);
            float newCenterZ = m_charCtrl.InitialCenter.z + (centerZ ? m_anim.GetFloat(PARAM_COLL_Z) : 0);

            // The centre's x is always reset to 0. Only y and z follow the curves.
            m_charCtrl.center = new Vector3(0f, newCenterY, newCenterZ);
        }
    }

    public virtual bool StealthMode
    {
        get
        {
            return m_stealthMode;
        }
        set
        {
            m_stealthMode = value;
        }
    }

    public virtual bool IsStealthy()
    {
        // This compares squared velocity to the dead zone directly, so the speed limit is the
        // square root of DEADZONE_H.
        return Velocity.sqrMagnitude < DEADZONE_H;
    }

    public bool IsJumping { get; set; }
    public bool SlideJumped { get; set; }
    public bool JumpedWhileLanding { get; set; }
    public bool ReverseJumping { get; set; }
    
    public float InheritedJumpVelocity
    {
        get { return m_inheritedVelocityHorz; }
        set { m_inheritedVelocityHorz = value; }
    }

    public Vector3 Velocity
    {
        get
        {
            if (m_velocity != null)
                return m_velocity.GetSmoothedVelocity();

            return Vector3.zero;
        }
    }

    public Vector3 RawVelocity
    {
        get
        {
            if (m_velocity != null)
                return m_velocity.GetVelocity();

            return Vector3.zero;
        }
    }

    public void ClearVelocity()
    {
        if (m_velocity != null)
            m_velocity.ClearVelocity();
    }
    
    public float LateralSpeed
    {
        get
        {
            return m_velocity != null ? m_velocity.GetSmoothedLateralSpeed() : 0f;
        }
    }

    public float VerticalSpeed
    {
        get
        {
            return m_velocity != null ? m_velocity.GetSmoothedVerticalSpeed() : 0f;
        }
    }

    public float JumpApex { get; set; }

    public void ResetJumpApex()
    {
        JumpApex = transform.position.y;
    }

    public float SpeedAtLanding { get; set; }
    public bool DisplayJumpInfo { get { return DisplayJumpTrajectories && (m_showJumpInfo || (m_showJumpInfoVar != null && m_showJumpInfoVar.Integer > 0)); } }
    
    public JumpInfo CurrentJumpInfo { get { return m_curJumpInfo; } }

    public Queue<JumpInfo> JumpInfoQueue
    {
        get { return m_jumpInfos; }
    }
    
    public bool DisplayJumpTrajectories { get { return m_showJumpTrajectories || (m_showJumpTrajectoryVar != null && m_showJumpTrajectoryVar.Integer > 0); } }

    /// <summary>
    /// Starts a new debug trajectory, and jump info when enabled. Each queue keeps at most
    /// m_jumpTrajectoryCount entries by dropping the oldest.
    /// </summary>
    public void AddJumpTrajectory()
    {
        if(!DisplayJumpTrajectories)
            return;
        
        if (DisplayJumpInfo)
        {
            m_curJumpInfo = new JumpInfo(this, Time.time);
            
            m_jumpInfos.Enqueue(m_curJumpInfo);

            if (m_jumpInfos.Count > m_jumpTrajectoryCount)
                m_jumpInfos.Dequeue();
        }
        
        m_curJumpTrajectory = new TrajectoryRenderer(gameObject, m_jumpTrajectoryColor);
        m_jumpTrajectories.Enqueue(m_curJumpTrajectory);

        if (m_jumpTrajectories.Count > m_jumpTrajectoryCount)
            m_jumpTrajectories.Dequeue();
    }

    public void CompleteJumpTrajectory()
    {
        // Only the current, unfinished trajectory is closed, so repeated calls log the jump info
        // once.
        if (DisplayJumpTrajectories && m_curJumpTrajectory != null && !m_curJumpTrajectory.IsComplete)
        {
            m_curJumpTrajectory.IsComplete = true;

            if (DisplayJumpInfo)
            {
                if (m_curJumpInfo != null)
                {
                    m_curJumpInfo.IsComplete = true;

                    Logging.Log(m_curJumpInfo.InfoString, false);
                }
            }
        }
    }

    /// <summary>
    /// Only the oldest trajectory is checked, so at most one expires per call.
    /// </summary>
    public void UpdateJumpTrajectories()
    {
        if (m_jumpTrajectories.Count == 0)
            return;

        var trajectory = m_jumpTrajectories.Peek();

        if (trajectory.IsExpired(m_jumpTrajectoryLife))
        {
            m_jumpTrajectories.Dequeue();
            trajectory = null;

            if (DisplayJumpInfo)
            {
                m_jumpInfos.Dequeue();
            }
        }

        if (m_jumpTrajectories.Count == 0)
        {
            // Once no trajectories remain, the line renderer is removed from the object.
            LineRenderer lr = GetComponent<LineRenderer>();
            if ((bool)lr)
                Destroy(lr);

            m_curJumpTrajectory = null;

            if (DisplayJumpInfo)
            {
                m_curJumpInfo = null;
            }
        }
    }

    /// <summary>
    /// Sets the horizontal and vertical launch velocities, then records a trajectory. The
    /// horizontal value comes from AI override speed, the speed carried from landing, or the
    /// current or stored pre-corner slide speed.
    /// </summary>
    public void SetJumpVelocities()
    {
        float directionSign = Mathf.Sign(Velocity.x);

        if (InputProxy.IsAI() && OverrideSpeed > 0f)
        {
            if (SlideJumped)
                TrajectoryVelocityX = OverrideSpeed * LateralSpeed * GetDirectionSign();
            else
                TrajectoryVelocityX = OverrideSpeed * MaxHorizontalAirControl * GetDirectionSign();
        }
        else if (SpeedAtLanding > 0 && m_currentAbsSpeedVal > DEADZONE_H)
        {
            TrajectoryVelocityX = SpeedAtLanding * directionSign;
        }
        else
        {
            float horizVelocity = 0;
            // A negative stored pre-corner slide speed means none is stored. A stored value is
            // used once and then cleared.
            if (m_lastPreCornerSlideSpeed < 0)
            {
                horizVelocity = LateralSpeed * directionSign;
            }
            else
            {
                horizVelocity = m_lastPreCornerSlideSpeed * directionSign;
                m_lastPreCornerSlideSpeed = -1;
            }

            // When pushed back from a parented ledge against the facing, horizontal speed is
            // scaled down by the pushback factor.
            if (LedgePushBack && directionSign != GetDirectionSign())
                horizVelocity *= m_parentedLedgePushback;

            TrajectoryVelocityX = horizVelocity;
        }

        JumpSizeFromTimerExpire = false;

        float currentVelocity = JumpedWhileLanding ? m_velocity.GetVelocity().y : m_velocity.GetSmoothedVerticalSpeed();

        // This converts the current vertical speed into units of gravity, so it can be added to
        // the base jump before scaling back. With gravity -20 and a vertical speed of 4, it gives
        // 0.2.
        m_initialJumpVelY = currentVelocity / -m_charCtrl.Gravity.y;

        float baseVelocity = m_defaultJumpVelocity;
        // An override height of 1.5 raises the base by half. Overrides of 1 or less leave it
        // unchanged.
        if (OverrideJumpHeight > 1)
            baseVelocity += m_defaultJumpVelocity * (OverrideJumpHeight - 1f);
            
        // Continuing the example, a base of 0.5 gives (0.2 + 0.5) * 20 = 14.
        float finalVelocity = (m_initialJumpVelY + baseVelocity) * -m_charCtrl.Gravity.y;
            
        if (m_usesGroundConditions)
        {
            float slipperiness = m_anim.GetFloat(PARAM_GROUND_CONDITION);

            if (slipperiness > DEADZONE_H)
            {
                // Trudge and slippery ground each scale the jump by blending toward their
                // modifier. Slipperiness -0.5 with modifier 0.6 gives a factor of 0.8.
                finalVelocity *= Mathf.Lerp(1f, m_trudgeJumpModifier, slipperiness);
            }
            else if (slipperiness < -0.1f)
            {
                finalVelocity *= Mathf.Lerp(1f, m_slipperyJumpModifier, Mathf.Abs(slipperiness));
            }
        }

        TrajectoryVelocityY = finalVelocity;

        AddJumpTrajectory();
    }
    
    public float TrajectoryVelocityX
    {
        get { return m_trajectoryVelocityHorz; }
        set
        {
            // Records the stick speed at take-off, treating values inside the dead zone as 0.
            // Slide jumps and reverse jumps later force it to 1.
            m_horizontalSpeedAtJump = OverrideSpeed > 0f ? OverrideSpeed : m_currentAbsSpeedVal;

            if (m_horizontalSpeedAtJump < DEADZONE_H)
                m_horizontalSpeedAtJump = 0f;
            
            // In treadmill mode, the assigned value is ignored. The jump opposes the platform's
            // lateral motion and inherits nothing.
            if (TreadmillJumpMode && ActiveParentingTrigger != null)
            {
                var pVelocity = ActiveParentingTrigger.LateralVelocity;

                m_desiredTrajectoryVelocityHorz =
                    m_curTrajectoryVelocityHorz =
                        m_trajectoryVelocityHorz = -pVelocity.magnitude * Mathf.Sign(pVelocity.x);

                m_inheritedVelocityHorz = 0;
            }
            else
            {
                m_trajectoryVelocityHorz = value;

                m_desiredTrajectoryVelocityHorz = m_curTrajectoryVelocityHorz = 
                    m_trajectoryVelocityHorz;
                
                if (ActiveParentingTrigger == null)
                {
                    m_inheritedVelocityHorz = 0f;
                }
                else
                {
                    var pVelocity = ActiveParentingTrigger.LateralVelocity;

                    // On a parenting platform, its lateral speed is inherited, signed by its x
                    // direction.
                    m_inheritedVelocityHorz = pVelocity.magnitude * Mathf.Sign(pVelocity.x);
                }

                if (SlideJumped)
                {
                    m_horizontalSpeedAtJump = 1;

                    // Speed above the air-control maximum is moved into the inherited velocity.
                    // Current 8, inherited 2 and maximum 4 leave 2 excess, so 4 is inherited.
                    float totalHVelocity = Mathf.Abs(m_curTrajectoryVelocityHorz) - Mathf.Abs(m_inheritedVelocityHorz);

                    float superfluousVelocity = Mathf.Max(totalHVelocity - MaxHorizontalAirControl, 0);

                    m_inheritedVelocityHorz += superfluousVelocity * GetDirectionSign();
                }

                if (ReverseJumping)
                {
                    m_horizontalSpeedAtJump = 1;
                }
            }
        }
    }
    
	public float TrajectoryVelocityY
	{
        get { return m_trajectoryVelocityVert; }
        set
		{
		    // Platforms flagged not to impart velocity have their vertical speed removed from the
		    // jump.
		    if (ActiveParentingTrigger != null && ActiveParentingTrigger.m_dontImpartVelocityToJumps)
		        value -= ActiveParentingTrigger.Velocity.y;

			m_trajectoryVelocityVert = value;

            StartPitchVelocityY = value;

			// The character controller receives the vertical velocity directly, so setting this
			// property launches the jump.
			m_charCtrl.DesiredVerticalVelocity = m_trajectoryVelocityVert;
        }
	}

    public float MaxHorizontalAirControl
    {
        get
        {
            // Ground conditions scale air control with the same blends used for jump height.
            // Slipperiness between -0.1 and the dead zone leaves it unchanged.
            if (m_usesGroundConditions)
            {
                float slipperiness = m_anim.GetFloat(PARAM_GROUND_CONDITION);
            
                if (slipperiness > DEADZONE_H)
                {
                    return m_maxHorizAirControl * Mathf.Lerp(1f, m_trudgeJumpModifier, slipperiness);
                }
                else if (slipperiness < -0.1f)
                {
                    return m_maxHorizAirControl * Mathf.Lerp(1f, m_slipperyJumpModifier, Mathf.Abs(slipperiness));
                }
            }

            return m_maxHorizAirControl;
        }
    }

    public virtual float StartPitchVelocityY
    {
        get { return 0f; }
        set { }
    }

    public bool TreadmillJumpMode { get; set; }
    public bool JumpSizeFromTimerExpire { get; set; }
    public bool JumpTapPending { get; set; }

    public void StartJumpTapTimer()
    {
        if (m_jumpTapTimer.IsTiming())
            Logging.LogError("Tap Jump Timer is already running!");
            
        m_jumpTapTimer.StartTiming();
    }

    public void StopJumpTapTimer()
    {
        m_jumpTapTimer.StopTiming();
    }

    /// <summary>
    /// Returns true while a held jump is still extending. A pending tap starts the timer here.
    /// Release or timeout stops the timer and returns false.
    /// </summary>
    public virtual bool CheckJumpTapTimer()
    {
        if (JumpTapPending)
        {
            StartJumpTapTimer();
            JumpTapPending = false;
        }
        
        if (!m_jumpTapTimer.IsTiming())
            return false;

        bool userStopped = m_inputProxy.IsJumpStopRequested();
        m_tapJumpTimeUp = m_jumpTapTimer.IsRunElapsed(m_jumpTapMaxDuration);

        if (userStopped || m_tapJumpTimeUp)
        {
            if (DisplayJumpInfo && m_curJumpInfo != null)
                m_curJumpInfo.JumpSizeDuration = m_jumpTapTimer.GetElapsed();
            
            if (userStopped)
            {
                //Add some gravity so the user doesn't control the player for long after releasing jump button
                m_charCtrl.OverrideGravity = m_jumpTapGravity;
            }
                
            StopJumpTapTimer();
            // This is true only when the full hold time ran out, rather than the button being
            // released.
            JumpSizeFromTimerExpire = m_tapJumpTimeUp;
            
            return false;
        }

        return true;
    }
}
