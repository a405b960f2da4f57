/*
 * Drives a rabbit's animation. The controller pairs each Animator state hash with a state object:
 * Main-layer states are added when at least one FSM exists, and Fidget-layer states only when a
 * second one does. Start enables the sibling RabbitAI. The first Update that finds m_inputProxy
 * null installs that AI as the input proxy, then runs the base update followed by PreUpdate and
 * PostUpdate. The panic, escape, death and twitch states read and write flags on the controller.
 * Each of them clears its own trigger flag as soon as its transition begins, so every flag acts as
 * a one-shot request, and the panic state keeps IsPanicked true only between its OnEnter and
 * OnExit.
 */
using UnityEngine;

public class RabbitAnimController : CharacterAnimBase
{
    /// <summary>
    /// Animator parameter names shared with the state classes below; PARAM_ESCAPED is also
    /// registered as a curve event listener in Start.
    /// </summary>
    public const string PARAM_SCAN = "Scan";
    public const string PARAM_PANIC = "Panic";
    public const string PARAM_ESCAPE = "Escape";
    public const string PARAM_ESCAPED = "Escaped";
    public const string PARAM_TWITCH = "SnareTwitch";

    protected RabbitAI m_ai;

    /// <summary>
    /// Full-path hashes in "Layer.State" form; each one is bound to a state object in
    /// CreateAnimStates, so a renamed Animator state silently loses its handler.
    /// </summary>
    protected int m_scanState = Animator.StringToHash("Main.Scan");
    protected int m_panicState = Animator.StringToHash("Main.Panic");
    protected int m_escapeState = Animator.StringToHash("Main.Escape");
    protected int m_deathState = Animator.StringToHash("Main.Death");
    protected int m_predatorDeathState = Animator.StringToHash("Main.PredatorDeath");
    protected int m_snareTwitchState = Animator.StringToHash("Main.SnareTwitch");

    /// <summary>
    /// Reset to false in Start and otherwise written only by RabbitPanicState on enter and exit.
    /// </summary>
    public bool IsPanicked { get; set; }


    protected override void Start()
    {
        base.Start();

        // If no RabbitAI is attached, m_ai is null, AIEnabled is left alone and CreateInputProxy
        // keeps assigning null.
        m_ai = GetComponent<RabbitAI>();

        if (m_ai)
        {
            m_ai.AIEnabled = true;
        }

        IsPanicked = false;

        // Registers the PARAM_ESCAPED curve so the base class can report it as an event.
        AddCurveEventListener(PARAM_ESCAPED);
    }

    protected override void CreateAnimStates()
    {
        // With no FSMs this method adds nothing; the Main layer needs at least one.
        if (m_animFSMs.Count > 0)
        {
            AddAnimationState(AnimLayerType.Main, m_idleState, new RabbitIdleState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_motionState, new RabbitMotionState(gameObject));
            // Left and right turns share the CharacterTurnState class but get separate instances,
            // so they keep separate per-state data.
            AddAnimationState(AnimLayerType.Main, m_turnLState, new CharacterTurnState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_turnRState, new CharacterTurnState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_scanState, new RabbitScanState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_panicState, new RabbitPanicState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_escapeState, new RabbitEscapeState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_deathState, new RabbitDeathState(gameObject));
            // PredatorDeath reuses RabbitDeathState, which clears both death flags whichever state
            // is entered.
            AddAnimationState(AnimLayerType.Main, m_predatorDeathState, new RabbitDeathState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_snareTwitchState, new RabbitSnareTwitchState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_jumpStartState, new CharacterJumpStartState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_jumpFallState, new CharacterJumpFallState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_jumpLandState, new CharacterJumpLandState(gameObject));

        }

        // Fidget states need a second FSM; a rabbit with only one gets Main-layer states only.
        if (m_animFSMs.Count > 1)
        {
            AddAnimationState(AnimLayerType.Fidget, m_fidgetEntryState, new CharacterFidgetEntryState(gameObject));
            AddAnimationState(AnimLayerType.Fidget, m_fidget1State, new CharacterFidgetState(gameObject));
            AddAnimationState(AnimLayerType.Fidget, m_fidget2State, new CharacterFidgetState(gameObject));
            AddAnimationState(AnimLayerType.Fidget, m_fidget3State, new CharacterFidgetState(gameObject));
            AddAnimationState(AnimLayerType.Fidget, m_fidget4State, new CharacterFidgetState(gameObject));
        }
    }

    protected override void Update()
    {
        // Runs before base.Update so the proxy is already set whenever the base update runs in the
        // same frame.
        CreateInputProxy();

        base.Update();

        PreUpdate();

        PostUpdate();
    }

    protected void CreateInputProxy()
    {
        // Assigned once; while m_ai is null the field stays null, and this check passes again
        // every frame with the same result.
        if (m_inputProxy != null)
        {
            return;
        }

        m_inputProxy = m_ai;
    }
}

/// <summary>
/// Common base for rabbit-only states; the `as` cast leaves m_rabbitCtrl null if the controller is
/// not a RabbitAnimController.
/// </summary>
public class RabbitAnimState : CharacterAnimState
{
    protected RabbitAnimController m_rabbitCtrl;

    public RabbitAnimState(GameObject obj)
        : base(obj)
    {
        m_rabbitCtrl = m_animCtrl as RabbitAnimController;
    }
}

public class RabbitIdleState : CharacterIdleState
{
    protected RabbitAnimController m_rabbitCtrl;

    public RabbitIdleState(GameObject obj)
        : base(obj)
    {
        m_rabbitCtrl = m_animCtrl as RabbitAnimController;
    }

    /// <summary>
    /// If the base update returns false, this returns false without acting. Otherwise the order is:
    /// a jump wins, then facing and turn checks when not blending, and during a transition only the
    /// quadruped rotation is reset.
    /// </summary>
    public override bool OnUpdate()
    {
        if (!base.OnUpdate())
        {
            return false;
        }

        if (m_rabbitCtrl.CanJump())
        {
            m_rabbitCtrl.SetAnimFlag("Jump", true);
        }
        else if (!m_inTransition)
        {
            m_rabbitCtrl.EnsureProperFacingDirection();

            m_rabbitCtrl.CheckForTurn(true);
        }
        else
        {
            m_rabbitCtrl.ResetQuadrupedRotation(false);
        }

        return true;
    }
}

public class RabbitMotionState : CharacterMotionState
{
    protected RabbitAnimController m_rabbitCtrl;

    public RabbitMotionState(GameObject obj)
        : base(obj)
    {
        m_rabbitCtrl = m_animCtrl as RabbitAnimController;
    }

    public override bool OnUpdate()
    {
        if (!base.OnUpdate())
        {
            return false;
        }

        // Same priority order as idle, plus recording the jump start point.
        if (m_rabbitCtrl.CanJump())
        {
            // InitialJumpPosition is taken only on the frame the Jump flag first turns on, so
            // later frames with CanJump still true keep the original start point.
            if (!m_rabbitCtrl.GetAnimFlag("Jump"))
            {
                m_rabbitCtrl.InitialJumpPosition = m_target.transform.position;
            }

            m_rabbitCtrl.SetAnimFlag("Jump", true);
        }
        else if (!m_inTransition)
        {
            m_rabbitCtrl.EnsureProperFacingDirection();

            m_rabbitCtrl.CheckForTurn(true);
        }
        else
        {
            m_rabbitCtrl.ResetQuadrupedRotation(false);
        }

        return true;
    }
}

public class RabbitScanState : RabbitAnimState
{
    public RabbitScanState(GameObject obj)
        : base(obj)
    {
    }
}

public class RabbitPanicState : RabbitAnimState
{
    public RabbitPanicState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // Set on full enter and cleared on exit, so IsPanicked stays false while the panic state
        // is still blending in.
        m_rabbitCtrl.IsPanicked = true;
    }

    public override void OnExit()
    {
        base.OnExit();

        m_rabbitCtrl.IsPanicked = false;
    }
}

public class RabbitEscapeState : RabbitAnimState
{
    public RabbitEscapeState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        // Clears the escape request as soon as the transition starts. Bypass is set here and
        // nothing in this class sets it back.
        m_rabbitCtrl.SetAnimFlag(RabbitAnimController.PARAM_ESCAPE, false);

        m_rabbitCtrl.CharController.Bypass = true;
    }
}

public class RabbitDeathState : RabbitAnimState
{
    public RabbitDeathState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        // Both flags are cleared because the Death and PredatorDeath states share this class.
        m_rabbitCtrl.SetAnimFlag("Death", false);
        m_rabbitCtrl.SetAnimFlag("PredatorDeath", false);
    }
}

public class RabbitSnareTwitchState : RabbitAnimState
{
    public RabbitSnareTwitchState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        // The twitch trigger is consumed when its transition starts.
        m_rabbitCtrl.SetAnimFlag(RabbitAnimController.PARAM_TWITCH, false);
    }
}
