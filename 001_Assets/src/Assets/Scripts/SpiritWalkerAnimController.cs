/*
 * Drives a walking spirit object. It maps animator state hashes to state objects, turns the
 * animator's MovementSpeed into horizontal motion, and moves two branch influence points from the
 * companion's activator. Each frame PreUpdate finds an activator, reads input and updates
 * whichever branches are in range. Move states call Translate, which adds to
 * m_accumulatedMovement; PostUpdate passes the total to ActorController.Move and LateUpdate clears
 * it. InfluencingPosition reports the branch that was last updated.
 */
using UnityEngine;

public class SpiritWalkerAnimController : SpiritObject 
{
    /// <summary>
    /// Animator parameter names, which must match the animator controller's parameters exactly.
    /// </summary>
    public const string PARAM_LEFT_HORZ_POS = "LeftHorizontalPosition";
    public const string PARAM_LEFT_VERT_POS = "LeftVerticalPosition";
    public const string PARAM_RIGHT_HORZ_POS = "RightHorizontalPosition";
    public const string PARAM_RIGHT_VERT_POS = "RightVerticalPosition";
    
    public const string PARAM_WAKE_UP = "WakeUp";
    public const string PARAM_SLEEP = "Sleep";
    public const string PARAM_MOVE_LEFT = "MoveLeft";
    public const string PARAM_MOVE_RIGHT = "MoveRight";
    public const string PARAM_MOVEMENT_SPEED = "MovementSpeed";
    public const string PARAM_DUCK = "Duck";
    public const string PARAM_SHAKE = "Shake";

    /// <summary>
    /// Hashes of full "Layer.State" paths, used as keys when states are registered in
    /// CreateAnimStates.
    /// </summary>
    public static readonly int m_sleepState = Animator.StringToHash("Main.Sleep");
    public static readonly int m_wakeUpState = Animator.StringToHash("Main.WakeUp");
    public static readonly int m_idleState = Animator.StringToHash("Main.Idle");
    public static readonly int m_moveLeftState = Animator.StringToHash("Main.MoveLeft");
    public static readonly int m_moveRightState = Animator.StringToHash("Main.MoveRight");
    public static readonly int m_shakeState = Animator.StringToHash("Main.MoveRightShake");
    
    public static readonly int m_headSleepState = Animator.StringToHash("Head.HeadSleep");
    public static readonly int m_headUpState = Animator.StringToHash("Head.HeadUp");
    public static readonly int m_headDownState = Animator.StringToHash("Head.HeadDown");

    public static readonly int m_struggleState = Animator.StringToHash("Main.Struggle");

    protected ActorController m_charCtrl;
    /// <summary>
    /// This frame's summed motion, applied in PostUpdate and reset in LateUpdate.
    /// </summary>
    protected Vector3 m_accumulatedMovement = Vector3.zero;

    /// <summary>
    /// Set by the first Disappear so that later calls do nothing; only Start resets it.
    /// </summary>
    protected bool m_hasSlept;
    /// <summary>
    /// Records which branch PreUpdate updated last; InfluencingPosition prefers that side.
    /// </summary>
    protected bool m_leftIsInfluencing;

    //---Tuning

    public float m_walkSpeed = 1f;
    public float m_branchMovementSpeed = 1f;
    public Transform m_leftBranchInfluence;
    /// <summary>
    /// The outer range decides whether a branch is updated; the inner and outer ranges are both
    /// passed to SpiritBranchHelper.UpdateBranch along with the curve.
    /// </summary>
    public float m_leftOuterInfluenceRange = 2f;
    public float m_leftInnerInfluenceRange = 1f;
    public Transform m_rightBranchInfluence;
    public float m_rightOuterInfluenceRange = 2f;
    public float m_rightInnerInfluenceRange = 1f;
    public AnimationCurve m_branchInfluenceCurve = new AnimationCurve();
    
    //---Setup

    protected override void Awake()
    {
        base.Awake();
        m_charCtrl = GetComponent<ActorController>();
    }
 
    protected override void Start()
    {
        base.Start();
        m_hasSlept = false;
    }

    protected override void CreateAnimStates()
    {
        // Main-layer states need at least one FSM; the struggle state uses the plain base state
        // class, which adds no behaviour.
        if (m_animFSMs.Count > 0)
        {
            AddAnimationState(AnimLayerType.Main, m_sleepState, new SpiritWalkerSleepState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_wakeUpState, new SpiritWalkerWakeUpState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_idleState, new SpiritWalkerIdleState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_moveLeftState, new SpiritWalkerMoveLeftState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_moveRightState, new SpiritWalkerMoveRightState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_shakeState, new SpiritWalkerMoveShakeState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_struggleState, new SpiritWalkerAnimState(gameObject));
        }

        // Head states go on the Other layer and are registered only when more than three FSMs
        // exist.
        if (m_animFSMs.Count > 3)
        {
            AddAnimationState(AnimLayerType.Other, m_headSleepState, new SpiritWalkerAnimState(gameObject));
            AddAnimationState(AnimLayerType.Other, m_headUpState, new SpiritWalkerAnimState(gameObject));
            AddAnimationState(AnimLayerType.Other, m_headDownState, new SpiritWalkerAnimState(gameObject));
        }
    }

    //---Actions

    public void Translate()
    {
        // For example, MovementSpeed -0.5, m_walkSpeed 2 and deltaTime 0.02 give -0.02 along world
        // X; this method only moves the walker along X.
        float horzMovement = m_anim.GetFloat(PARAM_MOVEMENT_SPEED);
        Vector3 vMove = horzMovement * m_walkSpeed * Vector3.right * Time.deltaTime;

        AddAccumulatedMotion(vMove);
    }

    /// <summary>
    /// Motion is summed rather than applied, so several calls in one frame add up before PostUpdate
    /// moves the controller once.
    /// </summary>
    public void AddAccumulatedMotion(Vector3 vMove)
    {
        m_accumulatedMovement += vMove;
    }

    //---Source / Override and yield source

    public override Vector3 InfluencingPosition
    {
        get
        {
            // With both branches unset, the base position is used; otherwise the flagged side is
            // returned, falling back to the other side when the flagged one is null.
            if (m_leftBranchInfluence == null && m_rightBranchInfluence == null)
            {
                return base.InfluencingPosition;
            }
            Transform influence = m_leftIsInfluencing ? m_leftBranchInfluence : m_rightBranchInfluence;
            if (influence == null)
            {
                influence = m_leftIsInfluencing ? m_rightBranchInfluence : m_leftBranchInfluence;
            }
            return influence.position;
        }
    }

    protected override void PreUpdate()
    {
        base.PreUpdate();

        // Get an up to date activator if we don't already have one
        if (!m_proximityActivated && m_lastActivator == null)
        {
            // The companion is looked up only when the walker is not proximity-activated and no
            // activator is cached.
            GameObject playerObject = PlayerManager.GetPlayer(ActorType.Companion);
            if (playerObject != null)
            {
                m_lastActivator = playerObject.GetComponent<SpiritActivator>();

                // The walker claims LastActivatedObject only while the activator is not already
                // interacting.
                if (!m_lastActivator.IsInteracting)
                {
                    m_lastActivator.LastActivatedObject = this;
                }
            }
        }
        
        // Get player input
        GetDirectionalInput();

        // Influence nearby branch affectors
        if (HasAuthorization)
        {
            // Runs only with authorization. Left is checked before right, so when both are in
            // range both branches update and m_leftIsInfluencing ends false, making the right
            // branch the influencing position.
            if (SpiritBranchHelper.UnderTheInfluence(this, m_lastActivator, m_leftBranchInfluence, m_leftOuterInfluenceRange))
            {
                m_leftIsInfluencing = true;

                SpiritBranchHelper.UpdateBranch(m_lastActivator, m_leftBranchInfluence, m_branchInfluenceCurve, m_anim,
                    m_activationRange, m_leftInnerInfluenceRange, m_leftOuterInfluenceRange, m_branchMovementSpeed,
                    PARAM_LEFT_HORZ_POS, PARAM_LEFT_VERT_POS);
            }

            if (SpiritBranchHelper.UnderTheInfluence(this, m_lastActivator, m_rightBranchInfluence, m_rightOuterInfluenceRange))
            {
                m_leftIsInfluencing = false;

                SpiritBranchHelper.UpdateBranch(m_lastActivator, m_rightBranchInfluence, m_branchInfluenceCurve, m_anim,
                    m_activationRange, m_rightInnerInfluenceRange, m_rightOuterInfluenceRange, m_branchMovementSpeed, 
                    PARAM_RIGHT_HORZ_POS, PARAM_RIGHT_VERT_POS);
            }
        }
    }
 
    protected override void PostUpdate()
    {
        // After the base post-update, the frame's accumulated motion is handed to
        // ActorController.Move in a single call.
        base.PostUpdate();

        // Move
        m_charCtrl.Move(m_accumulatedMovement);
    }

    //---At the end of the frame

    protected void LateUpdate()
    {
        // Clearing here starts each frame's accumulation from zero.
        m_accumulatedMovement = Vector3.zero;
    }

    //---Sleeping

    protected override void Disappear()
    {
        // Only allow the walker to sleep once to prevent things from popping off
        if (!m_hasSlept)
        {
            // The base disappear runs only on the first call.
            base.Disappear();
            m_hasSlept = true;
        }
    }

    //---Actor controller callbacks

    protected void OnActorControllerIntersection()
    {
        // Do nothing
    }

    /// <summary>
    /// These ActorController callbacks, along with intersection and hit, are left empty, so they
    /// have no effect on the walker.
    /// </summary>
    protected void OnActorControllerCornerSlide()
    {
        // Do nothing
    }
	
    protected void OnActorControllerHit(ActorControllerHit hit)
    {
        // Do nothing
    }

    //---Debugging

    protected override void OnDrawGizmosSelected()
    {
        base.OnDrawGizmosSelected();

        // Draws the inner and outer influence ranges of each branch while the object is selected.
        SpiritBranchHelper.DrawInfluence(m_leftBranchInfluence, m_leftInnerInfluenceRange, m_leftOuterInfluenceRange);
        SpiritBranchHelper.DrawInfluence(m_rightBranchInfluence, m_rightInnerInfluenceRange, m_rightOuterInfluenceRange);
    }
}
