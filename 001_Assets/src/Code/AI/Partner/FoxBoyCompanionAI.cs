/*
 * Runs a companion that swims after the girl player, using PartnerAI's state machine plus its own
 * beacon, tight-follow, chased and surprise states. Each Update resolves the partner lazily, fires
 * a delayed reach-out, checks tracked bola projectiles for a dodge and drives a look-at weight
 * toward the partner. It hands over to base.Update only while AI is enabled. Bolas are tracked
 * through BolaAttack game events, while reach-out, fidget-interrupt and surprise requests arrive
 * as events on the partner's GirlAnimController, subscribed in SetPartner and removed in
 * OnDestroy. Gazing fades in and out over a transition when AI is toggled, and with AI off it
 * cycles between randomized waits and sustained glances.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoxBoyCompanionAI : PartnerAI
{
	public float				m_hoverAbovePartnerDistance	= 3.0f;
	public float				m_followCollideAdjust		= 1.5f;
	public float				m_followCollideCheck		= 0.75f;
	public float				m_burstDistance				= 5.0f;
	public float				m_burstTime					= 1.5f;
	public float				m_reachOutDelay				= 0.50f;

	/// <summary>
	/// Downward angle of the look, in degrees; Start stores its tangent, which GetActualGazePoint
	/// uses to set how far back the gaze point sits.
	/// </summary>
	public float				m_gazeDefaultAngle			= 40.0f;

	// For TransitionTime += sustained
	public float				m_gazeTransitionTime		= 1.0f;

	// For SustainWaitTime +- percent; +- percent; (and only occurs when not in focus/intent
	public float				m_gazeSustainWaitTime		= 6.0f;
	public float				m_gazeSustainWaitRandom		= 0.25f;
	public float				m_gazeSustainTime			= 2.0f;
	public float				m_gazeSustainRandom			= 0.5f;

	/// <summary>
	/// Both gaze curves default to a flat line at zero, so they give weight 0 unless set in the
	/// inspector.
	/// </summary>
	public AnimationCurve		m_gazeTransitionCurve		= AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 0.0f);
	public AnimationCurve		m_gazeSustainedCurve		= AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 0.0f);
	/// <summary>
	/// Wind intensity above which SetDesiredGaze forces the weight to 0.
	/// </summary>
	public float				m_gazeMaxWind				= 0.5f;

	public float				m_tightIntentDistance		= 1.0f;
	public float				m_intentResetDistance		= 1.0f;

	/// <summary>
	/// Distance from the capsule centre within which a tracked bola is considered for a dodge.
	/// </summary>
	public float				m_bolaDodgeRadius			= 2.0f;
	public AnimationCurve		m_bolaDodgeCurve			= AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 0.0f);


	private FoxBoyAnimController		m_foxBoyAnimCtrl;
	private Timer						m_burstTimer;

	/// <summary>
	/// Set by DoReachOut and cleared once UpdateReachingOut reports the reach-out finished.
	/// </summary>
	private bool						m_isReachingOut;
	private Vector3						m_reachOutDirection;
	private Timer						m_reachOutDelayTimer;

	private Timer						m_gazeTransitionTimer;
	private Timer						m_gazeSustainedTimer;
	private Timer						m_gazeSustainedWaitTimer;
	private float						m_actualGazeSustainTime;
	private float						m_actualGazeSustainWaitTime;
	private float						m_gazeTangent;
	private float						m_gazeWeight;

	/// <summary>
	/// Bolas in flight, added on Throw events and removed on Hit, Destroy or after their dodge
	/// check.
	/// </summary>
	private List<BolaProjectile>		m_bolaTracking;

	public override List<string>	GetAIStateNames()
	{
		List<string> names = new List<string>();

		// Lists base state IDs from FOLLOW to TOOL_SELECT inclusive, then appends SURPRISE.
		for(PartnerAIStateID stateId = PartnerAIStateID.FOLLOW; stateId <= PartnerAIStateID.TOOL_SELECT; ++stateId)
		{
			names.Add(stateId.ToString());
		}

		// custom specific state(s) - collected off of PartnerAIStateID::COUNT
		FoxBoyCompanionAIStateID surprise = FoxBoyCompanionAIStateID.SURPRISE;
		names.Add(surprise.ToString());

		return names;
	}

	protected override void Awake()
	{
		base.Awake();
		m_reachOutDelayTimer	= new Timer();
		m_burstTimer			= new Timer();

		m_gazeTransitionTimer	= new Timer();
		m_gazeSustainedTimer	= new Timer();
		m_gazeSustainedWaitTimer= new Timer();
	}

	protected override void Start()
	{
		base.Start();

		m_controllerIdx					= (int)ETFDCompanionID.FOXBOY;
		m_aiEnabled						= true;

		m_foxBoyAnimCtrl				= m_animCtrl as FoxBoyAnimController;
		m_foxBoyAnimCtrl.enabled		= true;
		m_foxBoyAnimCtrl.ProhibitAutoparenting = true;

		m_isReachingOut					= false;

		m_bolaTracking					= new List<BolaProjectile>();

		// Cached once, so later changes to m_gazeDefaultAngle have no effect; an angle of 0 gives
		// tangent 0, which makes UpdateGazeAI keep the weight at 0.
		m_gazeTangent					= Mathf.Tan(m_gazeDefaultAngle * Mathf.Deg2Rad);

		AddState(Behavior.AI.PA_FOLLOW, new FoxBoyAIFollowState(Behavior.AI.PA_FOLLOW, gameObject));
		AddState(Behavior.AI.PA_WAIT, new FoxBoyAIWaitState(Behavior.AI.PA_WAIT, gameObject));
		AddState(Behavior.AI.PA_AUTOMATED, new FoxBoyAIAutomatonState(Behavior.AI.PA_AUTOMATED, gameObject));
		AddState((int)FoxBoyCompanionAIStateID.BEACON, new FoxBoyAIBeaconState((int)FoxBoyCompanionAIStateID.BEACON, gameObject));
		AddState((int)FoxBoyCompanionAIStateID.TIGHT_FOLLOW, new FoxBoyAITightFollowState((int)FoxBoyCompanionAIStateID.TIGHT_FOLLOW, gameObject));
		AddState((int)FoxBoyCompanionAIStateID.CHASED, new FoxBoyAIChasedState((int)FoxBoyCompanionAIStateID.CHASED, gameObject));
		AddState((int)FoxBoyCompanionAIStateID.SURPRISE, new FoxBoyAISurpriseState((int)FoxBoyCompanionAIStateID.SURPRISE, gameObject));

		GotoState(Behavior.AI.PA_FOLLOW);

		// Paired with the Unsubscribe in OnDestroy.
		GameEventManager.Instance.Subscribe(OnBolaGameEvent, GameEvent.BolaAttack);
	}

	protected override void OnDestroy()
	{
		// Paranoid
		GameEventManager.Instance.Unsubscribe(OnBolaGameEvent, GameEvent.BolaAttack);

		if(PartnerAnimCtrl != null)
		{
			PartnerAnimCtrl.FidgetInterruptOccurred -= OnFidgetInterrupt;
			GirlAnimController girlAnim = PartnerAnimCtrl as GirlAnimController;
			if(girlAnim != null)
			{
				girlAnim.ReachOutOccurred -= OnReachOut;
				girlAnim.SupriseRequestOccurred -= OnSurpriseRequest;
			}
		}
		
		base.OnDestroy();
	}

	protected override void Update()
	{
		if(m_partner == null)
		{
			SetPartner();
		}

		// Reset at the top of every Update, so an override lasts only until the next frame unless
		// set again.
		m_foxBoyAnimCtrl.OverrideSpeed	= -1.0f;

		// Fires DoReachOut m_reachOutDelay seconds (0.5 by default) after the partner's reach-out
		// event started the timer.
		if(m_reachOutDelayTimer.IsRunElapsed(m_reachOutDelay))
		{
			DoReachOut();
			m_reachOutDelayTimer.StopTiming();
		}

		if(Partner != null)
		{
			if(m_foxBoyAnimCtrl.IsReachingOut && m_isReachingOut)
			{
				// Steers the reach-out along ReachOutSwimVector each frame until the controller
				// returns true, which ends it.
				if(m_foxBoyAnimCtrl.UpdateReachingOut(ReachOutSwimVector))
				{
					m_isReachingOut = false;
				}
			}
		}

		UpdateBolaTracking();

		UpdateGazeAI();

		// Paranoid - base.Update makes sure autopilot is enabled
		if(!m_aiEnabled)
		{
			m_foxBoyAnimCtrl.SetAnimFlag("SwimBubble", false);
			// With AI off both gaze updates run, and this SetDesiredGaze call comes last, so its
			// weight is the one applied.
			UpdateGazeNonAI();
		}
		else
		{
			// Ends a burst m_burstTime seconds after OnSwimBurst started it, before the state
			// logic in base.Update runs.
			if(m_burstTimer.IsRunElapsed(m_burstTime))
			{
				OnSwimBurstEnd();
				m_burstTimer.StopTiming();
			}

			base.Update();
		}
	}

	public override bool AIEnabled
	{
		get
		{
			return base.AIEnabled;
		}
		set
		{
			base.AIEnabled = value;

			// Restarting the transition timer on every toggle makes UpdateGazeAI fade the gaze in
			// when enabling and out, as 1 minus the curve, when disabling.
			m_gazeTransitionTimer.StartTiming();
		}
	}

	public override void SetPartner()
	{
		// Don't set to himself
		m_partner				= PlayerManager.GetPlayer(ActorType.Girl);

		// Update calls SetPartner whenever m_partner is null; the handlers added here are removed
		// in OnDestroy.
		GirlAnimController girlAnim	= m_partner.GetComponent<GirlAnimController>();

		if(girlAnim != null)
		{
			girlAnim.ReachOutOccurred += OnReachOut;
			girlAnim.FidgetInterruptOccurred += OnFidgetInterrupt;
			girlAnim.SupriseRequestOccurred += OnSurpriseRequest;
		}

		base.SetPartner();
	}

	public override float DestinationThresholdHorz
	{
		get
		{
			if(m_foxBoyAnimCtrl != null && m_foxBoyAnimCtrl.IsInIdleState())
			{
				// While idling, the horizontal tolerance grows by the idle drift distance on X.
				return m_destinationHorizontalThreshold + m_foxBoyAnimCtrl.m_swimIdleDriftMagnitudeX;
			}
			else
			{
				return m_destinationHorizontalThreshold;
			}
		}
	}

	public override void GotoWaitState(int style = 0)
	{
		if(m_animCtrl == null)
		{
			return;
		}

		GotoState(Behavior.AI.PA_WAIT);

		// The lock is set only after entering wait, and GotoFollowState clears it before its
		// transition, so each state change happens while unlocked.
		LockFSM = true;
	}

	public override void GotoFollowState()
	{
		if(m_animCtrl == null)
		{
			return;
		}

		LockFSM = false;

		GotoState(Behavior.AI.PA_FOLLOW);
	}

	private void OnBolaGameEvent(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
		BolaEventArgs bolaArgs	= args as BolaEventArgs;
		BolaProjectile bola		= instigator.GetComponent<BolaProjectile>();

		if(bola != null)
		{
			switch(bolaArgs.m_type)
			{
			case BolaEventType.Throw:
				m_bolaTracking.Add(bola);
				break;
			
			case BolaEventType.Hit:
			case BolaEventType.Destroy:
				// Only bolas already being tracked are removed.
				if(m_bolaTracking.IndexOf(bola) >= 0)
				{
					m_bolaTracking.Remove(bola);
				}
				break;
			}
		}
	}

	private void UpdateBolaTracking()
	{
		BolaProjectile dodgeBola	= null;
		for(int i = 0; i < m_bolaTracking.Count; i++)
		{
			BolaProjectile bola = m_bolaTracking[i];
			// Takes the first tracked bola within m_bolaDodgeRadius; with radius 2 that means a
			// squared distance under 4.
			if(Vector3.SqrMagnitude(bola.transform.position - m_foxBoyAnimCtrl.CharacterCapsuleCenterPoint) < MathUtils.Square(m_bolaDodgeRadius))
			{
				dodgeBola		= bola;
				break;
			}
		}

		if(dodgeBola != null && dodgeBola.rigidbody != null)
		{
			if(IsInFollowState() || IsInTightFollowState())
			{
				if(m_foxBoyAnimCtrl.IsInIdleState() && !m_foxBoyAnimCtrl.IsFidgeting && !m_foxBoyAnimCtrl.IsDodgingBola)
				{
					Vector3 vel		= dodgeBola.rigidbody.velocity;
					// The angle between swim direction and bola travel is 0 to 180, and a leftward
					// bola maps to 360 minus it, giving a full-circle value scaled to 0-1 for the
					// curve. Swimming along +x with a bola moving left gives 180, or 0.5; a bola
					// moving straight up gives 90, or 0.25.
					float ang		= Vector3.Angle(m_foxBoyAnimCtrl.SwimVector, vel.normalized);	// 0 - 180
					if(vel.x < 0.0f)
					{
						ang			= 360.0f - ang;
					}

					float eval		= m_bolaDodgeCurve.Evaluate(ang / 360.0f);
					// When swimming more than 45 degrees below horizontal (y under about -0.707),
					// the dodge direction is reversed.
					if(m_foxBoyAnimCtrl.SwimVector.y < -Mathf.Sin(45.0f * Mathf.Deg2Rad))
					{
						eval = -eval;
					}

					m_foxBoyAnimCtrl.SetAnimFloat("DodgeBolaDirection", eval);
					m_foxBoyAnimCtrl.SetAnimFlag("DodgeBola", true);
				}
			}

			// Removed whether or not the dodge played, so each bola gets one dodge check.
			m_bolaTracking.Remove(dodgeBola);
		}

	}

	private void UpdateGazeAI()
	{
		// While another source controls the gaze, the gaze timers stop and the wait timer
		// restarts, so non-AI glancing begins only after a wait.
		if(BlockGazing || m_foxBoyAnimCtrl.IsLookingAtPoint)
		{
			// Stop anything while another gazer wants control
			m_gazeTransitionTimer.StopTiming();
			m_gazeSustainedTimer.StopTiming();

			// Front load the default wait
			m_gazeSustainedWaitTimer.StartTiming();
			m_gazeWeight				= 0.0f;

			return;
		}

		float gazeWeight				= 0.0f;
		if(!m_foxBoyAnimCtrl.ProhibitFidget && m_foxBoyAnimCtrl.IsInIdleState())
		{
			// Gaze runs while AI is enabled or while a transition started by a toggle is still
			// fading.
			if(m_aiEnabled || m_gazeTransitionTimer.IsTiming())
			{
				if(PartnerAnimCtrl != null && m_gazeTangent != 0.0f)
				{
					gazeWeight					= 1.0f;
					if(m_gazeTransitionTimer.IsTiming())
					{
						// With a linear 0-to-1 curve and a 1 s transition, 0.25 s after enabling
						// the weight is 0.25, and 0.25 s after disabling it is 0.75.
						gazeWeight				= m_gazeTransitionCurve.Evaluate(m_gazeTransitionTimer.GetElapsedPercentage(m_gazeTransitionTime));

						if(!m_aiEnabled)
						{
							gazeWeight				= 1.0f - gazeWeight;
						}
					}

					// After the transition the weight stays 1 while AI is on; with AI off this
					// branch is no longer entered, which leaves 0.
					if(m_gazeTransitionTimer.IsRunElapsed(m_gazeTransitionTime))
					{
						m_gazeTransitionTimer.StopTiming();
					}
				}
			}
		}

		SetDesiredGaze(gazeWeight);
	}

	private void UpdateGazeNonAI()
	{
		float gazeWeight				= 0.0f;
		if(!BlockGazing && !m_foxBoyAnimCtrl.ProhibitFidget && !m_foxBoyAnimCtrl.IsLookingAtPoint && m_foxBoyAnimCtrl.IsInIdleState())
		{
			// Cycles a wait and then a glance: when neither timer runs a randomized wait starts,
			// its end starts a randomized glance weighted by m_gazeSustainedCurve, and the
			// glance's end starts the next wait.
			if(!m_gazeTransitionTimer.IsTiming())
			{
				if(!m_gazeSustainedWaitTimer.IsTiming() && !m_gazeSustainedTimer.IsTiming())
				{
					StartGazeSustainedWaitTimer();
				}

				if(m_gazeSustainedWaitTimer.IsRunElapsed(m_actualGazeSustainWaitTime))
				{
					m_gazeSustainedWaitTimer.StopTiming();
					m_actualGazeSustainTime	= MathUtils.RandomAdjustByPercentage(m_gazeSustainTime, m_gazeSustainRandom);
					m_gazeSustainedTimer.StartTiming();
				}

				if(m_gazeSustainedTimer.IsTiming())
				{
					gazeWeight			= m_gazeSustainedCurve.Evaluate(m_gazeSustainedTimer.GetElapsedPercentage(m_actualGazeSustainTime));
					if(m_gazeSustainedTimer.IsRunElapsed(m_actualGazeSustainTime))
					{
						m_gazeSustainedTimer.StopTiming();
						StartGazeSustainedWaitTimer();
					}
				}
			}
		}

		SetDesiredGaze(gazeWeight);
	}

	private void SetDesiredGaze(float desiredWeight)
	{
		// Pending disabling, set it to 0
		if(Mathf.Abs(WeatherManager.WindIntensity) > m_gazeMaxWind)
		{
			desiredWeight		= 0.0f;
		}

		m_gazeWeight			= desiredWeight;
		m_foxBoyAnimCtrl.LookAtPositionManually(GetActualGazePoint(), m_gazeWeight);
	}

	private Vector3 GetActualGazePoint()
	{
		// The point is pushed toward -z by the vertical gap divided by the tangent, so the look
		// drops at a fixed angle: a 2-unit gap at 40 degrees (tangent about 0.84) gives about 2.38
		// units.
		float opp				= Mathf.Abs(m_foxBoyAnimCtrl.m_gazeUponBone.position.y - PartnerAnimCtrl.GazeUponPoint.y);
		float adj				= opp / m_gazeTangent;
		
		return PartnerAnimCtrl.GazeUponPoint + Vector3.back * adj;
	}

	private void StartGazeSustainedWaitTimer()
	{
		// Get a Rando wait time
		m_actualGazeSustainWaitTime		= MathUtils.RandomAdjustByPercentage(m_gazeSustainWaitTime, m_gazeSustainWaitRandom);
		m_gazeSustainedWaitTimer.StartTiming();
	}

	#region PartnerAI Interface
	public override void OnSwimBurst()
	{
		// Bursts only with AI on, in follow, tight-follow or chased state and outside a swim
		// bubble; Update ends the burst after m_burstTime.
		if(AIEnabled)
		{
			if(IsInFollowState() || IsInTightFollowState() || IsInChasedState())
			{
				if(!InSwimBubble)
				{
					m_foxBoyAnimCtrl.ForceJump	= true;
					m_burstTimer.StartTiming();
				}
			}
		}
	}

	public bool ShouldSwimBurst(Vector3 gotoPoint)
	{
		// No new burst while one is animating or its timer is running.
		if(m_foxBoyAnimCtrl.IsSwimBursting || m_burstTimer.IsTiming())
		{
			return false;
		}

		Vector3 parterToPoint	= gotoPoint - m_foxBoyAnimCtrl.CharacterCapsuleCenterPoint;
		bool shouldBurstDist	= parterToPoint.sqrMagnitude > MathUtils.Square(m_burstDistance);
		// Bursts only toward a point more than m_burstDistance away that lies ahead: with 5, a
		// point 6 units ahead passes (36 > 25 and a positive dot), while the same point behind
		// fails.
		return shouldBurstDist && Vector3.Dot(m_foxBoyAnimCtrl.SwimVector, parterToPoint.normalized) > 0.0f;
	}

	public override void OnSwimBubble(bool enter)
	{}

	public override bool PartnerLeftWater
	{
		get
		{
			return false;
		}
	}

	public override bool PartnerHasIntendedDirection
	{
		get
		{
			if(m_partnerAI == null)
			{
				return false;
			}

			// Tight follow asks the partner AI whether intent exists within m_tightIntentDistance
			// in XY.
			if(IsInTightFollowState())
			{
				return m_partnerAI.HasIntendedDirectionInXY(m_tightIntentDistance);
			}
			else
			{
				return m_partnerAI.HasIntendedDirection;
			}
		}
	}

	public override void MoveToPointCES(CauseAndEffectSystem system, Vector3 destination)
	{
		ShouldUpdatePath	= true;
		MoveToSwimPoint(destination);	
	}
	#endregion

	#region FoxBoy Only
	public Vector3 CheckDestinationValidity(Vector3 originalDest)
	{
		if(!Physics.CheckSphere(originalDest, m_followCollideCheck, PhysicsUtils.IgnoreCharactersFlightMask))
		{
			// Yep, valid.
			return originalDest;
		}

		// Tries offsets of m_followCollideAdjust in the order below, left, above, right, each
		// probed with a sphere of radius m_followCollideCheck; with 1.5, a blocked point falls
		// back to 1.5 units lower if that spot is clear.
		if(!Physics.CheckSphere(originalDest - Vector3.up * m_followCollideAdjust, m_followCollideCheck, PhysicsUtils.IgnoreCharactersFlightMask))
		{
			return originalDest - Vector3.up * m_followCollideAdjust;
		}

		if(!Physics.CheckSphere(originalDest - Vector3.right * m_followCollideAdjust, m_followCollideCheck, PhysicsUtils.IgnoreCharactersFlightMask))
		{
			return originalDest - Vector3.right * m_followCollideAdjust;
		}

		if(!Physics.CheckSphere(originalDest + Vector3.up * m_followCollideAdjust, m_followCollideCheck, PhysicsUtils.IgnoreCharactersFlightMask))
		{
			return originalDest + Vector3.up * m_followCollideAdjust;
		}

		if(!Physics.CheckSphere(originalDest + Vector3.right * m_followCollideAdjust, m_followCollideCheck, PhysicsUtils.IgnoreCharactersFlightMask))
		{
			return originalDest + Vector3.right * m_followCollideAdjust;
		}

		// Vector3.zero means every candidate was blocked, so callers must treat it as no position.
		return Vector3.zero;
	}
	#endregion

	#region Automata Conditions
	protected void OnFidgetInterrupt(CharacterAnimBase girlCtrl, GameEventArgs args)
	{
		// Events from any controller other than the current partner's are ignored; the same check
		// guards the other two handlers.
		if(girlCtrl != PartnerAnimCtrl)
		{
			return;
		}

		// A running reach-out is aborted first; otherwise an interrupt during surprise returns to
		// follow.
		if(m_foxBoyAnimCtrl.IsReachingOut)
		{
			// Abort anim
			m_foxBoyAnimCtrl.SetAnimFlag("AbortReachOut", true);
		}
		else if(IsInState((int)FoxBoyCompanionAIStateID.SURPRISE))
		{
			GotoFollowState();
		}
	}

	protected void OnReachOut(GirlAnimController girlCtrl, GameEventArgs args)
	{
		if(girlCtrl != PartnerAnimCtrl)
		{
			return;
		}

		// Only starts the delay; Update calls DoReachOut once m_reachOutDelay has passed.
		m_reachOutDelayTimer.StartTiming();
	}

	protected void OnSurpriseRequest(GirlAnimController girlCtrl, GameEventArgs args)
	{
		if(girlCtrl != PartnerAnimCtrl)
		{
			return;
		}

		GotoState((int)FoxBoyCompanionAIStateID.SURPRISE);
	}
	#endregion

	#region Support
	protected void DoReachOut()
	{
		m_foxBoyAnimCtrl.SetAnimFlag("ReachOut", true);
		m_isReachingOut					= true;

		// Direction to the partner's gaze point, flattened to the XY plane.
		Vector3 toward					= (PartnerAnimCtrl.GazeUponPoint - m_foxBoyAnimCtrl.CharacterCapsuleCenterPoint);
		toward.z						= 0.0f;
		toward.Normalize();

		// Crossing with back or forward depending on the partner's side turns the direction 90
		// degrees the same way on both sides: toward (1,0,0) with the partner on the right gives
		// (0,1,0), and toward (-1,0,0) with the partner on the left also gives (0,1,0).
		if(PartnerAnimCtrl.transform.position.x > transform.position.x)
		{
			m_reachOutDirection			= Vector3.Cross(toward, Vector3.back);
		}
		else
		{
			m_reachOutDirection			= Vector3.Cross(toward, Vector3.forward);
		}
	}

	/// <summary>
	/// Virtual so a subclass can supply another steering vector; by default it returns the
	/// direction set in DoReachOut.
	/// </summary>
	protected virtual Vector3 ReachOutSwimVector
	{
		get
		{
			return m_reachOutDirection;
		}
	}
	#endregion
}
