/*
 * Wolf controller built on the quadruped base. It registers locomotion, combat and resting states,
 * makes the WolfAI component the input proxy, and pushes the wolf backwards during heavy recoil.
 * Start enables the AI and registers curve event listeners for the two recoil parameters. Each
 * Update installs the AI as the proxy, when none is set, before running the base update. Assigning
 * a player proxy disables the AI, and turn completion is forwarded to it.
 */
using UnityEngine;

public class WolfAnimController : QuadrupedAnimController 
{

    //---Public

    public const string PARAM_RECOIL_ROTATION = "RecoilRotation";
    public const string  PARAM_RECOIL_TRANSLATION = "RecoilTranslation";

    // Tuning
    [AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
    public float m_heavyRecoilTranslation = 2.2f;
    [AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
    public float m_heavyRecoilRotationPct = 0.2f;

    //---Private

    protected WolfAI m_ai;
    protected bool m_doRecoilTranslate = false;
    /// <summary>
    /// Backward direction captured when DoRecoilTranslation is switched on.
    /// </summary>
    protected Vector3 m_recoilTransDir;

    //---Animator

    // Combat states
    protected int m_scanState = Animator.StringToHash("Combat.Scan");
    protected int m_alertState = Animator.StringToHash("Combat.Alert");
    protected int m_stunState = Animator.StringToHash("Combat.Stun");
    protected int m_defendState = Animator.StringToHash("Combat.Defend");
    protected int m_vulnerableState = Animator.StringToHash("Combat.Vulnerable");
    protected int m_intimidateIdleState = Animator.StringToHash("Combat.IntimidateIdle");
    protected int m_intimidateMotionState = Animator.StringToHash("Combat.IntimidateMotion");

    // Resting States
    protected int m_lieDownState = Animator.StringToHash("Resting.LieDown");
    protected int m_restState = Animator.StringToHash("Resting.Rest");
    protected int m_sleepState = Animator.StringToHash("Resting.Sleep");
    protected int m_wakeUpState = Animator.StringToHash("Resting.WakeUp");


    //---Unity

	protected override void Start () 
    {
        base.Start();

        m_ai = GetComponent<WolfAI>();
        // The AI is enabled only when a WolfAI component exists.
        if (m_ai)
        {
            m_ai.AIEnabled = true; 
        }

        // Curve event listeners
        AddCurveEventListener(PARAM_RECOIL_ROTATION);
        AddCurveEventListener(PARAM_RECOIL_TRANSLATION);
	}

    protected override void CreateAnimStates()
    {
        if (m_animFSMs.Count > 0)
        {
            // Locomotion hashes come from the base class, and each mirrored left/right pair shares
            // one state class; registration needs at least one FSM.
            AddAnimationState(AnimLayerType.Main, m_idleState, new WolfIdleState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_motionState, new WolfMotionState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_turnLState, new QuadrupedTurnState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_turnRState, new QuadrupedTurnState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_turnCrawlLState, new QuadrupedCrouchTurnState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_turnCrawlRState, new QuadrupedCrouchTurnState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_slideState, new QuadrupedSlideState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_crouchState, new QuadrupedCrouchState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_standupState, new QuadrupedStandUpState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_crouchIdleState, new QuadrupedCrouchIdleState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_crawlState, new QuadrupedCrawlingState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_jumpStartState, new QuadrupedJumpStartState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_hindFallState, new CharacterJumpFallState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_jumpFallState, new CharacterJumpFallState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_jumpLandState, new QuadrupedJumpLandState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_hindLandState, new QuadrupedJumpLandState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_plummetFallState, new CharacterPlummetFallState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_plummetRiseState, new CharacterPlummetRiseState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_sitDownState, new QuadrupedSitDownState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_sitIdleState, new QuadrupedSitIdleState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_sitStandUpState, new QuadrupedSitStandUpState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_howlState, new QuadrupedHowlState(gameObject));
            
            AddAnimationState(AnimLayerType.Main, m_scanState, new WolfScanState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_alertState, new WolfAlertState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_attackState, new WolfAttackState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_recoilLightState, new WolfRecoilState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_recoilHeavyState, new WolfRecoilHeavyState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_stunState, new WolfStunState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_defendState, new WolfDefendState(gameObject));

            AddAnimationState(AnimLayerType.Main, m_lieDownState, new WolfLieDownState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_restState, new WolfRestState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_sleepState, new WolfSleepState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_wakeUpState, new WolfWakeUpState(gameObject));
            
            AddAnimationState(AnimLayerType.Main, m_intimidateIdleState, new WolfIntimidateIdleState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_intimidateMotionState, new WolfIntimidateMotionState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_vulnerableState, new WolfVulnerableState(gameObject));
            AddAnimationState(AnimLayerType.Main, m_goreState, new QuadrupedGoreState(gameObject));
        }
    }
    
    protected override void Update()
    {
        // Runs before base.Update, so the proxy is in place for this frame's update.
        CreateInputProxy();

        base.Update();
    }

    protected void CreateInputProxy()
    {
        // An existing proxy is kept; without a WolfAI, m_inputProxy stays null and this check
        // repeats every frame.
        if (m_inputProxy != null)
        {
            return;
        }

        m_inputProxy = m_ai;
    }

    //---CharacterAnimBase

    public override void SetPlayerInputProxy(int index)
    {
        // Player control switches the AI off after the base call assigns the proxy.
        base.SetPlayerInputProxy(index);

        m_ai.AIEnabled = false;
    }

    public override void OnTurnComplete()
    {
        base.OnTurnComplete();

        // Lets the AI know when a turn has finished.
        m_ai.OnTurnComplete();
    }

    //---Rotation / Translation

    public bool DoRecoilRotation
    {
        // A plain flag with no side effects, unlike DoRecoilTranslation.
        get;
        set;
    }

    public bool DoRecoilTranslation
    {
        get
        {
            return m_doRecoilTranslate;
        }
        set
        {
            // Setting true captures -transform.forward at that moment, so the push keeps its
            // original backward direction even if the wolf turns; setting false keeps the old
            // direction.
            m_doRecoilTranslate = value;
            if (m_doRecoilTranslate)
            {
                m_recoilTransDir = -transform.forward;
            }
        }
    }

    public void RecoilTranslate()
    {
        // For example, 2.2 × 0.02 s gives 0.044 units this frame along the captured direction,
        // passed to AddAccumulatedMotion rather than moved directly.
        float speed = m_heavyRecoilTranslation * Time.deltaTime;
        Vector3 distance = m_recoilTransDir * speed;
        AddAccumulatedMotion(distance);
    }
}
