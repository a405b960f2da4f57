using UnityEngine;
using System;

/// <summary>
/// Component required of all quadruped characters.
/// Handles riding and motion states per character.
/// </summary>
[RequireComponent(typeof(Animator))]
public class QuadrupedAnimController : CharacterAnimBase {
    #region Anim Hashes
    /// <summary>
    /// Hashes include the layer or sub-state prefix and are compared against the current state's
    /// name hash. Renaming a state or its parent in the animator silently breaks the match.
    /// </summary>
    public readonly static int m_hindFallState = Animator.StringToHash("Jumping.HindFall");
    public readonly static int m_hindLandState = Animator.StringToHash("Jumping.HindLand");

    public readonly static int m_sitDownState = Animator.StringToHash("Sitting.SitDown");
    public readonly static int m_sitIdleState = Animator.StringToHash("Sitting.SitIdle");
    public readonly static int m_sitStandUpState = Animator.StringToHash("Sitting.SitStandUp");

    public readonly static int m_howlState = Animator.StringToHash("Main.Howl");

    public readonly static int m_recoilLightState = Animator.StringToHash("Combat.RecoilLight");
    public readonly static int m_recoilHeavyState = Animator.StringToHash("Combat.RecoilHeavy");

    public readonly static int m_goreState = Animator.StringToHash("Combat.Gore");
    #endregion

    #region Anim Parameter Crc
    /// <summary>
    /// Animation Parameter for when character should fall forward
    /// </summary>
    public const string PARAM_FALL_FORWARD = "FallForward";
    /// <summary>
    /// Animation Parameter for elevation
    /// </summary>
    public const string PARAM_DELTA_ELEV = "DeltaElevation";
    /// <summary>
    /// Animation Parameter for sitting
    /// </summary>
    public const string PARAM_SIT = "Sit";
    /// <summary>
    /// Animation Parameter for howling
    /// </summary>
    public const string PARAM_HOWL = "Howl";
    /// <summary>
    /// Animation Parameter for playing of howl sound
    /// </summary>
    public const string PARAM_HOWL_SOUND = "HowlSound";
    /// <summary>
    /// Animation Parameter for gore attack
    /// </summary>
    public const string PARAM_GORE = "Gore";
    /// <summary>
    /// Animation Parameter for jump pitch angle
    /// </summary>
    public const string PARAM_JUMP_VELOCITY_Y = "JumpVelocityY";
    /// <summary>
    /// Animation Parameter for lying down
    /// </summary>
    public const string PARAM_LIE_DOWN = "LieDown";
    /// <summary>
    /// Animation Parameter for sleeping
    /// </summary>
    public const string PARAM_SLEEP = "Sleep";
    /// <summary>
    /// Animation Parameter for waking up from sleep (or lie down)
    /// </summary>
    public const string PARAM_WAKE_UP = "WakeUp";
    /// <summary>
    /// Animation Parameter for search scan by player
    /// </summary>
    public const string PARAM_SCAN = "Scan";
    /// <summary>
    /// Animation parameter for alert reaction (either from AI or player)
    /// </summary>
    public const string PARAM_ALERT = "Alert";
    /// <summary>
    /// Animation parameter for unstunning the player controllable quadruped
    /// </summary>
    public const string PARAM_UNSTUN = "UnStun";
    /// <summary>
    /// Animation parameter for enemy threatening or warning state
    /// </summary>
    public const string PARAM_DEFEND = "Defend";
    /// <summary>
    /// Animation parameter to attach a ragdoll to the mouth
    /// </summary>
    public const string PARAM_ATTACH_RAGDOLL = "AttachRagdoll";
    #endregion

    #region Anim Event Param Crc
    /// <summary>
    /// Animation event for front left foot landing (when walking)
    /// </summary>
    public const string EVENT_FOOTFALL_FRONT_LEFT = "FootfallFrontLeft";
    /// <summary>
    /// Animation event for front right foot landing (when walking)
    /// </summary>
    public const string EVENT_FOOTFALL_FRONT_RIGHT = "FootfallFrontRight";
    /// <summary>
    /// Animation event for back left foot landing (when walking)
    /// </summary>
    public const string EVENT_FOOTFALL_BACK_LEFT = "FootfallBackLeft";
    /// <summary>
    /// Animation event for back right foot landing (when walking)
    /// </summary>
    public const string EVENT_FOOTFALL_BACK_RIGHT = "FootfallBackRight";
    #endregion

    #region Serialized Members
    /// <summary>
    /// Evaluated with the smoothed jump pitch value, which tracks a target in -1..1, to give the
    /// capsule center height.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Jumping)]
    public AnimationCurve m_upwardJumpCapsuleOffset;				//The non-rotating capsule height for jumping

    /// <summary>
    /// Floor for the pitch divisor. If the jump started slower than this, a vertical velocity of
    /// 3.5 already reads as full pitch (1).
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Jumping)]
    public float m_minVerticalJumpVelocity = 3.5f;	//Minimum vertical velocity used as the full jump pitch reference
    [AnimCtrlField(AnimCtrlFieldType.Jumping)]
    public float m_jumpPitchSmoothSpeed = 0.15f;    //Speed to smooth jumping pitch angle

    /// <summary>
    /// Divides the landing elevation gain, so it must stay above zero. With 1.2, a landing 0.6
    /// above the jump start gives 0.5.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Jumping)]
    public float m_maxMotionJumpElevation = 1.2f;   //When jumping downward from building, what is max elevation to use for vault animation

    /// <summary>
    /// Applied along x per second, scaled by deltaTime, when a turn intersects something.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Motion)]
    public float m_turnIntersectPushback = 15.0f;		//Pushback when quadruped collides during turning    

    [AnimCtrlField(AnimCtrlFieldType.Miscellaneous)]
    public Transform m_hindRightBone; //Back bone of character right leg
    [AnimCtrlField(AnimCtrlFieldType.Miscellaneous)]
    public Transform m_hindLeftBone;   //Back bone of character left leg
    [AnimCtrlField(AnimCtrlFieldType.Miscellaneous)]
    public Transform m_frontRightBone; //Front bone of character right leg
    [AnimCtrlField(AnimCtrlFieldType.Miscellaneous)]
    public Transform m_frontLeftBone;   //Front bone of character left leg

    /// <summary>
    /// Scales the x nudge added per second while rotating during an upward jump or a landing.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Jumping)]
    public float m_quadrupedRotationNudgeSpeed = 2.0f;      //How fast locomotion should rotate when moving on actors, etc

    [AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
    public float m_timeToSitWhenIdle = 10.0f;   //Time in seconds to automatically sit when idle

    /// <summary>
    /// Fraction of TimeToSit spread either way. With 0.25 and 10 s, the sit delay falls between 7.5
    /// and 12.5 s.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
    public float m_timeToSitVariance = 0.25f;   //Variance in the time sit

    [AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
    public float m_dashAttackDelay = 0.25f;		//Delay when starting in sprint to actually start charge attack    
    [AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
    public Transform m_ragdollMouthAttachBone;//Which bone do we look to see if the incoming ragdoll should be attached to when gored    

    [AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
    public float m_ragdollLerpSpeed = 8.0f;			//Speed to translate ragdoll when being gored

    [AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
    public float m_ragdollAttractRange = 1.0f;		//How far can the ragdoll be detected from the mouth other than just x dist    

    /// <summary>
    /// The mouth reference used by RagdollToMouth is moved back along forward by this distance.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.ClassSpecific)]
    public float m_ragdollBackwardRange = 0.25f;	//How far behind the mouth to measure the ragdoll from    

    [AnimCtrlField(AnimCtrlFieldType.Miscellaneous)]
    public Transform m_lookBone;						//Which bone should be controlled by the head/neck look    
    /// <summary>
    /// Degrees. Caps how far the look target may differ from the bone's current local rotation.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Miscellaneous)]
    public float m_maxLookAngle = 40.0f;				//Max angle of head look control
    [AnimCtrlField(AnimCtrlFieldType.Miscellaneous)]
    public float m_masterLookSpeed = 4.0f;				//Speed to apply look rotation when following a look target
    /// <summary>
    /// Multiplies m_masterLookSpeed while turning, so 4 becomes 20.
    /// </summary>
    [AnimCtrlField(AnimCtrlFieldType.Miscellaneous)]
    public float m_masterLookSpeedTurnMult = 5.0f;		//Extra head look speed when quadruped is in TurnState	
    #endregion

    #region Members
    /// <summary>
    /// Timer to use for sitting
    /// </summary>
    protected Timer m_sitTimer;
    /// <summary>
    /// Randomised delay chosen by StartSitTimer. It only holds a meaningful value after that call.
    /// </summary>
    protected float m_actualTimeToSit;
    /// <summary>
    /// Timer to use for leading into a dash attack
    /// </summary>
    protected Timer m_dashTimer;
    /// <summary>
    /// Is the hit from a valid ray for footfall sounds
    /// </summary>
    protected bool m_rayHitValid = false;
    /// <summary>
    /// Cast from the IK foot points to see what kind of sound we should play/do
    /// </summary>
    protected RaycastHit m_hitInfo;
    /// <summary>
    /// Bone to use for attaching ragdolls
    /// </summary>
    protected Transform m_ragdollMouthAttachment;
    /// <summary>
    /// In gore, vertical velocity is stored here for later
    /// </summary>
    protected float m_startPitchVelocityY;
    /// <summary>
    /// Used to smooth pitch angle during jump, falling, landing
    /// </summary>
    protected float m_jumpPitchSmoothVel;
    #endregion


    #region Actual Members
    /// <summary>
    /// Raw switch. AllowSitting additionally reads false while in wind.
    /// </summary>
    protected bool m_allowSitting = true;
    protected UnityEngine.Vector3 m_ragdollObjectOffset = UnityEngine.Vector3.zero;
    private bool m_mouthRagdollIsAttached;
    #endregion

    #region Quadruped Head-Look Variables
    //variables for controls the neck/head look at (including simple constraint limits)
    private UnityEngine.Vector3 m_lookPoint = UnityEngine.Vector3.zero;
    /// <summary>
    /// Smoothed look rotation carried between frames. Start seeds it from the bone's local
    /// rotation.
    /// </summary>
    private UnityEngine.Quaternion m_qCurrentLookRotation = UnityEngine.Quaternion.identity;
    private GameObject m_mouthRagdollObject;
    /// <summary>
    /// Kinematic body that the gored ragdoll's joint connects to. It is created on attachment and
    /// destroyed with this component.
    /// </summary>
    private Rigidbody m_jawRigidbody = null;
    #endregion

    /// <summary>
    /// Called on start of game object
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // Add listeners depending on quadruped type
        AddCurveEventListener(EVENT_FOOTFALL_FRONT_LEFT);
        AddCurveEventListener(EVENT_FOOTFALL_FRONT_RIGHT);
        AddCurveEventListener(EVENT_FOOTFALL_BACK_LEFT);
        AddCurveEventListener(EVENT_FOOTFALL_BACK_RIGHT);
        AddCurveEventListener(EVENT_ATTACK);
        AddCurveEventListener(PARAM_HOWL_SOUND);
        AddCurveEventListener(PARAM_ATTACH_RAGDOLL);

        IsSitting = false;

        m_allowSitting = true;

        // Initialize internal members
        IsAttacking = false;
        IsIntimidating = false;
        MouthRagdollObject = null;
        MouthRagdollIsAttached = false;
        // Timers exist only from here on. The AllowSitting setter checks for null, but ToggleSit,
        // StartSitTimer and IsTimeToSit do not, so those must not run before Start.
        m_sitTimer = new Timer();
        m_dashTimer = new Timer();
        IsLooking = false;
        // Without a look bone, head look stays off and the manual look update returns early.
        if (m_lookBone != null)
        {
            m_qCurrentLookRotation = m_lookBone.localRotation;
        }
    }

    /// <summary>
    /// Called on update
    /// </summary>
    protected override void Update()
    {
        base.Update();

        //Update jaw rb for jaw physics
        if (m_jawRigidbody != null)
        {
            // Keeps the kinematic jaw body on the mouth bone each frame, so a ragdoll jointed to
            // it follows the mouth.
            m_jawRigidbody.position = m_ragdollMouthAttachBone.position;
        }

        // Base methods
        PreUpdate();
        PostUpdate();
    }

    /// <summary>
    /// Called on late update
    /// </summary>
    protected override void LateUpdate()
    {
        base.LateUpdate();

        AdjustQuadrupedRotation();
        // LateUpdate runs after the animator has posed the bones, so the look rotation overrides
        // the animated pose. The look target must be refreshed before the manual look reads it.
        UpdateLookAtPoints();
        UpdateManualLookAtPoint();
    }

    /// <summary>
    /// Quadruped-specific method when we are killing from gore before the ragdoll phase begins
    /// </summary>
    public void OnDeath()
    {

    }

    /// <summary>
    /// Scale the quadruped rotation weight
    /// </summary>
    /// <returns></returns>
    protected override float GetQuadrupedRotationWeight()
    {
        // Always full weight for quadrupeds.
        return 1.0f;
    }

    /// <summary>
    /// Do rotation (adjusting for motion depending)
    /// </summary>
    /// <param name="desiredRotation"></param>
    protected override void DoQuadrupedRotation(Quaternion desiredRotation)
    {
        // Use jumping accumulated motion
        if ((IsJumping && !IsFalling) || IsLanding)
        {
            // While rising in a jump or landing, the controller rotates directly. A non-zero
            // result nudges along x by result × direction × deltaTime × nudge speed, e.g. 1 × 1 ×
            // 0.016 × 2 = 0.032.
            int bEnumVal = m_charCtrl.Rotate(desiredRotation);
            if (bEnumVal != 0)
            {
                float dirSign = IsForwardDirection ? 1.0f : -1.0f;
                AddAccumulatedMotion(UnityEngine.Vector3.right * dirSign * bEnumVal * UnityEngine.Time.deltaTime * m_quadrupedRotationNudgeSpeed);
            }
        }
        else
        {
            base.DoQuadrupedRotation(desiredRotation);
        }
    }

    /// <summary>
    /// Check for falling state and do state transition
    /// </summary>
    /// <returns>True if player is falling</returns>
    public override bool CheckForFalling()
    {
        //Overload the falling effect to add a bool depending
        if (base.CheckForFalling())
        {
            // Tells the fall blend whether the body is sliding off a corner forward.
            m_anim.SetBool(PARAM_FALL_FORWARD, m_charCtrl.CornerSlidingForward);

            return true;
        }

        return false;
    }

    public override float StartPitchVelocityY
    {
        get
        {
            return m_startPitchVelocityY;
        }
        set
        {
            m_startPitchVelocityY = value;
        }
    }

    /// <summary>
    /// Do trajectory calculations
    /// </summary>
    public override void ManageTrajectory(bool forwardJump = true)
    {
        base.ManageTrajectory(forwardJump);

        // Allow pitch angle to smooth
        if (!IsLanding && m_charCtrl.DesiredVerticalVelocity != 0)
        {
            //Ensure this max gets set correctly, normally this works, but in some editor situations, this runs incorrectly & 0/0 = NAN
            float pitchMax = Mathf.Max(m_startPitchVelocityY, m_minVerticalJumpVelocity);

            //Desired velocity may not match (i.e. run & jump)
            float pct = Mathf.Clamp(m_charCtrl.DesiredVerticalVelocity / pitchMax, -1, 1);
            // Target pitch is desired / max(start, 3.5), clamped. A start of 7 with a desired 3.5
            // gives 0.5, and a desired -10 with start 5 clamps to -1. SmoothDamp eases the
            // animator value toward it over roughly m_jumpPitchSmoothSpeed seconds.
            float pitchVelocity = Mathf.SmoothDamp(m_anim.GetFloat(PARAM_JUMP_VELOCITY_Y), pct, ref m_jumpPitchSmoothVel, m_jumpPitchSmoothSpeed);

            // Set Parameter
            m_anim.SetFloat(PARAM_JUMP_VELOCITY_Y, pitchVelocity);

            // Adjust max velocity based on pitch
            AdjustJumpCapsuleOffset(pitchVelocity);
        }
    }

    /// <summary>
    /// Adjust the bear's capsule relative to max height in the jump
    /// </summary>
    /// <param name="pitchAngle"></param>
    public void AdjustJumpCapsuleOffset(float pitchAngle)
    {
        //We want the capsule to cover the entire upward portion of the animation since going above it has a weird collision offset towards 0 (need better upward animations to handle this more gracefully)
        float desiredCenterY = m_upwardJumpCapsuleOffset.Evaluate(pitchAngle);

        //Currently, the rigidbody handles the collision better, but should test capsule eventually (lerp between these would be interesting)
        Vector3 center = m_charCtrl.center;

        //Center Y only moves up after reaching a certain height to prevent ground from thrusting character up by penetration
        if (center.y > desiredCenterY)
        {
            // The center is moving down here. If a downward cast over the drop distance hits, the
            // transform is lifted by that distance; a center going from 0.9 to 0.6 lifts by 0.3.
            float height = Mathf.Abs(center.y - desiredCenterY);
            if (m_charCtrl.CapsuleCast(UnityEngine.Vector3.down, height))
            {
                Vector3 pos = transform.position;
                pos.y += height;
                transform.position = pos;
            }
        }

        // The center always takes the curve value, whether or not the position was lifted.
        center.y = desiredCenterY;
        m_charCtrl.center = center;
    }

    /// <summary>
    /// Get the position of the hands (used for ledge hanging)
    /// </summary>
    /// <returns>Position where hands of character sit (or should)</returns>
    public override UnityEngine.Vector3 GetLedgeHandsPosition()
    {
        if (m_frontLeftBone == null || m_frontRightBone == null)
        {
            return UnityEngine.Vector3.zero;
        }
        // The midpoint of the two front feet stands in for the hands.
        return (m_frontLeftBone.position + m_frontRightBone.position) / 2;
    }

    /// <summary>
    /// Determines if the current time should be the ledge land event
    /// </summary>
    /// <returns>True if the ledge landing event should be thrown</returns>
    public override bool ShouldLedgeLand()
    {
        if (ActiveLedgeTrigger == null || IsLedgeLanding)
        { return false; }

        //If invalid direction, ignore
        if (!ActiveLedgeTrigger.CheckDirection(this)) { return false; }

        // always scramble
        if (ActiveLedgeTrigger.m_guaranteedScramble)
        {
            // A guaranteed scramble skips the height window and ray checks, but still needs a
            // valid direction.
            HangTargetObject = ActiveLedgeTrigger.m_hangPosition;
            return true;
        }

        //Get the approximate height of the lead cast intersection & compare to the window threshold for a valid hang
        float height = Mathf.Abs(m_charCtrl.LeadingGroundedInfo.point.y - ActiveLedgeTrigger.m_hangPosition.position.y);
        // Requires falling, a hang position within the window height of the leading ground hit,
        // and the leading ray grounded while the trailing ray is not.
        bool shouldLedgeLand = IsFalling && height < m_ledgeLandWindowHeight && !m_charCtrl.LeadingUngrounded && m_charCtrl.TrailingUngrounded;
        if (shouldLedgeLand)
        {
            // HangTargetObject is written only on success. A failed check leaves it unchanged.
            HangTargetObject = ActiveLedgeTrigger.m_hangPosition;
        }
        return shouldLedgeLand;
    }

    /// <summary>
    /// If running onto a ledge, do it without an early standing up
    /// </summary>
    protected override UnityEngine.Vector3 MotionBrinkReference
    {
        get
        {
            // The brink is measured from the leading ray's origin.
            return m_charCtrl.LeadingRay.origin;
        }
    }

    /// <summary>
    /// Check for things we can calculate landing/falling from here
    /// </summary>
    /// <param name="hit"></param>
    protected override void OnActorControllerHit(ActorControllerHit hit)
    {
        base.OnActorControllerHit(hit);

        // If we're landing, adjust the vault animation by using landing pos (not foot) and calc delta elevation
        if (m_anim.GetBool(PARAM_LAND))
        {
            // Elevation gained since the jump start, clamped to 0..max and then normalised. 0.6 up
            // with a max of 1.2 gives 0.5, and landing below the start gives 0.
            float deltaElevation = Mathf.Clamp(transform.position.y - m_initialJumpPos.y, 0, m_maxMotionJumpElevation);
            m_anim.SetFloat(PARAM_DELTA_ELEV, deltaElevation / m_maxMotionJumpElevation);
        }
    }

    /// <summary>
    /// Set the upright water rotation
    /// </summary>
    public override void SetUprightWaterRotation(float typeSpeed, bool treading = false)
    {
        if (!treading)
        {
            // When not treading, the swim rotation is set directly from fixed angles at the
            // navigation speed scaled by typeSpeed. Treading defers to the base.
            SetSwimRotation(270.0f, 90.0f, 0.0f, UnityEngine.Vector3.up, m_swimNavigationLerpSpeed * typeSpeed, treading, false);
        }
        else
        {
            base.SetUprightWaterRotation(typeSpeed, treading);
        }
    }

    /// <summary>
    /// Override to calculate x value swimming angle
    /// </summary>
    /// <param name="stickAngle"></param>
    /// <param name="horzValue"></param>
    /// <param name="vertValue"></param>
    /// <returns>X angle</returns>
    protected override void GetSwimHeading(float stickAngle, float horzValue, float vertValue, ref float xAngle, ref float yAngle, ref float zAngle)
    {
        // Maps the stick angle into x by input quadrant. Positive horizontal with non-negative
        // vertical turns 30 into 330. Zero horizontal with zero vertical falls to the last branch,
        // and zero horizontal picks the 270/180 facing.
        if (horzValue > 0 && vertValue >= 0)
        {
            xAngle = 360 - stickAngle;
        }
        else if (horzValue >= 0 && vertValue < 0)
        {
            xAngle = -stickAngle;
        }
        else if (horzValue <= 0 && vertValue > 0)
        {
            xAngle = stickAngle + 180.0f;
        }
        else
        {
            xAngle = stickAngle - 180.0f;
        }

        yAngle = horzValue > 0 ? 90.0f : 270.0f;
        zAngle = horzValue > 0 ? 0.0f : 180.0f;
    }

    /// <summary>
    /// Get vector based on forward/backward rotation
    /// </summary>
    public override UnityEngine.Vector3 SwimVector
    {
        get
        {
            return transform.forward;
        }
    }

    /// <summary>
    /// Get vector based on upright swimming
    /// </summary>
    protected override UnityEngine.Vector3 UprightSwimVector
    {
        get
        {
            return UnityEngine.Vector3.right;
        }
    }

    /// <summary>
    /// Core vector to base rotation nudging vectors
    /// </summary>
    protected override UnityEngine.Vector3 RotationNudgeVector
    {
        get
        {
            return transform.up;
        }
    }

    /// <summary>
    /// Switch to enable/disable sitting
    /// </summary>
    public bool AllowSitting
    {
        get
        {
            // Reads false in wind even when enabled. The setter stores only the raw flag.
            return m_allowSitting && !InWind;
        }
        set
        {
            m_allowSitting = value;
            // Null before Start. Setting the flag earlier only stores it.
            if (m_sitTimer != null)
            {
                if (m_allowSitting)
                {
                    m_sitTimer.StartTiming();
                }
                else
                {
                    m_sitTimer.StopTiming();
                }
            }
        }
    }

    /// <summary>
    /// Toggle sitting triggered by player input
    /// </summary>
    public void ToggleSit()
    {
        if (!AllowSitting) { return; }

        // Flips against IsSitting and also stops the idle sit timer.
        SetAnimFlag(PARAM_SIT, !IsSitting);
        m_sitTimer.StopTiming();
    }

    /// <summary>
    /// Start sit timer using desired time to elapse
    /// </summary>
    public void StartSitTimer()
    {
        // Zero or negative TimeToSit leaves the timer untouched and disables automatic sitting.
        if (TimeToSit > 0)
        {
            // Apply variance if any (needs +/- so apply twice)
            float randVar = UnityEngine.Random.value * TimeToSit * m_timeToSitVariance * 2;
            // Uniform in TimeToSit × (1 ± variance). A random value of 0.5 with 10 s and 0.25
            // gives 7.5 + 2.5 = 10 s.
            m_actualTimeToSit = TimeToSit * (1.0f - m_timeToSitVariance) + randVar;
            m_sitTimer.StartTiming();
        }
    }

    /// <summary>
    /// Is it time to sit since idle
    /// </summary>
    /// <returns>True if time has elapsed to sit</returns>
    public bool IsTimeToSit()
    {
        return TimeToSit > 0 && m_sitTimer.IsRunElapsed(m_actualTimeToSit);
    }

    /// <summary>
    /// Time in seconds before sitting when idle
    /// </summary>
    public float TimeToSit { get; set; }
    /// <summary>
    /// Is player sitting currently
    /// </summary>
    public bool IsSitting { get; set; }
    /// <summary>
    /// Is player attacking right now
    /// </summary>
    public bool IsAttacking { get; set; }
    /// <summary>
    /// Is quadruped intimidating currently
    /// </summary>
    public bool IsIntimidating { get; set; }
    /// <summary>
    /// Get the head look at point if any
    /// </summary>
    public UnityEngine.Vector3 LookAtPoint { get; set; }
    /// <summary>
    /// Is quadruped looking towards a specific point in world space
    /// </summary>
    public bool IsLooking { get; set; }
    /// <summary>
    /// Is bone looking being used, and is the look at point valid
    /// </summary>
    public bool ShouldLookAtPoint
    {
        get
        {
            // Vector3.zero doubles as no target, so a point exactly at the world origin is never
            // looked at.
            return !ProhibitLooking && !LookAtPoint.Equals(UnityEngine.Vector3.zero);
        }
    }
    /// <summary>
    /// Hard switch to disallow looking (ex: ragdoll or igc state)
    /// </summary>
    public bool ProhibitLooking { get; set; }

    /// <summary>
    /// Update the final quadruped bone look rotation
    /// </summary>
    private void UpdateManualLookAtPoint()
    {
        // With no look bone or a zero-length frame, the bone keeps its animated pose.
        if (m_lookBone == null || UnityEngine.Time.deltaTime <= 0) { return; }

        UnityEngine.Quaternion curTargetRot = UnityEngine.Quaternion.identity;
        if (ShouldLookAtPoint)
        {
            m_lookPoint = LookAtPoint;
            // The target is flattened onto the bone's z, so the look stays in the x-y plane.
            m_lookPoint.z = m_lookBone.position.z;
            UnityEngine.Vector3 lookAtDir = m_lookBone.position - m_lookPoint;
            // The look direction points from the target to the bone. The bone's right axis is
            // turned onto it, leaving its -right axis facing the target.
            UnityEngine.Vector3 lookAxis = m_lookBone.InverseTransformDirection(m_lookBone.right);
            UnityEngine.Vector3 lookConst = m_lookBone.InverseTransformDirection(lookAtDir.normalized);
            UnityEngine.Quaternion constraintDelta = UnityEngine.Quaternion.FromToRotation(lookAxis, lookConst);

            // Constrain rotation
            curTargetRot = UnityEngine.Quaternion.RotateTowards(m_lookBone.localRotation, constraintDelta, m_maxLookAngle);
            IsLooking = true;
        }
        else
        {
            // With no target, the smoothed rotation eases back to the animated pose.
            curTargetRot = m_lookBone.localRotation;
            IsLooking = false;
        }

        float masterSpeed = (IsInTurnState() ? m_masterLookSpeedTurnMult : 1.0f) * m_masterLookSpeed;
        // The slerp factor is deltaTime × speed. At 60 fps with 4, about 0.067 of the gap closes
        // per frame; in a turn, about 0.33.
        m_qCurrentLookRotation = UnityEngine.Quaternion.Slerp(m_qCurrentLookRotation, curTargetRot, UnityEngine.Time.deltaTime * masterSpeed);
        // The bone is written only when MathUtils accepts the rotation. Otherwise the animated
        // pose stands for this frame.
        if (MathUtils.IsValidRotation(ref m_qCurrentLookRotation))
        {
            m_lookBone.localRotation = m_qCurrentLookRotation;
        }
    }

    /// <summary>
    /// Update the final position of the head look at point (to account for looking above the horizon of our head)
    /// </summary>
    protected void UpdateLookAtPoints()
    {
        LookAtPoint lPoint = null;
        float lookWeight = GetLookAtPointWeight(ref lPoint);
        if (IsLookingAtPoint && m_lookBone != null)
        {
            if (lookWeight > 10000)
            {
                Logging.Log("Warning as errors puffs!", false);
            }
            UnityEngine.Vector3 lookAtPos = lPoint.GetFocusPosition();

            // main vector
            float xDif = Mathf.Abs(lookAtPos.x - m_lookBone.position.x);

            // dif vector
            UnityEngine.Vector3 lookDif = -m_lookBone.right;
            // angle dif
            float radiansX = UnityEngine.Vector3.Angle(lookDif, transform.forward) * Mathf.Deg2Rad;
            // pt on main vector
            float pushUpDist = xDif * Mathf.Tan(radiansX);

            // The drop is x gap × tan(angle between -right and forward); a gap of 2 at 45° places
            // the point 2 below the bone. Weight 1 keeps the real target and 0 keeps the lowered
            // point.
            UnityEngine.Vector3 pushedUpPt = lookAtPos;
            pushedUpPt.y = m_lookBone.position.y - pushUpDist;
            LookAtPoint = UnityEngine.Vector3.Lerp(pushedUpPt, lookAtPos, lookWeight);
        }
        else if (InputProxy == null || !InputProxy.IsAI())
        {
            LookAtPoint = UnityEngine.Vector3.zero;
        }
    }

    /// <summary>
    /// Are we in hind fall state
    /// </summary>
    /// <returns>True if in fall state on hinds</returns>
    public bool IsInHindFallState()
    {
        return m_currentAnimState.nameHash == m_hindFallState;
    }

    /// <summary>
    /// Are we in any jump fall state
    /// </summary>
    /// <returns>True if in fall state</returns>
    public override bool IsInJumpFallState()
    {
        return base.IsInJumpFallState() || IsInHindFallState();
    }

    /// <summary>
    /// Are we in any jump land state
    /// </summary>
    /// <returns>True if in land state</returns>
    public override bool IsInJumpLandState()
    {
        return base.IsInJumpLandState() || m_currentAnimState.nameHash == m_hindLandState;
    }

    /// <summary>
    /// Test approximated footfall location for audio hit
    /// </summary>
    /// <param name="footPosition"></param>
    /// <returns></returns>
    public virtual void TestFootfall(UnityEngine.Vector3 footPosition)
    {
        // Catch for anim clips requiring step events during deaths (check prime state)
        if (!m_anim)
        {
            return;
        }

        // Casts 1 unit down, ignoring characters. The flag is reset first so a miss reads as
        // invalid; check IsValidfootfall before using GetFootfallHit.
        UnityEngine.Ray stepCast = new UnityEngine.Ray(footPosition, UnityEngine.Vector3.down);
        m_rayHitValid = false;
        if (UnityEngine.Physics.Raycast(stepCast, out m_hitInfo, 1.0f, PhysicsUtils.IgnoreCharactersMask))
        {
            m_rayHitValid = true;
        }
    }

    /// <summary>
    /// Ray hit valid
    /// </summary>
    /// <returns>True if the ray was valid last footfall check</returns>
    public bool IsValidfootfall()
    {
        return m_rayHitValid;
    }

    /// <summary>
    /// Hit result of raycast
    /// </summary>
    /// <returns>RaycastHit of player for last footfall test</returns>
    public RaycastHit GetFootfallHit()
    {
        return m_hitInfo;
    }

    /// <summary>
    /// Get footfall bone ref
    /// </summary>
    /// <param name="paramName"></param>
    /// <returns>Animation bone related to input param</returns>
    public UnityEngine.Transform GetFootfallBone(string paramName)
    {
        // Unknown event names return null, as does an unassigned bone.
        switch (paramName)
        {
            case EVENT_FOOTFALL_BACK_LEFT:
                return m_hindLeftBone;
            case EVENT_FOOTFALL_BACK_RIGHT:
                return m_hindRightBone;
            case EVENT_FOOTFALL_FRONT_LEFT:
                return m_frontLeftBone;
            case EVENT_FOOTFALL_FRONT_RIGHT:
                return m_frontRightBone;
            default:
                return null;
        }
    }

    /// <summary>
    /// Ragdoll enemy that is being gored
    /// </summary>
    public GameObject MouthRagdollObject
    {
        get
        {
            return m_mouthRagdollObject;
        }

        set
        {
            m_mouthRagdollObject = value;
            if (m_ragdollMouthAttachBone != null)
            {
                // Captures the mouth bone position at assignment time, including when cleared to
                // null.
                m_ragdollObjectOffset = m_ragdollMouthAttachBone.position;
            }
        }
    }

    /// <summary>
    /// Did we actually attach to the mouth or not
    /// </summary>
    public bool MouthRagdollIsAttached
    {
        get
        {
            return m_mouthRagdollIsAttached;
        }

        set
        {
            m_mouthRagdollIsAttached = value;

            // Clear out the attachment (so there is no abrupt stop)
            if (m_ragdollMouthAttachment != null)
            {
                FixedJoint fj = m_ragdollMouthAttachment.GetComponent<FixedJoint>();
                if (fj != null)
                {
                    // Any assignment, true or false, removes the joint. connectedBody is cleared
                    // first because Destroy takes effect only at the end of the frame.
                    fj.connectedBody = null;
                    Destroy(fj);
                }
            }
        }
    }

    /// <summary>
    /// Get the bone on the ragdoll to attach to when gored
    /// </summary>
    public void GetRagdollMouthAttachment()
    {
        // If either is missing, the previous attachment is kept.
        if (MouthRagdollObject == null || m_ragdollMouthAttachBone == null) { return; }

        // Reset first, so a ragdoll with no joints leaves no attachment and the Ragdoll properties
        // fall back to their defaults.
        m_ragdollMouthAttachment = null;
        // Squared distances are compared. Starting at the max value means the first joint always
        // qualifies.
        float closestDist = float.MaxValue;
        UnityEngine.Joint[] ragJoints = MouthRagdollObject.GetComponentsInChildren<UnityEngine.Joint>();
        foreach (UnityEngine.Joint j in ragJoints)
        {
            UnityEngine.Vector3 fromVec = j.transform.position - m_ragdollMouthAttachBone.position;
            float distSqr = fromVec.sqrMagnitude;
            if (distSqr < closestDist)
            {
                closestDist = distSqr;
                m_ragdollMouthAttachment = j.transform;
            }
        }
    }

    /// <summary>
    /// Calc relative offset from the bone to the root
    /// </summary>
    public UnityEngine.Vector3 RagdollBoneOffset
    {
        get
        {
            if (m_ragdollMouthAttachBone == null) { return UnityEngine.Vector3.zero; }
            return m_ragdollMouthAttachBone.position - transform.position;
        }
    }

    /// <summary>
    /// Get this ragdoll attachment to use
    /// </summary>
    public UnityEngine.Vector3 BestRagdollPosition
    {
        get
        {
            return m_ragdollMouthAttachment == null ? UnityEngine.Vector3.zero : m_ragdollMouthAttachment.position;
        }
    }

    /// <summary>
    /// Get the vector to the ragdoll from the mouth
    /// </summary>
    public UnityEngine.Vector3 RagdollToMouth
    {
        get
        {
            if (m_ragdollMouthAttachment == null || m_ragdollMouthAttachBone == null) { return UnityEngine.Vector3.zero; }
            // The mouth reference is pulled back along forward, so a ragdoll exactly at the mouth
            // gives forward × 0.25 with the default.
            return BestRagdollPosition - (m_ragdollMouthAttachBone.position - transform.forward * m_ragdollBackwardRange);
        }
    }

    /// <summary>
    /// Horizontal distance between ragdoll and mouth
    /// </summary>
    public float RagdollToMouthDistanceX
    {
        get
        {
            // MaxValue with no attachment, so range checks against it fail.
            if (m_ragdollMouthAttachment == null || m_ragdollMouthAttachBone == null) { return float.MaxValue; }
            return Mathf.Abs(BestRagdollPosition.x - m_ragdollMouthAttachBone.position.x);
        }
    }

    public float RagdollToMouthDistanceY
    {
        get
        {
            if (m_ragdollMouthAttachment == null || m_ragdollMouthAttachBone == null) { return float.MaxValue; }
            return Mathf.Abs(BestRagdollPosition.y - m_ragdollMouthAttachBone.position.y);
        }
    }

    /// <summary>
    /// Is the ragdoll below the mouth when being gored (used as an initial/final state)
    /// </summary>
    public bool RagdollIsBelowMouth
    {
        get
        {
            // False with no attachment, which also makes AttachRagdollToMouth do nothing.
            if (m_ragdollMouthAttachment == null || m_ragdollMouthAttachBone == null) { return false; }
            return BestRagdollPosition.y < m_ragdollMouthAttachBone.position.y;
        }
    }

    /// <summary>
    /// Called on mono destroy
    /// </summary>
    protected override void OnDestroy()
    {
        //Clean up jaw rb
        if (m_jawRigidbody != null)
        {
            // The jaw body lives under the dynamic objects container, not under this object, so it
            // is not destroyed with it and must be removed here.
            UnityEngine.Object.Destroy(m_jawRigidbody.gameObject);
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Do gore attachment
    /// </summary>
    public void AttachRagdollToMouth()
    {
        // Attaches only while the chosen ragdoll bone is below the mouth.
        // GetRagdollMouthAttachment must have picked that bone first.
        if (RagdollIsBelowMouth)
        {
            //Check if fixed joint is already added, otherwise, continue with gore set-up
            FixedJoint fj = m_ragdollMouthAttachment.GetComponent<FixedJoint>();
            // An existing joint means the ragdoll is already attached, and nothing is rebuilt.
            if (fj == null)
            {
                //Check for double gore which might destroy existing jaw rb, recreate again
                if (m_jawRigidbody != null)
                {
                    Destroy(m_jawRigidbody.gameObject);
                }

                GameObject dynContainer = GamestateManager.Instance.DynamicObjectsContainer;
                GameObject jawGo = new GameObject();
                jawGo.name = "Bear jaw rigidbody temp object";
                // Kept outside this hierarchy, so Update has to drive its position to follow the
                // mouth bone.
                jawGo.transform.parent = dynContainer.transform;
                Rigidbody jawRb = jawGo.AddComponent<Rigidbody>();
                // Kinematic and without gravity, so the joint follows the position set each frame
                // rather than simulated physics.
                jawRb.isKinematic = true;
                jawRb.useGravity = false;
                jawGo.transform.position = m_ragdollMouthAttachment.position;
                m_jawRigidbody = jawRb;

                //Create joint gore-attachment
                fj = m_ragdollMouthAttachment.gameObject.AddComponent<FixedJoint>();
                fj.connectedBody = m_jawRigidbody;
            }
        }
    }

    public void OnDrawGizmosSelected()
    {
        UnityEngine.Gizmos.color = UnityEngine.Color.yellow;
        // Drawn only while looking. m_lookPoint holds the last flattened target.
        if (IsLooking) { UnityEngine.Gizmos.DrawWireSphere(m_lookPoint, DEADZONE_H); }
    }
}
