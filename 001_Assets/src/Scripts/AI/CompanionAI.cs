/*
 * Runs the fox companion on top of the PartnerAI state machine. Start registers the shared partner
 * states plus DEFEND, CUDDLE and PETTING, and begins in FOLLOW. Each Update makes sure the girl
 * partner is set, which also subscribes to her petting and fidget events, then adjusts the sitting
 * and boat look. When AI is enabled it also sets the gaze target before the base update runs.
 * Partner events and wind cover switch states, the defend helpers pick and bite the nearest
 * spawned threat, and Carry swaps the path guide while the fox is held.
 */
using UnityEngine;
using System.Collections.Generic;

// Handles AI for Pahsae when in Companion Spirit Form
public class CompanionAI : PartnerAI 
{
	/// <summary>
	/// Compared against horizontal (x-axis) distance only in SearchForThreats; height differences
	/// are ignored.
	/// </summary>
	public float m_defendRange = 5.0f;			// Range check for nearby threats
	/// <summary>
	/// Compared in EliminateThreat against the x distance from m_attackBone to the current threat.
	/// </summary>
	public float m_attackRange = 0.5f;			// Range check for attack swipe
	/// <summary>
	/// Applied once per BiteEnemy call.
	/// </summary>
	public float m_biteDamage = 1000.0f;		// Attack bite damage

	/// <summary>
	/// Must be assigned in the inspector, because EliminateThreat reads its position once a
	/// hunting, non-attacking fox has a threat.
	/// </summary>
	public Transform m_attackBone = null;
	
	private FoxAnimController m_foxAnimCtrl = null;

    /// <summary>
    /// Backing field for Carry; its setter also swaps the path guide.
    /// </summary>
    private bool m_isCarried = false;

    private bool m_canCarry = false;

	//----------------------
	// Cuddle Approach Vars 
	//----------------------

	public float m_cuddleApproachDistance = 0.25f;

	//---------------------
	// Pet Approach Vars 
	//---------------------

	public float m_pettingApproachDistance = 0.5f;

	//----------------
	// Sit/Look Vars 
	//----------------

	public float m_followSitTime = 5.0f;
	
	/// <summary>
	/// Range for SetDistanceBasedLook while sitting: look is 0 at the min distance and reaches 1 at
	/// the max.
	/// </summary>
	public float m_minSitLookDistance = 0.75f;
	public float m_maxSitLookDistance = 1.5f;
	
	/// <summary>
	/// Same look ramp as the sit distances, but used only during a boat look window.
	/// </summary>
	public float m_minBoatLookDistance = 0.2f;
	public float m_maxBoatLookDistance = 0.5f;
	/// <summary>
	/// Interval and duration are each randomized by m_boatLookVariance whenever their timer
	/// restarts.
	/// </summary>
	public float m_boatLookInterval = 5.0f;
	public float m_boatLookVariance = 0.25f;
	public float m_boatLookDuration = 2.0f;
	
	/// <summary>
	/// The two timers alternate while on a boat. The first runs the wait between looks and the
	/// second runs the look itself.
	/// </summary>
	private Timer m_boatLookTimer = null;
	private Timer m_boatLookDurationTimer = null;
	private float m_actualBoatLookTime = 0.0f;
	private float m_actualBoatLookDurationTime = 0.0f;

	//-----------------
	// Master Look Vars
	//-----------------

    public float m_maxMasterGazeDist = 3.0f;
	/// <summary>
	/// Lead on the x axis that the partner's gaze point must have over the fox's look bone;
	/// CanGazeAtMaster halves it once the fox is already looking.
	/// </summary>
	public float m_minMasterGazeAheadDist = 0.4f;
    
	//-----------------
	// Path Overrides
	//-----------------

    private CauseAndEffectSystem m_lastCauseAndEffectSystem = null;
    /// <summary>
    /// Vector3.zero means nothing is cached; RestoreCESDestination skips it.
    /// </summary>
    private Vector3 m_lastCESDestination = Vector3.zero;

    /// <summary>
    /// Path guide in use before the fox was picked up; restored when Carry is set false.
    /// </summary>
    private PathGuide m_prevPath = null;

	/// <summary>
	/// Walks the partner enum from FOLLOW to TIGHT_FOLLOW inclusive, so it depends on those IDs
	/// being contiguous, then appends the three companion-only states.
	/// </summary>
	public override List<string> GetAIStateNames()
	{
		List<string> names = new List<string>();
		for (PartnerAIStateID state = PartnerAIStateID.FOLLOW; state <= PartnerAIStateID.TIGHT_FOLLOW; state++)
		{
			names.Add(state.ToString());
		}
		names.Add(CompanionAIStateID.DEFEND.ToString());
		names.Add(CompanionAIStateID.CUDDLE.ToString());
		names.Add(CompanionAIStateID.PETTING.ToString());
		return names;
	}
	
	protected override void Start()
	{
		base.Start();

		m_controllerIdx = 2;	
		m_aiEnabled = true;
		// Null if the controller is not a FoxAnimController; Update and the look helpers
		// dereference it without checks.
		m_foxAnimCtrl = m_animCtrl as FoxAnimController;
		
		// AI States Initialization
		AddState((int)PartnerAIStateID.FOLLOW,		new CompanionAIFollowState((int)PartnerAIStateID.FOLLOW,gameObject));
		AddState((int)PartnerAIStateID.WAIT,		new PartnerAIWaitState((int)PartnerAIStateID.WAIT,gameObject));
		AddState((int)PartnerAIStateID.AUTOMATON,	new PartnerAIAutomatonState((int)PartnerAIStateID.AUTOMATON,gameObject));
		AddState((int)PartnerAIStateID.SWIMFOLLOW,	new PartnerAISwimFollowState((int)PartnerAIStateID.SWIMFOLLOW,gameObject));
		AddState((int)PartnerAIStateID.BUBBLE,		new PartnerAIBubbleState((int)PartnerAIStateID.BUBBLE,gameObject));
		AddState((int)PartnerAIStateID.CHASE,		new PartnerAIChaseState((int)PartnerAIStateID.CHASE,gameObject));
		AddState((int)PartnerAIStateID.BEACON,		new PartnerAIBeaconState((int)PartnerAIStateID.BEACON,gameObject));
        AddState((int)PartnerAIStateID.TIGHT_FOLLOW,new PlayerAITightFollowState((int)PartnerAIStateID.TIGHT_FOLLOW,gameObject));

		AddState((int)CompanionAIStateID.DEFEND,	new CompanionAIDefendState((int)CompanionAIStateID.DEFEND,gameObject));
		AddState((int)CompanionAIStateID.CUDDLE,	new CompanionAICuddleState((int)CompanionAIStateID.CUDDLE,gameObject));
		AddState((int)CompanionAIStateID.PETTING,	new CompanionAIPettingState((int)CompanionAIStateID.PETTING,gameObject));
	
		// Called only after every AddState, so FOLLOW is registered when entered.
		GotoState((int)PartnerAIStateID.FOLLOW);
		m_boatLookTimer = new Timer();
		m_boatLookDurationTimer = new Timer();
	}
	
	/// <summary>
	/// On disable, clears the look-at point so the fox does not keep staring at the last gaze
	/// target; it reads m_aiEnabled after the base setter has run.
	/// </summary>
	public override bool AIEnabled 
	{ 
		get { return base.AIEnabled; } 
		set 
		{
			base.AIEnabled = value;
			if (!m_aiEnabled && m_foxAnimCtrl != null)
			{
				m_foxAnimCtrl.LookAtPoint = Vector3.zero;
			}
		}
	}
	
	/// <summary>
	/// Sit and boat look run even when AI is disabled, because each one checks the enabled flag
	/// itself and resets the look. A disabled fox clears its Wait flag and skips the base state
	/// update.
	/// </summary>
	protected override void Update()
	{
		if (m_partner == null)
		{
			SetPartner();
		}

		UpdateSitLook();
		UpdateBoatLook();

		if(!m_aiEnabled)
		{
			m_foxAnimCtrl.SetAnimFlag("Wait",false);
			return;
		}

		// Vector3.zero doubles as "no look target", matching the AIEnabled setter.
		m_foxAnimCtrl.LookAtPoint = CanGazeAtMaster() ? PartnerAnimCtrl.GazeUponPoint : Vector3.zero;
	
		base.Update();
	}
	
	/// <summary>
	/// Detaches the handlers that SetPartner attached to the girl controller. Removing a handler
	/// that was never added is harmless for C# events.
	/// </summary>
	protected override void OnDestroy()
	{
		if (PartnerAnimCtrl != null)
		{
			PartnerAnimCtrl.FidgetInterruptOccurred 	-= OnFidgetInterrupt;

			GirlAnimController girlCtrl = PartnerAnimCtrl as GirlAnimController; 
			if (girlCtrl != null)
			{
				girlCtrl.PettingOccurred					-= OnPettingInitiated;
				girlCtrl.SimplePettingOccurred				-= OnSimplePettingInitiated;
			}
		}
		
		base.OnDestroy();
	}
	
	// directional consideration for distance ranging.
	public override Vector3 WaypointPathDirection{ get{ return m_foxAnimCtrl.IsSwimming ? m_foxAnimCtrl.SwimVector : transform.forward; } }
	
	// PartnerAI override
	public override void SetPartner()
    {
        // Update calls this only while m_partner is null. Handlers are attached before
        // base.SetPartner runs.
        m_partner = PlayerManager.GetPlayer(ActorType.Girl);
		GirlAnimController girlCtrl = m_partner.GetComponent<GirlAnimController>();
		if (girlCtrl != null)
		{
			girlCtrl.PettingOccurred					+= OnPettingInitiated;
			girlCtrl.SimplePettingOccurred				+= OnSimplePettingInitiated;
			girlCtrl.FidgetInterruptOccurred 			+= OnFidgetInterrupt;
		}

        base.SetPartner();
    }

	protected void OnPettingInitiated(GirlAnimController girlCtrl, InteractionArgs args) 
	{	
		// Ignores petting from any controller other than the current partner's.
		if (girlCtrl == PartnerAnimCtrl)
		{			
			GotoState((int)CompanionAIStateID.PETTING);
		}
	}

	protected void OnSimplePettingInitiated(GirlAnimController girlCtrl, InteractionArgs args) 
	{	
		if (girlCtrl == PartnerAnimCtrl)
		{
			// The flag follows args.m_started, so it is raised on start and lowered on end without
			// any state change.
			m_foxAnimCtrl.SetAnimFlag("SimplePet",args.m_started);
			m_foxAnimCtrl.CuddleMatchBone = girlCtrl.transform;
		}
	}

	protected void OnFidgetInterrupt(CharacterAnimBase girlCtrl, GameEventArgs args) 
	{	
		// A fidget interrupt ends only PETTING; other states ignore it.
		if (girlCtrl == PartnerAnimCtrl && IsInState((int)CompanionAIStateID.PETTING))
		{
			GotoFollowState();
		}
	}

	public bool PartnerIsInWindCover
	{
		get
		{
			return m_partnerAnimCtrl.InWindCoverTrigger && m_partnerAnimCtrl.InWindCoverPosition;
		}
	}

	//=
	// Defend Functions
	//=

	public bool SearchForThreats()
	{
		// Returns early if a threat is already held, so a target is kept until it is destroyed.
		// Otherwise it picks the nearest living child of any spawner by absolute x distance within
		// m_defendRange. Example: children at x offsets +3 and -2 with range 5 give distances 3
		// and 2, so the -2 child wins.
		if (EnemySpawnerManager.Instance == null)
		{
			return false;
		}

		// Unity's bool conversion is false for a destroyed object, so a bitten-and-destroyed
		// threat falls through to a fresh search.
		if (ClosestThreat)
		{
			return true;
		}

		// Get distance between me and threats.
		float closestDist = 1000f;
		foreach (EnemySpawner spwn in EnemySpawnerManager.Instance.SpawnerList)
		{
			if (!spwn.HasLivingChildren)
			{
				continue;
			}
			
			foreach(GameObject threat in spwn.LivingChildren)
			{
				float dist = Mathf.Abs((threat.transform.position.x - this.transform.position.x));
				if (dist > m_defendRange)
				{
					continue;
				}
				
				if (dist < closestDist)
				{
					closestDist = dist;
					ClosestThreat = threat;
				}
			}
		}


		return ClosestThreat != null;
	}
	
	public void EliminateThreat()
	{
		if (!m_foxAnimCtrl.CanHunt)
		{
			return;
		}

		// There isn't a closest living threat.
		if (!ClosestThreat)
		{
			return;
		}
		
		if (!m_foxAnimCtrl.IsAttacking)
		{
			float distance = Mathf.Abs(m_attackBone.position.x - ClosestThreat.transform.position.x);
			if (distance < m_attackRange)
			{
			}
		}
	}
	
	/// <summary>
	/// Called from the defend state's AttackEvent animation event. If the damage kills the threat,
	/// it fires LittlePeopleDeath with the fox as instigator and destroys the object, which empties
	/// ClosestThreat for the next search.
	/// </summary>
	public void BiteEnemy()
	{
		if (!ClosestThreat)
		{
			return;
		}
		
		Health threatHealth = ClosestThreat.GetComponent<Health>();
		if (threatHealth)
		{
			threatHealth.ApplyDamage(m_biteDamage);
			if (threatHealth.IsDead)
			{
				GameEventManager.Instance.FireEvent(GameEvent.LittlePeopleDeath,this.gameObject,GameEventManager.DefaultGameEventArgs);
				Destroy(ClosestThreat);
			}
		}
	}

	/// <summary>
	/// The only assignment in this class is in SearchForThreats; it is never reset to null here,
	/// only emptied when the object is destroyed.
	/// </summary>
	public GameObject ClosestThreat { get; set; }

	/// <summary>
	/// Gazes only when idle, sitting or moving; when no other look, fidget block or boat applies;
	/// and when the partner is within m_maxMasterGazeDist. Her gaze point must also lie ahead of
	/// the look bone in the facing direction. Example: facing forward, bone x=2, gaze x=2.3: a
	/// fresh look needs x&gt;2.4 and fails, but an ongoing look needs x&gt;2.2 and holds.
	/// </summary>
	private bool CanGazeAtMaster()
	{
		if (!m_foxAnimCtrl.IsInIdleState() && !m_foxAnimCtrl.IsSitting && !m_foxAnimCtrl.IsInMotionState())
		{
			return false;
		}

        if (m_foxAnimCtrl.IsLookingAtPoint || m_foxAnimCtrl.ProhibitFidget || m_foxAnimCtrl.IsOnABoat)
        {
			return false;
        }

		if (m_partner == null || Vector3.Distance(transform.position,m_partner.transform.position) > m_maxMasterGazeDist)
		{
			return false;
		}

		float aheadDist = m_foxAnimCtrl.IsLooking ? (m_minMasterGazeAheadDist * 0.5f) : m_minMasterGazeAheadDist; //Only need to be half as far left/right to look when already looking and we want to force a look.
		return (m_foxAnimCtrl.IsForwardDirection 	&&  PartnerAnimCtrl.GazeUponPoint.x > m_foxAnimCtrl.m_lookBone.position.x + aheadDist) ||
			   (!m_foxAnimCtrl.IsForwardDirection 	&&  PartnerAnimCtrl.GazeUponPoint.x < m_foxAnimCtrl.m_lookBone.position.x - aheadDist);
	}
	
	/// <summary>
	/// While following toward the final waypoint, already being within trail distance of the
	/// partner horizontally also counts as arriving.
	/// </summary>
	protected override bool IsDestinationReached(float distanceToDestH,float distanceToDestV)
	{
		return base.IsDestinationReached(distanceToDestH,distanceToDestV) ||
					(IsInFollowState() && DestinationIsFinal() && HorizontalDistanceToPartner < m_trailDistance);
	}

	// IDLE STATE

	public bool IsSitting	{ get { return m_foxAnimCtrl.IsSitting; }}

	/// <summary>
	/// Grab-hold wind cover is ignored. Cuddling starts only from follow or automaton, and ending
	/// cover leaves CUDDLE after clearing the fox's Cuddle flag.
	/// </summary>
	protected override void OnWindCover(CharacterAnimBase animCtrl,WindCoverArgs args) 
	{
		base.OnWindCover(animCtrl,args);
        if(animCtrl == m_partnerAnimCtrl && !args.m_usingGrabHold)
        {
            if(args.m_started)
            {
                if(IsInFollowState() || IsInAutomatonState())
                {
                    GotoState((int)CompanionAIStateID.CUDDLE);
                }
            }
            else if(!args.m_started)
            {
                if(IsInState((int)CompanionAIStateID.CUDDLE))
                {
                    m_foxAnimCtrl.SetAnimFlag("Cuddle",false);
					GotoFollowState();
                }
            }
        }
    }

	//--------------------
	// MovePath overrides
	//--------------------
	public override void MoveToPointCES(CauseAndEffectSystem system,Vector3 destination)	
	{
		// Cached before the base move so RestoreCESDestination can re-issue it later.
		CacheCESDestination(system,destination);
		
		base.MoveToPointCES(system,destination);
	}

	public void CacheCESDestination(CauseAndEffectSystem ces,Vector3 dest) { m_lastCauseAndEffectSystem = ces; m_lastCESDestination = dest; }
	/// <summary>
	/// Only re-issues the move for the same system that cached it, and a cached destination of
	/// exactly Vector3.zero is treated as none.
	/// </summary>
	public void RestoreCESDestination(CauseAndEffectSystem currentSys) 
	{ 
		if (currentSys == m_lastCauseAndEffectSystem && m_lastCESDestination != Vector3.zero)
		{
			MoveToPoint(m_lastCESDestination, true);
		}
	}

    public bool CanCarry
    {
        get
        {
            return m_canCarry;
        }
        set
        {
            m_canCarry = value;
        }
    }

    /// <summary>
    /// Setting true stores the current path guide and switches to the girl's PathGuide so the fox
    /// follows her path. Setting false puts the stored guide back.
    /// </summary>
    public bool Carry
    {
        get
        {
            return m_isCarried;
        }
        set
        {
            m_isCarried = value;
            if (m_isCarried) //Fox just got picked up, follow the girl's path
            {
                PathController pathController = gameObject.GetComponent<PathController>();
                if (pathController)
                {
                    m_prevPath = pathController.pathGuide;// currently, we are always on the main path when carried
                    pathController.pathGuide = PlayerManager.GetComponent<PathGuide>(ActorType.Girl);
                }
            }
            else            //Fox just got put down, restore the previous path
            {
                PathController pathController = gameObject.GetComponent<PathController>();
                pathController.pathGuide = m_prevPath;
            }
        }
    }

    /// <summary>
    /// Only cancels the girl's carry behaviour if she has one; Carry itself is not changed here.
    /// </summary>
    public void JumpDown()
    {
        LiftCarryBehavior carry = PlayerManager.GetComponent<LiftCarryBehavior>(ActorType.Girl);
        if (carry)
        {
            carry.Cancel();
        }
    }

	//---------
	// Object Functions
    //---------

	// Handles the sitting/looking when waiting for the girl on a platform.
	protected void UpdateSitLook()
	{
		// Resets the sit look whenever the fox is not sitting, has no partner or has AI disabled.
		if (Partner == null || !m_aiEnabled || !m_foxAnimCtrl.IsSitting)
		{
			m_foxAnimCtrl.SetSitLook(0.0f);
			return;
		}
		
		SetDistanceBasedLook(m_minSitLookDistance,m_maxSitLookDistance);
	}
	
	// Handles the boat looking.
	protected void UpdateBoatLook()
	{
		// Off the boat, the look is reset only when not sitting, so it does not undo the sit look
		// that UpdateSitLook set earlier in the same Update.
		if (Partner == null || !m_aiEnabled || !m_foxAnimCtrl.IsOnABoat)
		{
			if (!m_foxAnimCtrl.IsSitting)
			{
				m_foxAnimCtrl.SetSitLook(0.0f);
			}
			return;
		}
		
		// When the interval elapses, the look window starts with a fresh randomized duration. When
		// the window elapses, a new randomized interval starts.
		if (m_boatLookTimer.IsRunElapsed(m_actualBoatLookTime))
		{
			m_boatLookTimer.StopTiming();
			m_boatLookDurationTimer.StartTiming();
			m_actualBoatLookDurationTime = MathUtils.RandomAdjustByPercentage(m_boatLookDuration,m_boatLookVariance);
		}
		else if (m_boatLookDurationTimer.IsRunElapsed(m_actualBoatLookDurationTime))
		{
			m_boatLookDurationTimer.StopTiming();
			m_boatLookTimer.StartTiming();
			m_actualBoatLookTime = MathUtils.RandomAdjustByPercentage(m_boatLookInterval,m_boatLookVariance);
		}
		
		// Looks straight during the interval and looks back by distance only during the window.
		if (m_boatLookTimer.IsTiming())
		{
			m_foxAnimCtrl.SetSitLook(0.0f);
		}
		else if (m_boatLookDurationTimer.IsTiming())
		{
			SetDistanceBasedLook(m_minBoatLookDistance,m_maxBoatLookDistance);
		}	
	}
	
	// Sets the look for the companion when the partner is behind it.
	protected void SetDistanceBasedLook(float minDist,float maxDist)
	{
		float look = 0.0f;
		
		// A negative dot product means the partner is behind the fox's facing. Example with boat
		// range 0.2–0.5: partner 0.35 behind gives (0.35-0.2)/0.3 = 0.5. The result is not clamped
		// here, so distances past max give values above 1.
		if(Vector3.Dot(transform.forward,(Partner.transform.position - transform.position).normalized) < 0.0f &&
			HorizontalDistanceToPartner > minDist)
		{
			look = (HorizontalDistanceToPartner - minDist) / (maxDist - minDist);
		}
		
		m_foxAnimCtrl.SetSitLook(look);
	}

	//--------
	// Boats
	//--------
	public override void OnBoatEntered(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
		// Reacts only to the fox's own boarding and starts the first wait before a boat look.
		if(instigator == gameObject)
		{
			m_boatLookTimer.StartTiming();
			m_actualBoatLookTime = MathUtils.RandomAdjustByPercentage(m_boatLookInterval,m_boatLookVariance);
		}
	}
	
	public override void OnBoatExited(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
	}
}
