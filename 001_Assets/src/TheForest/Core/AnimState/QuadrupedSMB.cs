/*
 * Quadruped animation states that adjust a QuadrupedAnimController as Animator states are entered,
 * updated and left. Stance-change states set CurrentStance when their transition starts but change
 * StealthMode only on exit, and they refit the collider on each update. The jump-start state turns
 * rotation adjustment off and sets JumpVelocityY to 1, and the landing state restores both. Sit
 * states keep IsSitting and the Sit flag in step. Howl and gore states react to named animation
 * events.
 */
using UnityEngine;

public class QuadrupedStanceChangeState : CharacterStanceChangeState
{
    protected QuadrupedAnimController m_quadrupedCtrl;

    public QuadrupedStanceChangeState(GameObject obj)
        : base(obj)
    {
        m_quadrupedCtrl = m_animCtrl as QuadrupedAnimController;
    }

    public override bool OnUpdate()
    {
        // The base result is discarded; this state always returns true.
        base.OnUpdate();

        // No m_inTransition check, so the collider is refit on each update while blending in and
        // out as well.
        m_quadrupedCtrl.AdjustCharacterCollider(true, true, true, true);

        return true;
    }
}

public class QuadrupedCrouchState : QuadrupedStanceChangeState
{
    public QuadrupedCrouchState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        // Stance changes at the start of the transition, but StealthMode only at exit, so during
        // the crouch clip CurrentStance is Crouching while StealthMode keeps its old value.
        m_quadrupedCtrl.CurrentStance = CharacterStance.Crouching;
    }

    public override void OnExit()
    {
        base.OnExit();

        m_quadrupedCtrl.StealthMode = true;
    }
}

public class QuadrupedStandUpState : QuadrupedStanceChangeState
{
    public QuadrupedStandUpState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        // Mirror of crouch: Standing is set at the start, and stealth is dropped only when the
        // stand-up state exits.
        m_quadrupedCtrl.CurrentStance = CharacterStance.Standing;
    }

    public override void OnExit()
    {
        base.OnExit();

        m_quadrupedCtrl.StealthMode = false;
    }
}

public class QuadrupedCrouchIdleState : CharacterCrouchIdleState
{
    protected QuadrupedAnimController m_quadrupedCtrl;

    public QuadrupedCrouchIdleState(GameObject obj)
        : base(obj)
    {
        m_quadrupedCtrl = m_animCtrl as QuadrupedAnimController;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // Also enables stealth here, so reaching crouch idle without passing through
        // QuadrupedCrouchState still sets it.
        m_quadrupedCtrl.StealthMode = true;
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        // Unlike the stance-change states, the collider is refit only while m_isActive is true.
        if (m_isActive)
        {
            m_quadrupedCtrl.AdjustCharacterCollider(true, true, true, true);
        }

        return true;
    }
}

public class QuadrupedCrawlingState : CharacterCrawlingState
{
    protected QuadrupedAnimController m_quadrupedCtrl;

    public QuadrupedCrawlingState(GameObject obj)
        : base(obj)
    {
        m_quadrupedCtrl = m_animCtrl as QuadrupedAnimController;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // Crawling turns stealth on at enter; no shown crawl code turns it off.
        m_quadrupedCtrl.StealthMode = true;
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        m_quadrupedCtrl.AdjustCharacterCollider(true, true, true, true);

        return true;
    }
}

public class QuadrupedJumpStartState : CharacterJumpStartState
{
    protected QuadrupedAnimController m_quadrupedCtrl;

    public QuadrupedJumpStartState(GameObject obj)
        : base(obj)
    {
        m_quadrupedCtrl = m_animCtrl as QuadrupedAnimController;
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        // Rotation adjustment stays off for the whole jump until QuadrupedJumpLandState.OnEnter;
        // JumpVelocityY stays 1 until landing's exit transition sets it to 0.
        m_quadrupedCtrl.ShouldAdjustQuadrupedRotation = false;
        m_quadrupedCtrl.SetAnimFloat("JumpVelocityY", 1f);
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        // Resets the quadruped rotation on each update while in jump start.
        m_quadrupedCtrl.ResetQuadrupedRotation(false);

        return true;
    }
}

public class QuadrupedJumpLandState : CharacterJumpLandState
{
    protected QuadrupedAnimController m_quadrupedCtrl;

    public QuadrupedJumpLandState(GameObject obj)
        : base(obj)
    {
        m_quadrupedCtrl = m_animCtrl as QuadrupedAnimController;
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        // The jump capsule offset is returned to 0 as soon as landing begins; the ledge hang does
        // the same.
        m_quadrupedCtrl.AdjustJumpCapsuleOffset(0f);
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // Set on full enter, not at transition start, so adjustment stays off while blending into
        // the landing.
        m_quadrupedCtrl.ShouldAdjustQuadrupedRotation = true;
    }

    public override void OnExitTransition()
    {
        base.OnExitTransition();

        m_quadrupedCtrl.SetAnimFloat("JumpVelocityY", 0f);
    }
}

public class QuadrupedLedgeHangState : CharacterLedgeHangState
{
    protected QuadrupedAnimController m_quadrupedCtrl;

    public QuadrupedLedgeHangState(GameObject obj)
        : base(obj)
    {
        m_quadrupedCtrl = m_animCtrl as QuadrupedAnimController;
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        m_quadrupedCtrl.AdjustJumpCapsuleOffset(0f);
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        // The collider is refit only after the blend into the hang ends, and with the last flag
        // false, unlike the other quadruped states.
        if (!m_inTransition)
        {
            m_animCtrl.AdjustCharacterCollider(true, true, true, false);
        }

        return true;
    }
}

public class QuadrupedSitDownState : QuadrupedAnimState
{
    public QuadrupedSitDownState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        // IsSitting turns on when the transition starts, and reaching is allowed only on full
        // enter. QuadrupedSitStandUpState.OnExit clears IsSitting.
        m_quadrupedCtrl.IsSitting = true;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        m_quadrupedCtrl.AllowReaching = true;
    }
}

public class QuadrupedSitIdleState : QuadrupedAnimState
{
    public QuadrupedSitIdleState(GameObject obj)
        : base(obj)
    {
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        if (m_quadrupedCtrl.CanJump())
        {
            m_quadrupedCtrl.SetAnimFlag("Jump", true);
        }
        else if (m_quadrupedCtrl.CanChangeStance(true) || m_quadrupedCtrl.CanChangeStance(false) || (m_quadrupedCtrl.CurrentAbsSpeed > 0.1f) || m_quadrupedCtrl.InWind)
        {
            m_quadrupedCtrl.SetAnimFlag("Sit", false);
        }

        return true;
    }
}

public class QuadrupedSitStandUpState : QuadrupedAnimState
{
    public QuadrupedSitStandUpState(GameObject obj)
        : base(obj)
    {
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        if (m_quadrupedCtrl.CanJump())
        {
            // Records the start point only on the first jump frame, using the controller's own
            // transform.
            if (!m_quadrupedCtrl.GetAnimFlag("Jump"))
            {
                m_quadrupedCtrl.InitialJumpPosition = m_quadrupedCtrl.transform.position;
            }

            m_quadrupedCtrl.SetAnimFlag("Jump", true);

            return true;
        }

        // Turning is checked only when no jump was started this frame.
        m_quadrupedCtrl.CheckForTurn(true);

        return true;
    }

    public override void OnExit()
    {
        base.OnExit();

        // Leaving stand-up clears both the IsSitting state and the Sit request, ending the sit
        // cycle.
        m_quadrupedCtrl.IsSitting = false;
        m_quadrupedCtrl.SetAnimFlag("Sit", false);
    }
}

public class QuadrupedHowlState : QuadrupedAnimState
{
    public QuadrupedHowlState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        // The Howl request is consumed when its transition starts.
        m_quadrupedCtrl.SetAnimFlag("Howl", false);
    }

    public override void OnAnimationEventFired(string paramName)
    {
        switch (paramName)
        {
            case "HowlSound":
                // Only "HowlSound" is handled; it raises the global WolfHowl event with the
                // default args. Any other name is ignored.
                GameEventManager.Instance.FireEvent(GameEvent.WolfHowl, null, GameEventManager.DefaultGameEventArgs);
                break;
        }
    }
}

public class QuadrupedGoreState : QuadrupedAnimState
{
    public QuadrupedGoreState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        // The flag is cleared before the attachment is fetched, so each gore starts unattached.
        m_quadrupedCtrl.MouthRagdollIsAttached = false;
        m_quadrupedCtrl.GetRagdollMouthAttachment();
    }

    public override bool OnUpdate()
    {
        base.OnUpdate();

        if (m_quadrupedCtrl.MouthRagdollIsAttached)
        {
            // Re-applies the ragdoll on each update while attached.
            m_quadrupedCtrl.AttachRagdollToMouth();
        }

        return true;
    }

    public override void OnAnimationEventFired(string paramName)
    {
        if (paramName == "AttachRagdoll")
        {
            // Each "AttachRagdoll" event toggles the state. From false, the first event sets true
            // and refetches the attachment; the second sets false, and OnUpdate stops attaching.
            m_quadrupedCtrl.MouthRagdollIsAttached = !m_quadrupedCtrl.MouthRagdollIsAttached;

            if (m_quadrupedCtrl.MouthRagdollIsAttached)
            {
                m_quadrupedCtrl.GetRagdollMouthAttachment();
            }
        }
    }
}
