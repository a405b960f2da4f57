/*
 * Drives a bear enemy on top of the predator AI: Start registers the pursue, attack, victory,
 * death, automaton and stalk states and enters pursue. After that, Update runs the knockback check
 * every frame and turns the head toward a living target in front. The knockback check pushes a
 * player caught between the two knockdown capsule transforms and then ignores further contact for
 * a cooldown. When no player is in the capsule, a target hanging on the same or an adjacent ledge
 * takes damage instead. The stalk methods are driven by BearAIStalkState and pace the bear left
 * and right of m_stalkingPoint, using three timers for idles, emotes and look-backs. SetGore and
 * the RoarInsteadOfGore and FinishedKillRoar flags decide whether a kill ends in a roar, and
 * BearAIVictoryState reads those flags.
 */
using UnityEngine;
using System.Collections.Generic;

/**
	BearAI is responsible for the functionality of any species of Bear that exists in the game
**/
public class BearAI : PredatorAI
{
	#region editor_vars
	/// <summary>
	/// Seconds after a knockback during which CheckForTargetKnockback returns early, so a player
	/// still inside the capsule is not knocked again on every frame.
	/// </summary>
	public float m_ignoreKnockbackDuration = 4f;
	#endregion

	/// <summary>
	/// Builds the list by stepping with ++ through every PredatorAIStateID value from PATROL to
	/// AUTOMATON in enum order, then appends STALK, which belongs to the separate BearAIStateID
	/// enum.
	/// </summary>
	public override List<string> GetAIStateNames()
	{
        List<string> aiStateNames = new List<string>();
		for (PredatorAIStateID id = PredatorAIStateID.PATROL; id <= PredatorAIStateID.AUTOMATON; ++id)
		{
			aiStateNames.Add(id.ToString());
		}
        aiStateNames.Add(BearAIStateID.STALK.ToString());
        return aiStateNames;
	}

	#region bear_specific_editor_vars
	/// <summary>
	/// Each base value is passed with the variance field below it to
	/// MathUtils.RandomAdjustByPercentage to roll the current value; each chance field is compared
	/// as Random.value &lt; chance, so 0.35 wins about 35% of rolls.
	/// </summary>
	public float m_stalkDistance = 3.0f;
	public float m_stalkDistVariance = 0.25f;
	public float m_stalkAngryTurnChance = 0.35f;
    public float m_stalkIdleTime = 1.5f;
	public float m_stalkIdleVariance = 0.4f;
    public float m_stalkEmoteTime = 4f;
	public float m_stalkEmoteVariance = 0.5f;
    public float m_emoteIsShakeChance = 0.3f;
	public float m_stalkIdleChance = 0.35f;
    /// <summary>
    /// Bounds for the ClampSpeed picked with Random.Range for each stalk leg; a leg forced fast
    /// after an angry turn uses m_stalkMaxSpeed exactly.
    /// </summary>
    public float m_stalkMinSpeed = 0.1f;
    public float m_stalkMaxSpeed = 0.5f;
	public float m_stalkLookBackChance = 0.25f;
	public float m_stalkLookBackTime = 5f;
	public float m_stalkLookBackVariance = 0.3f;
	#endregion


	/// <summary>
	/// The timers are created here and not at declaration, so Update, CheckForTargetKnockback and
	/// the stalk methods must not run before Start; every state is registered before GotoState
	/// enters PURSUE.
	/// </summary>
	protected override void Start()
	{
        base.Start();
        m_aiEnabled = true;
        // The cast yields null if the quadruped controller is not a BearAnimController.
        m_bearAnimCtrl = m_quadrupedAnimCtrl as BearAnimController;
        m_ignoreKnockbackTimer = new Timer();
        m_stalkIdleTimer = new Timer();
        m_stalkEmoteTimer = new Timer();
        m_stalkLookBackTimer = new Timer();
        DoTargetKnockback = true;
        RoarInsteadOfGore = false;
        FinishedKillRoar = false;
		AddState((int)PredatorAIStateID.PURSUE, new PredatorAIPursueState((int)PredatorAIStateID.PURSUE, this.gameObject));
		AddState((int)PredatorAIStateID.ATTACK, new PredatorAIAttackState((int)PredatorAIStateID.ATTACK, this.gameObject));
		AddState((int)PredatorAIStateID.VICTORY, new BearAIVictoryState((int)PredatorAIStateID.VICTORY, this.gameObject));
        AddState((int)PredatorAIStateID.DEATH, new BearAIDeathState((int)PredatorAIStateID.DEATH, this.gameObject));
        AddState((int)PredatorAIStateID.AUTOMATON, new BaseAIAutomatonState((int)PredatorAIStateID.AUTOMATON, this.gameObject));
        AddState((int)BearAIStateID.STALK, new BearAIStalkState((int)BearAIStateID.STALK, this.gameObject));
		GotoState((int)PredatorAIStateID.PURSUE);
	}

	protected override void Update()
	{
		base.Update ();
		CheckForTargetKnockback();
        // Vector3.zero means no look target and is reset every frame, so the head only tracks
        // while every check below passes.
        m_quadrupedAnimCtrl.LookAtPoint = Vector3.zero;
        if (HasValidTargets && GetCurrentTarget() != null)
        {
            CharacterAnimBase targetAnimCtrl = GetCurrentTarget().GetComponent<CharacterAnimBase>();
            if (targetAnimCtrl != null)
            {
                PlayerHealth targetHealth = targetAnimCtrl.GetComponent<PlayerHealth>();
                if ((targetHealth == null) || (!targetHealth.IsDead))
                {
                    Vector3 directionToTarget = targetAnimCtrl.GazeUponPoint - m_bearAnimCtrl.m_lookBone.position;
                    // The dot product of the normalized direction with forward is positive only
                    // within 90 degrees of the facing; a target straight behind gives -1, so the
                    // bear does not look back at it.
                    bool targetInFront = Vector3.Dot(directionToTarget.normalized, this.transform.forward) > 0f;
                    m_bearAnimCtrl.LookAtPoint = targetInFront ? targetAnimCtrl.GazeUponPoint : Vector3.zero;
                }
            }
        }
	}

	/// <summary>
	/// The bear reacts only when the bola hit its own targetable; a hit point in front of the
	/// capsule centre plays RecoilHeavy and one behind it plays RecoilLight.
	/// </summary>
	protected override void OnBolaEvent(BolaProjectile projectile, BolaEventArgs args)
	{
		base.OnBolaEvent(projectile, args);
		if ((m_targetable != null) && (args.m_type == BolaEventType.Hit) && (args.m_hitObj == m_targetable.gameObject))
		{
			Vector3 diffPos = args.m_point - m_bearAnimCtrl.CharacterCapsuleCenterPoint;
			bool hitInFront = Vector3.Dot(this.transform.forward, diffPos.normalized) > 0f;
			m_bearAnimCtrl.SetAnimFlag(hitInFront ? "RecoilHeavy" : "RecoilLight", true);
		}
	}

	/// <summary>
	/// When false, both the capsule knockback and the ledge damage are skipped, because the early
	/// return comes before both branches; Start sets it true and ToggleKnockback flips it.
	/// </summary>
	protected bool DoTargetKnockback { get; set; }

	public void ToggleKnockback()
	{
		DoTargetKnockback = !DoTargetKnockback;
	}

	/// <summary>
	/// Compared in squared form: 0.1 becomes 0.01, so hang positions less than 0.1 units apart
	/// count as the same ledge.
	/// </summary>
	const float SAME_LEDGE_INSTAKILL_DIST = 0.1f;
	protected void CheckForTargetKnockback()
	{
		// During the cooldown the method returns. On the first call after
		// m_ignoreKnockbackDuration has elapsed, the timer is stopped and the check goes on in
		// that same call.
		if (m_ignoreKnockbackTimer.IsTiming())
		{
			if (m_ignoreKnockbackTimer.IsRunElapsed(m_ignoreKnockbackDuration))
			{
				m_ignoreKnockbackTimer.StopTiming();
			}
			else
			{
				return;
			}
		}

		if (!DoTargetKnockback) { return; }

		if (HasValidTargets && (m_currentTarget != null) && (m_knockdownCapsuleRear != null) && (m_knockdownCapsuleLead != null))
		{
			CharacterAnimBase targetAnimCtrl = m_currentTarget.GetComponent<CharacterAnimBase>();
			if (targetAnimCtrl != null)
			{
				// CheckCapsule is run between the rear and lead transforms at the controller
				// radius to see whether any player is inside. Only then does OverlapSphere,
				// centred on the midpoint with twice the radius, collect colliders so the current
				// target can be picked out. If the target is not among them, the ledge branch is
				// not tried.
				if (Physics.CheckCapsule(m_knockdownCapsuleRear.position, m_knockdownCapsuleLead.position, m_charCtrl.radius, PhysicsUtils.OnlyPlayersMask))
				{
					Collider[] colliders = Physics.OverlapSphere((m_knockdownCapsuleRear.position + m_knockdownCapsuleLead.position) * 0.5f, m_charCtrl.radius * 2f, PhysicsUtils.OnlyPlayersMask);
					foreach (Collider collider in colliders)
					{
						if (collider.gameObject != m_currentTarget) { continue; }
						
						// True when the dot product is negative, which means the player and the
						// bear face in opposite directions.
						bool isSameFacing = Vector3.Dot(m_currentTarget.transform.forward, this.transform.forward) < 0f;
						Vector3 diffPos = m_currentTarget.transform.position - this.transform.position;
						bool isTargetFwd = Vector3.Dot(diffPos.normalized, this.transform.forward) > 0f;
						// The flag sets the push direction. For example, a target in front that
						// faces the bear gets KnockbackBkwd, while a target behind it facing the
						// same way also gets KnockbackBkwd.
						if (isTargetFwd)
						{
							targetAnimCtrl.SetAnimFlag(isSameFacing? "KnockbackBkwd" : "KnockbackFwd", true);
						}
						else
						{
							targetAnimCtrl.SetAnimFlag(isSameFacing? "KnockbackFwd" : "KnockbackBkwd", true);
						}
						m_bearAnimCtrl.SetAnimFlag("RecoilLight", true);
						// The cooldown starts and the method returns, so at most one knockback
						// happens per call.
						m_ignoreKnockbackTimer.StartTiming();
						return;
					}
				}
				else if (m_bearAnimCtrl.ActiveLedgeTrigger != null)
				{
					// This branch is reached only when no player is inside the capsule. Damage is
					// dealt when both characters share the same ledge trigger, or when their two
					// hang positions are within SAME_LEDGE_INSTAKILL_DIST.
					if (m_bearAnimCtrl.ActiveLedgeTrigger == targetAnimCtrl.ActiveLedgeTrigger)
					{
						Targetable targetable = m_currentTarget.GetComponent<Targetable>();
						DealDamage(targetable);
					}
					else if ((m_bearAnimCtrl.ActiveLedgeTrigger.m_hangPosition != null) &&
						(targetAnimCtrl.ActiveLedgeTrigger != null) && (targetAnimCtrl.ActiveLedgeTrigger.m_hangPosition != null))
					{
						float ledgeSqrDist = Vector3.SqrMagnitude(
							m_bearAnimCtrl.ActiveLedgeTrigger.m_hangPosition.position - targetAnimCtrl.ActiveLedgeTrigger.m_hangPosition.position);
						if (ledgeSqrDist < MathUtils.Square(SAME_LEDGE_INSTAKILL_DIST))
						{
							Targetable targetable = m_currentTarget.GetComponent<Targetable>();
							DealDamage(targetable);
						}
					}
				}
			}
		}
		return;
	}

	/// <summary>
	/// These flags are shared with BearAIVictoryState: RoarInsteadOfGore makes it stop movement on
	/// each update, and FinishedKillRoar stops it from running the base victory update.
	/// </summary>
	public bool RoarInsteadOfGore { get; set; }
	public bool FinishedKillRoar { get; set; }

	/// <summary>
	/// Picks a random attack variant on the animation controller before handing off to the base
	/// attack.
	/// </summary>
	public override void Attack()
	{
		m_bearAnimCtrl.RandomizeAttack();
		base.Attack();
	}

    /// <summary>
    /// If there is still no ragdoll after the base handling, the kill falls back to a roar.
    /// </summary>
    protected override void OnRagdoll(CharacterAnimBase character, RagdollArgs args)
    {
        base.OnRagdoll(character, args);
        if (m_ragdoll == null)
        {
            RoarInsteadOfGore = true;
        }
    }

	/// <summary>
	/// The result starts from RoarInsteadOfGore, and the raycast can only clear it, never set it.
	/// If the bear stands on an object and a 20-unit downward ray from the best ragdoll position,
	/// which ignores characters, hits that same object, the gore goes ahead. A zero ragdoll
	/// position is treated as none, so the roar flag stands.
	/// </summary>
	public override bool SetGore()
	{
        bool roarInsteadOfGore = RoarInsteadOfGore;
        Transform groundedObject = m_bearAnimCtrl.CharController.GroundedObject;
        if (groundedObject != null)
        {
            Vector3 bestRagdollPosition = m_bearAnimCtrl.BestRagdollPosition;
            if (bestRagdollPosition != Vector3.zero)
            {
                Ray ray = new Ray(bestRagdollPosition, Vector3.down);
                RaycastHit[] hits = Physics.RaycastAll(ray, 20f, PhysicsUtils.IgnoreCharactersMask);
                foreach(RaycastHit hit in hits)
                {
                    if (hit.transform == groundedObject)
                    {
                        roarInsteadOfGore = false;
                        break;
                    }
                }
            }
        }

		// When roaring, the bear plays a recoil, sets both flags for the victory state, clears its
		// destinations, stops, and returns false without calling the base gore.
		if (roarInsteadOfGore)
		{
			m_bearAnimCtrl.SetAnimFlag("RecoilLight", true);
			RoarInsteadOfGore = true;
			FinishedKillRoar = true;
			ResetDestinations();
			StopMoving();
			return false;
		}

		return base.SetGore();
	}

    #region predator_stalk_methods
    // Stalk In and Out of a nearby area
    public void BeginStalking()
    {
        if (m_stalkingPoint == null)
        {
            Logging.LogWarning("No stalking point has been set for polar bear stalk behavior");
            return;
        }

        m_curStalkDistance = MathUtils.RandomAdjustByPercentage(m_stalkDistance, m_stalkDistVariance);
        m_curStalkIdleDuration = MathUtils.RandomAdjustByPercentage(m_stalkIdleTime, m_stalkIdleVariance);
        m_curStalkEmoteDuration = MathUtils.RandomAdjustByPercentage(m_stalkEmoteTime, m_stalkEmoteVariance);

        MoveToStalkDestination();
        m_stalkEmoteTimer.StartTiming();
    }

    /// <summary>
    /// Runs each stalk update in this order: clear a finished look-back, end the idle, play the
    /// emote, end the look-back. UpdateDestination comes last, after any MoveToPoint issued above.
    /// </summary>
    public void UpdateStalking()
    {
        // Reset the LookBack animation if already done
        if (m_bearAnimCtrl.IsForwardDirection || Vector3.Dot(this.transform.forward, Vector3.right) > 0f)
        {
            if (m_bearAnimCtrl.GetAnimFlag("LookBack"))
            {
                m_bearAnimCtrl.SetAnimFlag("LookBack", false);
            }
        }

        // Once idling is over, go to the next destination
        if (m_stalkIdleTimer.IsRunElapsed(m_curStalkIdleDuration))
        {
            m_stalkIdleTimer.StopTiming();
            if (m_stalkIsLookBack)
            {
                MoveToPoint(m_stalkLookBackPoint.position);
            }
            else
            {
                MoveToStalkDestination();
            }
        }

        // Play an emote whenever the emote timer elapses
        if (m_stalkEmoteTimer.IsRunElapsed(m_curStalkEmoteDuration))
        {
            if (Random.value < m_emoteIsShakeChance)
            {
                m_bearAnimCtrl.SetAnimFlag("WaterShakeLight", true);
            }
            else
            {
                m_bearAnimCtrl.SetAnimFlag("RecoilLight", true);
            }
            
            m_curStalkEmoteDuration = MathUtils.RandomAdjustByPercentage(m_stalkEmoteTime, m_stalkEmoteVariance);
            m_stalkEmoteTimer.StartTiming();
        }

        // Stop looking back once the look-back time has elapsed
        if (m_stalkLookBackTimer.IsRunElapsed(m_curStalkLookBackDuration))
        {
            m_stalkLookBackTimer.StopTiming();
            m_bearAnimCtrl.SetAnimFlag("LookBack", false);
        }

        UpdateDestination();
    }

    /// <summary>
    /// The target is the stalking point offset along world x by m_curStalkDistance, negative when
    /// heading left. For example, a point at (10,0,0) with distance 3 gives (7,0,0) on the left and
    /// (13,0,0) on the right.
    /// </summary>
    void MoveToStalkDestination(bool maxSpeed = false)
    {
        ClampSpeed = maxSpeed ? m_stalkMaxSpeed : Random.Range(m_stalkMinSpeed, m_stalkMaxSpeed);
        MoveToPoint(m_stalkingPoint.position + (m_curStalkDistance * Vector3.right * (m_stalkDestinationLeft ? -1f : 1f)));
    }

    /// <summary>
    /// Called on each arrival and alternates sides. A pending look-back is handled on the next
    /// arrival while heading left, which is the detour to m_stalkLookBackPoint. That arrival stops
    /// the bear, starts LookBack and its timer, and then still falls through to a leg toward the
    /// right end.
    /// </summary>
    public void OnReachStalkDestination()
    {
        // Perform a turn action at this destination
        bool forcedFastMovement = false;
        if (m_stalkDestinationLeft)
        {
            // If possible, look back at the player
            if (m_stalkIsLookBack && !m_bearAnimCtrl.DoingTurn && !m_bearAnimCtrl.IsForwardDirection)
            {
                StopMoving();
                m_bearAnimCtrl.SetAnimFlag("LookBack", true);
                m_stalkLookBackTimer.StartTiming();
                m_curStalkLookBackDuration = MathUtils.RandomAdjustByPercentage(m_stalkLookBackTime, m_stalkLookBackVariance);
                m_stalkIsLookBack = false;
            }
            else if (Random.value < m_stalkAngryTurnChance)
            {
                m_bearAnimCtrl.SetAnimFlag("AngryTurn", true);
                forcedFastMovement = true;
            }
            m_stalkDestinationLeft = false;
        }
        else if (!m_stalkDestinationLeft)
        {
            m_stalkDestinationLeft = true;

            // With m_stalkLookBackChance, the bear detours to the look-back point instead of the
            // left end, and the return skips the normal leg.
            if ((m_stalkLookBackPoint != null) && (Random.value < m_stalkLookBackChance))
            {
                m_stalkIsLookBack = true;
                MoveToPoint(m_stalkLookBackPoint.position);
                return;
            }
        }

        MoveToStalkDestination(forcedFastMovement);
    }

    /// <summary>
    /// Only while in STALK, each completed turn has an m_stalkIdleChance chance to stop the bear
    /// and start the idle timer that UpdateStalking watches.
    /// </summary>
    public override void OnTurnComplete()
    {
        base.OnTurnComplete();

        // Potentially stop and idle for a moment
        if (IsInState((int)BearAIStateID.STALK) && (Random.value < m_stalkIdleChance))
        {
            StopMoving();
            m_stalkIdleTimer.StartTiming();
        }
    }
    #endregion

	/// <summary>
	/// Called by BearAIDeathState when it is entered.
	/// </summary>
	public void PlayDeathAnimation()
	{
		m_bearAnimCtrl.SetAnimFlag("Death", true);
	}

    // Debug Methods
    protected override void OnDrawGizmosSelected()
    {
        base.OnDrawGizmosSelected();
        if ((m_charCtrl != null) && (m_knockdownCapsuleRear != null) && (m_knockdownCapsuleLead != null))
        {
            DebugTools.DrawCircleOnZ(m_knockdownCapsuleRear.position, m_charCtrl.radius, 24, Color.yellow);
            DebugTools.DrawCircleOnZ(m_knockdownCapsuleLead.position, m_charCtrl.radius, 24, Color.yellow);
        }
    }

    #region member_variables
    /// <summary>
    /// This is null until Start runs.
    /// </summary>
    BearAnimController m_bearAnimCtrl = null;
    Timer m_ignoreKnockbackTimer;

    /// <summary>
    /// These are the end points of the knockback capsule; if either is unassigned, the knockback
    /// and ledge checks are skipped.
    /// </summary>
    public Transform m_knockdownCapsuleLead = null;
    public Transform m_knockdownCapsuleRear = null;

    // Timers and durations
    Timer m_stalkIdleTimer;
    Timer m_stalkEmoteTimer;
    float m_curStalkDistance = 0f;
    float m_curStalkIdleDuration = 0f;
    float m_curStalkEmoteDuration = 0f;
    /// <summary>
    /// Tells which end of the pacing line the current leg heads for; it flips on each arrival.
    /// </summary>
    bool m_stalkDestinationLeft = false;
    public Transform m_stalkingPoint = null;

    // Look-backs
    Timer m_stalkLookBackTimer;
    float m_curStalkLookBackDuration = 0f;
    /// <summary>
    /// Set when a detour to m_stalkLookBackPoint is pending and cleared once the LookBack animation
    /// starts; while set, a finished idle resumes the detour.
    /// </summary>
    bool m_stalkIsLookBack = false;
    public Transform m_stalkLookBackPoint = null;
    #endregion
}
