/*
 * Drives the girl partner's AI. Start registers the partner states and subscribes to rope, ladder,
 * rope-swing and wind-grab events, each of which resets her intent. Each Update looks up the
 * companion if it is missing, then tracks it and updates her head gaze toward it before running
 * the base update. Gazing uses two timers: m_gazeTimer runs while she looks at the companion, and
 * m_noticeTimer then runs as a cooldown during which NoticeCompanion will not start a new gaze.
 * Whether the companion's AI is a CompanionAI (the fox) decides the tracking rule, the gaze
 * duration and the gaze point.
 */
using UnityEngine;
using System.Collections.Generic;

public class GirlCompanionAI : PartnerAI 
{
    private GirlAnimController m_girlAnimCtrl = null;
    private WindGrabBehavior m_windGrabBehavior = null;

    private Timer m_gazeTimer;
    private Timer m_noticeTimer;
    /// <summary>
    /// Last frame's result of the behind test in TrackFox, kept so a notice fires only on the
    /// change from behind to not behind.
    /// </summary>
    private bool m_companionIsBehindMe = false;

    public float m_gazeAtFoxTime = 1.0f;
    public float m_gazeAtFoxBoyTime = 2.0f;
    /// <summary>
    /// The default curve is flat at zero, so the gaze weight stays 0 unless the curve is set in the
    /// inspector.
    /// </summary>
    public AnimationCurve m_gazeCurve = AnimationCurve.Linear(0,0,1,0);
    public float m_noticeCompanionMaxDist = 3.0f;
    public float m_noticeCompanionChance = 0.5f;
    /// <summary>
    /// Length of the cooldown on m_noticeTimer, during which NoticeCompanion refuses to start a
    /// gaze.
    /// </summary>
    public float m_noticeProhibitedTime = 5.0f;
    public float m_gazeOffsetZ = 3.0f;
    public float m_gazeForwardOffset = 1.0f;
    public float m_maxGazeAtFoxBoyHeight = 5.0f;

    public override List<string> GetAIStateNames()
    {
        List<string> list = new List<string>();
        // Depends on enum order: every PartnerAIStateID from FOLLOW through TIGHTFOLLOW inclusive,
        // in declaration order.
        for (PartnerAIStateID id = PartnerAIStateID.FOLLOW; id <= PartnerAIStateID.TIGHTFOLLOW; id++)
        {
            list.Add(id.ToString());
        }
        return list;
    }
    
    protected override void Start() 
    {
        base.Start();

		m_controllerIdx = 1;

        // The animation controller must be a GirlAnimController; the result is used below without
        // a null check.
        m_girlAnimCtrl = m_animCtrl as GirlAnimController;
        m_gazeTimer = new Timer();
        m_noticeTimer = new Timer();

        m_windGrabBehavior = m_girlAnimCtrl.GetComponent<WindGrabBehavior>();
        // WindGrabBehavior is optional; without it, wind grabs do not reset intent.
        if (m_windGrabBehavior)
        {
            m_windGrabBehavior.WindGrabOccurred += OnWindGrab;
        }
        m_girlAnimCtrl.RopeEventHappened += OnTraversalEvent;
        m_girlAnimCtrl.LadderEventHappened += OnTraversalEvent;
        m_girlAnimCtrl.RopeSwingOccurred += OnRopeSwing;

        // Each state is keyed by its PartnerAIStateID; the TIGHTFOLLOW slot holds a
        // PlayerAITightFollowState.
        AddState((int)PartnerAIStateID.FOLLOW, new PartnerAIFollowState((int)PartnerAIStateID.FOLLOW, gameObject));
        AddState((int)PartnerAIStateID.WAIT, new PartnerAIWaitState((int)PartnerAIStateID.WAIT, gameObject));
        AddState((int)PartnerAIStateID.AUTOMATON, new PartnerAIAutomatonState((int)PartnerAIStateID.AUTOMATON, gameObject));
        AddState((int)PartnerAIStateID.SWIM, new PartnerAISwimFollowState((int)PartnerAIStateID.SWIM, gameObject));
        AddState((int)PartnerAIStateID.BUBBLE, new PartnerAIBubbleState((int)PartnerAIStateID.BUBBLE, gameObject));
        AddState((int)PartnerAIStateID.CHASE, new PartnerAIChaseState((int)PartnerAIStateID.CHASE, gameObject));
        AddState((int)PartnerAIStateID.BEACON, new PartnerAIBeaconState((int)PartnerAIStateID.BEACON, gameObject));
        AddState((int)PartnerAIStateID.TIGHTFOLLOW, new PlayerAITightFollowState((int)PartnerAIStateID.TIGHTFOLLOW, gameObject));

        // The state machine starts in FOLLOW.
        GotoState((int)PartnerAIStateID.FOLLOW);
    }

    protected override void OnDestroy()
    {
        // Null when Start never ran, so there is nothing to unsubscribe.
        if (m_girlAnimCtrl != null)
        {
            m_girlAnimCtrl.RopeEventHappened -= OnTraversalEvent;
            m_girlAnimCtrl.LadderEventHappened -= OnTraversalEvent;
            m_girlAnimCtrl.RopeSwingOccurred -= OnRopeSwing;
        }
        base.OnDestroy();
    }

    protected override void Update()
    {
        if (m_partner == null)
        {
            SetPartner();
        }

        // While the AI is disabled, the Wait animation flag is cleared every frame.
        if (!m_aiEnabled)
            m_girlAnimCtrl.SetAnimFlag("Wait", false);
        
        // SetPartner may still find no companion; tracking and gazing are skipped until one
        // exists.
        if (m_partner != null)
        {
            TrackCompanion();
            UpdateGaze();
        }
        
        base.Update();
    }

    public override void SetPartner()
    {
        m_partner = PlayerManager.GetPlayer(ActorType.Companion);
        base.SetPartner();
    }

    public bool CompanionIsFox
    {
        // A type test on the partner's AI, so this is false when that AI is null or of any other
        // type.
        get { return m_partnerAI is CompanionAI; }
    }

    private void OnTraversalEvent(HumanoidAnimController humanCtrl, TraversalArgs args)
    {
        // Reacts only when the event was raised for this girl's own controller.
        if (m_girlAnimCtrl == humanCtrl)
        {
            ResetIntent();
        }
    }
    
    private void OnRopeSwing(HumanoidAnimController humanCtrl, GameEventArgs args)
    {
        if (m_girlAnimCtrl == humanCtrl)
        {
            ResetIntent();
        }
    }

    protected override void OnWindCover(CharacterAnimBase animCtrl, WindCoverArgs args)
    {
        base.OnWindCover(animCtrl, args);
        // Clears Cuddle only for the partner's wind-cover event, and only when both
        // m_usingGrabHold and m_started are false.
        if (animCtrl == m_partnerAnimCtrl && !args.m_usingGrabHold && !args.m_started)
        {
            m_girlAnimCtrl.SetAnimFlag("Cuddle", false);
        }
    }
    
    private void OnWindGrab(WindGrabBehavior grabBehavior, WindCoverArgs args)
    {
        if (grabBehavior == m_windGrabBehavior)
        {
            ResetIntent();
        }
    }
    
    private void UpdateGaze()
    {
        // Once the cooldown has run m_noticeProhibitedTime, it is stopped so that NoticeCompanion
        // can fire again.
        if (m_noticeTimer.IsRunElapsed(m_noticeProhibitedTime))
            m_noticeTimer.StopTiming();

        // While gazing is blocked, she is already looking at a point, or fidgets are prohibited,
        // any gaze is cancelled and StartTiming is called on the cooldown.
        if (BlockGazing || m_girlAnimCtrl.IsLookingAtPoint || m_girlAnimCtrl.ProhibitFidget)
        {
            m_gazeTimer.StopTiming();
            m_noticeTimer.StartTiming();
            return;
        }

        // The look weight is the gaze curve sampled at the elapsed percentage that the timer
        // reports for GazeDuration.
        float elapsedpct = m_gazeTimer.GetElapsedPercentage(GazeDuration);
        float newlook = m_gazeCurve.Evaluate(elapsedpct);

        // The weight drops to 0 when no gaze is running or she is outside idle and motion states;
        // the look-at call below still happens with that zero weight.
        if (!m_gazeTimer.IsTiming() || !m_girlAnimCtrl.IsInIdleOrMotionState())
            newlook = 0;
        
        // The look-at call is skipped entirely while she is on a ladder.
        if (!m_girlAnimCtrl.IsOnLadder)
            m_girlAnimCtrl.LookAtPositionManually(GetGazePoint(), newlook);
        
        // When the gaze has run its full duration, it ends and the notice cooldown begins.
        if (m_gazeTimer.IsRunElapsed(GazeDuration))
        {
            m_gazeTimer.StopTiming();
            m_noticeTimer.StartTiming();
        }
    }

    private void GazeAtCompanion()
    {
        m_gazeTimer.StartTiming();
    }

    private float GazeDuration
    {
        // With the default values, 1 second when the companion is the fox and 2 seconds otherwise.
        get { return CompanionIsFox ? m_gazeAtFoxTime : m_gazeAtFoxBoyTime; }
    }

    /// <summary>
    /// Example for the fox: a gaze point at z=10 and the girl at z=4 gives z=7. For any other
    /// companion, the point moves 3 units toward world -z (m_gazeOffsetZ) plus 1 unit along the
    /// girl's forward (m_gazeForwardOffset).
    /// </summary>
    private Vector3 GetGazePoint()
    {
        Vector3 point = PartnerAnimCtrl.GazeUponPoint;
        if (CompanionIsFox) // Pan forward towards Fox, but don't pan all the way.
            point.z = (point.z + transform.position.z) / 2;
        else // Otherwise, offset the gaze point so that it really focuses on the point in front of the Girl
            point += -Vector3.forward * m_gazeOffsetZ + transform.forward *  m_gazeForwardOffset;

        return point;
    }

    public void NoticeCompanion(bool force = false)
    {
        // Requires that no fidget is prohibited or playing and that neither timer is running, so a
        // notice can neither restart a gaze in progress nor cut a cooldown short.
        if (!m_girlAnimCtrl.ProhibitFidget && !m_girlAnimCtrl.IsFidgeting && !m_noticeTimer.IsTiming() && !m_gazeTimer.IsTiming())
        {
            // force skips the random roll; otherwise a gaze starts with probability
            // m_noticeCompanionChance (0.5 by default).
            if (force || Random.value < m_noticeCompanionChance)
            {
                GazeAtCompanion();
            }
        }
    }

    private void TrackCompanion()
    {
        if (CompanionIsFox)
        {
            TrackFox();
        }
        else
        {
            TrackFoxBoy();
        }
    }

    private void TrackFox()
    {
        bool companionIsBehindMe = (PointIsBehindMe(PartnerAnimCtrl.GazeUponPoint));
        // Notices the fox only at the moment it comes out from behind her, and only while it is
        // within m_noticeCompanionMaxDist horizontally.
        if (m_companionIsBehindMe && !companionIsBehindMe && HorizontalDistanceToPartner < m_noticeCompanionMaxDist)
        {
            NoticeCompanion();
        }
        m_companionIsBehindMe = companionIsBehindMe;
    }

    private void TrackFoxBoy()
    {
        // This runs every frame, but the forced notice is still gated by both timers. It requires
        // that she is idle, that the partner is above her by less than m_maxGazeAtFoxBoyHeight,
        // and that the partner is on the x side she faces.
        if (m_girlAnimCtrl.IsInIdleState())
        {
            if (Partner.transform.position.y > transform.position.y)
            {
                if (Partner.transform.position.y < transform.position.y + m_maxGazeAtFoxBoyHeight)
                {
                    if ((m_girlAnimCtrl.IsForwardDirection && Partner.transform.position.x > transform.position.x) || (!m_girlAnimCtrl.IsForwardDirection && Partner.transform.position.x < transform.position.x))
                    {
                        NoticeCompanion(true);
                    }
				}
			}
        }
    }
}
