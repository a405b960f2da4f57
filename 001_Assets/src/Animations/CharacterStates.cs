using UnityEngine;

/// <summary>
/// Enter state for the ledge land state. Currently being used for both types of ledge landings.
/// </summary>
public class CharacterLedgeLandState : CharacterAnimState
{
    public CharacterLedgeLandState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        m_animCtrl.IsLedgeLanding = true;

        // Bypass and disabled gravity are undone in OnExit. Both must stay paired or the
        // controller is left without gravity.
        m_animCtrl.CharController.Bypass = true;

        // Bypass gravity until the character has hit the pull-up point
        m_animCtrl.CharController.UseGravity = false;

        // With no active ledge trigger, HangTargetObject keeps whatever value it had before.
        if (m_animCtrl.ActiveLedgeTrigger != null)
        {
            m_animCtrl.HangTargetObject = m_animCtrl.ActiveLedgeTrigger.m_hangPosition;
        }

        m_animCtrl.StartLedgeReach();

        // turn off any and all lingering trigger-based animation flags
        m_animCtrl.SetAnimFlag("LedgeLand", false);
        m_animCtrl.SetAnimFloat("HangApproach", 0f);

        // The Land event uses GroundedObject as it stands at the start of the transition.
        GameEventManager.Instance.FireEvent(GameEvent.Land, m_animCtrl.gameObject, new JumpLandArgs(m_animCtrl.CharController.GroundedObject, JumpLandEventType.Ledge));
    }

    public override void OnEnter()
    {
        base.OnEnter();
        m_animCtrl.AllowReaching = true;
        m_animCtrl.DoingLedgePullUpAngleAdjust = true;
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        m_animCtrl.CharController.DesiredVerticalVelocity = 0;

        // The pull-up target is matched only after the blend into this state has finished.
        if (!m_inTransition)
        {
            m_animCtrl.MatchPullUpTarget();
        }

        return( true );
    }

    public override void OnExit()
    {
        base.OnExit();
        m_animCtrl.IsLanding = false;
        m_animCtrl.IsLedgeLanding = false;

        m_animCtrl.CharController.Bypass = false;

        m_animCtrl.CharController.UseGravity = true;

        // Restore rot-sync
        m_animCtrl.CharController.CheckSliding = true;
        m_animCtrl.RootMotionEnabled = true;

        m_animCtrl.AllowReaching = false;

        m_animCtrl.OverrideSpeed = -1;
        m_animCtrl.SpeedAtLanding = -1;

        m_animCtrl.ResetInitialJumpPosition();

        m_animCtrl.EndJumping();

        if (m_animCtrl.m_canLedgeBrinkLand)
        {
            m_animCtrl.SetAnimFlag("LedgeBrink", false);
        }

        if (m_animCtrl.m_canSwim)
        {
            m_animCtrl.InterruptDrownDeath();
            m_animCtrl.SetAnimFlag("Tread", false);
        }

        m_animCtrl.SetAnimFlag("LedgeLand", false);
        m_animCtrl.SetAnimFlag("Land", false);
        m_animCtrl.SetAnimFlag("Reach", false);
        m_animCtrl.SetAnimFlag("Jump", false);
        m_animCtrl.SetAnimFlag("WallStop", false);

        m_animCtrl.CleanupLedge();

        // FurAlphaTimer is optional. Fur is switched back on only if the component exists.
        FurAlphaTimer furTimer = m_animCtrl.GetComponent<FurAlphaTimer>();
        if (furTimer != null)
        {
            furTimer.ToggleFur(true);
        }
    }
}
/// <summary>
/// State during a ledge land only when the ledge brink land state
/// is specified for this player.
/// 
/// This state will turn off all colliders until the animation has ended.
/// </summary>
public class CharacterLedgeBrinkLandState : CharacterAnimState
{
    public CharacterLedgeBrinkLandState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        
        if (m_animCtrl.m_canLedgeBrinkLand)
        {
            // Turn off animation flag, no longer needed
            m_animCtrl.SetAnimFlag("LedgeBrink", false);
            m_animCtrl.CanBrinkTurn = false;
        }

        m_animCtrl.SetAnimFlag("Drop", false);

        m_animCtrl.AllowReaching = false;
        m_animCtrl.IsLedgeBrinking = true;

        m_animCtrl.CharController.Bypass = true;

        // Bypass gravity until the character has hit the pull-up point
        m_animCtrl.CharController.UseGravity = false;
        m_animCtrl.CharController.CheckSliding = true;

        // Horizontal trajectory, drift and velocity are cleared so the brink land does not carry
        // over momentum from the jump.
        m_animCtrl.TrajectoryVelocityX = 0f;

        m_animCtrl.ResetDrift();
        m_animCtrl.ClearVelocity();

        if (m_animCtrl.ActiveLedgeTrigger != null)
        {
            m_animCtrl.HangTargetObject = m_animCtrl.ActiveLedgeTrigger.m_hangPosition;

            // The brink callback is raised only when there is an active ledge trigger, because the
            // args carry that trigger's GameObject.
            if (m_animCtrl.LedgeBrinkOccurred != null)
            {
                LedgeDangleArgs dangleArgs = new LedgeDangleArgs(m_animCtrl.ActiveLedgeTrigger.gameObject, LedgeDangleEventType.Brink, false);
                m_animCtrl.LedgeBrinkOccurred(m_animCtrl, dangleArgs);
            }
        }

        GameEventManager.Instance.FireEvent(GameEvent.Land, m_animCtrl.gameObject, new JumpLandArgs(m_animCtrl.CharController.GroundedObject, JumpLandEventType.Brink));

    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        // Speed is forced to 0 every frame while on the brink.
        m_animCtrl.CurrentSpeed = 0;

        if (!m_animCtrl.IsJumpingFromBrink)
        {
            // Bypass gravity until the character has hit the pull-up point
            m_animCtrl.CharController.DesiredVerticalVelocity = 0;
        }

        // The brink target is matched every frame except while the state is active and still
        // blending in.
        if (!m_isActive || !m_inTransition)
        {
            m_animCtrl.MatchLedgeBrinkTarget();
        }

        // A jump takes priority over a brink turn in the same frame. IsJumpingFromBrink stops the
        // vertical velocity from being zeroed on later updates, and it tells OnExit to keep the
        // jump going.
        if (m_animCtrl.CanJump())
        {
            m_animCtrl.IsJumpingFromBrink = true;
            m_animCtrl.ClearVelocity();
            m_animCtrl.SetAnimFlag("Jump", true);
        }
        // From here, we can turn back if we like
        else if (m_animCtrl.m_canLedgeBrinkLand && m_animCtrl.CanBrinkTurn)
        {
            m_animCtrl.CheckForTurn(true);
        }

        // Nothing else should happen.

        return (true);
    }

    public override void OnExit()
    {
        // Force stop
        base.OnExit();

        m_animCtrl.IsLanding = false;
        m_animCtrl.IsLedgeBrinking = false;

        m_animCtrl.CharController.Bypass = false;

        m_animCtrl.CharController.UseGravity = true;

        // Restore rot-sync
        m_animCtrl.CharController.CheckSliding = true;
        m_animCtrl.RootMotionEnabled = true;

        m_animCtrl.AllowReaching = false;

        m_animCtrl.OverrideSpeed = -1;

        m_animCtrl.SpeedAtLanding = -1;

        m_animCtrl.ResetInitialJumpPosition();

        // When leaving through a brink jump, the jump state and velocity are kept so the jump
        // carries on. The flag is always cleared just after, so the next brink land starts without
        // it.
        if (!m_animCtrl.IsJumpingFromBrink)
        {
            m_animCtrl.EndJumping();
            m_animCtrl.TrajectoryVelocityX = 0;
            m_animCtrl.ClearVelocity();
        }
        m_animCtrl.IsJumpingFromBrink = false;
        m_animCtrl.SetAnimFlag("Reach", false);
        m_animCtrl.SetAnimFlag("Jump", false);
        m_animCtrl.SetAnimFlag("Drop", false);
        m_animCtrl.SetAnimFlag("LedgeLand", false);
        m_animCtrl.SetAnimFlag("Tread", false);

        if (m_animCtrl.m_canLedgeBrinkLand)
        {
            // Turn off animation flag, no longer needed
            m_animCtrl.SetAnimFlag("LedgeBrink", false);
            m_animCtrl.CanBrinkTurn = false;
        }

        if( m_animCtrl.m_canSwim )
        {
            m_animCtrl.InterruptDrownDeath();
            m_animCtrl.SetAnimFlag("Tread", false);
        }

        m_animCtrl.ResetDrift();

        m_animCtrl.CleanupLedge();


        FurAlphaTimer furTimer = m_animCtrl.GetComponent<FurAlphaTimer>();
        if (furTimer != null)
        {
            furTimer.ToggleFur(true);
        }
    }

    public override void OnAnimationEventFired( string paramName )
    {
        base.OnAnimationEventFired( paramName );

        if (paramName == "BrinkTurnAllowed")
        {
            // CanBrinkTurn becomes true only through this animation event. It is cleared on enter
            // and exit when m_canLedgeBrinkLand is set, so a turn is possible only after the clip
            // reaches this point.
            m_animCtrl.CanBrinkTurn = true;
        }
    }
}
/// <summary>
/// For plummet animations (created from falls from a great height)
/// We enter this state on this signal:
/// Input.event.type: Phase_Leave
/// Input.from: Jump
/// Input.message: Character_JumpDown
/// Input.to: PlummetFall
/// Input.weight: 0.0
/// </summary>
public class CharacterPlummetFallState : CharacterAnimState
{
    public CharacterPlummetFallState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        m_animCtrl.SetAnimFlag("Plummet", false);
    }

    public override void OnEnter()
    {
        base.OnEnter();

        m_animCtrl.SlipperyMotionType = SlipperyDriftType.Falling;

        m_animCtrl.SetAnimFlag("LedgeLand", false);
        m_animCtrl.SetAnimFlag("Hang", false);
        m_animCtrl.SetAnimFlag("Reach", false);
        if (m_animCtrl.m_canLedgeBrinkLand)
        {
            m_animCtrl.SetAnimFlag("LedgeBrink", false);
        }
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        // The trajectory is driven every frame, including during the blend in.
        m_animCtrl.ManageTrajectory(true);

        // PlummetRise can be requested here when grounded, or from a bottom capsule hit. Both
        // paths wait until the fall state has finished blending in.
        if (!m_inTransition && m_animCtrl.CharController.IsGrounded)
        {
            m_animCtrl.SetAnimFlag("PlummetRise", true);
        }

        return (true);
    }

    public override void OnExit()
    {
        base.OnExit();

        m_animCtrl.SetAnimFlag("Drop", false);
        m_animCtrl.SetAnimFlag("Hang", false);
    }

    public override void OnCapsuleHit( ActorControllerHit hit )
    {
        base.OnCapsuleHit( hit );

        if (hit.side == ActorControllerHitSide.Bottom)
        {
            if (!m_inTransition)
            {
                m_animCtrl.SetAnimFlag("PlummetRise", true);
            }
        }

    }


}
/// <summary>
/// For plummet animations (created from falls from a great height)
/// This is the final transition into idle. Disabled root motion while we're in this.
/// We enter the state on this signal:
/// Input.event.type: Phase_Enter
/// Input.from: Jump
/// Input.message: Character_PlummetRise
/// Input.to: IdlePlummetRise
/// Input.weight: 0.0
/// </summary>
public class CharacterPlummetRiseState : CharacterAnimState
{
    public CharacterPlummetRiseState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        m_animCtrl.CharController.Bypass = false;
        m_animCtrl.EndJumping();

        // Turn off the flags that got us here
        m_animCtrl.SetAnimFlag("PlummetRise", false);
        m_animCtrl.SetAnimFlag("Plummet", false);
        m_animCtrl.SetAnimFlag("Land", false);
        
        m_animCtrl.RootMotionEnabled = true;

        m_animCtrl.IsInPlummetRise = true;
        m_animCtrl.WindMitigationFromAnimation = 1f;

        // PlummetStanding starts false. Only the "PlummetStanding" animation event sets it, and
        // until then turning is not allowed.
        m_animCtrl.PlummetStanding = false;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        m_animCtrl.PreviousLedgeDrop = null;

        // Lock down rotation
        m_animCtrl.ShouldAdjustQuadrupedRotation = true;
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        if( !m_inTransition )
        {
            // Lock down rotation
            m_animCtrl.AdjustQuadrupedRotation();

            // Cannot fall, can only get to plummet-rise state when on the ground. So no need to check.

            // 3/4/16: Now that we are able to turn around at the end, allow this action.
            if (m_animCtrl.PlummetStanding)
            {
                m_animCtrl.CheckForTurn(true);
            }

            if( m_animCtrl.m_usesWind )
            {
                float windMitigation = m_animCtrl.GetAnimFloat("WindMitigation");

                // Example: a WindMitigation curve value of 0.5 and m_plummetRiseDriftMitigation of
                // 1.2 give 1 - 0.6 = 0.4. A product above 1 clamps to 0, and a negative product
                // clamps to 1. When the curve reads 0 the result is 1, the same value set on
                // entering and leaving this state.
                float mitigation = Mathf.Clamp01(1f - (windMitigation * m_animCtrl.m_plummetRiseDriftMitigation));

                m_animCtrl.WindMitigationFromAnimation = mitigation;
            }
        }

        m_animCtrl.CheckForFalling();

        // CurrentWeight follows the EffectiveWeight animation curve every frame, even while the
        // state is blending.
        m_animCtrl.CurrentWeight = m_animCtrl.GetAnimFloat("EffectiveWeight");

        return (true);
    }

    public override void OnExitTransition()
    {
        base.OnExitTransition();

        m_animCtrl.OverrideSpeed = -1;

        // Jump apex, start position and rotation lock are reset when the exit blend begins, before
        // OnExit runs.
        m_animCtrl.ResetJumpApex();
        m_animCtrl.ResetInitialJumpPosition();

        // Restore rotation
        m_animCtrl.ShouldAdjustQuadrupedRotation = false;
    }

    public override void OnExit()
    {
        // Force stop
        base.OnExit();
        m_animCtrl.CharController.CheckSliding = true;
        m_animCtrl.SetWallStop(false);
        m_animCtrl.SpeedAtLanding = -1;
        m_animCtrl.SetGroundCheckDistance(false);
        m_animCtrl.SetAnimFlag("PlummetRise", false);

        m_animCtrl.IsInPlummetRise = false;

        m_animCtrl.WindMitigationFromAnimation = 1f;

        // If a jump happened while landing, root motion is left as the jump set it.
        if (!m_animCtrl.JumpedWhileLanding)
        {
            m_animCtrl.RootMotionEnabled = true;
        }
    }

    public override void OnAnimationEventFired(string paramName)
    {
        switch (paramName)
        {
            case "PlummetStanding":
                m_animCtrl.PlummetStanding = true;
                break;
        }
    }
}
/// <summary>
/// For elevator animations: 
/// This is an entry state into the Idle state that follows it.
/// We enter the state on this signal:
/// Input.event.type: Phase_Enter
/// Input.from: dango_00_lv_elevator
/// Input.message: [No message]
/// Input.to: Idle
/// Input.weight: 0.0
/// We leave the state on this signal:
/// Input.event.type: Phase_Leave
/// Input.from: dango_00_lv_elevator
/// Input.message: [No message]
/// Input.to: Idle
/// Input.weight: 0.0
/// We use it like this so the animation can play without it looping repeatedly.
/// This is really only important for the player object and the demo in the scene.
/// </summary>
public class CharacterBeckonState : CharacterAnimState
{
    public CharacterBeckonState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        m_animCtrl.SetAnimFlag("Beckon", false);
    }
}
/// <summary>
/// For elevator animations: 
/// This is an entry state into the Idle state that follows it.
/// We enter the state on this signal:
/// Input.event.type: Phase_Enter
/// Input.from: dango_00_lv_elevator
/// Input.message: [No message]
/// Input.to: Idle
/// Input.weight: 0.0
/// We leave the state on this signal:
/// Input.event.type: Phase_Leave
/// Input.from: dango_00_lv_elevator
/// Input.message: [No message]
/// Input.to: Idle
/// Input.weight: 0.0
/// We use it like this so the animation can play without it looping repeatedly.
/// This is really only important for the player object and the demo in the scene.
/// </summary>
public class CharacterFidgetEntryState : CharacterAnimState
{
    public CharacterFidgetEntryState(GameObject obj)
        : base(obj)
    {
    }
}
/// <summary>
/// For elevator animations: 
/// This is the actual elevator cycle state, which we enter on this signal:
/// Input.event.type: Stop
/// Input.from: dango_00_lv_elevator
/// Input.message: [No message]
/// Input.to: dango_00_lv_elevator
/// Input.weight: 1.0
/// We use it like this so the animation can play without it looping repeatedly.
/// This is really only important for the player object and the demo in the scene.
/// </summary>
public class CharacterFidgetState : CharacterAnimState
{
    public CharacterFidgetState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        m_animCtrl.FadeFidgetLayer(true, false);
    }

    public override void OnExit()
    {
        base.OnExit();

        // All fidget state is reset on exit, including an unlocked LockFidget, so a missing
        // UnlockFidget event cannot leave it locked. The fidget timer starts again from here.
        m_animCtrl.SetAnimInteger("Fidget", 0);
        m_animCtrl.FadeFidgetLayer(false, false);
        m_animCtrl.StartFidgetTimer();
        m_animCtrl.LockFidget = false;
    }

    public override void OnAnimationEventFired(string paramName)
    {
        base.OnAnimationEventFired(paramName);

        switch (paramName)
        {
            case "LockFidget":
                // LockFidget is switched only by these animation events while the fidget plays.
                m_animCtrl.LockFidget = true;
                break;
            case "UnlockFidget":
                m_animCtrl.LockFidget = false;
                break;
        }
    }
}
/// <summary>
/// For character brace pose
/// </summary>
public class CharacterBraceState : CharacterAnimState
{
    public CharacterBraceState(GameObject obj)
        : base(obj)
    {
    }

    /// <summary>
    /// This update returns false when CheckForFalling reports a fall, and true otherwise.
    /// </summary>
    public override bool OnUpdate()
    {
        if (m_animCtrl.CheckForFalling())
        {
            return (false);
        }

        return( true );
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        m_animCtrl.SetAnimFlag("Brace", false);
    }
}
/// <summary>
/// For character dialog pose
/// </summary>
public class CharacterDialogState : CharacterAnimState
{
    public CharacterDialogState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        m_animCtrl.SetAnimFlag("Dialog", false);
    }
}
/// <summary>
/// When the character gets knocked off of a platform by enemies, an explosion, traps, etc
/// Knockback state means that the character was knocked back, back into control, and is now standing upon whatever was below them when they knocked back.
/// (If they knocked back onto thin air, the character will fall into the falling state once knockback finishes.)
/// </summary>
public class CharacterKnockbackState : CharacterAnimState
{
    public CharacterKnockbackState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        m_animCtrl.IsInKnockback = true;
        // Reverse-ledge grabs are blocked at the start of every knockback. Only the
        // "EventKnockbackLedgeAllowed" animation event allows them again.
        m_animCtrl.KnockbackReverseLedgeAllowed = false;

        m_animCtrl.RootMotionEnabled = true;

        m_animCtrl.DoingLedgeReach = false;
        m_animCtrl.SlideJumped = false;
        m_animCtrl.IsLedgeLanding = false;
        m_animCtrl.IsLedgeBrinking = false;
        m_animCtrl.IsDangling = false;
        m_animCtrl.AllowReaching = true;

        m_animCtrl.StartKnockBackTimer();

        m_animCtrl.SetAnimFlag("LedgeReached", false);
        m_animCtrl.SetAnimFlag("KnockbackFwd", false);
        m_animCtrl.SetAnimFlag("KnockbackBkwd", false);
    }

    public override void OnEnter()
    {
        base.OnEnter();

        m_animCtrl.CharController.Bypass = false;
        m_animCtrl.CharController.UseGravity = true;

        // KnockbackOccurred is raised with true on enter and false on exit. Subscribers can rely
        // on getting a matching pair for each knockback.
        if (m_animCtrl.KnockbackOccurred != null)
        {
            m_animCtrl.KnockbackOccurred(m_animCtrl, new KnockbackArgs(true, m_animCtrl.KnockbackWasForward));
        }
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        // If we're grounded, let's not do anything there, and then let's check for other collision.
        if (m_animCtrl.CharController.IsGrounded)
        {
            // Knockback collision is checked only while grounded. Falling is checked every frame.
            m_animCtrl.CheckForKnockbackCollision();
        }
        m_animCtrl.CheckForFalling();
        
        m_animCtrl.UpdateWindLedgeKnockback();
        
        // Root motion and these flags are forced again every frame, so anything that sets them
        // during knockback is undone by the next update.
        m_animCtrl.RootMotionEnabled = true;

        // Force clear these flags. They may have been set during a knockback, but don't prolong knockback bool of doing these actions
        m_animCtrl.DoingLedgeReach = false;
        m_animCtrl.SlideJumped = false;

        m_animCtrl.SetAnimFlag("KnockbackFwd", false);
        m_animCtrl.SetAnimFlag("KnockbackBkwd", false);

        return (true);
    }

    public override void OnExit()
    {
        base.OnExit();

        // Force-stop
        m_animCtrl.SetAnimFlag("Jump", false);
        m_animCtrl.SetAnimFlag("Land", false);
        m_animCtrl.SetAnimFlag("LedgeLand", false);
        m_animCtrl.SetAnimFlag("LedgeBrink", false);
        m_animCtrl.SetAnimFlag("Drop", false);

        m_animCtrl.IsInKnockback = false;
        m_animCtrl.DoingWindLedgeKnockback = false;
        m_animCtrl.KnockbackWasExplicitlyFromWind = false;

        if (m_animCtrl.KnockbackOccurred != null)
        {
            m_animCtrl.KnockbackOccurred(m_animCtrl, new KnockbackArgs(false, m_animCtrl.KnockbackWasForward));
        }

        if (m_animCtrl.m_usesWind)
        {
            m_animCtrl.SetAnimFlag("Hunker", false);
        }
    }

    public override void OnAnimationEventFired(string paramName)
    {
        base.OnAnimationEventFired(paramName);

        switch (paramName)
        {
            case "EventKnockbackLedgeAllowed":
                m_animCtrl.KnockbackReverseLedgeAllowed = true;
                break;
        }
    }
}
/// <summary>
/// For character door pose
/// </summary>
public class CharacterDoorState : CharacterAnimState
{
    public CharacterDoorState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        // Force-stop all the relevant flags
        m_animCtrl.SetAnimFlag("DoorEnter", false);
        m_animCtrl.SetAnimFlag("DoorExit", false);
    }
}
/// <summary>
/// Surface treading. It sets up water physics on entry, drives bob and orientation, and either
/// hands off to diving or boarding, or restores ground physics on exit.
/// </summary>
public class CharacterTreadWaterState : CharacterAnimState
{
    public CharacterTreadWaterState(GameObject obj)
    : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        // The roll and bob are started only when arriving from outside the water. Coming from a
        // swim state, the current bob carries on.
        if (!m_animCtrl.IsSwimming)
        {
            m_animCtrl.SetAnimFloat("SwimRoll", 1f);
            m_animCtrl.StartSwimBob();
        }
        m_animCtrl.WillSwim = false;
        m_animCtrl.IsSwimming = true;
        m_animCtrl.IsSubmerged = false;
        m_animCtrl.TreadToSwimPending = false;

        m_animCtrl.CharController.SnapToGround = false;
        m_animCtrl.CharController.UseGravity = false;
        m_animCtrl.CharController.CheckSliding = false;
        m_animCtrl.CharController.UseReflectiveSliding = false;
        m_animCtrl.CharController.BypassAxisAlignment = true;

        m_animCtrl.RootMotionEnabled = false;

        // Path orientation is off during tread. It is turned back on in OnExit only when leaving
        // for land.
        m_animCtrl.OrientToPath(false);

        m_animCtrl.SetAnimFlag("Tread", false);
        m_animCtrl.SetAnimFlag("LedgeTread", false);
        m_animCtrl.ResetFallDetection();

        if (m_animCtrl.m_usesGroundConditions)
        {
            m_animCtrl.SetAnimFloat("GroundCondition", 0.0f);
        }

        m_animCtrl.OverrideSpeed = -1;
        m_animCtrl.OverrideJumpHeight = -1;
        m_animCtrl.LedgeInWater = false;

        m_animCtrl.ResetSwimSpeed();
    }

    public override void OnEnter()
    {
        base.OnEnter();

        m_animCtrl.CharController.Bypass = false;
        m_animCtrl.AllowReaching = true;

        m_animCtrl.IsTreadForwardDirection = m_animCtrl.IsForwardDirection;
        
        m_animCtrl.ShouldAdjustQuadrupedRotation = false;
        m_animCtrl.SetAnimFlag("Plummet", false);
        m_animCtrl.SetAnimFlag("PlummetRise", false);

        // Tread always runs facing forward. A character that arrives facing backwards is flipped,
        // and SwimRoll is set to -1 to match.
        if (!m_animCtrl.IsForwardDirection)
        {
            m_animCtrl.SetAnimFloat("SwimRoll", -1f);
            m_animCtrl.FlipFacingDirection();
            m_animCtrl.IsForwardDirection = true;
        }
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        m_animCtrl.UpdateSwimBob();

        // The tread target is matched with true only after the blend into tread has finished.
        m_animCtrl.MatchTreadTarget( !m_inTransition );

        m_animCtrl.SetAnimFlag("KnockbackFwd", false);
        m_animCtrl.SetAnimFlag("KnockbackBkwd", false);

        // 4/29/16 - It is important to not check for swimming flags until we're on our feet. It will allow the owner to get stuck sliding on solid ground while treading.
        //  (as sliding only happens during tread while this is active, and this condition makes it so the transition doesn't happen until we're done climbing onto platforms)

        if (!m_inTransition)
        {
            m_animCtrl.SetUprightWaterRotation( m_animCtrl.m_treadOrientSpeed, true );

            // Extremely limited ability to transition to swimming
            // Only when you swim downwards, it creates a clear separation between these two actions.
            if (m_animCtrl.DesiredVertical < -0.5f)
            {
                m_animCtrl.SetAnimFlag("Swim", true);
                m_animCtrl.TreadToSwimPending = true;
            }
            //Or if you move upwards
           else if (m_animCtrl.m_canBoat && m_animCtrl.DesiredVertical > 0.5f && m_animCtrl.InfluencedByBoat.InSides)
           {   
               m_animCtrl.SetAnimFlag("ClimbIntoBoat", true);
           }
        }
        return (true);
    }

    public override void OnExitTransition()
    {
        base.OnExitTransition();

        // Move back into the player control.
        if (!m_animCtrl.TreadToSwimPending)
        {
            m_animCtrl.ShouldAdjustQuadrupedRotation = true;
            m_animCtrl.SetUprightWaterRotation( m_animCtrl.m_treadExitOrientSpeed, true );
            m_animCtrl.StartLedgeReach();
            
            // HACK: if we left the tread state because we're turning around, but directions never changed.. change them
            if (m_animCtrl.ActiveLedgeTrigger != null)
            {
                // OnEnter always forces IsForwardDirection to true. A ledge that needs
                // right-to-left facing therefore has to flip the character back here.
                if (m_animCtrl.ActiveLedgeTrigger.m_requiredDirection == GameDirection.RightToLeft)
                {
                    m_animCtrl.SetAnimFloat("SwimRoll", 1f);
                    m_animCtrl.FlipFacingDirection();
                    m_animCtrl.IsForwardDirection = false;
                }
            }
            else
            {
                Logging.LogWarningInEditor("We think we're exiting 'Left to Right' because of a null ledge trigger");
            }            
        }
    }

    public override void OnExit()
    {
        // Jump out of this state
        base.OnExit();

        m_animCtrl.ResetSwimBob();

        Health health = m_animCtrl.gameObject.GetComponent<Health>();
        // A character with no Health component counts as alive.
        bool isNotDead = health == null || health != null && !health.IsDead;

        // Ground physics, root motion and path orientation come back only when leaving tread for
        // land. If a swim is pending, the character is stunned or it is dead, the water setup from
        // OnEnterTransition stays in place.
        if (!m_animCtrl.TreadToSwimPending && !m_animCtrl.IsSwimStunned && isNotDead)
        {
            m_animCtrl.CharController.SnapToGround = true;
            m_animCtrl.CharController.UseGravity = true;
            
            m_animCtrl.CharController.CheckSliding = true;
            m_animCtrl.CharController.BypassAxisAlignment = false;

            m_animCtrl.RootMotionEnabled = true;
            
            m_animCtrl.OrientToPath(true);

            m_animCtrl.IsSwimming = false;
            m_animCtrl.LedgeInWater = true;
            
            m_animCtrl.ResetFallDetection();
            m_animCtrl.SetAnimFlag("Tread", false);
        }
    }
}
/// <summary>
/// Blend from tread into an underwater swim. It caches the dive orientation and drops any hang
/// target.
/// </summary>
public class CharacterTreadToSwimState : CharacterAnimState
{
    public CharacterTreadToSwimState( GameObject obj ) : base ( obj )
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        m_animCtrl.CharController.UseReflectiveSliding = true;
        m_animCtrl.CacheSwimDiveOrientation();

        m_animCtrl.SetAnimFlag("Hang", false);
        m_animCtrl.HangTargetObject = null;
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        // Pitch and swim steps run only while this state is active.
        if (m_isActive)
        {
            m_animCtrl.AdjustSwimmingPitch( true );
            m_animCtrl.Swim( 0f );
        }


        return (true);
    }
}
/// <summary>
/// Active underwater swimming, with bursts and boat boarding.
/// </summary>
public class CharacterSwimState : CharacterAnimState
{
    public CharacterSwimState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        m_animCtrl.IsSwimBursting = false;
        m_animCtrl.LedgeInWater = false;
        m_animCtrl.ForceIntoSwim();
    }
        
    public override bool OnUpdate()
    {

        base.OnUpdate();
        m_animCtrl.CheckForSwimBurst();

        if (m_isActive)
        {
            //Boat Check
            if (m_animCtrl.m_canBoat && m_animCtrl.InfluencedByBoat.InCenter && m_animCtrl.DesiredVertical > m_animCtrl.m_boatEmbarkThresh)
            {
                //We want to see if we're actually close to Boats, aka pulling towards the boat's normal  
                float inputDirAngle = Vector3.Angle(m_animCtrl.SwimVector, Vector3.up);
                if (inputDirAngle < m_animCtrl.m_maxSwimEmbarkAngle)
                {
                    m_animCtrl.SetAnimFlag("ClimbIntoBoat", true);
                }
            }

            m_animCtrl.AdjustSwimmingPitch( false );
            m_animCtrl.Swim( 0f );


        }

        return (true);
    }
}

/// <summary>
/// Idle underwater. It checks for bursts and boat boarding.
/// </summary>
public class CharacterSwimIdleState : CharacterAnimState
{
    public CharacterSwimIdleState(GameObject obj)
        : base(obj)
    {

    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        m_animCtrl.IsSwimBursting = false;
        m_animCtrl.ForceIntoSwim();
    }

    public override bool OnUpdate()
    {

        base.OnUpdate();
        // Once fully in idle, only a burst is checked. During the blend in, swimming continues so
        // the earlier motion carries through the transition.
        if (!m_inTransition)
        {
            m_animCtrl.CheckForSwimBurst();

        }
        else if(m_isActive)
        {
            m_animCtrl.AdjustSwimmingPitch( false );
            m_animCtrl.Swim( 0f );
        }

        if (m_isActive && m_animCtrl.m_canBoat && m_animCtrl.InfluencedByBoat.InCenter && m_animCtrl.DesiredVertical > m_animCtrl.m_boatEmbarkThresh)
        {
            //We want to see if we're actually close to Boats, aka pulling towards the boat's normal  
            float inputDirAngle = Vector3.Angle(m_animCtrl.SwimVector, Vector3.up);
            // Same boarding rule as in CharacterSwimState. The swim vector has to point within
            // m_maxSwimEmbarkAngle degrees of straight up.
            if (inputDirAngle < m_animCtrl.m_maxSwimEmbarkAngle)
            {
                m_animCtrl.SetAnimFlag("ClimbIntoBoat", true);
            }
        }
        return (true);
    }
}
/// <summary>
/// Idle inside a bubble. The character is held upright, and a jump starts a stroke.
/// </summary>
public class CharacterBubbleIdleState : CharacterAnimState
{
    public CharacterBubbleIdleState(GameObject obj)
        : base(obj)
    {

    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        if (!m_inTransition)
        {
            // Stupid hard to orient player towards bubble, so just keep them upright for right now
            m_animCtrl.SetUprightWaterRotation( m_animCtrl.m_bubbleOrientSpeed, false );
            m_animCtrl.Swim( 0f );

            if (m_animCtrl.CanJump())
            {
                m_animCtrl.SetAnimFlag("SwimStroke", true);
            }
        }

        return(true);
    }
}
/// <summary>
/// Swim burst stroke. IsSwimBursting is set here and cleared by the swim and swim idle states.
/// </summary>
public class CharacterSwimBurstState : CharacterAnimState
{
    public CharacterSwimBurstState(GameObject obj) : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        m_animCtrl.IsSwimBursting = true;
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        // A jump-stop ends the stroke early and returns, so no swim step runs this frame.
        if (m_animCtrl.InputProxy.IsJumpStopRequested())
        {
            // Interrupt the animation, let's go back to the idle state
            m_animCtrl.SetAnimFlag("SwimStroke", false);
            
            return (true);

        }
        if (m_isActive)
        {
            m_animCtrl.AdjustSwimmingPitch( false );
            m_animCtrl.Swim( 0f );
        }

        return(true);
    }

    public override void OnExit()
    {
        base.OnExit();

        m_animCtrl.SetAnimFlag("SwimStroke", false);

        // The burst-end event is raised on every exit, including an exit after a jump-stop cut the
        // stroke short.
        m_animCtrl.OnAnimationEventFired("EventSwimBurstEnd");
    }
}
/// <summary>
/// Drowning death. The controller is bypassed, and IsDrowning is set from the enter transition
/// until exit.
/// </summary>
public class CharacterDrownState : CharacterAnimState
{
    public CharacterDrownState(GameObject obj) : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        // Force stop these other states in case we didn't
        m_animCtrl.SetAnimFlag("Drown", false);
        m_animCtrl.SetAnimFlag("Drop", false);

        m_animCtrl.IsDrowning = true;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        m_animCtrl.CharController.Bypass = true;

        // NOTE: Drown death now bypasses gravity
    }
    
    public override bool OnUpdate()
    {
        base.OnUpdate();
        // Drowning holds the tread target with false for the whole state.
        m_animCtrl.MatchTreadTarget(false);
        m_animCtrl.UpdateDrownDeath();

        return (true);
    }

    public override void OnExit()
    {
        base.OnExit();
        m_animCtrl.IsDrowning = false;
    }
}
public class CharacterSwimStunnedState : CharacterAnimState
{
    public CharacterSwimStunnedState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        m_animCtrl.SetAnimFlag("SwimStun", false);
        m_animCtrl.ResetSwimSpeed();
    }

    public override void OnExit()
    {
        base.OnExit();

        // Stun recovery starts when the stunned state is left, not when it is entered.
        m_animCtrl.StartStunRecovery();
    }
}
public class CharacterSwimStunnedIdleState : CharacterAnimState
{
    public CharacterSwimStunnedIdleState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnExit()
    {
        base.OnExit();

        m_animCtrl.SetAnimFlag("SwimStunEnd", false);
    }
}
/// <summary>
/// Swim drowning state, meant for when a player resurfaces while swim knockbacked or when they're in a vortex and get dashkilled before being sucked into the bubble.
/// Hurt force is not applied because other damages have to substitute.
/// </summary>
public class CharacterSwimDrownState : CharacterAnimState
{
    public CharacterSwimDrownState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        // Gravity is turned off here, and nothing in this state turns it back on.
        m_animCtrl.CharController.UseGravity = false;
        m_animCtrl.SetAnimFlag("Drown", false);
        m_animCtrl.SetAnimFlag("SwimDrowning", false);

    }
}
public class CharacterCurrentRidingState : CharacterAnimState
{
    public CharacterCurrentRidingState( GameObject obj )
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();
        // Bypass is held for the whole current ride and cleared on exit.
        m_animCtrl.CharController.Bypass = true;
    }

    public override void OnExit()
    {
        base.OnExit();
        m_animCtrl.CharController.Bypass = false;
    }
}
/// <summary>
/// Gizmo view of every skinned mesh bone under this object.
/// </summary>
[RequireComponent( typeof( SkinnedMeshRenderer ) )]
public class DrawSkeleton : MonoBehaviour
{
	[SerializeField]
	private bool m_drawBones = false;

	[SerializeField]
	private bool m_drawJoints = false;

	/// <summary>
	/// Length of each drawn joint axis in world units.
	/// </summary>
	[Range( 0.001f, 1f )]
	[SerializeField]
	private float m_jointsScale = 1f;
		
	SkinnedMeshRenderer[] m_observedSkinnedMeshRenderers;

	void Awake() 
	{
		// The renderer list is cached once. It includes this object's own renderer, and renderers
		// added later are not drawn.
		m_observedSkinnedMeshRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
	}

	void OnDrawGizmos() 
	{
		// Awake runs only in play mode, so outside it the renderer array is unset and must not be
		// read.
		if( Application.isPlaying )
		{
			for( int j = 0; j < m_observedSkinnedMeshRenderers.Length; j++ )
			{
				SkinnedMeshRenderer renderer = m_observedSkinnedMeshRenderers[j];

				foreach( Transform bone in renderer.bones )
				{
					if( m_drawBones )
					{
						// A bone with no parent gets no line, so the root bone shows only its
						// axes.
						if( bone.parent != null )
						{
							Gizmos.color = Color.cyan;
							Gizmos.DrawLine( bone.position, bone.parent.position );
						}
					}

					if( m_drawJoints )
					{
						Gizmos.color = Color.red;
						// Red, green and blue mark the bone's right, up and forward axes.
						Gizmos.DrawLine( bone.position, bone.position + bone.right * m_jointsScale );

						Gizmos.color = Color.green;
						Gizmos.DrawLine( bone.position, bone.position + bone.up * m_jointsScale );

						Gizmos.color = Color.blue;
						Gizmos.DrawLine( bone.position, bone.position + bone.forward * m_jointsScale );
					}
				}
			}
		}
	}
}
