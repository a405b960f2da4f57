using System.Collections.Generic;

using UnityEngine;
using Ash;

/// <summary>
/// Base logic for the partner AI.
/// </summary>
public abstract class PartnerAI : BaseAI, IAnimationInput, IMonoBehaviourProxy
{
    //============================================================================
    // Public Variables
    //============================================================================

    public Timer m_pathUpdateTimer;
    public Timer m_pathCacheTimer;

    public float m_trailDistance = 1.5f;
    public float m_trailIdleDistance = 0.75f;
    public float m_swimTrailDistance = 2.0f;

    public float m_intentEstablishedDistance = 3.0f;
    public float m_swimIntentEstablishedDistance = 2.0f;

    public bool m_alwaysFacePartner = true;
    public float m_facePartnerDistance = 4.0f;

    public float m_jumpProximityToPartner = 0.5f;

    public float m_swimPathingRecalcDistance = 0.5f;

    public float m_swimDistanceBelowWaterForDive = 2.0f;

    public float m_swimEgressDistanceThreshold = 0.1f;
    public float m_swimPanicDistanceThreshold = 0.25f;

    public float m_maxChaseLeadDistance = 3.0f;
    public float m_chaseResumeDistance = 1.0f;

    public float m_minAbandonmentDistance = 8.0f;
    public float m_abandonmentWaitTime = 0.25f;

    public float m_tightFollowDestHorizThreshold = 0.25f;
    public float m_tightFollowDistance = 0.25f;

    public float m_pathUpdateFrequency = 0.5f;

    public Vector3 m_lastPathUpdateFinal = Vector3.zero;

    //============================================================================
    // Protected Variables
    //============================================================================

    protected int m_controllerIdx;

    protected GameObject m_partner;
    protected PartnerAI m_partnerAI; // the ai for the paired partner
    protected CharacterAnimBase m_partnerAnimCtrl;

    protected float m_directionIntentStartPosX;
    protected float m_directionIntentStartPosY;

    protected int m_playerWaitStyle;

    protected Timer m_abandonTimer;

    protected bool m_hasTreadLineOfSight = true;

    protected float m_maxSpeedDistInitial;

    protected List<BeaconTrigger> m_activeBeacons;

    //============================================================================
    // Private Variables
    //============================================================================
    private MonoBehaviourProxy m_monoBehaviourProxy;
    ConsoleVariable m_partnerAIStateVar;

    //============================================================================
    // Begin PartnerAI Functions
    //============================================================================

    //------------------------------------------------------------------------
    protected override void Start()
    {
        base.Start();

        ShouldUpdatePath = true;
        ShouldCachePathPoints = true;

        m_pathCacheTimer = new Timer();

        m_pathUpdateTimer = new Timer();
        m_pathUpdateTimer.StartTiming();

        m_abandonTimer = new Timer();

        DoingFacingTurn = false;

        PartnerLeftWater = false;

        WaterEgressPoint = null;

        WaterPanicPoint = null;

        BlockGazing = false;

        // The full-speed distance is captured here so PartnerTrailDistance can restore it later.
        m_maxSpeedDistInitial = m_fullSpeedDistance;

        ResetIntent();

        m_animCtrl.StartedDangling += OnDangle;

        m_animCtrl.WindCoverOccurred += OnWindCover;
        m_animCtrl.WallStopOccurred += OnWallStop;
        m_animCtrl.SwimTransitionOccurred += OnSwimTransition;

        m_animCtrl.AutoparentingChangeOccurred += OnAutoparentingChange;

        m_animCtrl.HunkerDownOccurred += OnHunkerDown;

        m_animCtrl.KnockbackOccurred += OnKnockback;

        m_animCtrl.LedgeBrinkOccurred += OnLedgeBrink;

        m_activeBeacons = new List<BeaconTrigger>();

        m_partnerAIStateVar = new ConsoleVariable("showpartnerai");

        // Boat events are unsubscribed in OnDestroy.
        GameEventManager.Instance.Subscribe(OnBoatEntered, GameEvent.BoatEntry);
        GameEventManager.Instance.Subscribe(OnBoatExited, GameEvent.BoatExit);
    }

    //------------------------------------------------------------------------
    protected override void OnDestroy()
    {
        // The controller handlers added in Start are removed only when the controller still
        // exists.
        if (m_animCtrl != null)
        {
            m_animCtrl.StartedDangling -= OnDangle;

            m_animCtrl.WindCoverOccurred -= OnWindCover;
            m_animCtrl.WallStopOccurred -= OnWallStop;
            m_animCtrl.SwimTransitionOccurred -= OnSwimTransition;

            m_animCtrl.AutoparentingChangeOccurred -= OnAutoparentingChange;

            m_animCtrl.HunkerDownOccurred -= OnHunkerDown;

            m_animCtrl.KnockbackOccurred -= OnKnockback;

            m_animCtrl.LedgeBrinkOccurred -= OnLedgeBrink;
        }


        if (m_monoBehaviourProxy != null)
        {
            GameObject.Destroy(m_monoBehaviourProxy.gameObject);
        }

        GameEventManager.Instance.Unsubscribe(OnBoatEntered, GameEvent.BoatEntry);
        GameEventManager.Instance.Unsubscribe(OnBoatExited, GameEvent.BoatExit);

        base.OnDestroy();
    }

    //------------------------------------------------------------------------
    protected override void Update()
    {
        // The flag is consumed once. The swim state is entered after
        // PlayerSpawner.SWIM_SPAWN_DELAY through a one-shot timer. If no TimerManager is found,
        // the flag is still cleared and no swim state is queued from here.
        if (SpawnSwimming && GameObjectUniqueSingleton<Game>.HasInstance() == true)
        {
            TimerManager timerManager = Game.Acquire<TimerManager>();
            if (timerManager != null)
            {
                timerManager.CreateOneShotTimer(PlayerSpawner.SWIM_SPAWN_DELAY, OnSpawnSwimming);
            }

            SpawnSwimming = false;
        }

        if (PartnerAnimCtrl != null)
        {
            // This is recomputed every frame from both controllers and overrides whatever the
            // swim-transition handler last stored. It is true only while this AI swims and the
            // partner does not.
            PartnerLeftWater = !PartnerAnimCtrl.IsSwimming && m_animCtrl.IsSwimming;
            if (PartnerLeftWater)
            {
                // Clearing the drop request keeps GetDesiredStance from returning -1 and diving
                // while the partner is already out of the water.
                m_shouldDrop = false;
            }
        }

        // The abandon timer runs only after OnPartnerCameraExtentsReached starts it. Stopping it
        // here sets the "Abandoned" flag once per start.
        if (m_abandonTimer.IsRunElapsed(m_abandonmentWaitTime))
        {
            m_animCtrl.SetAnimFlag("Abandoned", true);
            m_abandonTimer.StopTiming();
        }

        // This check runs before the update timer below restarts the cache timer, so a restart
        // made this frame is tested from the next frame on. With a frequency of 0.5 s, paths
        // update every 0.5 s and caching is flagged 0.25 s after each update.
        if (m_pathCacheTimer.IsRunElapsed(m_pathUpdateFrequency * 0.5f)) // blend in new paths on or after frequency halfway
        {
            m_pathCacheTimer.StopTiming();
            ShouldCachePathPoints = true;
        }

        // The update timer restarts itself, so ShouldUpdatePath is raised once per
        // m_pathUpdateFrequency. MoveToSwimPoint clears it again when it repaths.
        if (m_pathUpdateTimer.IsRunElapsed(m_pathUpdateFrequency))
        {
            ShouldUpdatePath = true;
            m_pathUpdateTimer.StartTiming();

            // a mere fraction of a second later start figuring out the second path for blending
            m_pathCacheTimer.StartTiming();
        }

        base.Update();

        // destroy the debug GUI component if the convar isn't set
        if (m_partnerAIStateVar.Integer > 0)
        {
            if (m_monoBehaviourProxy == null)
            {
                m_monoBehaviourProxy = MonoBehaviourProxy.Create();
                m_monoBehaviourProxy.SetObject(this);
            }
        }
        else
        {
            if (m_monoBehaviourProxy != null)
            {
                MonoBehaviourProxy.Destroy(m_monoBehaviourProxy);
            }
        }
    }

    //------------------------------------------------------------------------
    public override void ReportDebugInfo(DebugInfo dbg)
    {
        base.ReportDebugInfo(dbg);

        dbg.AddField("Should Follow Partner", ShouldFollowPartner);

        if (m_animCtrl.IsSwimming)
        {
            dbg.AddField("Partner Left Water", PartnerLeftWater);
            bool goingToEgressPoint = PartnerLeftWater && PartnerWaterEgressPoint != null;
            dbg.AddField("Heading to Water Egress", goingToEgressPoint);

            dbg.AddField("Need to Swim to Surface", NeedToEmergeFromWater);
        }
    }

    //============================================================================
    // End MonoBehavior Functions
    //============================================================================

    //------------------------------------------------------------------------
    void OnSpawnSwimming()
    {
        GotoState((int)FiniteStateType.Swim);
    }

    //============================================================================
    // Public Properties
    //============================================================================

    //------------------------------------------------------------------------
    public override bool AIEnabled
    {
        get { return base.AIEnabled; }
        set
        {
            base.AIEnabled = value;

            if (m_aiEnabled)
            {
                // Stale desired speed and vertical input are zeroed, and intent is restarted from
                // the current position, so re-enabled AI does not act on old values.
                m_desiredSpeed = m_desiredVertical = 0.0f;
                if (m_partnerAI != null)
                {
                    DoHunkerDownAnimation(false);
                }
                ResetIntent();
            }
        }
    }

    //------------------------------------------------------------------------
    public bool BlockGazing { get; set; }

    //------------------------------------------------------------------------
    public override bool IsStunned
    {
        get
        {
            return m_isStunned || m_animCtrl.IsSwimStunned;
        }
    }

    //------------------------------------------------------------------------
    public override bool WasSpawned
    {
        get { return true; }
    }

    //------------------------------------------------------------------------
    public virtual void SetPartner()
    {
        if (m_partner != null)
        {
            // This needs Partner set first and assumes the partner object carries a
            // CharacterAnimBase. The handlers added here filter by which controller fired.
            m_partnerAI = m_partner.GetComponent<PartnerAI>() as PartnerAI;
            m_partnerAnimCtrl = m_partner.GetComponent<CharacterAnimBase>();

            m_partnerAnimCtrl.WindCoverOccurred += OnWindCover;

            m_partnerAnimCtrl.SwimTransitionOccurred += OnSwimTransition;
        }
    }

    //------------------------------------------------------------------------
    public CharacterAnimBase AnimCtrl
    {
        get { return m_animCtrl; }
    }

    //------------------------------------------------------------------------
    public GameObject Partner
    {
        get { return m_partner; }
        set { m_partner = value; }
    }

    //------------------------------------------------------------------------
    public PartnerAI PartnersAI
    {
        get { return m_partnerAI; }
    }

    //------------------------------------------------------------------------
    public CharacterAnimBase PartnerAnimCtrl
    {
        get { return m_partnerAnimCtrl; }
    }

    //------------------------------------------------------------------------
    public float PartnerSpeed
    {
        get
        {
            if (m_partnerAnimCtrl == null)
            {
                return 0.0f;
            }

            return m_partnerAnimCtrl.CurrentAbsSpeed;
        }
    }

    //------------------------------------------------------------------------
    public override float DestinationThresholdHorz
    {
        get
        {
            if (IsInTightFollowState())
            {
                return m_tightFollowDestHorizThreshold;
            }

            return base.DestinationThresholdHorz;
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Horizontal distance from the pursuing partner to target partner.
    /// </summary>
    public float HorizontalDistanceToPartner
    {
        get
        {
            if (m_partner == null)
            {
                return 0.0f;
            }

            return Mathf.Abs(transform.position.x - m_partner.transform.position.x);
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Vertical distance from the pursuing partner to target partner.
    /// </summary>
    public float VerticalDistanceToPartner
    {
        get
        {
            if (m_partner == null)
            {
                return 0.0f;
            }

            return Mathf.Abs(transform.position.y - m_partner.transform.position.y);
        }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Distance to the partner, not taking into account the z-axis difference.
    /// </summary>
    public float ProjectedDistanceToPartner
    {
        get
        {
            if (m_partner == null)
            {
                return 0.0f;
            }

            // z is ignored: (0,0,5) to (3,4,0) gives 5.
            Vector3 myPos = transform.position;
            myPos.z = 0.0f;
            Vector3 partnerPos = m_partner.transform.position;
            partnerPos.z = 0.0f;
            return Vector3.Distance(myPos, partnerPos);
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Can be called by partner to change the trail distance as needed.
    /// </summary>
    /// <param name="dist">The new trail distance</param>
    public void SetTrailDistance(float dist)
    {
        if (m_animCtrl == null)
        {
            return;
        }

        // The value goes to the swim or land field according to swim state at the time of the
        // call.
        if (m_animCtrl.IsSwimming)
        {
            m_swimTrailDistance = dist;
        }
        else
        {
            m_trailDistance = dist;
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Set distance when partner is in an idle state.
    /// </summary>
    /// <param name="dist">The new trail idle distance</param>
    public void SetTrailIdleDistance(float dist)
    {
        m_trailIdleDistance = dist;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Distance to be used to decide whether to go shallower in the water.
    /// </summary>
    public float SwimDistanceToPartner
    {
        get
        {
            // Submerged swimmers measure full XY distance; surface swimmers measure x only.
            if (m_animCtrl.IsSubmerged)
            {
                return ProjectedDistanceToPartner;
            }
            else
            {
                return HorizontalDistanceToPartner;
            }
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns true if the partner is currently facing in a forward-moving direction.
    /// Only valid for swimming partners.
    /// </summary>
    public bool PartnerIsForwardFacing
    {
        get
        {
            return m_partnerAnimCtrl.IsForwardDirection;
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns true if the pursuing partner is facing the target.
    /// </summary>
    public bool IsFacingPartner
    {
        get
        {
            if (m_partner == null)
            {
                return false;
            }

            // If we're on the same vine, we'll always say we're facing each other. This is important
            // for determining allowed dangle states.
            if (m_animCtrl.ActiveLedgeTrigger != null && m_animCtrl.ActiveLedgeTrigger == m_partnerAnimCtrl.ActiveLedgeTrigger)
            {
                return true;
            }
            else
            {
                // Get direction from this to target
                Vector3 targetDir = (m_partner.transform.position - transform.position);
                targetDir.Normalize();

                // Compare the direction this is facing with the target direction
                float dir = Vector3.Dot(transform.forward, targetDir);
                // A dot product of exactly 0 (side on) counts as facing. So do coincident
                // positions, where Normalize leaves a zero vector.
                return !(dir < 0.0f);
            }
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns true if the pursuing partner is in the forward direction relative to the target.
    /// </summary>
    public bool IsInForwardDirectionOfPartner
    {
        get
        {
            if (m_partner == null)
            {
                return false;
            }

            // "Forward" means greater world x; equal x counts as not forward.
            return (transform.position.x > m_partner.transform.position.x);
        }
    }

    //------------------------------------------------------------------------
    // NOTE: No Lead Distance check because: if that distance changes the
    // buoys (swimtriggers) don't reset because they
    // can't see our distance they just see that our direction changed.
    public bool IsLeadingPartner
    {
        get
        {
            if (m_partner == null)
            {
                return false;
            }

            // We lead when the partner faces toward our side. A partner facing +x with us at
            // greater x counts as leading.
            return (this.PartnerIsForwardFacing == this.IsInForwardDirectionOfPartner);
        }
    }

    //------------------------------------------------------------------------
    protected float IntentEstablishDistance
    {
        get
        {
            if (m_animCtrl == null)
            {
                return m_intentEstablishedDistance;
            }

            // Intent is established over 2.0 units when swimming and 3.0 on land.
            return m_animCtrl.IsSwimming ? m_swimIntentEstablishedDistance : m_intentEstablishedDistance;
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Position that is compared against the start position to see if this partner is
    /// still intending a certain direction.
    /// </summary>
    public float CurrentIntentPositionX
    {
        get
        {
            // While autoparented, intent is measured relative to the parent, so motion of the
            // carrying object alone never counts as intent. ResetIntent must store the start in
            // the same space.
            if (m_animCtrl != null && UseAutoparentForIntent())
            {
                return transform.position.x - m_animCtrl.ActiveParentingTrigger.TheParent.position.x;
            }

            return transform.position.x;
        }
    }

    //------------------------------------------------------------------------
    public float CurrentIntentPositionY
    {
        get
        {
            if (m_animCtrl != null && UseAutoparentForIntent())
            {
                return transform.position.y - m_animCtrl.ActiveParentingTrigger.TheParent.position.y;
            }

            return transform.position.y;
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns true if this partner has committed to a direction.
    /// </summary>
    public bool HasIntendedDirection
    {
        get
        {
            if (m_animCtrl != null && UseAutoparentForIntent())
            {
                // Comparing squared magnitudes: lateral parent velocity above 0.1 (0.01 squared)
                // counts as intent at once, before any distance is covered.
                if (m_animCtrl.ActiveParentingTrigger.LateralVelocity.sqrMagnitude > MathUtils.Square(0.1f))
                {
                    return true;
                }
            }

            // Intent is set once x has moved past IntentEstablishDistance from the reset point.
            // With a start of 10 on land (3.0), 13.5 counts and 12.9 does not; while swimming, 2.0
            // applies.
            return (Mathf.Abs(CurrentIntentPositionX - m_directionIntentStartPosX) > IntentEstablishDistance);
        }
    }

    public bool HasIntendedDirectionInXY(float intentDist)
    {
        if (m_animCtrl != null && UseAutoparentForIntent())
        {
            if (m_animCtrl.ActiveParentingTrigger.LateralVelocity.sqrMagnitude > MathUtils.Square(0.1f))
            {
                return true;
            }
        }

        // Either axis alone exceeding intentDist is enough. Each axis is tested separately rather
        // than as a combined distance.
        return (Mathf.Abs(CurrentIntentPositionX - m_directionIntentStartPosX) > intentDist ||
            Mathf.Abs(CurrentIntentPositionY - m_directionIntentStartPosY) > intentDist);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns true if the intended direction is forward.
    /// </summary>
    public bool IntendedDirectionIsForward
    {
        get
        {
            // This has no distance threshold, so it reports a direction even before
            // HasIntendedDirection becomes true. Equal positions read as not forward.
            return (CurrentIntentPositionX > m_directionIntentStartPosX);
        }
    }
    //------------------------------------------------------------------------
    // NOTE: This used to also require that the partner was actually moving,
    // but he just played animations from his state, and followers immediately
    // would move, so I'm much happier with this.
    public virtual bool PartnerHasIntendedDirection
    {
        get
        {
            return (m_partnerAI != null && m_partnerAI.HasIntendedDirection);
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns true if the partner intended direction is forward.
    /// </summary>
    public bool PartnerIntendedDirectionIsForward
    {
        get
        {
            return (m_partnerAI != null && m_partnerAI.IntendedDirectionIsForward);
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Resets the partner intended direction reference point.
    /// </summary>
    public void ResetIntent()
    {
        // The start point is stored in the same space CurrentIntentPositionX/Y read from. Mixing
        // spaces would make intent fire from the parent's world offset alone.
        if (m_animCtrl != null && UseAutoparentForIntent())
        {
            m_directionIntentStartPosX = transform.position.x - m_animCtrl.ActiveParentingTrigger.TheParent.position.x;
            m_directionIntentStartPosY = transform.position.y - m_animCtrl.ActiveParentingTrigger.TheParent.position.y;
        }
        else
        {
            m_directionIntentStartPosX = transform.position.x;
            m_directionIntentStartPosY = transform.position.y;
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Called by the collision extension triggers when the target has reached this collider's extent and
    /// is stalling out.
    /// </summary>
    public void OnPartnerCameraExtentsReached()
    {
        // Abandonment is considered only in the wait or beacon states, and only at a horizontal
        // distance of m_minAbandonmentDistance or more.
        if (!IsInWaitState() && !IsInBeaconState())
        {
            return;
        }

        if (HorizontalDistanceToPartner < m_minAbandonmentDistance)
        {
            return;
        }

        m_abandonTimer.StartTiming();
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Catch boat entry event to set trail distance.
    /// </summary>
    public virtual void OnBoatEntered(GameEvent evt, GameObject instigator, GameEventArgs args)
    {
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Catch boat exit event to set trail distance.
    /// </summary>
    public virtual void OnBoatExited(GameEvent evt, GameObject instigator, GameEventArgs args)
    {
    }

    //------------------------------------------------------------------------
    protected bool UseAutoparentForIntent()
    {
        // Parent-relative intent needs an active trigger with a parent that does not ask for
        // global-position intent. Callers check m_animCtrl first.
        return m_animCtrl.ActiveParentingTrigger != null && m_animCtrl.ActiveParentingTrigger.HasParent && !m_animCtrl.ActiveParentingTrigger.m_useGlobalPositionForIntent;
    }

    //------------------------------------------------------------------------
    protected void OnAutoparentingChange(AutoparentCharacter trigger, AutoparentEventArgs args)
    {
        if (trigger == m_animCtrl.ActiveParentingTrigger)
        {
            return;
        }

        // NOTE: Once more this is because the trigger is cleared before this listener has a chance to
        // do its thing (all handlers are called in their subscription order)
        if (!args.m_started && m_animCtrl != null && UseAutoparentForIntent())
        {
            m_directionIntentStartPosX += m_animCtrl.ActiveParentingTrigger.TheParent.position.x;
            m_directionIntentStartPosY += m_animCtrl.ActiveParentingTrigger.TheParent.position.y;
        }
        else if (args.m_started)
        {
            if (m_animCtrl != null && UseAutoparentForIntent())
            {
                // Need to account for the intent if it establishes before this trigger is cleared off by the
                // character (it doesn't always get cleared off during parenting changes).
                float adjustedX = m_directionIntentStartPosX + m_animCtrl.ActiveParentingTrigger.TheParent.position.x;
                m_directionIntentStartPosX = adjustedX - trigger.TheParent.position.x;

                float adjustedY = m_directionIntentStartPosY + m_animCtrl.ActiveParentingTrigger.TheParent.position.y;
                m_directionIntentStartPosY = adjustedY - trigger.TheParent.position.y;
            }
            else
            {
                // With no current parent, the stored start is world space and only needs the new
                // parent's position subtracted.
                m_directionIntentStartPosX = m_directionIntentStartPosX - trigger.TheParent.position.x;
                m_directionIntentStartPosY = m_directionIntentStartPosY - trigger.TheParent.position.y;
            }
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Set this to force the partner to always get a jump intent from his
    /// controls.
    /// </summary>
    public bool ForceJumpIntent
    {
        get;
        set;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Jump should be done when facing partner
    /// </summary>
    /// <returns>True if jump is requested by the pursuing partner, false if not.</returns>
    public bool HasJumpIntent()
    {
        // The order sets priority: a forced jump beats the beacon veto, and the beacon veto beats
        // the chase, automaton and tight-follow states.
        if (ForceJumpIntent)
        {
            return true;
        }

        // Never jump if in beacon state
        if (IsInBeaconState())
        {
            return false;
        }

        // Always jump when in special jump states that require it
        if (ChaseMode || IsInAutomatonState() || IsInTightFollowState())
        {
            return true;
        }

        // This dereferences Partner directly, so a partner must be set before jump intent is
        // queried.
        PushPullBehavior pp_behavior = Partner.GetComponent<PushPullBehavior>();
        bool partnerMovingPushPull = (pp_behavior != null && pp_behavior.IsActive && pp_behavior.IsMoving);
        if (partnerMovingPushPull)
        {
            return true;
        }

        // Decide between slide states and normal jump states.
        bool inSlideState = m_animCtrl.IsInSlideState() || PartnerAnimCtrl.IsInSlideState();

        // In slide states, jumping is allowed regardless of facing, follow intent or distance.
        if (!inSlideState)
        {
            // Outside slide states, normal jump stuff
            if (!IsFacingPartner || // of not facing the partner
                !ShouldFollowPartner || // or the partner is not moving
                // Testing XY should no longer be necessary as focusing on that axis should cause us to
                // start moving
                Mathf.Abs(HorizontalDistanceToPartner) < m_jumpProximityToPartner) // or the partner is in the same place
            {
                return false; // don't allow automatic jumping
            }
        }

        // Allow jumping...
        return true;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Determines how we are going to get to the other side of whatever we are sitting on.
    /// </summary>
    public bool ChaseMode { get; set; }
    public bool ChaseIsForward { get; set; }
    public bool ChaseMaxExtentReached { get; set; }

    //------------------------------------------------------------------------
    public void GotoChaseState(bool forward)
    {
        ChaseIsForward = forward;
        GotoState((int)FiniteStateType.ChasedByPartner);
    }

    //------------------------------------------------------------------------
    public override void MoveToPointCES(CauseAndEffectSystem system, Vector3 destination)
    {
        if (m_animCtrl.IsSwimming)
        {
            MoveToSwimPoint(destination);
        }
        else
        {
            // If we're not swimming, then we take the base logic which will check for conditions to start chasing.
            base.MoveToPointCES(system, destination);
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Decides if this partner should move.  By default tells if the trail distance has been exceeded.
    /// </summary>
    public bool ShouldFollowPartner
    {
        get
        {
            if (Partner == null)
            {
                return false;
            }

            // Special case for follow state
            if (m_animCtrl.IsInSlideState() || PartnerAnimCtrl.IsInSlideState())
            {
                return true;
            }

            // `&&` binds tighter than `||`. The swim branch applies when either character swims,
            // and a partner controller is needed only for the second test.
            if (m_animCtrl.IsSwimming || PartnerAnimCtrl != null && PartnerAnimCtrl.IsSwimming)
            {
                // If one is swimming and the other isn't, we're always moving to match ("wherever he is, 'ol sport'")
                if (m_animCtrl.IsSubmerged != PartnerAnimCtrl.IsSubmerged ||
                    (m_animCtrl.IsSubmerged && PartnerAnimCtrl.IsSubmerged) ||
                    PartnerLeftWater)
                {
                    return true;
                }
            }

            // Always false if partner is not moving
            // Or if the partner's intent hasn't been established.
            if (!PartnerHasIntendedDirection)
            {
                return false;
            }

            return IntentIsInCorrectDirection();
        }
    }

    //------------------------------------------------------------------------
    protected virtual bool IntentIsInCorrectDirection()
    {
        // NOTE: The intent is in the correct direction only if the partner's intended direction
        // differs from our direction relative to the partner.
        return !(PartnerIntendedDirectionIsForward == IsInForwardDirectionOfPartner);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns true if the partner is moving (has a speed above min amount).
    /// </summary>
    public bool PartnerIsMoving
    {
        // Speeds at or below 0.1 count as stationary.
        get { return (m_partnerAnimCtrl != null && m_partnerAnimCtrl.CurrentAbsSpeed > 0.1f); }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns the distance to trail behind the partner.
    /// </summary>
    public float PartnerTrailDistance
    {
        get
        {
            // Trail distance shrinks when partner is slower to prevent them from running
            // circles around their partner.
            if (m_animCtrl.IsSwimming)
            {
                // On the water surface, a partner in a bubble or out of the water pulls the trail
                // to zero so this AI closes the gap fully. Flying skips this.
                if (!m_animCtrl.IsFlying)
                {
                    if (PartnerInSwimBubble || PartnerLeftWater)
                    {
                        return 0.0f;
                    }
                }

                return m_swimTrailDistance;
            }

            if (m_partnerAnimCtrl == null || m_partnerAnimCtrl.CharController == null)
            {
                return 0.0f;
            }

            // Mathf.Lerp clamps speed to [0,1]. Partner speed 0 gives the idle distance of 0.75,
            // 0.5 gives 1.125, and 1 or more gives 1.5.
            float trailDist = Mathf.Lerp(m_trailIdleDistance, m_trailDistance, PartnerSpeed);

            // Flatten this out by the partner's angle off of the ground
            trailDist *= Mathf.Cos(m_partnerAnimCtrl.CharController.GroundedAngle * Mathf.Deg2Rad);

            // Each read of this property restores m_fullSpeedDistance to the value captured in
            // Start.
            m_fullSpeedDistance = m_maxSpeedDistInitial;

            return trailDist;
        }
    }

    //------------------------------------------------------------------------
    public virtual void OnSwimBubble(bool enter)
    {
        // If in automaton state, don't register this event
        if (IsInAutomatonState())
        {
            return;
        }

        if (enter)
        {
            GotoBubbleState();
        }
        else
        {
            GotoFollowState();
        }
    }

    //------------------------------------------------------------------------
    public void GotoBubbleState()
    {
        GotoState((int)FiniteStateType.SwimBubble);
    }

    //------------------------------------------------------------------------
    public bool SpawnSwimming { get; set; }

    //------------------------------------------------------------------------
    public bool InSwimBubble
    {
        get { return m_animCtrl.GetAnimFlag("SwimBubble"); }
    }

    //------------------------------------------------------------------------
    public bool PartnerInSwimBubble
    {
        get { return m_partnerAI != null && m_partnerAI.InSwimBubble; }
    }

    //------------------------------------------------------------------------
    public Vector3 PartnerSwimTrailDirection
    {
        get
        {
            if (PartnerAnimCtrl == null)
            {
                return Vector3.zero;
            }

            if (m_animCtrl.IsSubmerged)
            {
                // On the surface, direction runs from the partner toward us, flattened to the XY
                // plane.
                Vector3 directionOfTravel = (m_animCtrl.CharacterCapsuleCenterPoint - PartnerAnimCtrl.CharacterCapsuleCenterPoint);
                directionOfTravel.z = 0.0f;
                directionOfTravel.Normalize();
                return directionOfTravel;
            }
            else
            {
                // On the surface, trail direction is along x, opposite to the partner's tread
                // facing.
                return Vector3.right * (PartnerAnimCtrl.IsTreadForwardDirection ? -1.0f : 1.0f);
            }
        }
    }

    //------------------------------------------------------------------------
    public void CheckTreadLineOfSight()
    {
        if (PartnerAnimCtrl == null)
        {
            return;
        }

        Vector3 partnersBreathPoint = PartnerAnimCtrl.m_swimBreathBone.position;
        Vector3 direction = partnersBreathPoint - m_animCtrl.m_swimBreathBone.position;

        // If the partner's breath point sits inside geometry, the target is pulled back one unit
        // toward this character so the sphere cast does not end embedded in a collider.
        Collider[] obstructs = Physics.OverlapSphere(partnersBreathPoint, m_animCtrl.CharController.radius, PhysicsUtils.IgnoreCharactersMask);
        if (obstructs.Length > 0)
        {
            partnersBreathPoint -= direction.normalized;
            direction = partnersBreathPoint - m_animCtrl.m_swimBreathBone.position;
        }

        Ray swimRay = new Ray(m_animCtrl.m_swimBreathBone.position, direction.normalized);
        // Line of sight holds only when a sphere of our controller radius travels the whole gap
        // between breath bones without touching non-character geometry.
        m_hasTreadLineOfSight = !Physics.SphereCast(swimRay, m_animCtrl.CharController.radius, direction.magnitude, PhysicsUtils.IgnoreCharactersMask);
    }

    //------------------------------------------------------------------------
    public bool HasTreadLineOfSight
    {
        get
        {
            return m_hasTreadLineOfSight;
        }
    }

    //------------------------------------------------------------------------
    public override GameObject GetCurrentTarget()
    {
        return m_partner;
    }

    //------------------------------------------------------------------------
    public bool DoingFacingTurn
    {
        get;
        set;
    }

    //------------------------------------------------------------------------
    public override void OnAnimationEventFired(BasicAnimation animationObj, AnimEventArgs args)
    {
        base.OnAnimationEventFired(animationObj, args);

        switch (args.m_param)
        {
            case "EventSwimBurst":
                {
                    // Notify partner to decide if he should do something in response to our burst movement
                    if (m_partnerAI != null)
                    {
                        m_partnerAI.OnSwimBurst();
                    }

                    break;
                }
            case "EventSwimBurstEnd":
                {
                    // Notify partner to decide if he should do something in response to our burst movement
                    if (m_partnerAI != null)
                    {
                        m_partnerAI.OnSwimBurstEnd();
                    }

                    break;
                }
        }
    }

    //------------------------------------------------------------------------
    public virtual void OnSwimBurst()
    {
        // Virtual so Georgie can build specific checks
        if (AIEnabled && IsInSwimFollowState() && !InSwimBubble)
        {
            // ForceJump is picked up and cleared by IsJumpRequested.
            m_animCtrl.ForceJump = true;
        }
    }

    //------------------------------------------------------------------------
    public void OnSwimBurstEnd()
    {
        if (AIEnabled)
        {
            m_animCtrl.ForceJump = false;
            m_animCtrl.SetAnimFlag("SwimStroke", false);
        }
    }

    //------------------------------------------------------------------------
    public void OnSwimTransition(CharacterAnimBase animCtrl, SwimTransitionArgs args)
    {
        // Swap states here... only follow state handles this, but, this is relegated into this class because all other partner
        // suffer from wandering prone to doing it.
        if (animCtrl == m_animCtrl)
        {
            if (args.m_isSwimming)
            {
                GotoState((int)FiniteStateType.Swim);
            }
            else
            {
                GotoState((int)FiniteStateType.Follow);
            }

            // if this character is leaving the water, find the shortest path to an exit point, but only
            // if the partner is also swimming
            PartnerLeftWater = (args.m_isSwimming && PartnerAnimCtrl != null && !PartnerAnimCtrl.IsSwimming);
            FindClosestWaterEgressPoint();
        }
        // If we jumped out of the water, the partner is no longer swimming, so we know that the player has jumped out
        else if (animCtrl == m_partnerAnimCtrl)
        { 
            // The partner's own transition records the partner leaving while this AI still swims.
            PartnerLeftWater = (!args.m_isSwimming && m_animCtrl.IsSwimming);
        }
    }

    //------------------------------------------------------------------------
    public virtual bool PartnerLeftWater { get; set; }

    //------------------------------------------------------------------------
    /// <summary>
    /// Water exit/entry point that we are moving towards in water state
    /// </summary>
    public Transform WaterEgressPoint
    {
        get;
        set;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Transform of the water fast swim point - our last confirmed panic pt.
    /// </summary>
    public Transform WaterPanicPoint
    {
        get;
        set;
    }

    //------------------------------------------------------------------------
    public Transform PartnerWaterEgressPoint
    {
        get
        {
            // We want to exit by the same point as our partner -- since we're switching from water to hand holding
            // state, we are going to be at the same height as our partner.
            if (m_partnerAI.WaterEgressPoint == null)
            {
                return null;
            }

            // If we aren't swimming, use whatever we've stored.
            if (m_animCtrl.ActiveSwimTrigger == null)
            {
                return m_partnerAI.WaterEgressPoint;
            }

            // If we are swimming, see if the egress point they are walking towards is in our list.
            if (m_animCtrl.ActiveSwimTrigger.m_egressPoints.IndexOf(m_partnerAI.WaterEgressPoint) >= 0)
            {
                return m_partnerAI.WaterEgressPoint;
            }

            // Otherwise, find whichever egress point is closest to them.
            float minDist = float.MaxValue;
            int minDistIndex = -1;
            for (int i = 0; i < m_animCtrl.ActiveSwimTrigger.m_egressPoints.Count; i++)
            {
                Transform egressPt = m_animCtrl.ActiveSwimTrigger.m_egressPoints[i];
                if (egressPt == null)
                    continue;
                float currDist = Vector3.SqrMagnitude(egressPt.position - m_partnerAI.transform.position);
                if (Vector3.SqrMagnitude(egressPt.position - m_partnerAI.transform.position) < minDist)
                {
                    minDist = currDist;
                    minDistIndex = i;
                }
            }

            // The index stays -1 when the list is empty or holds only null entries, and then no
            // point is returned.
            if (minDistIndex < 0)
            {
                return null;
            }

            return m_animCtrl.ActiveSwimTrigger.m_egressPoints[minDistIndex];
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Use to store a preferred water egress point if partner AI sets us in water mode.
    /// </summary>
    /// <param name="pt">Point the partner desires us to go to if we leave fast swim mode.</param>
    public void SetWaterEgressPoint(Transform pt)
    {
        // A point is stored only while not swimming; a call made while swimming clears it to null.
        WaterEgressPoint = m_animCtrl.IsSwimming ? null : pt;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// When the partner enters water, find I am heading towards the closest egress point as opposed to navigating waypoints in water
    /// </summary>
    public void FindClosestWaterEgressPoint()
    {
        float minDist = float.MaxValue;
        Transform egressPoint = null;

        if (m_animCtrl.ActiveSwimTrigger == null)
        {
            return;
        }

        foreach (Transform xPoint in m_animCtrl.ActiveSwimTrigger.m_egressPoints)
        {
            if (xPoint == null)
                continue;

            // sqrMagnitude is more efficient to use than the Magnitude value because sqrt() is expensive
            Vector3 displacement = xPoint.position - transform.position;
            float distance = displacement.sqrMagnitude;
            if (distance < minDist)
            {
                minDist = distance;
                egressPoint = xPoint;
            }
        }

        // If m_egressPoint was assigned, then we'll keep it; if it is the same as the former, it'll remain unchanged anyway
        if (egressPoint != null)
        {
            SetWaterEgressPoint(egressPoint);
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Finds the closest panic point to the AI. These points are for the partner to go towards so that the AI
    /// has to swim towards them.  Will set m_waterPanicPoint to the point closest to us.
    /// </summary>
    public void FindClosestReachableWaterPanicPoint()
    {
        if (m_animCtrl.ActiveSwimTrigger == null)
        {
            return;
        }

        float minDist = float.MaxValue;
        Transform closestEgressPt = null;
        // The point is cleared up front, so when no panic point is reachable the result is null
        // rather than the previous point.
        WaterPanicPoint = null;

        foreach (Transform xPoint in m_animCtrl.ActiveSwimTrigger.m_panicPoints)
        {
            // Null points can show up in the list if someone erased an empty transform they use as a placeholder
            if (xPoint == null)
                continue;

            // sqrMagnitude is more efficient to use than the Magnitude value because sqrt() is expensive
            Vector3 displacement = xPoint.position - transform.position;
            float distSqrd = displacement.sqrMagnitude;
            // The distance test comes first, so the waypoint path query runs only for points
            // closer than the current best. A point counts only if GetPath returns a non-negative
            // result.
            if (distSqrd < minDist && m_waypoints.GetPath(this, xPoint.position, true, null, null) >= 0)
            {
                minDist = distSqrd;
                closestEgressPt = xPoint;
            }
        }

        if (closestEgressPt != null)
        {
            WaterPanicPoint = closestEgressPt;
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Called by owned character on completion of turn animation.
    /// </summary>
    public override void OnTurnComplete()
    {
        base.OnTurnComplete();

        // Always reset intent on turn
        ResetIntent();
        DoingFacingTurn = false;

        CheckForBeaconActivation();
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Called by owned character shortly after stops treading in reverse direction.
    /// When this happens, the traveller decreases his intent.
    /// </summary>
    public override void OnTreadDirectionChange()
    {
        base.OnTreadDirectionChange();

        // Always reset intent on turn
        ResetIntent();
    }

    //------------------------------------------------------------------------
    // Generally should reset intent when sliding off a vine voluntarily (only
    // those cases need to be handled because the other cases are forced by
    // partner followers.
    private void OnDangle(CharacterAnimBase animCtrl, LedgeDangleArgs args)
    {
        if (animCtrl != m_animCtrl)
        {
            return;
        }

        // NOTE: Only should reset intent if sliding off a vertical ledge, because sliding off
        // horizontal ledges is a big reverse of direction, which causes the followers to get upset.
        // This isn't a problem with the traveller, since he also will not reset intent in such
        // a case.
        if (args.m_reverse ||
            (args.m_dangleType == LedgeDangleEventType.Depart && m_partnerAI.IsFacingPartner))
        {
            ResetIntent();
        }
    }

    //------------------------------------------------------------------------
    private void OnLedgeBrink(CharacterAnimBase animCtrl, LedgeDangleArgs args)
    {
        // If we just reached brink on a ledge, reset the leaderIntent. This fixes a bug
        // where if you climb then quickly walk in the opposite direction, the partner does not reset his
        // intended position because all signals that the leader reversed are too quick to register
        // as such. He won't pick up until movement speed reaches 0 though, at which point we've
        // reached brink.
        if (animCtrl == m_animCtrl && args.m_dangleType == LedgeDangleEventType.Brink)
        {
            ResetIntent();
        }
    }

    //------------------------------------------------------------------------
    private void OnKnockback(CharacterAnimBase animCtrl, KnockbackArgs args)
    {
        // Only backward knockbacks reset intent; forward ones keep it.
        if (animCtrl == m_animCtrl && !(args.m_forward))
        {
            ResetIntent();
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Called when wind cover occurs.  Base partner implementation resets intent if
    /// it occurs.
    /// </summary>
    /// <param name="animCtrl">The controller to check.  If it is not the owned character, nothing happens.</param>
    /// <param name="args">Args of the event to check.</param>
    protected virtual void OnWindCover(CharacterAnimBase animCtrl, WindCoverArgs args)
    {
        if (animCtrl == m_animCtrl && args.m_started)
        {
            ResetIntent();
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Called when wall stop occurs.  Base partner implementation resets intent if
    /// it occurs.
    /// </summary>
    /// <param name="animCtrl">The controller to check.  If it is not the owned character, nothing happens.</param>
    /// <param name="args">Args of the event to check.</param>
    protected void OnWallStop(CharacterAnimBase animCtrl, InteractionArgs args)
    {
        if (animCtrl == m_animCtrl && args.m_started)
        {
            ResetIntent();
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Used to make the partners hunker down or crouch walk.
    /// </summary>
    protected void OnHunkerDown(CharacterAnimBase animCtrl, WindCoverArgs args)
    {
        if (animCtrl == m_animCtrl && m_partnerAI != null && m_partnerAI.AIEnabled)
        {
            // The hunker state goes to the partner, not to this character.
            m_partnerAI.DoHunkerDownAnimation(args.m_started);
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Used to set values to hunker down (or end hunker down) for appropriate
    /// pairings... always set by the wind cover args where the character
    /// hunkers down.
    /// </summary>
    public void DoHunkerDownAnimation(bool starting)
    {
        m_animCtrl.SetAnimFlag("Hunker", starting);
        // Leaving hunker while moving faster than 0.1 also clears IsHunkeringDown on the
        // controller.
        if (!starting && Mathf.Abs(DesiredSpeed) > 0.1f)
        {
            // When going to move off, we need to make sure we're really out... this doesn't work on the crouch to
            // crawl so it stays in a weird state... but that's to be expected within reason.
            m_animCtrl.IsHunkeringDown = false;
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Special function to determine if we are in a "valid" state to turn towards the
    /// player.  Typically, we will have functions that check for the inverse, etc.
    /// </summary>
    protected bool ValidAnimStateForFacingPartner()
    {
        return m_animCtrl.IsInIdleOrMotionState() || m_animCtrl.IsInCrouchIdleState() || m_animCtrl.IsInCrawlingState() ||
            m_animCtrl.IsInCrouchingState();
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Determines if the partner should turn around to face the other character.
    /// </summary>
    public void FacePartnerIfNeeded()
    {
        // If we shouldn't be facing partner, if we are already facing them, if we're close enough, or any
        // special cases, just return default.
        if (!m_alwaysFacePartner ||
            IsInChasedState() ||
            m_animCtrl.DoingTurn || m_animCtrl.IsJumping ||
            m_animCtrl.ActiveSlideTrigger != null || 
            !ValidAnimStateForFacingPartner() || IsFacingPartner ||
            HorizontalDistanceToPartner <= m_facePartnerDistance || DoingFacingTurn)
        {
            return;
        }

        // Turn to face the partner
        DoingFacingTurn = true;
        m_animCtrl.ForceTurn = true;
        // "CurrentDirForward" is set to the opposite facing before ToggleFacingDirection flips the
        // controller.
        m_animCtrl.SetAnimFlag("CurrentDirForward", !m_animCtrl.IsForwardDirection);
        m_animCtrl.SetAnimFlag("Turn", true);
        m_animCtrl.ToggleFacingDirection();
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Determines if the partner should turn around to face the same directions as his partner.
    /// </summary>
    public void OrientWithPartner()
    {
        if (m_animCtrl.DoingTurn || m_animCtrl.IsJumping || m_animCtrl.ActiveSlideTrigger != null ||
            !ValidAnimStateForFacingPartner() || DoingFacingTurn)
        {
            return;
        }

        // Characters already facing the same way need no turn.
        if (m_animCtrl.IsForwardDirection == m_partnerAnimCtrl.IsForwardDirection)
        {
            return;
        }

        // Turn to face the partner
        DoingFacingTurn = true;
        m_animCtrl.ForceTurn = true;
        m_animCtrl.SetAnimFlag("CurrentDirForward", !m_animCtrl.IsForwardDirection);
        m_animCtrl.SetAnimFlag("Turn", true);
        m_animCtrl.ToggleFacingDirection();
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns a positive number if leader is following, a negative number if the leader is the following partner.
    /// </summary>
    public float FollowingDirection
    {
        get
        {
            if (Partner == null)
            {
                return 1.0f;
            }

            // This returns +1 when we are at greater x than the partner, or when there is no
            // partner.
            return (transform.position.x > Partner.transform.position.x ? 1.0f : -1.0f);
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Used by partners to help decide if there was any navigation to do.
    /// </summary>
    public override Vector3 WaypointPathNavigationPoint
    {
        get
        {
            if (m_animCtrl.IsSwimming)
            {
                // use upper part of capsule if swimming so that we are raised above the water level
                Vector3 p0 = Vector3.zero;
                Vector3 p1 = Vector3.zero;
                m_animCtrl.CharController.GetCapsulePoints(ref p0, ref p1);
                return p1;
            }

            return transform.position;
        }
    }

    //------------------------------------------------------------------------
    // This is used to auto-"submerge" a swimming partner if he attempts to swim to a point where
    // a direct swim would result in him getting sidetracked via waypointing, which looks weird.
    //
    // This flag should be set to false when an actual waypoint path is created and/or anytime
    // we are able to traverse a direct path to the destination.
    public bool NoSwimWaypointPath
    {
        get;
        set;
    }

    //------------------------------------------------------------------------
    // If true, this AI is BALLIN!
    public bool SwimPanic
    {
        get;
        set;
    }

    //------------------------------------------------------------------------
    // PartnerAI calls this when he decides it's time to swim -- we try to ride the
    // nav mesh as much as possible, but otherwise just try to head to our destination
    // in a straight line.
    public void MoveToSwimPoint(Vector3 dest)
    {
        if (m_animCtrl == null)
        {
            return;
        }

        float xDist = Mathf.Abs(transform.position.x - dest.x);
        float yDist = Mathf.Abs(transform.position.y - dest.y);
        // Within both thresholds, no path work is done.
        if (xDist <= DestinationThresholdHorz && yDist <= DestinationThresholdVert)
        {
            // Clearing the last path endpoint makes the next repath check see a large move, since
            // Vector3.zero marks no previous path.
            m_lastPathUpdateFinal = Vector3.zero;
            return;
        }

        // Path work runs at most once per ShouldUpdatePath raise.
        if (m_waypoints != null && ShouldUpdatePath)
        {
            ShouldUpdatePath = false;

            // Check to see if we can see the target.  IF we can see the target and are currently
            // swimming, then we want to force a direct line.
            Vector3 direction = dest - transform.position;
            Ray lineOfSight = new Ray(m_animCtrl.CharacterCapsuleCenterPoint, direction.normalized);
            // If a sphere of our radius reaches the destination unobstructed, the waypoint path is
            // dropped and we swim straight at it.
            if (!Physics.SphereCast(lineOfSight, m_charCtrl.radius, direction.magnitude, PhysicsUtils.IgnoreCharactersMask))
            {
                m_destination = m_finalDestination = dest;
                NoSwimWaypointPath = false;
            }
            else
            {
                // Decide if we need to re-path
                Vector3 dirSinceLastPath = dest - m_lastPathUpdateFinal;
                // `&&` binds tighter than `||`. Repathing happens when the destination moved more
                // than m_swimPathingRecalcDistance since the last path (0.5 compares as 0.25
                // squared), when the partner is on the surface without tread line of sight, or
                // after a failed path.
                if (dirSinceLastPath.sqrMagnitude > MathUtils.Square(m_swimPathingRecalcDistance) ||
                    (!PartnerAnimCtrl.IsSubmerged && !HasTreadLineOfSight || NoSwimWaypointPath))
                {
                    if (m_waypoints.GetPath(this, dest, true, m_nearbyWaypointsStart, m_nearbyWaypointsEnd) >= 0)
                    {
                        NoSwimWaypointPath = false;
                        m_finalDestination = dest;
                        m_lastPathUpdateFinal = m_finalDestination;
                    }
                    else
                    {
                        // A failed path sets NoSwimWaypointPath. That stops SubmergeIfNeeded from
                        // diving and makes UpdateSwimDestination push upward when it has no final
                        // destination.
                        NoSwimWaypointPath = true;
                    }

                    // The next destination is taken whether or not the path query succeeded.
                    GetNextDestination();
                }
            }

        }
        else if (m_waypoints == null)
        {
            m_destination = m_finalDestination = dest;
        }
    }

    //------------------------------------------------------------------------
    protected override bool IsDestinationReached(float distanceToDestH, float distanceToDestV)
    {
        if (IsInSwimFollowState())
        {
            if (PartnerLeftWater || SwimPanic)
            {
                // In the swim state, panic and egress targets use tighter horizontal thresholds
                // than the base check. Panic (0.25) wins if both flags are set; otherwise egress
                // uses 0.1.
                return distanceToDestH <= (SwimPanic ? m_swimPanicDistanceThreshold : m_swimEgressDistanceThreshold);
            }
        }

        return base.IsDestinationReached(distanceToDestH, distanceToDestV);
    }

    //------------------------------------------------------------------------
    // This method for chase state moves back and forth on the rope ignoring height and tight trailing stuff.
    // Be careful if making many changes that they take into account the chasing state!
    public bool IsChaseDestinationReached()
    {
        // Vector3.zero serves as "no destination" and counts as reached.
        if (m_destination == Vector3.zero)
        {
            return true;
        }

        float xDist = Mathf.Abs(transform.position.x - m_destination.x);

        return xDist < DestinationThresholdHorz;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Determines if the AI needs to swim to keep up with his partner.
    /// </summary>
    public void UpdateSwimDestination()
    {
        Vector3 myCapsuleCenter = m_animCtrl.CharacterCapsuleCenterPoint;

        // If we just left the water, I have to make sure to change my desired speed to get onto the right bank. Normally
        // intent keeps it going while it establishes...
        if (PartnerLeftWater && !m_animCtrl.IsSubmerged)
        {
            // If the player left the water, we need to immediately set up to follow him onto the same side.
            Vector3 targDirection = m_destination - myCapsuleCenter;
            targDirection.Normalize();
            // The x of a unit vector lies in [-1, 1], so full speed goes toward the bank the
            // destination lies on.
            DesiredSpeed = targDirection.x;
        }

        // If we have a final destination, but have no immediate waypoint destination,
        // try to update waypoint path.
        // Also, don't update if we are in a swim bubble.  The bubble event should be stopping us.
        if (m_finalDestination.Equals(Vector3.zero) || (InSwimBubble && PartnerInSwimBubble))
        {
            if (!NeedToEmergeFromWater || m_animCtrl.IsFlying)
            {
                OnReachedDestination(false);
                DesiredSpeed = 0.0f;
                DesiredVertical = NoSwimWaypointPath ? 1.0f : 0.0f;
                return;
            }
        }

        // Decide if we have reached the waypoint destination
        float distanceToDestH = Mathf.Abs(myCapsuleCenter.x - m_destination.x);
        float distanceToDestV = Mathf.Abs(myCapsuleCenter.y - m_destination.y);
        if (IsDestinationReached(distanceToDestH, distanceToDestV))
        {
            // When we reach a destination, should try to call OnReachedDestination right away,
            // and feather speed in the proper direction before that call, which may (likely will when
            // we are still waiting for a swim command to fire).
            if (DestinationIsFinal())
            {
                // All three points are zeroed together, so the next MoveToSwimPoint repaths from
                // scratch and the check above stops further movement.
                m_destination = m_finalDestination = m_lastPathUpdateFinal = Vector3.zero;
                OnReachedDestination(true);
                DesiredSpeed = 0.0f;
                DesiredVertical = 0.0f;

                return;
            }
            else
            {
                GetNextDestination();
            }
        }

        // Now compute speed towards the destination
        Vector3 distToDest = m_destination - myCapsuleCenter;
        distToDest.z = 0.0f;
        distToDest.Normalize();

        // Take distance to destination into account to determine speedscale, max speed is reached when the partner can fully
        // fade to an idle state (no ease-in/ease-out is done between intermediate, non-destination waypoints)
        if (DestinationIsFinal())
        {
            Vector3 distanceToFinal = m_finalDestination - myCapsuleCenter;
            // The squared distance ratio eases speed in near the final point. With
            // m_fullSpeedDistance at 2, a distance of 1 gives 1/4 = 0.25; at 2 or beyond it is 1.
            float speedScale = Mathf.Clamp01(distanceToFinal.sqrMagnitude / MathUtils.Square(m_fullSpeedDistance));
            distToDest *= speedScale;
        }

        DesiredSpeed = distToDest.x;

        // If we are in a flying state, just fly towards out destination.
        if (m_animCtrl.IsFlying)
        {
            DesiredVertical = distToDest.y;
        }

        // If we are submerged, keep swimming so that you'sre trying to get back to the surface so long as we
        // can see our partners.
        else if (m_animCtrl.IsSubmerged)
        {
            // When the partner is on the surface and visible, the swimmer rises straight up
            // instead of following the path's vertical.
            if (!PartnerAnimCtrl.IsSubmerged && HasTreadLineOfSight)
            {
                DesiredVertical = 1.0f;
            }
            else
            {
                DesiredVertical = distToDest.y;
            }
        }

        // Otherwise, try to fly immediately towards your destination anyway.
        else
        {
            DesiredVertical = distToDest.y;
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Determines if the AI needs to drop into the water depending on if his partner is in the
    /// water and the AI isn't.
    /// </summary>
    public void SubmergeIfNeeded()
    {
        if (PartnerAnimCtrl == null)
        {
            return;
        }

        bool playerSubmerged = PartnerAnimCtrl.IsSubmerged;
        bool partnerSubmerged = m_animCtrl.IsSubmerged;
        // playerSubmerged reads the partner's controller and partnerSubmerged this AI's own. A
        // dive needs the partner under water, this AI not, and the partner deeper than
        // m_swimDistanceBelowWaterForDive. This reads m_partnerAI, so a partner must be set.
        bool diveConditionMet = playerSubmerged && !partnerSubmerged && m_partnerAI.DistanceBelowWater > m_swimDistanceBelowWaterForDive;
        bool lineOfSightCondition = !PartnerAnimCtrl.IsSubmerged && !partnerSubmerged && !HasTreadLineOfSight;
        // While the last path query failed, no drop is requested, whatever the dive or
        // line-of-sight conditions say.
        if (!NoSwimWaypointPath && (diveConditionMet || lineOfSightCondition))
        {
            m_shouldDrop = true;
        }
        else
        {
            m_shouldDrop = false;
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Determines if the AI needs to dive into the water when it occurs that the waypoint
    /// paths are not being used.  This is used by the Chase detectors.  In some cases, this can cause the
    /// swimmer to go through terrain... need a way to detect this and trigger waypointed swimming.
    /// </summary>
    public void SimpleSubmergeIfNeeded()
    {
        m_shouldDrop = false;
        if (!m_animCtrl.IsSubmerged)
        {
            // A drop is requested only when the final destination lies more than
            // m_swimDistanceBelowWaterForDive below us. With a dive distance of 2 and y of 5, a
            // destination y under 3 qualifies.
            m_shouldDrop = m_finalDestination.y < transform.position.y - m_swimDistanceBelowWaterForDive;
        }
    }

    //------------------------------------------------------------------------
    public bool NeedToEmergeFromWater
    {
        get
        {
            return PartnerAnimCtrl != null && m_animCtrl.IsSubmerged &&
                (PartnerLeftWater || (!PartnerAnimCtrl.IsSubmerged && HasTreadLineOfSight));
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Water level - Capsule Center: how far down the swimmer needs to be to surface under a normal
    ///  scenario... note: if not under water, then its a bad value.
    /// </summary>
    public float DistanceBelowWater
    {
        get
        {
            // This is positive when the capsule center is below the surface. A water level of 5
            // and a center of 2 give 3.
            return m_animCtrl.WaterLevelElevation - m_animCtrl.CharacterCapsuleCenterPoint.y;
        }
    }

    //------------------------------------------------------------------------
    public override void GotoFollowState()
    {
        if (m_animCtrl == null)
        {
            return;
        }

        // LockFSM is cleared here before the switch. GotoWaitState and GotoAutomatonState set it
        // only after their own switch.
        LockFSM = false;

        if (m_animCtrl.IsSwimming)
        {
            GotoState((int)FiniteStateType.Swim);
        }
        else
        {
            GotoState((int)FiniteStateType.Follow);
        }
    }

    //------------------------------------------------------------------------
    public override void GotoWaitState(int style = 0)
    {
        // No wait state is entered while swimming or without an anim controller.
        if (m_animCtrl == null || m_animCtrl.IsSwimming)
        {
            return;
        }

        m_playerWaitStyle = style;
        GotoState((int)FiniteStateType.WaitForPlayer);
        LockFSM = true;
    }

    //------------------------------------------------------------------------
    public int AIWaitStyle
    {
        get { return m_playerWaitStyle; }
    }

    //------------------------------------------------------------------------
    public override bool IsInWaitState()
    {
        return IsInState((int)FiniteStateType.WaitForPlayer);
    }

    //------------------------------------------------------------------------
    public BeaconTrigger ActiveBeacon
    {
        get;
        set;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// The state to exit to when done with beacons (only set one if
    /// all beacons reset the partner.
    /// </summary>
    public int BeaconExitState
    {
        get;
        set;
    }

    //------------------------------------------------------------------------
    public void AddBeacon(BeaconTrigger bcn)
    {
        // List.Add allows duplicates, and List.Remove removes only the first match.
        m_activeBeacons.Add(bcn);
    }

    //------------------------------------------------------------------------
    public void RemoveBeacon(BeaconTrigger bcn)
    {
        m_activeBeacons.Remove(bcn);
    }

    //------------------------------------------------------------------------
    public bool TrackingBeacons
    {
        get { return m_activeBeacons != null && m_activeBeacons.Count > 0; }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Check to see if in current travel direction we are going to be activating any beacons, if so, go into beacon state.
    /// </summary>
    protected void CheckForBeaconActivation()
    {
        for (int i = 0; i < m_activeBeacons.Count; ++i)
        {
            BeaconTrigger xBeacon = m_activeBeacons[i];
            if (xBeacon.IsTrackedActor(this.gameObject))
            {
                // Need to check intended direction because, the direction may be toward the beacon as we pass it
                // due to wiggling a bit in some animations... or because direction check serves more than one
                // purpose.
                if (xBeacon.CheckDirection(m_animCtrl))
                {
                    xBeacon.ProcessBeaconEnter(this);
                }
                else
                {
                    ActiveBeacon = null;
                }
            }
        }
    }

    //------------------------------------------------------------------------
    public void GotoBeaconState(BeaconTrigger beacon)
    {
        ActiveBeacon = beacon;

        if (beacon != null)
        {
            // The wait style comes from the beacon, and a null beacon keeps the previous style.
            m_playerWaitStyle = (int)beacon.m_waitType;
        }

        GotoState((int)FiniteStateType.BeaconPursue);
    }

    //------------------------------------------------------------------------
    public bool IsInChasedState()
    {
        return IsInState((int)FiniteStateType.ChasedByPartner);
    }

    //------------------------------------------------------------------------
    public bool IsInBeaconState()
    {
        return IsInState((int)FiniteStateType.BeaconPursue);
    }

    //------------------------------------------------------------------------
    public bool IsInFollowState()
    {
        return IsInState((int)FiniteStateType.Follow);
    }

    //------------------------------------------------------------------------
    public bool IsInSwimFollowState()
    {
        return IsInState((int)FiniteStateType.Swim);
    }

    //------------------------------------------------------------------------
    public bool IsInTightFollowState()
    {
        return IsInState((int)FiniteStateType.TightFollow);
    }

    //------------------------------------------------------------------------
    // Set this to true to allow switching back and forth from the automaton.
    // This allows the partner AI to lose control if the player selects this as the partner,
    // which can be hackish or not.
    public bool AllowAutomatonPlayerSwitching
    {
        get;
        set;
    }

    //------------------------------------------------------------------------
    public bool WasAutomatonPreviouslyAIControlled
    {
        get;
        set;
    }

    //------------------------------------------------------------------------
    public void GotoAutomatonState(bool allowSwitching = false, bool lockFSM = true)
    {
        // The AI-enabled flag is recorded before switching, so the state it had before the
        // automaton can be restored.
        WasAutomatonPreviouslyAIControlled = AIEnabled;
        AllowAutomatonPlayerSwitching = allowSwitching;
        GotoState((int)FiniteStateType.Automaton);
        LockFSM = lockFSM;
    }

    //------------------------------------------------------------------------
    public override bool IsInAutomatonState()
    {
        return IsInState((int)FiniteStateType.Automaton);
    }

    //------------------------------------------------------------------------
    //------------------------------------------------------------------------
    // Input Interface Functions
    //------------------------------------------------------------------------
    //------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    public float GetDesiredSpeed()
    {
        float speed = 0.0f;

        // Normal check
        if (m_desiredSpeed >= 0.0f)
        {
            // Clamps positive and negative speed separately into [-ClampSpeed, ClampSpeed], so a
            // request keeps its sign before rounding.
            speed = Mathf.Clamp(m_desiredSpeed, 0.0f, ClampSpeed);
        }
        else
        {
            speed = Mathf.Clamp(m_desiredSpeed, -ClampSpeed, 0.0f);
        }

        // Round speed to a multiple of the input interval
        int roundedInt = Mathf.RoundToInt(speed * 100.0f);
        roundedInt /= 5;

        // Convert back to float (important! / between ints is integer division in C#)
        float stickValue = roundedInt * 0.05f;

        // Some walk states (e.g. hunkering down/crouch walk) do not play when we pass the entire interval (it skips
        // past it)... so we add in an extra 0.01f just to make sure we get our >0.1f thresholding just at a time
        // we are allowed to for the next step.
        if (stickValue == 0.1f)
        {
            stickValue += 0.01f;
        }
        return stickValue;
    }

    //-------------------------------------------------------------------------
    public float GetDesiredStance()
    {
        // Set the stance based on whether a jump is desired
        if (m_shouldJump ||
            m_animCtrl.IsDangling ||
            m_animCtrl.LedgeInWater ||
            (m_animCtrl.IsSwimming && m_animCtrl.ActiveLedgeTrigger != null && !NoSwimWaypointPath))
        {
            return 1.0f;
        }
        else if (m_shouldDrop)
        {
            return -1.0f;
        }
        return m_desiredVertical;
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// At partner, should directly jump, not take jump intent from the player.
    /// </summary>
    public bool IsJumpRequested()
    {
        // special case for dangling dismount...  need to do something for wall jumping...
        bool dismount = false;
        // When dangling while the partner has intent, facing the partner means climb up; otherwise
        // vertical input is zeroed and a dismount is requested.
        if (m_animCtrl.IsInDangleState() && PartnerHasIntendedDirection)
        {
            // facing the partner, we should take this as up, otherwise its weird.
            if (IsFacingPartner)
            {
                m_animCtrl.DesiredVertical = 1.0f;
            }
            else
            {
                m_animCtrl.DesiredVertical = 0.0f;
                dismount = true;
            }
        }

        // this particular control success...
        bool success = (m_animCtrl.ForceJump || m_shouldJump || (!m_animCtrl.CanPullUp() && dismount));

        // do not want the force to be active next frame...
        m_animCtrl.ForceJump = false;
        return success;
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// No current instance of holding jump for partners.
    /// </summary>
    public bool IsJumpHeld()
    {
        return false;
    }

    //-------------------------------------------------------------------------
    public bool IsJumpStopRequested()
    {
        // These requests are one-shot and are cleared as soon as they are read.
        bool success = m_animCtrl.ForceJumpStop;
        m_animCtrl.ForceJumpStop = false;
        return success;
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// At partner, should directly interact, not take "interact" from the player.
    /// </summary>
    public bool IsInteractRequested()
    {
        bool success = m_animCtrl.ForceInteractionStart;
        m_animCtrl.ForceInteractionStart = false;
        return success;
    }
    //-------------------------------------------------------------------------
    /// <summary>
    /// No current instance of holding interact for partners.
    /// </summary>
    public bool IsInteractHeld()
    {
        return false;
    }

    //-------------------------------------------------------------------------
    public bool IsInteractGranted(InteractUsage usage)
    {
        return false;
    }

    //-------------------------------------------------------------------------
    public bool IsInteractStopRequested(bool reset = true)
    {
        bool success = m_animCtrl.ForceInteractionStop;
        // Passing reset = false reads the request without consuming it.
        if (reset)
        {
            m_animCtrl.ForceInteractionStop = false;
        }
        return success;
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// At partner, should directly interact, not take "interact" from the player.
    /// </summary>
    public bool IsSpecialRequested()
    {
        return false;
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// At partner, should directly interact, not take "interact" from the player.
    /// </summary>
    public bool IsSpecialStopRequested()
    {
        return false;
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// Not currently used.
    /// </summary>
    public bool IsToggleRequested()
    {
        return false;
    }

    //-------------------------------------------------------------------------
    public bool IsSpecialHeld()
    {
        return false;
    }

    //-------------------------------------------------------------------------
    public bool IsAI()
    {
        return true;
    }

    //-------------------------------------------------------------------------
    public bool UseDirectionToStartTraversal()
    {
        return false;
    }

    //------------------------------------------------------------------------
    public bool IsInputIgnored()
    {
        return InputSystem.IsPlayerInputIgnored();
    }

    //-------------------------------------------------------------------------
    public float GetSecondaryStickHorz()
    {
        return 0.0f;
    }

    //-------------------------------------------------------------------------
    public float GetSecondaryStickVert()
    {
        return 0.0f;
    }
 
    //-------------------------------------------------------------------------
    private void DrawDebugGUI()
    {
        // Don't draw if the convar isn't on or if we aren't driving this character with AI.
        if (m_partnerAIStateVar.Integer <= 0 || !AIEnabled)
        {
            return;
        }

        Camera mainCam = CameraManager.Instance.ActiveCamera;
        if (mainCam == null)
        {
            return;
        }

        // Don't draw if the character is off-screen
        Vector3 beingPos = transform.position;
        Vector3 screenPos = mainCam.WorldToScreenPoint(beingPos);
        // Screen positions outside the screen rectangle skip drawing.
        if (screenPos.x < 0.0f || screenPos.y < 0.0f || screenPos.x > Screen.width || screenPos.y > Screen.height)
        {
            return;
        }

        float boxWidth = 180.0f;
        float halfBoxWidth = boxWidth * 0.5f;

        float boxHeight = 80.0f;
        float halfBoxHeight = boxHeight * 0.5f;

        // Compute label rect centered above object in screen space
        Rect labelRect = new Rect(screenPos.x - halfBoxWidth, Screen.height - (screenPos.y + halfBoxHeight), boxWidth, boxHeight);
        GUI.color = Color.white;
        GUI.Box(labelRect, gameObject.name);

        // Display full state names
        string state = "Unknown";
        List<string> stateNames = GetAIStateNames();
        // State IDs beyond the name list show as "Unknown".
        if (m_fsm.CurrentStateID < stateNames.Count)
        {
            state = stateNames[(int)m_fsm.CurrentStateID];
        }

        float nextX = labelRect.x + 2.0f;
        GUI.Label(new Rect(nextX, labelRect.y + 30.0f, labelRect.width - 4.0f, 20.0f), "State: " + state);
        GUI.Label(new Rect(nextX, labelRect.y + 50.0f, labelRect.width - 4.0f, 20.0f), "Has Intent: " + PartnerHasIntendedDirection);
    }

    //-------------------------------------------------------------------------
    // For MonoBehaviourProxy
    //-------------------------------------------------------------------------
    public void OnGUIProxy()
    {
        DrawDebugGUI();
    }
}
