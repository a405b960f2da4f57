using UnityEngine;
using System.Xml.Serialization;
using System;
using Object=UnityEngine.Object;
using Random=UnityEngine.Random;

public abstract partial class CharacterAnimBase: BasicAnimation
{
    /* FORWARD LEDGE */
    protected void ProcessLedgeForward(LedgeTrigger theLedge)
    {
        // If we are currently using a ledge, and the passed ledge is not that one return
        if(ActiveLedgeTrigger != null && (ActiveLedgeTrigger != theLedge))
            return;

        // Keep track of what ledge is being processed
        ActiveLedgeTrigger = theLedge;

        // Hanging is refused here, but ActiveLedgeTrigger stays set to this ledge, so other ledges
        // are still ignored by the check above.
        if(theLedge.m_slideJumpOnly && !SlideJumped)
        {
            SetHangable(theLedge, false, true);
            return;
        }

        bool shouldGrab = true;
        if(IsSwimming)
        {
            if(IsSubmerged)
                shouldGrab = false;
            else
                shouldGrab = m_desiredVertical > 0.5f;
        }

        if(shouldGrab && !DoingTurn && !LedgePushBack && !DoingLedgeReach && !IsDangling && !DoingLedgePullUp && !ReverseJumping && !IsInPlummetFallState() && !ActiveLedgeIsUnderWater)
        {
            if(m_canLedgeDropAttach)
                m_anim.SetBool(PARAM_LEDGE_ATTACH, false);

            // Need to know if we can be lenient about the ledge, or if hang is only possible below the rail
            Vector3 ledgeHand = GetLedgeHandsPosition();
            // When not falling, hanging from below is always allowed. When falling, it needs the
            // hands below the rail minus the tolerance. For example, with the rail at 5 and a
            // tolerance of 0.5, hands at 4.3 qualify but hands at 4.7 do not.
            bool hangBelow = (!IsFalling || ledgeHand.y < theLedge.m_hangPosition.position.y - theLedge.m_jumpHangBorderTolerance);

            Vector3 ledgeHeading = GetLedgeHeading(theLedge);
            // z is dropped so only the heading in the x/y plane is compared with the facing. While
            // swimming, every approach counts as from the front.
            ledgeHeading.z = 0;
            ledgeHeading.Normalize();
            float headingDot = Vector3.Dot(transform.forward, ledgeHeading);
            bool approachFromFront = headingDot > 0 || IsSwimming;

            // A guaranteed ledge skips the distance checks. The ledge stored as PreviousLedgeDrop
            // is excluded here and goes through the knockback branch instead.
            if(theLedge.m_guaranteed && m_allowReaching && theLedge != PreviousLedgeDrop)
            {
                if(theLedge.m_scrambleOnly == false && transform.position.y < theLedge.m_hangPosition.position.y - theLedge.m_jumpHangBorderTolerance)
                    SetHangable(theLedge, true, hangBelow, true);
                else
                    SetHangable(theLedge, false, true);
            }
            else if(!IsInKnockback || !KnockbackWasForward)
            {
                float heightDiff = theLedge.m_hangPosition.position.y - ledgeHand.y;
                float absHeightDiff = Mathf.Abs(heightDiff);
                float horzDist = Mathf.Abs(theLedge.m_hangPosition.position.x - transform.position.x);
                // An underhang needs the rail above the hands and the character within
                // m_maxUnderhangDistance horizontally, so a character below the rail can grab even
                // when not approaching from the front.
                bool underhang = (horzDist < m_maxUnderhangDistance) && (heightDiff > 0);

                // Knockback scales the allowed grab height. For example, a max of 1.5 with a
                // modifier of 0.5 allows 0.75.
                float maxHangDist = m_hangMaxDistance * (IsInKnockback ? m_knockbackLedgeDistanceModifier : 1f);

                // A ledge land takes priority over hanging whenever the character approaches from
                // the front and the land window is open.
                if(approachFromFront && LedgeLandWindowOpen(false))
                {
                    HangTargetObject = ActiveLedgeTrigger.m_hangPosition;
                    QueuedJump = false;
                    SetLedgeLand(ActiveLedgeTrigger);
                }
                else if(theLedge.m_scrambleOnly == false && (IsSwimming || ((approachFromFront || underhang) && absHeightDiff < maxHangDist)))
                    SetHangable(theLedge, true, hangBelow, true);
                else if(m_canLedgeDropAttach && !approachFromFront)
                    AllowReaching = true;
                else
                    SetHangable(theLedge, false, true);
            }
        }
        else
            SetHangable(theLedge, false, true);
    }

    /* INVERSE LEDGE */
    protected void ProcessLedgeInverse(LedgeTrigger theLedge)
    {
        //Dont set an active ledge unless we c an rely on the reverseLedgeAns i think
        SetHangable(theLedge, false, true);

        Vector3 ledgeHeading = GetLedgeHeading(theLedge);
        ledgeHeading.Normalize();
        float headingDot = Vector3.Dot(transform.forward, ledgeHeading);

        bool allowReverseLedgeTurn = (!DoingTurn && headingDot > 0);

        bool pastLedge = transform.position.y > theLedge.m_hangPosition.transform.position.y - theLedge.m_jumpHangBorderTolerance;

        // AI first clears the active ledge. Only the knockback branch below sets it again, so AI
        // jumps and brinks run without an active ledge.
        if(InputProxy != null && InputProxy.IsAI())
        {
            // We shouldn't process ledges during AI behavior
            ActiveLedgeTrigger = null;

            BaseAI ai = GetComponent<BaseAI>();

            // Use this to tell between in front and behind the inverse ledge object
            Vector3 locActorApproach = theLedge.transform.InverseTransformPoint(transform.position);
            // Both points are in the ledge's local space, so the y comparison below follows the
            // ledge's orientation rather than the world's.
            Vector3 locHangPos = theLedge.transform.InverseTransformPoint(theLedge.m_hangPosition.transform.position);

            if(m_canReverseLedgeGrab && KnockbackReverseLedgeAllowed && IsInKnockback && allowReverseLedgeTurn)
            {
                ActiveLedgeTrigger = theLedge;                          // Keep track of what ledge is being processed
                SetHangable(theLedge, true, false, true);
            }
            else if(theLedge.m_jumpOnReverseEntry && ai != null &&
                    IsJumping == false && m_anim.GetBool(PARAM_JUMP) == false && CharController.IsGrounded &&
                    locActorApproach.y > (locHangPos.y - theLedge.m_jumpHangBorderTolerance))
            {
                bool mayJump = true;

                // Ignore "hasJumpIntent" for specific partner interactions
                if(ai is PartnerAI)
                {
                    PartnerAI par = ai as PartnerAI;
                    // ForceJumpIntent is set only for the HasJumpIntent query and cleared right
                    // after, so the ledge's m_jumpWithoutIntent affects this one decision and is
                    // never left on the partner.
                    par.ForceJumpIntent = theLedge.m_jumpWithoutIntent;

                    mayJump = par.HasJumpIntent();

                    par.ForceJumpIntent = false;
                }

                if(mayJump)
                {
                    // The overrides are assigned before ai.Jump is called.
                    OverrideSpeed = theLedge.m_relativeJumpSpeed;
                    OverrideJumpHeight = theLedge.m_relativeHeight;
                    ai.Jump();
                }
                else if(pastLedge)
                    CheckForIdleOrMotionLedgeBrink(theLedge);
            }
            else
            {
                if(pastLedge)
                    CheckForIdleOrMotionLedgeBrink(theLedge);
            }
        }
        else if(IsInBackslideState())
        {
            // The backslide case allows reaching and hanging without any position check and does
            // not set ActiveLedgeTrigger.
            AllowReaching = true;
            SetHangable(theLedge, true, false, true);
            AllowLedgeDrop = theLedge.m_allowDrop;
        }
        else if(m_canReverseLedgeGrab && KnockbackReverseLedgeAllowed &&  IsInKnockback && allowReverseLedgeTurn && pastLedge)
        {
            ActiveLedgeTrigger = theLedge;
            SetHangable(theLedge, true, false, true);
        }
        else if((m_canLedgeDropAttach && theLedge.m_allowDrop && !theLedge.m_prohibitDropAttach) || m_canLedgeBrinkLand)
        {
            // The ledge becomes active even when the grounded brink conditions below fail.
            ActiveLedgeTrigger = theLedge;

            if(!DoingWindLedgeKnockback && CharController.IsGrounded && pastLedge)
            {
                if(m_canLedgeDropAttach && !theLedge.m_prohibitDropAttach)
                    m_anim.SetBool(PARAM_LEDGE_ATTACH, true);

                CheckForIdleOrMotionLedgeBrink(theLedge);
                HangTargetObject = theLedge.m_hangPosition;
                AllowPullUp = theLedge.m_allowPullUp;
                AllowLedgeDrop = theLedge.m_allowDrop;
            }
        }
        else
            ActiveLedgeTrigger = null;
    }

    public virtual void SetLedgeLand(LedgeTrigger activeLedge)
    {
        m_anim.SetBool(PARAM_LEDGE_LAND, true);
    }

    protected bool ShouldCheckForMotionIdleBrink()
    {
        return IsInIdleOrMotionState() || IsLanding || ForceLedgeBrink();
    }

    protected virtual bool ForceLedgeBrink() { return false; }

    private void CheckForIdleOrMotionLedgeBrink(LedgeTrigger theLedge)
    {
        if(!m_canLedgeBrinkLand)
            return;

        if(ShouldCheckForMotionIdleBrink() && !DoingTurn)
        {
            // Idle brink needs a small drift above 0.01 and below m_ledgeBrinkMaxIdleSpeed, so a
            // fully still character never idle-brinks.
            bool idleBrink = IsInIdleState() && Mathf.Abs(DesiredSpeed) < DEADZONE_H && m_curDriftSpeed > 0.01f && m_curDriftSpeed < m_ledgeBrinkMaxIdleSpeed;

            // The max speed a character will be at while brinking
            float maxMotionBrinkSpeed = 1f;                                                                                 // We cap the speed at max walk speed for now, as this is quite forgiving already
            if(IsLanding == false)                                                                                          // Landing is never dependent on previous velocity, it is always immediate! Always return true-ish results!
            {
                maxMotionBrinkSpeed = m_inputProxy.IsAI() ? m_ledgeMotionToBrinkCutoffAI : m_ledgeMotionToBrinkCutoff;  // AI can hit the ledge from a further distance!
            }

            // The absolute threshold ensures characters in motion have some velocity before brinking
            bool motionBrink = false;
            // For AI, the measured speed is capped. For players, the input speed is capped. Both
            // require a non-zero input burst longer than m_ledgeMotionToBrinkMinTime.
            if(m_inputProxy.IsAI())
            {
                // AI always has desiredSpeed 0 after brinking the ledge, so we prevent motion brink unless they were actually coming in hot
                // Very similar to the check we do when we force them to light jump to decide if we grab or brink
                motionBrink = Mathf.Abs(DesiredSpeed) < 1f && CurrentAbsSpeed > DEADZONE_H && Mathf.Abs(CurrentAbsSpeed) <= maxMotionBrinkSpeed && m_nonZeroBurstLength > m_ledgeMotionToBrinkMinTime;
            }
            else
            {
                // we can still move left and right while motion brinking, desiredSpeed isn't an issue
                motionBrink = CurrentAbsSpeed > DEADZONE_H && Mathf.Abs(DesiredSpeed) <= maxMotionBrinkSpeed && m_nonZeroBurstLength > m_ledgeMotionToBrinkMinTime;
            }

            if(idleBrink || motionBrink || ForceLedgeBrink())
            {
                // The arrival test compares only x: it measures from MotionBrinkReference to a
                // point m_ledgeMotionToBrinkDist behind the hang position along the facing. For
                // example, with hang x 10, facing +x and a distance of 1, the point is x 9. A
                // reference at x 9.4 gives 0.4², which is 0.16 and under 1², so the brink is
                // taken.
                Vector3 arrivalOff = MotionBrinkReference - (theLedge.m_hangPosition.position - transform.forward * m_ledgeMotionToBrinkDist);
                arrivalOff.y = arrivalOff.z = 0;
                bool arrivalOverride = m_canLedgeBrinkLand && arrivalOff.sqrMagnitude < MathUtils.Square(m_ledgeMotionToBrinkDist);
                if(arrivalOverride || ForceLedgeBrink())
                {
                    // Vertical velocity, slide checks and any queued jump are cleared before the
                    // brink parameter is raised.
                    m_charCtrl.DesiredVerticalVelocity = 0;
                    m_charCtrl.CheckSliding = false;

                    QueuedJump = false;

                    m_anim.SetBool(PARAM_LEDGE_BRINK, true);
                    HangTargetObject = theLedge.m_hangPosition;
                    AllowPullUp = theLedge.m_allowPullUp;
                    AllowLedgeDrop = theLedge.m_allowDrop;
                }
            }
        }
    }

    public virtual void SetHangable(LedgeTrigger theLedge, bool canHang, bool approachBelow = true, bool setTargets = false)
    {
        // While m_ledgeRegrabBanTimer reports IsRunNotElapsed for m_ledgeRegrabBanTime, every call
        // returns here, including the null reset sent by CleanupLedge, so hang state and targets
        // stay as they were.
        if(m_ledgeRegrabBanTimer.IsRunNotElapsed(m_ledgeRegrabBanTime))
            return;

        // Without a ledge, reset the hang state
        if(theLedge == null)
        {
            HangTargetObject = null;
            m_anim.SetBool(PARAM_HANG, false);
            AllowPullUp = true;
            AllowLedgeDrop = true;
            return;
        }

        // Hanging is blocked during pull-up or push-back, and during the first 0.5 s after the
        // jump parent timer starts.
        if(canHang && !DoingLedgePullUp && !LedgePushBack && (!m_jumpParentTimer.IsTiming() || m_jumpParentTimer.IsRunElapsed(0.5f)))
        {
            m_anim.SetBool(PARAM_HANG, true);
            m_anim.SetBool(PARAM_HANG_FROM_BELOW, approachBelow);
            OverrideJumpHeight = theLedge.m_relativeHeight;

            LedgeApproachBelow = approachBelow;

            // Without setTargets, only the animator parameters change, and the hang target and the
            // pull-up and drop permissions keep their previous values.
            if(setTargets)
            {
                HangTargetObject = theLedge.m_hangPosition;
                AllowPullUp = theLedge.m_allowPullUp;
                AllowLedgeDrop = theLedge.m_allowDrop;

                // The vertical trajectory is zeroed only while reaching and moving downward.
                if(AllowReaching && m_charCtrl.DesiredVerticalVelocity < 0)
                    TrajectoryVelocityY = 0;
            }
        }
        else
        {
            m_anim.SetBool(PARAM_HANG, false);

            if(m_canLedgeDropAttach)
                m_anim.SetBool(PARAM_LEDGE_ATTACH, false);

            if(setTargets)
            {
                HangTargetObject = null;
                AllowPullUp = true;
                AllowLedgeDrop = true;
            }
        }
    }

    public bool DoingReverseLedgeTurn { get; set; }

    public bool KnockbackReverseLedgeAllowed { get; set; }

    // The head position changes when we crouch and uncrouch, causing much too much weirdness.  The center of the capsule remains the same always. (That's why we use it as the "average" center of the capsule when calculating spine morphs.  We want a neutral basis for joint restriction calculations.  This will work perfectly so long as the capsule is centered correctly)
    protected virtual Vector3 MotionBrinkReference { get { return m_charCtrl.CharacterCenterPoint; } }

    public void StartLedgeRegrabBanTimer()
    {
        m_ledgeRegrabBanTimer.StartTiming();
        // The ban also sets IgnoreBackupCheck on the controller.
        m_charCtrl.IgnoreBackupCheck = true;
    }

    public bool IsLedgeRegrabBanned()
    {
        // This reports whether the ban timer is running at all, while SetHangable also checks
        // m_ledgeRegrabBanTime, so the two can disagree once that time has passed and the timer is
        // still running.
        return m_ledgeRegrabBanTimer.IsTiming();
    }

    public bool InLedgePushbackAnimation
    {
        get;
        set;
    }

    public void StartLedgeDangling()
    {
        LedgePushBack = false;
        SlideJumped = false;
        SetWallStop(false);
        StopJumpTapTimer();

        m_anim.SetBool(PARAM_DROP, false);
        m_anim.SetBool(PARAM_REACH, false);
        m_anim.SetBool(PARAM_LAND, false);
        m_anim.SetBool(PARAM_LEDGE_LAND, false);
        m_anim.SetFloat(PARAM_HANG_APPROACH, 0);
        TrajectoryVelocityX = 0;
        TrajectoryVelocityY = 0;
        SpeedAtLanding = -1f;

        OverrideJumpHeight = -1;

        InterruptDrownDeath();

        RootMotionEnabled = true;
    }

    public void EndLedgeHangOrDangle()
    {
        m_anim.SetBool(PARAM_LEDGE_REACHED, false);
        LedgePushBack = false;
        DoingLedgeReach = false;
        IsDangling = false;
        EnteredDangleFromAbove = false;

        OrientToPath(true);

        // Make characters very lenient against going back into falling immediately
        ResetFallDetection();
    }

    public void CleanupLedge()
    {
        // setTargets is true, so the target is cleared and pull-up and drop are re-allowed, unless
        // the regrab ban returns early.
        SetHangable(null, false, false, true);

        DoingLedgePullUpAngleAdjust = false;
    }

    /* LEDGING PROCESSING */
    public void CheckForCliffsDuringLand()
    {
        // Case 2344: The leading capsule is already more lenient for the bottom-line ledges during landing that we normally want
        Ray leadingRay = m_charCtrl.LeadingRay;
        leadingRay.origin += transform.forward * m_cliffLookAheadDistance;

        bool cliff = true;
        
        // But be conservative and don't let them land if there are _any_ colliders (like attach platforms and draggable objects)
        if(Physics.Raycast(leadingRay, m_cliffDepthDistance, PhysicsUtils.IgnoreCharactersMask))
            cliff = false;

        if(cliff && Mathf.Abs(m_desiredSpeed) < DEADZONE_H)
        {
            m_currentSpeedVal = m_currentAbsSpeedVal = 0;
            m_anim.SetFloat(PARAM_SPEED, m_currentSpeedVal);
            m_anim.SetFloat(PARAM_ABS_SPEED, m_currentAbsSpeedVal);
        }
    }

    // if velocity is below a certain threshold, and we sufficiently look ahead
    public void CheckForUpcomingLedges()
    {
        // The approach parameter is zeroed on every early exit, so the blend never holds its last
        // value while grounded, slow or without a hang bone.
        if(m_hangBone == null || !IsFalling || m_curTrajectoryVelocityHorz < DEADZONE_H)
        {
            m_currentLedgeApproach = 0;
            m_anim.SetFloat(PARAM_HANG_APPROACH, m_currentLedgeApproach);
            return;
        }

        float hangApproachTimed = 0;

        Vector3 ledgePeekVector = m_velocity.GetSmoothedVelocity();
        ledgePeekVector.Normalize();

        // RaycastAll results come back unsorted, so the first qualifying ledge below the hang bone
        // is enough to set the target to 1.
        RaycastHit[] hits = Physics.RaycastAll(m_hangBone.position, ledgePeekVector, m_ledgePeekDistance, PhysicsUtils.OnlyTriggersMask);

        foreach(RaycastHit hit in hits)
        {
            LedgeTrigger ledgeTrigger = hit.transform.GetComponent<LedgeTrigger>();

            if(ledgeTrigger != null && ledgeTrigger.m_hangPosition != null && !ledgeTrigger.m_scrambleOnly && ledgeTrigger.ShouldTrigger(gameObject) && ledgeTrigger.CheckDirection(this))
            {
                // The ledge must be below us
                if(m_hangBone.position.y > ledgeTrigger.m_hangPosition.position.y)
                {
                    hangApproachTimed = 1f;
                    break;
                }
            }
        }

        // This eases toward the target. For example, from 0 toward 1 at speed 5 with 0.02 s per
        // frame, t is 0.1, giving 0.1. Lerp clamps t at 1, so the value never overshoots.
        m_currentLedgeApproach = Mathf.Lerp(m_currentLedgeApproach, hangApproachTimed, m_ledgeApproachAngleSpeed * Time.deltaTime);

        m_anim.SetFloat(PARAM_HANG_APPROACH, m_currentLedgeApproach);
    }

    /// <summary>
    /// Without a controller, all three points fall back to the root position.
    /// </summary>
    public Vector3 CharacterCenterPoint { get { return m_charCtrl == null ? transform.position : m_charCtrl.CharacterCenterPoint; } }
    public Vector3 CharacterCapsuleCenterPoint { get { return m_charCtrl == null ? transform.position : m_charCtrl.CapsuleCenterPoint; } }
    public Vector3 TurnCenterPoint { get { return m_charCtrl == null ? transform.position : m_charCtrl.TurnCenterPoint; } }

    public virtual bool ShouldLedgeLand()
    {
        if(ActiveLedgeTrigger == null)
            return false;

        if(!ActiveLedgeTrigger.CheckDirection(this) || IsLedgeLanding)
            return false;

        // Guaranteed scramble grab determines if we check for "regales" grabs (dependant upon state) or "guarantee" grabs (where we force the regular grab anim, test in redlands for an example)
        if(ActiveLedgeTrigger.m_guaranteedScramble)
        {
            Vector3 heading = ActiveLedgeTrigger.m_hangPosition.position - transform.position;
            // A guaranteed scramble needs facing only when m_requireFacingForGuaranteedGrabs is
            // set. If that check fails, the regular checks below still run.
            if(!m_requireFacingForGuaranteedGrabs || Vector3.Dot(heading.normalized, transform.forward) > 0)
            {
                HangTargetObject = ActiveLedgeTrigger.m_hangPosition;
                return true;
            }
        }

        // Here, if we are falling, and don't have a driftVelocity (for falling off ledges at speed) and less than 90% (capsule cornerslide) from the ledge we can grab it!
        bool horizontalSpeedGood = true;

        Vector3 smoothedVelocity = m_velocity.GetSmoothedVelocity();
        // Only motion against the facing is limited. For example, facing forward with a limit of
        // 2, an x speed of -1.5 passes and -2.5 fails.
        if(IsForwardDirection)
            horizontalSpeedGood = smoothedVelocity.x > -m_maxBackwardLedgeLandSpeed;  
        else
            horizontalSpeedGood = smoothedVelocity.x < m_maxBackwardLedgeLandSpeed;  

        bool result = (IsFalling && m_charCtrl.CenterUngrounded && m_charCtrl.IsCornerSliding && !m_charCtrl.CornerSlidingForward && !ActiveLedgeTrigger.m_prohibitScramble && horizontalSpeedGood);
        if(result)
            HangTargetObject = ActiveLedgeTrigger.m_hangPosition;
                    
        return result;
    }

    public bool ShouldLedgeLandFromLand()
    {
        // A missing ledge is logged and the method still returns false instead of throwing.
        if(ActiveLedgeTrigger == null)
            Logging.LogErrorInEditor("No Active Ledge Trigger when trying to ledge land from regular land.");

        bool result = ActiveLedgeTrigger != null && m_charCtrl.CenterUngrounded && m_charCtrl.TrailingUngrounded && !ActiveLedgeTrigger.m_prohibitScramble && ActiveLedgeTrigger.CheckDirection(this);
        if(result)
            HangTargetObject = ActiveLedgeTrigger.m_hangPosition;

        return result;
    }

    public bool ShouldLedgeBrinkLand()
    {
        if(!m_canLedgeBrinkLand)
            return false;

        // Need the previous jumped y value since we're already falling at this point (the apex is valid until we land)
        bool result = ActiveLedgeTrigger != null && IsFalling && m_charCtrl.IsCornerSliding && m_charCtrl.CornerSlidingForward && !ActiveLedgeTrigger.CheckDirection(this) && JumpApex > transform.position.y + m_ledgeBrinkMinHeight;
        if(result)
            HangTargetObject = ActiveLedgeTrigger.m_hangPosition;

        return result;
    }

    /// <summary>
    /// Brink checks require CheckDirection to be false, the opposite of the ledge-land checks.
    /// </summary>
    public bool ShouldLedgeBrinkFromLand()
    {
        if(ActiveLedgeTrigger == null)
            Logging.LogErrorInEditor("No Active Ledge Trigger when trying to ledge brink from regular land.");

        // We have to run the risk of the case where we are landing near a ledge but do not fulfill the CanBrinkTurn check - do those get grabbed?  Will that look iffy?
        // Theory: They are inside the m_ledgeMotionToBrinkDist and just land normally without doing anything (they inside the grab cylinder).
        bool result = ActiveLedgeTrigger != null && m_charCtrl.LeadingUngrounded && transform.position.y >= ActiveLedgeTrigger.m_hangPosition.position.y && !ActiveLedgeTrigger.CheckDirection(this);
        if(result)
            HangTargetObject = ActiveLedgeTrigger.m_hangPosition;

        return result;
    }

    public bool CanBrinkTurn { get; set; }

    public bool ShouldSwitchToLedgeBrinkLand()
    {
        // We need to account for the case where we are jumping at a wall and then want to brink it
        return m_canLedgeBrinkLand && ActiveLedgeTrigger != null && Mathf.Abs(m_desiredSpeed) < DEADZONE_H && m_charCtrl.IsCornerSliding && m_charCtrl.CornerSlidingForward && !ActiveLedgeTrigger.CheckDirection(this);
    }

    public void MatchHangReachTarget()
    {
        if(!AllowReaching)
            return;

        // Blend animations should actually always work?  Except that this isn't the transform reset... so it might not be on "seekObject".  The transform reset puts us back to 0 in a moment and we match it again
        if(m_hangTargetObject == null)
        {
            if(ActiveLedgeTrigger != null)
                m_hangTargetObject = ActiveLedgeTrigger.m_hangPosition;
            else
                m_hangTargetObject = m_lastUsedLedgeTarget;
        }

        if(m_hangTargetObject == null)
            return;

        CheckAutoParentToLedge();

        float hangX = 0;
        float hangY = 0;

        // Subtracting the hang bone's offset gives the root position that puts the bone on the
        // target. Only x and y are used.
        Vector3 hangOffset = m_hangTargetObject.position - GetHangOffset();

        // Attempting to destroy a reach bug by preventing this case
        if(MathUtils.Approximately(m_initialReachPos.x, 0, 0.00001f) && MathUtils.Approximately(m_initialReachPos.y, 0, 0.00001f))
        {
            Logging.LogError("Initial reach pos is at origin!!!");
            // A reach start within 0.00001 of the origin in both x and y is replaced with the
            // current position before interpolating.
            InitialReachPosition = transform.position;
        }

        // With no reach duration, d stays 1 and the root snaps to the target on the first call.
        // For example, a duration of 0.4 s with 0.1 s elapsed gives d 0.25, so x moves a quarter
        // of the way, from 2 toward 6, to 3.
        float d = 1;
        if(m_reachDuration > 0)
            d = Mathf.Clamp01(m_ledgeReachTimer.GetElapsedPercentage(m_reachDuration));

        // We use LERP here, as LerpUnclamped can produce values outside 0 to 1
        hangX = Mathf.Lerp(m_initialReachPos.x, hangOffset.x, d);
        hangY = Mathf.Lerp(m_initialReachPos.y, hangOffset.y, d);

        // We do not calculate the z at all, as it should already be a feasible position!
        Vector3 current_pos = transform.position;
        Vector3 hangPos = new Vector3(hangX, hangY, current_pos.z);

        // Set our root somewhere on the lerp of the reach duration
        transform.position = hangPos;

        // Once we reach our destination, start checking for pull ups using reachDuration as the limit
        if(d >= 1)
        {
            // The pull-up start is stored and the timer stopped before PARAM_LEDGE_REACHED is
            // raised.
            m_initialPullUpPos = m_hangTargetObject.position - GetHangOffset();
            m_ledgeReachTimer.StopTiming();

            m_anim.SetBool(PARAM_LEDGE_REACHED, true);
        }
    }

    public void MatchPullUpTarget()
    {
        if(m_hangTargetObject == null)
        {
            if(ActiveLedgeTrigger == null)
                m_hangTargetObject = m_lastUsedLedgeTarget;
            else
                m_hangTargetObject = ActiveLedgeTrigger.m_hangPosition;
        }

        // Blend animations - should this be here... targetObject is null when we actually get pulled-up on the ledge...
        if(m_hangTargetObject == null)
            return;

        CheckAutoParentToLedge();

        // To fix a floating bug when sliding off of a platform, but then needing to adjust for pull-up, consider that the pull-ups are independent of which rail
        float ledgePlatformMod = 0;

        if(DoingLedgePullUpAngleAdjust)
        {
            // The ray starts one unit up and reaches twice the collider height. The hit either
            // rotates the character or raises the target to a surface above the rail, never both.
            Ray adjustRay = m_charCtrl.LeadingCapsuleRay;
            adjustRay.origin += Vector3.up;

            RaycastHit charRay;
            if(Physics.Raycast(adjustRay, out charRay, m_charCtrl.GetActualColliderHeight() * 2, PhysicsUtils.IgnoreCharactersMask))
            {
                if(m_ledgePullUpRotate)
                    AdjustQuadrupedRotation(charRay.normal);
                else if(charRay.point.y > m_hangTargetObject.position.y)
                    ledgePlatformMod = (charRay.point.y - m_hangTargetObject.position.y);
            }
        }

        // Calculate the targetOffset so everyone gravitates to the same point
        Vector3 targetOffset = m_hangTargetObject.position + ledgePlatformMod * Vector3.up - GetHangOffset();

        Vector3 current_pos = transform.position;
        Vector3 reachPull = new Vector3(targetOffset.x, targetOffset.y, current_pos.z);

        // Set our root using the hard target position, we've reached our reach position and keep getting pulled along... this is "framerate-independent" while lerping
        transform.position = Vector3.Lerp(transform.position, reachPull, Time.deltaTime * (DoingLedgePullUp ? m_ledgePullUpLerpSpeed : m_ledgeLandLerpSpeed));
    }

    public bool DoingLedgePullUpAngleAdjust { get; set; }

    public void MatchLedgeBrinkTarget()
    {
        if(m_hangTargetObject == null)
        {
            if(ActiveLedgeTrigger == null)
                m_hangTargetObject = m_lastUsedLedgeTarget;
            else
                m_hangTargetObject = ActiveLedgeTrigger.m_hangPosition;
        }

        // Blend animations - should this be here... targetObject is null when we actually get pulled-up on the ledge...
        if(m_hangTargetObject == null)
            return;

        CheckAutoParentToLedge();

        Vector3 targetOffset = m_hangTargetObject.position - GetHangOffset();
        Vector3 current_pos = transform.position;
        Vector3 brinkPull = new Vector3(targetOffset.x, targetOffset.y, current_pos.z);

        // Set our root using the hard target position, we've reached our reach position and keep getting pulled along... this is "framerate-independent" while lerping
        transform.position = Vector3.Lerp(transform.position, brinkPull, Time.deltaTime * m_ledgeBrinkLerpSpeed);
    }

    // Called from Update only, not Burst Update
    public void LookForLedge()
    {
        // If we are on the first frame and don't have a target object yet - we might be able to get a false-positive and start the reach anim
        if(!m_anim.GetBool(PARAM_REACH) && m_hangTargetObject != null && m_hangBone != null)
        {
            // Only vertical distance counts toward starting the reach.
            float ledgeDist = Mathf.Abs(m_hangTargetObject.position.y - m_hangBone.position.y);
            if(ledgeDist <= m_reachInterruptDistance)
                m_anim.SetBool(PARAM_REACH, true);
        }
    }

    protected Vector3 GetHangOffset()
    {
        Vector3 offset = m_hangBone.position - transform.position;
        // z holds the root's absolute z, and callers use only x and y of positions built from
        // this.
        offset.z = transform.position.z;
        return offset;
    }

    public void StartLedgeReach()
    {
        InitialReachPosition = transform.position;

        m_ledgeReachTimer.StartTiming();

        if(m_hangTargetObject == null)
        {
            // A duration of 0 makes MatchHangReachTarget place the root at its target on the first
            // call.
            m_reachDuration = 0;
            return;
        }

        Vector3 diff = m_hangTargetObject.position - m_hangBone.position;
        // The reach time is the distance divided by speed. For example, 3 units at speed 6 gives
        // 0.5 s. The timer above is already started whether or not a target exists.
        m_reachDuration = diff.magnitude / LedgeReachLerpSpeed;
    }

    public virtual float LedgeReachLerpSpeed { get { return m_ledgeReachLerpSpeed; } }

    public virtual Vector3 GetLedgeHandsPosition()
    {
        // Without a hang bone, this returns the world origin.
        return m_hangBone != null ? m_hangBone.position : Vector3.zero;
    }

    public void ResetInitialJumpPosition()
    {
        m_initialJumpPos.y = DEFAULT_INITIAL_JUMP_Y;
    }

    protected float GetTreadOffset()
    {
        return m_treadBone.position.y - transform.position.y;
    }

    protected virtual void OnTreadDirectionChange() { }

    public void MatchTreadTarget(bool allowMotion = true)
    {
        Unparent();

        // This is the root height that puts the tread bone at the water level.
        float level = m_actualWaterLevel - GetTreadOffset();

        Vector3 current_pos = transform.position;

        // This is framerate the same because we are using deltaTime
        float newY = Mathf.Lerp(current_pos.y, level, m_treadingLerpSpeed * Time.deltaTime);

        Vector3 hangPos;
        if(allowMotion)
            hangPos = new Vector3(current_pos.x + m_currentSpeedVal * m_treadingSpeed * Time.deltaTime, newY, current_pos.z);
        else
            hangPos = new Vector3(current_pos.x, newY, current_pos.z);

        // Movement goes through the accumulated motion rather than setting the transform directly.
        AddAccumulatedMotion(hangPos - transform.position);

        // Tread direction changes only above the deadzone. The callback runs before
        // IsTreadForwardDirection is updated, so an override still sees the previous direction.
        if(m_currentAbsSpeedVal > DEADZONE_H)
        {
            bool isForward = m_currentSpeedVal > 0;
            if(isForward != IsTreadForwardDirection)
                OnTreadDirectionChange();

            IsTreadForwardDirection = isForward;
        }
    }

    public void StartSwimBob()
    {
        m_swimBobTimer.StartTiming();

        // All bob behavior changes if we are getting out of the water
        // Mostly only want to bob when we jump
        float changeFromWaterLevel = JumpApex - m_waterLevelElevation;
        // The apex height above the water is clamped into 0..1. For example, with a max of 2, an
        // apex 1 above gives 0.5, 3 above gives 1, and below the water gives 0.
        m_swimBobHeightRatio = Mathf.Clamp01(changeFromWaterLevel / m_swimBobHeightMaxHeight);
    }

    public void UpdateSwimBob()
    {
        // These values are interpolated depending on how high we jump
        float bobDuration = m_swimBobMinDuration + (m_swimBobMaxDuration - m_swimBobMinDuration) * m_swimBobHeightRatio;
        float bobDepth = m_swimBobMinDepth + (m_swimBobMaxDepth - m_swimBobMinDepth) * m_swimBobHeightRatio;

        // The value will always be between 0 and 1, so just multiply it by bobDepth
        float modifier = m_swimBobCurve.Evaluate(m_swimBobTimer.GetElapsed() / bobDuration) * bobDepth;

        // Set our actual water level
        m_actualWaterLevel = m_waterLevelElevation + modifier;

        // When the bob ends, the water level returns to the base elevation.
        if(m_swimBobTimer.IsRunElapsed(bobDuration))
            ResetSwimBob();
    }

    public void ResetSwimBob()
    {
        m_swimBobTimer.StopTiming();
        m_actualWaterLevel = m_waterLevelElevation;
    }

    // Accessible from triggers when the character is in shallow water
    public bool IsDrowning { get; set; }
    
    // "Drown" is used for deaths in the pain & suffering states only for characters "falling in" vs. "walking in"
    public virtual void Drown(float elevation)
    {
        // Repeated calls while the death timer runs are ignored, so the first elevation is kept.
        if(!m_drownDeathTimer.IsTiming())
        {
            DisableFur(true);
            m_waterLevelElevation = elevation;
            m_actualWaterLevel = elevation;
            m_anim.SetBool(PARAM_DROWN, true);
            m_drownDeathTimer.StartTiming();
        }
    }

    public void InterruptDrownDeath()
    {
        m_anim.SetBool(PARAM_DROWN, false);
        m_drownDeathTimer.StopTiming();
    }
    
    public void UpdateDrownDeath()
    {
        if(m_drownDeathTimer.IsRunElapsed(m_drownDeathDelay))
        {
            // The timer stops before damage is given, so the damage is applied only once.
            m_drownDeathTimer.StopTiming();
            Health health = GetComponent<Health>();
            if(health != null)
            {
                DamageDef dmgDef = new DamageDef(PARAM_DROWN);
                dmgDef.Damagetype = DamageType.Water;
                dmgDef.Ragdoll = false;
                dmgDef.InitialDamage = DamageDef.MAX_DAMAGE;
                dmgDef.ReactionType = DeathReactionType.Mourn;

                health.GiveDamage(null, dmgDef, DamageDef.MAX_DAMAGE);
            }
        }
    }

    public void StartFidgetTimer()
    {
        if(m_fidgetMgr != null)
            m_fidgetMgr.StartFidgetTimer();
    }

    public void StopFidgetTimer()
    {
        if(m_fidgetMgr != null)
            m_fidgetMgr.StopFidgetTimer();
    }

    // Interrupt is only relevant if fadeIn is false (otherwise the fidget is obviously not being interrupted)
    public void FadeFidgetLayer(bool fadeIn, bool interrupt = false)
    {
        if(!fadeIn)
        {
            // The interrupt event fires only when fading out, a fidget is playing, and interrupt
            // was requested.
            if(m_anim.GetInteger(PARAM_FIDGET) > 0 && interrupt && FidgetInterruptOccurred != null)
                FidgetInterruptOccurred(this, new GameEventArgs());
            
            m_anim.SetInteger(PARAM_FIDGET, 0);
        }

        m_fadingFidgetIn = fadeIn;
        m_fidgetWeightTimer.StartTiming();
    }

    protected void UpdateFidgetLayer()
    {
        // The outer if statement is basically asserting this
        if(NumberOfFidgets == 0)
            return;

        if(!m_fidgetWeightTimer.IsTiming())
            return;

        // Layer 1 weight follows the fade time, reversed when fading out.
        float percentage = m_fidgetWeightTimer.GetElapsedPercentage(m_fidgetLayerFadeTime);

        if(!m_fadingFidgetIn)
            percentage = 1 - percentage;

        SetLayerWeight(1, percentage);

        if(m_fidgetWeightTimer.IsRunElapsed(m_fidgetLayerFadeTime))
            m_fidgetWeightTimer.StopTiming();
    }

    public int GetFidgetIndex(int idx = 0)
    {
        if(m_fidgetMgr == null)
            return 0;

        int finalRes = m_fidgetMgr.SelectFidget();

        // A result of 0 restarts the fidget timer so another selection can follow.
        if(finalRes == 0)
            StartFidgetTimer();

        return finalRes;
    }

    public bool ProhibitFidget { get; set; }

    public bool LockFidget { get; set; }

    public int NumberOfFidgets
    {
        get
        {
            if(m_fidgetMgr == null)
                return 0;

            return m_fidgetMgr.TotalFidgetCount;
        }
    }

    public virtual bool CanFidget()
    {
        return NumberOfFidgets > 0;
    }

    public bool IsFidgeting
    {
        get { return m_anim.GetInteger(PARAM_FIDGET) > 0; }
    }

    public bool CheckForFidget()
    {
        if(m_fidgetMgr != null && m_fidgetMgr.IsFidgetTime)
        {
            if(CanFidget())
            {
                int fidgetIdx = GetFidgetIndex(0);
                if(fidgetIdx > 0)
                    SetAnimInteger(PARAM_FIDGET, fidgetIdx);
            }

            // Once fidget time is reached, this returns true and stops the timer even when no
            // fidget was started.
            StopFidgetTimer();
            return true;
        }

        return false;
    }

    public virtual void EnableHandIK(Transform rightIK = null, Transform leftIK = null) { }

    #region Properties
    public ActorController CharController
    {
        get { return m_charCtrl; }
    }
    public bool IsInDistress { get; set; }
    public bool IsHoldingObject { get; set; }
    public bool AnimationIsInteraction { get; set; }
    public virtual bool IsOnLadder { get { return false; } set { } }
    public virtual bool IsOnRope { get { return false; } set { } }
    public bool IsTraversing { get { return IsOnLadder || IsOnRope; } }
    #endregion

    public virtual void InterruptTraversal() { }
}
