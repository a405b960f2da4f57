using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(VelocityAggregate))]
public class ActorController : MonoBehaviour, IDebugInfoPublisher
{
    /// <summary>
    /// Test radius is shrunk to 99% so merely touching a surface is not a violation.
    /// </summary>
    public const float CAPSULE_VALIDITY_PCT = 0.99f;
    /// <summary>
    /// About cos 30 degrees.
    /// </summary>
    public static float VERTICAL_COLLISION_DOT = 0.866f; // roughly 30 degrees marging
    public static string IGNORE_COLLISION_LAYER = "Unidirectional";

	// ====== Collision detection properties
	// percentage of the capsule diameter to use for ray cast distance checks
	// when doing motion validation
	public float m_skinWidthPct = 0.1f;

	// maximum angle that the character can climb
	public float m_slopeLimit = 35.0f;

	// maximum world height that the character can step up
	public float m_stepHeight = 0.25f;

	public StepHeightReference m_stepRef;

    // how far should the downward test look for ground while locked on
    public float m_downwardTestHeight = 0.5f;

	// how far should the down ray content bottom of the player
	public float m_downwardTestDistance = 0.6f;

	// forward offset of the center down ray
	public float m_detectOffsetCenter;

	// forward and backward ray offset from character (useful for high speeds)
	// lead ray will be accessible under the leading edge, and trailing under the trailing edge
	public float m_detectOffsetLeading;
	public float m_detectOffsetTrailing;

    // should motion checks be done in both center and leading/trailing ends (or just center)
    public bool m_uniqueLeadTrailRaycasts;

    // controls whether the inner capsule should be checked for intersections (general collisions)
    public bool m_reportIntersections;

    // allow controller to hold character onto the ground (rather than only handle motion up)
	protected bool m_snapToGround = true;
	
	// if true, will only slide if movement below a threshold is happening
	public bool m_variableSpeedSlideCheck;

    // if true, use rigidbody controls (rel coords) for position effects
    public bool m_useRigidBodyPositioning;

	// force applied along the slide direction when corner sliding
	public float m_slidingForce = 2.0f;

	// magnitude under which sliding occurs
	public float m_slideThreshold = 1.0f;

	// magnitude amount that the collider can sink into the sliding ground
	// without losing grounding
	public float m_slideSnapDistance = 0.1f;

	// speed at which to float along wall if unsupported
	public float m_wallSlideForce = 10.0f;

	// reduces contribution of movement motion factor
	public float m_allowedMotionFactor = 0.5f;
	
	// ages absolute minimum move distance below which we consider
	// our move doesn't count (ie. < 0.0001 it's not moving)
	public float m_minimumMoveDistance = 0.001f;

	// if true, move motion is validated before actual update to character
	// validate motion tests the attempted move direction and makes sure there
	// aren't collision violations
	protected bool m_validateMotion;

	// size of the inner capsule (percentage of original size)
	// used to detect if character is too deeply penetrated into other objects
	// (perhaps because of motion validation failing?)
	public float m_intersectRadiusFactor = 0.9f;

	// bottom of capsule representation for Gizmos
	public float m_oblongBottomDetection = 0.05f;
	
	// how high on a capsule can top collision with be considered "top collision"
	public float m_topCollisionRadiusRatio = 0.75f;

	// track historic collision points
	protected Vector3 m_motionCollisionPtH;
	protected Vector3 m_motionCollisionPtV;
	protected Vector3 m_slidingCollisionPt;

    // whether to act on bottom collisions
    public bool m_snapToGroundOnly;

	// ====== Potential cached components
	protected CapsuleCollider m_collider;
	protected Rigidbody m_rigidBody;
	protected Animator m_anim;
	protected VelocityAggregate m_velocity;
	protected Transform m_transform;

	// initial stats on the collider
	protected float m_initialRadius;
	protected float m_initialHeight;
	protected Vector3 m_initialCenter;

	// ====== Tracking values
	// whether controller checks are bypassed
	protected bool m_bypass;
	
	// whether the center down test found ground
	protected bool m_centerGrounded = true;
	
	// the accumulated amount msot frames attempted to move this actor
	protected Vector3 m_accumulatedAttemptedMove = Vector3.zero;

	// gravity, backup and sliding settings
	public bool m_useGravity = true;
	public float m_gravityStrength = 1.0f;
	public float m_startupGravityDelay = 0.2f;
	public bool m_doBackupCollisionCheck = true;
	public float m_minSlideCheckSpeed = 1.0f;
	public float m_maxSlideCheckSpeed = 3.0f;
	public float m_maxSlideCheckPct = 0.75f;
	public bool m_uprightIsAxisAligned = true;
	public float m_axisAlignSlerpSpeed = 7.0f;

	// the last non-corner slide velocity (smoothed)
	protected Vector3 m_lastNonCornerSlideVelocity = Vector3.zero;

	// output raycasts
	protected Ray m_downRay;
	protected Ray m_variableRay;
    protected Ray m_transformRay;
	protected Ray m_leadingRay;
	protected Ray m_trailingRay;
	protected Ray m_leadingCapsuleRay;
	protected Ray m_trailingCapsuleRay;
	protected RaycastHit m_downHitInfo;
	protected RaycastHit m_variableHitInfo;
	protected RaycastHit m_leadingHitInfo;
	protected RaycastHit m_trailingHitInfo;
	protected RaycastHit m_leadingEdgeHitInfo;
	protected RaycastHit m_trailingEdgeHitInfo;

    // distance used for the leading and trailing edge tests
    protected float m_edgeTestDistance;

    // actual distance used for down test
	protected float m_actualDownwardTestDistance;


	// if true, root motion will be adjusted based on slope angle (used for climbing)
	protected bool m_doRootMotionAngleAdjust;
	protected float m_lastVerticalVelocityMove;

	protected bool m_willUseGravity;

	protected Vector3 m_lastValidPosition;

    protected bool m_capsuleViolated;

	
	// parenting container (in case parenting to platforms is used)
	protected bool m_isParented;
	protected Transform m_originalParent;
	
	// track whether the actor controller is a player
	protected bool m_isPlayer;
	protected float m_desiredVerticalVelocity;
	
	protected float m_maxSlopeDeltaV;

    // track the end position points manually since the capsule seems inaccurate
    protected Vector3 m_capPoint1;
    protected Vector3 m_capPoint2;

    public bool UseRootMotionLowPassFiltering { get; set; }

    // whether to use the capsule's up for calculation, or the world's up
    public bool m_orientsToTerrain = false;

    // draws the last valid (non-penetrating) position in the gizmos
    public bool m_displayLastValid;

	
	public bool IsDynamic
	{
		get { return m_isDynamic; }
		set
		{
			m_isDynamic = value;
			// Dynamic means Unity physics moves the body; kinematic otherwise.
			m_rigidBody.isKinematic = !m_isDynamic;
		}
	}
	
	protected bool m_isDynamic;
	
    private UIManager m_observedUiManager;

	private void Awake()
	{
		// cache required components
		m_collider = GetComponent<CapsuleCollider>();
		m_rigidBody = GetComponent<Rigidbody>();
		m_anim = GetComponent<Animator>();
		m_velocity = GetComponent<VelocityAggregate>();
		m_transform = transform;
		
		Player whichPlayer = GetComponent<Player>();
		m_isPlayer = whichPlayer != null;

        CollisionMask = PhysicsUtils.IgnoreCharactersMask;

		if (m_rigidBody)
		{
			// Kinematic with frozen rotation: this controller moves the body by position, not by
			// forces.
			m_rigidBody.isKinematic = true;
            m_rigidBody.constraints = RigidbodyConstraints.FreezeRotation;
		} 

        m_observedUiManager = Game.AcquireComponent<UIManager>();
	}

	protected virtual void Start()
	{
		// cache the original parent,
		m_originalParent = m_transform.parent;

		// cache the layer name
		m_originalLayerName = LayerMask.LayerToName(gameObject.layer);
		
		m_lastVerticalVelocityMove = 0f;

		// set default states
		SnapToGround = true;
		CheckSliding = true;
		DoMotionValidation = true;
		Bypass = false;
		UseSlopeLimit = true;
		ReportBottomCollision = true;
		UseReflectiveSliding = false;
		GroundCheckModifier = 1.0f;
		IgnoreBackupCheck = false;
		AdjustRootMotionByAngle = true;
		BypassAxisAlignment = false;
		// Computed after GroundCheckModifier is set so the first frame uses the right distance.
		m_actualDownwardTestDistance = m_downwardTestDistance * GroundCheckModifier;
		
		OverrideGravity = -1f;
		m_willUseGravity = false;
		m_gravityTimer.StartTiming();
		
		m_velocity.m_useFixedUpdates = false;
		
		m_ignoreList.Clear();

		ResetGrounding();
		TotalGroundedFrameCount = 0;

		// cache initial settings
		if (m_collider != null)
		{
			// Captured after Awake and the defaults; ResetCollider returns to these values.
			m_initialRadius = m_collider.radius;
			m_initialHeight = m_collider.height;
			m_initialCenter = m_collider.center;
		}

	}

    // reset the collider to whatever it was at startup
	public void ResetCollider()
	{
		m_collider.radius = m_initialRadius;
		m_collider.height = m_initialHeight;
		m_collider.center = m_initialCenter;
	}

    protected void SetPosition(Vector3 pos)
    {
        if (m_useRigidBodyPositioning && m_rigidBody != null)
            m_rigidBody.position = pos;
        else
            m_transform.position = pos;
    }

    protected Vector3 GetPosition()
    {
        if (m_useRigidBodyPositioning && m_rigidBody != null)
            return m_rigidBody.position;

        return m_transform.position;
    }

    protected void AddToPosition(Vector3 pos)
    {
        if (m_useRigidBodyPositioning && m_rigidBody != null)
            m_rigidBody.position += pos;
        else
            m_transform.position += pos;
    }

    public float InitialRadius
    {
        get
        {
            return m_initialRadius;
        }
    }

    public float InitialHeight
    {
        get
        {
            return m_initialHeight;
        }
    }


    public Vector3 InitialCenter
    {
        get
        {
            return m_initialCenter;
        }
    }

    public int CollisionMask { get; set; }
	
	private void OnEnable()
	{
		// only start counting grounded time if we just enabled
		DeferGrounding();
	}
	
	public bool AllowRootRotation { get; set; }

	public MathUtils.AxisDirection AxisDirection
	{
		get { return (MathUtils.AxisDirection)m_collider.direction; }
	}

    public void ReportDebugInfo(DebugInfo dbg)
    {
        dbg.AddField("Parent", m_transform.parent == null ? "None" : m_transform.parent.name);
        dbg.AddField("Bypassed", Bypass, Color.cyan, false);

        dbg.AddField("Using Gravity", UseGravity);
        dbg.AddField("Desired Vel Y", m_desiredVerticalVelocity, 2);
        dbg.AddField("Snap To Ground", SnapToGround);
        dbg.AddField("Is Grounded", IsGrounded);
        dbg.AddField("Check Sliding", CheckSliding);
        dbg.AddField("Motion Validation", DoMotionValidation);
        dbg.AddField("Report Bottom Collision", ReportBottomCollision);
        dbg.AddField("Ignore Backup Check", IgnoreBackupCheck);
        dbg.AddField("Use Slope Limit", UseSlopeLimit);

        if (m_downHitInfo.transform != null)
            dbg.AddField("Last Grounded Surface", m_downHitInfo.transform.name);
    }

    // if true, controller bypasses checks on moving
	public bool Bypass
	{
		get
		{
			return m_bypass;
		}
		set
		{
			// Any set, true or false, ends a corner slide.
			IsCornerSliding = false;

			if (value)
			{
				if (!m_bypass)
				{
					// clear any vertical velocity, otherwise bypass and unbypass at high height 
					// resumes at previous vertical velocity
					m_desiredVerticalVelocity = 0f;

                    // Layer swap and velocity clear happen only when entering bypass, not when
                    // re-setting true.
                    gameObject.layer = LayerMask.NameToLayer("IgnoreCollision");
				}
			} 
			else
			{
				// Leaving bypass assumes ground until the next test says otherwise.
				m_centerGrounded = true;

                // The original layer is cached in Start; before that the name is empty and the
                // layer is left alone.
                if (m_originalLayerName.Length > 0)
                    gameObject.layer = LayerMask.NameToLayer(m_originalLayerName);
			}
			
			m_bypass = value;

            if (EventLogger.Instance.Enabled)
                EventLogger.Instance.Log(EventLogger.EventType.CharCtrl, gameObject, "CharCtrl Bypass Set to " + m_bypass);
		}
	}
	
	public void DeferGrounding()
	{
		ResetGrounding();
		m_gravityTimer.StartTiming();
	}

    private void OnDestroy()
    {
        // The required rigidbody and collider go with this component.
        Destroy(m_rigidBody);
        Destroy(m_collider);
    }

	public void CancelGravityTimer()
	{
		m_gravityTimer.StopTiming();
	}

	protected string m_originalLayerName = string.Empty;

    /// <summary>
    /// This chain does the following:
    /// 
    /// Calculates vertical movement if gravity is in use (desired vertical velocity)
    /// Tests for ground contact
    /// Calculates upward motion contributions
    /// Validates both horizontal and vertical contributions
    /// Applies resulting motion
    /// Cancels accumulated motion
    /// Snaps character to ground
    /// Validates position is ok
    /// Caches last valid (non-penetrating) position
    /// </summary>
	private void Update()
	{
        // While the UI insight plays the controller does nothing at all, including axis alignment.
        if (m_observedUiManager != null && m_observedUiManager.InsightPlaying)
            return;

		AxisAlignCapsule();
		
		// if gravity delay has elapsed, set gravity flag
		// this allows objects to hang a while without falling
		//  or avoids a race condition of actor absolutely needing
		//  to be on ground when starting this script
		if (m_gravityTimer.IsRunElapsed(m_startupGravityDelay))
		{
			// Gravity stays off until the startup delay elapses, so an actor placed slightly above
			// ground does not drop at once.
			m_willUseGravity = m_useGravity;
			CancelGravityTimer();
		}

	    CalculateDownwardCheckDistance();
		// Bypassed and dynamic actors still refresh the check distance and rays, so queries stay
		// current.
		CreateDetectionRays();
		
		// if currently disabled, get out
		// if dynamic, all of this is handled by Unity physics
		if (Bypass || IsDynamic)
			return;

		Vector3 vertical_move = Vector3.zero;
		
		// apply velocity due to gravity
		if (UseGravity)
		{
			// uses a verlet integration
			m_desiredVerticalVelocity += (Gravity.y * Time.deltaTime * 0.5f);
			// Velocity got half a frame of gravity just above and gets the other half below, so
			// this move uses the mid-frame velocity. With gravity -9.81 and a 0.02 s frame from
			// rest, velocity becomes -0.0981, the move is about -0.00196, and the frame ends at
			// -0.1962.
			vertical_move = Vector3.up * m_desiredVerticalVelocity * Time.deltaTime;
			m_desiredVerticalVelocity += (Gravity.y * Time.deltaTime * 0.5f);
		}

		// remember last vertical velocity so ground contact test can take that
		//  into account
		m_lastVerticalVelocityMove = vertical_move.y;

		// to prevent snap to ground from flipping (wonky center center center), cache previous state
		// from frame to frame (and not as part of the update function)
		bool wasCenterGrounded = !m_centerGrounded;
        bool wasVariableUngrounded = VariableUngrounded;

		bool centerUngrounded = !Physics.Raycast(m_downRay, out m_downHitInfo, m_actualDownwardTestDistance, CollisionMask);
	    VariableUngrounded =    !Physics.Raycast(m_variableRay, out m_variableHitInfo, m_actualDownwardTestDistance, CollisionMask);
        LeadingCapsuleUngrounded =    !Physics.Raycast(m_leadingCapsuleRay, out m_leadingEdgeHitInfo, m_edgeTestDistance, CollisionMask);
        TrailingCapsuleUngrounded =    !Physics.Raycast(m_trailingCapsuleRay, out m_trailingEdgeHitInfo, m_edgeTestDistance, CollisionMask);

        if (m_uniqueLeadTrailRaycasts)
        {
            LeadingUngrounded =    !Physics.Raycast(m_leadingRay, out m_leadingHitInfo, m_edgeTestDistance, CollisionMask);
            TrailingUngrounded =   !Physics.Raycast(m_trailingRay, out m_trailingHitInfo, m_edgeTestDistance, CollisionMask);
        }
        else
        {
            LeadingUngrounded = this.LeadingCapsuleUngrounded;
            m_leadingHitInfo = m_leadingEdgeHitInfo;

            TrailingUngrounded = this.TrailingCapsuleUngrounded;
            m_trailingHitInfo = m_trailingEdgeHitInfo;
        }

        // Counts consecutive frames where the center and both capsule edge rays hit ground. Any
        // miss resets the count to zero. A hit steeper than the slope limit neither counts nor
        // resets, and with UseSlopeLimit off no frame ever counts.
        if (!centerUngrounded && !this.LeadingCapsuleUngrounded && !TrailingCapsuleUngrounded)
        {
            float leadingAngle = Vector3.Angle(m_leadingEdgeHitInfo.normal, Vector3.up);
            float trailingAngle = Vector3.Angle(m_trailingEdgeHitInfo.normal, Vector3.up);
            
            if ((leadingAngle < this.SlopeLimit) && (trailingAngle < this.SlopeLimit))
                ++TotalGroundedFrameCount;
        }
        else
            TotalGroundedFrameCount = 0;

		IsCornerSliding = false;
		
		if (CheckSliding && SnapToGround)
        {
			// Corner sliding is recomputed every frame and needs both sliding checks and
			// snap-to-ground.
			IsCornerSliding = ShouldCornerSlide(centerUngrounded);
		}
		
		//  -   default to sliding forward when sliding initiated
		//  -	if center stays grounded but edge is going off ledge, slide 	
		if (CheckSliding)
		{
	        bool edgeTransitioned = false;
            if (VariableSpeedSlideCheck)
            {
                // for dynamic variable ray detection, we are constantly shifting where the old ground is going to be
                edgeTransitioned = (!wasVariableUngrounded && VariableUngrounded);
            }
            else
            {
                // for static ray detection (ground edge is at a fixed spot), we also want to make sure
                // there was actually ground beneath us - don't count transition onto a hole as edge transition
                edgeTransitioned = (!wasCenterGrounded && centerUngrounded);
            }

            // Corner slide start is signalled only on the frame the variable ray loses ground.
            if (edgeTransitioned && !wasVariableUngrounded && VariableUngrounded)
            {
                if (EventLogger.Instance.Enabled)
                    EventLogger.Instance.Log(EventLogger.EventType.CharCtrl, gameObject, "Corner Slide Start");

                SendMessage ("OnActorControllerCornerSlide");
            }
		}

		if (IsCornerSliding)
		{
			UseSlopeLimit = true;
			// Slides toward the end whose capsule-edge ray lost ground.
			CornerSlidingForward = this.LeadingCapsuleUngrounded;
		}
		else
		{
			// Frozen while corner sliding, so callers see the speed from before the slide.
			m_lastNonCornerSlideVelocity = m_velocity.GetSmoothedVelocity();
		}

		bool slidThisFrame = false;
		
		if (UseGravity)
		{
			if ((SnapToGround && IsCornerSliding) || IsFallSliding)
			{
				// do sliding forward/backward
				// slidingSnapDistance represents maximum amount of sink to allow
				// by default 0.1f is OK, but could be a multiplier of regular gravity also
				RaycastHit slide_hit;
				
				Vector3 ctrlP1 = Vector3.zero;
				Vector3 ctrlP2 = Vector3.zero;
				GetCapsulePoints(ref ctrlP1, ref ctrlP2);
				
				Vector3 forwardDir = (CornerSlidingForward) ? transform.forward : -transform.forward;

				Vector3 forwardForce = forwardDir * m_slidingForce * Time.deltaTime;
				
				m_accumulatedAttemptedMove += forwardForce;
				
				// also add the gravity force in
				if (UseGravity)
				{
					m_accumulatedAttemptedMove += vertical_move;
				}
	
				if (Physics.CapsuleCast(ctrlP1, ctrlP2, m_collider.radius, Vector3.down, out slide_hit, m_slideSnapDistance, CollisionMask))
				{
					m_slidingCollisionPt = slide_hit.point;
	
					// reseat on the floor
					float hitPt = m_slidingCollisionPt.y;
					
					float edgeDistance = (CornerSlidingForward) ? m_trailingHitInfo.distance : m_leadingHitInfo.distance;
					
					Vector3 old_pos = GetPosition();
					// Reseats height from the opposite edge ray: hit y plus that ray's distance
					// less the test height. Hit at 2.0 with edge distance 0.55 and height 0.5
					// gives 2.05.
					old_pos.y = hitPt + (edgeDistance - m_downwardTestHeight);
                    SetPosition(old_pos);
					
					// Vertical validation is skipped below, since the reseat already set the
					// height this frame.
					slidThisFrame = true;
				}

				IsFallSliding = false;
			}
			else
			{
				// handle vertical motion
				m_accumulatedAttemptedMove += vertical_move;
			}
		}  // end if UseGravity
		
		// end if UseGravity

		// handle horizontal validation/motion update
		bool do_horz_update = false;
		Vector3 actual_horz_move = Vector3.zero;
		Vector3 horz_move = new Vector3(m_accumulatedAttemptedMove.x, 0f, m_accumulatedAttemptedMove.z);
		// Horizontal and vertical parts are validated separately, each against the minimum
		// distance squared.
		if (horz_move.sqrMagnitude > MathUtils.Square(m_minimumMoveDistance))
		{
			// validate horizontal move - if physics engine won't let us move to the desired position
			// this will attempt to figure out how much allowable movement we can make
			float horz_val_amt = ValidateMove(horz_move, false);
			actual_horz_move = horz_move * horz_val_amt;

            // A negative minimum skips this second threshold only; the check above still compares
            // against its square.
            if (m_minimumMoveDistance < 0 || actual_horz_move.sqrMagnitude > MathUtils.Square(m_minimumMoveDistance))
            {
                do_horz_update = true;
            }
		}


		bool do_vert_update = false;

		// manage vertical move within the larger move
		// and allow for stair stepping based on horizontal collisions
		Vector3 actual_vert_move = Vector3.zero;
		Vector3 vert_move = new Vector3(0f, m_accumulatedAttemptedMove.y, 0f);
        if (!slidThisFrame && vert_move.sqrMagnitude > MathUtils.Square(m_minimumMoveDistance))
        {
			// validate vertical move unless sliding already reseated us this frame
			float vert_val_amt = ValidateMove(vert_move, true);
			actual_vert_move = vert_move * vert_val_amt;
			
			if (actual_vert_move.sqrMagnitude > MathUtils.Square(m_minimumMoveDistance))
			{
				do_vert_update = true;
			}
		}
		
		// handle the motion off of validated moves
		// actually roll all validated update moves together for horizontal and vertical motion
		Vector3 finalMove = Vector3.zero;
		
		if (do_horz_update)
		{
			// The comparison is false for both infinity and NaN, so either goes to the error
			// branch.
			if (Mathf.Abs(actual_horz_move.x) < float.PositiveInfinity)
			{
				finalMove += actual_horz_move;
			}
			else
			{
				Logging.LogError("Infinity horizontal move amount in " + gameObject.name);
			}
		}
		
		if (do_vert_update)
		{
			if (Mathf.Abs(actual_vert_move.y) < float.PositiveInfinity)
			{
				finalMove += actual_vert_move;
			}
			else
			{
				Logging.LogError("Infinity vertical move amount in " + gameObject.name);
			}
		}
		
		// this does the underlying work on updating from the final vertical, horizontal moves
		if (finalMove != Vector3.zero)
		{
            AddToPosition(finalMove);
		}
		
		// after all motion is said and done, see the character needs to snap down to the ground
		DoSnapToGround();
		
		// Moves requested after this point carry into the next Update.
		ClearAccumulatedMotion();
		
		// Order matters. The 0.99 check caches the last valid position only when clear. The inner
		// capsule is smaller, so it can only fail when the 0.99 check also failed, and any restore
		// then uses a position from an earlier frame.
		DoCapsuleValidityCheck();
		CheckInnerCapsuleForIntersections(m_intersectRadiusFactor);

		// for zipline encounters
		if ((m_desiredVerticalVelocity < 0f) && !m_capsuleViolated)
		{
			// The ignore list empties only while falling and not overlapping anything. A one-way
			// platform passed through on the way up is therefore still ignored until the capsule
			// is clear of it.
			m_ignoreList.Clear();
		}
	}

	protected Timer m_gravityTimer = new Timer();
	protected List < Transform > m_ignoreList = new List < Transform > ();
	
	// linking up/down moving platform to a rigidbody makes for simple 
	// automigration with physics
	public void ParentToObject(Transform hitObj)
	{
		if (hitObj != null)
		{
			m_transform.parent = hitObj;
			m_isParented = true;
		}
		else
		{
			// A null object returns the actor to the parent it had at Start.
			m_transform.parent = m_originalParent;
			m_isParented = false;
		}
	}
	
	public void UnparentFromObject()
	{
		// Only players are reparented here; others just lose the parented flag.
		if (m_isPlayer && m_transform.parent != m_originalParent)
		{
			m_transform.parent = m_originalParent;
		}
		
		m_isParented = false;
	}

    // skin width is percentage of total radius that we use for down testing / snap to ground
    public float SkinRadius
    {
        // Radius 0.5 at 10% gives 0.05.
        get { return m_collider.radius * m_skinWidthPct; }
    }

    /// <summary>
    /// Starts a move request, but does not apply motion immediately.  Motion is validated and executed at Update.
    /// You may call multiple Move operations to aggregate the overall move that the character controller is doing
    /// at a given update rate (multiple moves per update), but the net result will all be used for the overall
    /// movement
    /// </summary>
    /// <param name="moveDir"></param>
	public void Move(Vector3 moveDir)
	{
		if (!enabled || Bypass || m_isDynamic) return;
		// Rays are rebuilt on every request so callers reading them between updates see the
		// current pose.
		CreateDetectionRays();
		
		// Each request is compared alone, so many tiny requests are dropped rather than summed.
		if (moveDir.sqrMagnitude < MathUtils.Square(m_minimumMoveDistance))
		{
			return;
		}
		
		m_accumulatedAttemptedMove += moveDir;
	}

    /// <summary>
    /// Clears out any in progress accumulated motion
    /// </summary>
	public void ClearAccumulatedMotion()
    {
		m_accumulatedAttemptedMove = Vector3.zero;
    }
	
	// whether we can rotate
	public bool CanRotateTo(Quaternion desiredRotation)
	{
		// angle is low - no worry about changing characters (like rotation slipping)
		if (Quaternion.Angle(desiredRotation, m_transform.rotation) < 0.25f) return true;
		
		Quaternion initRot = m_transform.rotation;
		
		Vector3 actualPosition = GetPosition();
		
		m_transform.rotation = desiredRotation;
		
		Vector3 p1 = Vector3.zero;
		Vector3 p2 = Vector3.zero;
		GetCapsulePoints(ref p1, ref p2);
		// Only the p2 end sphere is tested. The transform is left at desiredRotation when this
		// returns true.
		if (Physics.CheckSphere(p2, m_collider.radius, CollisionMask))
		{
			m_transform.rotation = initRot;
			SetPosition(actualPosition);
					
			return false;
		}

		return true;
	}
    public int Rotate(Vector3 point, Vector3 axis, float angle)
    {
        Vector3 actualPosition = GetPosition();
        Quaternion initRot = m_transform.rotation;

        m_transform.RotateAround(point, axis, angle);

        // Bypassed actors keep the rotation without any collision test.
        if (Bypass) return 0;

        return CheckRotation(actualPosition, initRot);
    }

    public int Rotate(Quaternion desiredRotation)
    {
        Vector3 actualPosition = GetPosition();
        Quaternion currRotation = m_transform.rotation;

        m_transform.rotation = desiredRotation;

        if (Bypass) return 0;

        return CheckRotation(actualPosition, currRotation);
    }
	
	public int CheckRotation(Vector3 initialPos, Quaternion initialRot)
	{
		Vector3 p1 = Vector3.zero;
		Vector3 p2 = Vector3.zero;
		GetCapsulePoints(ref p1, ref p2);
		
		// Position and rotation are put back on failure. On success the new rotation stays
		// applied.
		bool failedRot = Physics.CheckCapsule(p1, p2, m_collider.radius, CollisionMask);
		
		if (failedRot)
		{
			// revert position, since we did a straight rotate
            SetPosition(initialPos);
			m_transform.rotation = initialRot;
			
			Collider[] cols = Physics.OverlapSphere(p1, m_collider.radius, CollisionMask);
			// Only the first overlapping collider per end is inspected. 1 means blocked at p1, -1
			// at p2. 0 is returned when that collider is ignore-listed, even though the rotation
			// was reverted.
			if (cols.Length > 0 && m_ignoreList.IndexOf(cols[0].transform) < 0)
			{
				return 1;
			}
			
			cols = Physics.OverlapSphere(p2, m_collider.radius, CollisionMask);
			if (cols.Length > 0 && m_ignoreList.IndexOf(cols[0].transform) < 0)
			{
				return -1;
			}
		}
		
		return 0;
	}
	
	public bool CapsuleCast(Vector3 direction, float distance)
	{
		Vector3 p1 = Vector3.zero;
		Vector3 p2 = Vector3.zero;
		GetCapsulePoints(ref p1, ref p2);

        return Physics.CapsuleCast(p1, p2, radius, direction, distance, CollisionMask);
	}
	
	// do upright axis alignment, mainly for jumping/falling
	private void AxisAlignCapsule()
	{
		if ((m_collider.direction != (int)MathUtils.AxisDirection.Y_Axis) || !m_uprightIsAxisAligned || BypassAxisAlignment)
		{
			return;
		}
		
		// clean up the rotation so it's axis aligned - slerped if jumping/falling, hard set if grounded
		Vector3 axisFix = Vector3.Cross(m_transform.right, Vector3.up);
		// Cross(right, up) is forward flattened onto the horizontal plane, so yaw is kept and
		// pitch and roll are removed. At 7 per second and a 0.016 s frame the slerp closes about
		// 11% of the gap per frame.
		Quaternion wantedRotation = Quaternion.LookRotation(axisFix, Vector3.up);
		Quaternion lerpRot = Quaternion.Slerp(m_transform.rotation, wantedRotation, m_axisAlignSlerpSpeed * Time.deltaTime);

        // Goes through Rotate, so a rotation that would collide is reverted.
        Rotate(lerpRot);
	}
	public bool BypassAxisAlignment { get; set; }
	
	// perform various intersection checks to make sure we're not violating (going through) something
	// for when movement is entirely invalid, and resulting move can leave us stunk to side of colliders
	// checks to make sure we're in valid space
	private bool CheckInnerCapsuleForIntersections(float radiusFactor = 1.0f)
	{
		// if motion validation is off, or we're dynamic (physics driven), no need to do these checks
		if (!DoMotionValidation || m_isDynamic)
		{
			return false;
		}
		
		// we did some sort of movement, so check to make sure we're not violating anything
		Vector3 ctrlP1 = Vector3.zero;
		Vector3 ctrlP2 = Vector3.zero;
		GetCapsulePoints(ref ctrlP1, ref ctrlP2);
		if (Physics.CheckCapsule(ctrlP1, ctrlP2, m_collider.radius * radiusFactor, CollisionMask))
		{
			Collider[] cols = Physics.OverlapSphere(ctrlP1, m_collider.radius, CollisionMask);
			Collider[] cols2 = Physics.OverlapSphere(ctrlP2, m_collider.radius, CollisionMask);
			Collider[] cols3 = Physics.OverlapSphere((ctrlP1 + ctrlP2) * 0.5f, m_collider.radius, CollisionMask);

            List<Collider> cols4 = new List<Collider>(cols);
            cols4.AddRange(cols2);
            cols4.AddRange(cols3);
			
			foreach (Collider col in cols4)
			{
                bool ignoredlayer = col.gameObject.layer == LayerMask.NameToLayer(IGNORE_COLLISION_LAYER);
                bool ignored = m_ignoreList.IndexOf(col.transform) >= 0;

                // One ignored or one-way collider among the overlaps cancels the whole check,
                // including the restore. Colliders found by more than one sphere appear more than
                // once.
                if (ignored || ignoredlayer)
				{
					// missing a collider we don't care about
					UseSlopeLimit = true;
					return false;
				}
				else
				{
                    if (m_reportIntersections)
                        Logging.Log("Capsule intersected with: " + col.transform.name, false);
				}
			}
			
			// violated our capsule - we should also spit out an intersection helper, in case we can fix up things,
			// but we should reset the character controller to last known position first, of course
			//  restore to last valid position
            //  if no last valid position (known, exists) - then the intesection handler will override anyway - or will fail
            if (m_doBackupCollisionCheck && !IgnoreBackupCheck)
            {
                // The restore is skipped while corner sliding, but the intersection message is
                // still sent.
                if (!IsCornerSliding)
                {
                    SetPosition(m_lastValidPosition);                        
                }
            }
			
			SendMessage("OnActorControllerIntersection");
			return true;
		}
		
		return false;
	}

    // hyper-safe position is stored here, and will be fallen back on if violation
    //  occurs.  note this has to be done post-validity check - needs to be valid
    //  before caching, otherwise capsule fix has undefined results (under no previous
    //  good position)
    public void ResetLastValidPosition()
    {
        m_lastValidPosition = GetPosition();
    }

    public bool CapsuleIsViolated
    {
        get { return m_capsuleViolated; }
    }
	
	
	private void DoCapsuleValidityCheck()
	{
        // Cleared every frame, so the flag only describes this frame.
        m_capsuleViolated = false;

		// check to see if we should store off capsule for save-keeping
		if (!DoMotionValidation || m_isDynamic)
		{
			// don't check inner capsule - physics are driving us, and it should be fine
			return;
		}
		
		m_capsuleViolated = !CheckCapsuleForValidity(CAPSULE_VALIDITY_PCT);
		if (m_capsuleViolated)
		{
			return;
		}

        ResetLastValidPosition();
	}
	
	private bool CheckCapsuleForValidity(float radiusPct = 0.99f)
	{
		Vector3 ctrlP1 = Vector3.zero;
		Vector3 ctrlP2 = Vector3.zero;
		GetCapsulePoints(ref ctrlP1, ref ctrlP2);
		
		if (Physics.CheckCapsule(ctrlP1, ctrlP2, m_collider.radius * radiusPct, CollisionMask))
		{
			return false;
		}
		
		return true;
	}
	
	public bool DoesNormalViolateMaxSlope(Vector3 normal)
	{
		float angle = Vector3.Angle(Vector3.up, normal);
		return angle > SlopeLimit;
	}
	
	public Vector3 CorrectNormalForMaxSlope(Vector3 normal)
	{
		float slopeRadians = SlopeLimit * Mathf.Deg2Rad;
		// Unit normal in the XY plane tilted to the limit angle toward the input's x sign. With 35
		// degrees: (±0.574, 0.819, 0). Zero x counts as positive.
		return new Vector3(Mathf.Sin(slopeRadians) * Mathf.Sign(normal.x), Mathf.Cos(slopeRadians), 0f);
	}
	
    protected float m_motionAllowedPct;

	// this is where all the collision detection/correction takes place.  Pretty much does a capsule cast in the
	// characters forward direction, finds any collisions, and reduces velocity and collision pushbacks
	private float ValidateMove(Vector3 deltaMove, bool isVertical)
	{
		// max amount of displacement to get us to collide - and change the move amount accordingly
		m_motionAllowedPct = 1.0f;

		// With no GamestateManager instance, while bypassed or disabled, the move is fully blocked
		// rather than allowed.
		if (!enabled || Bypass || !GameObjectSingleton < GamestateManager > .HasInstance() || rigidbody == null)
		{
			m_motionAllowedPct = 0.0f;
			return m_motionAllowedPct;
		}

		// if we're not doing own motion validation (or are physics driven), allow the full move
		if (!DoMotionValidation || m_isDynamic)
		{
			// Without own validation the full move passes unchecked.
			return m_motionAllowedPct;
		}
		
		// sanity checks on the move
		if (deltaMove.sqrMagnitude < MathUtils.Square(m_minimumMoveDistance))
		{
			m_motionAllowedPct = 0f;
			return m_motionAllowedPct;
		}
		
		// if we're up against a max slope and we're going up it, no move at all
		if (IsSlopeLimitViolated(deltaMove, isVertical))
		{
			m_motionAllowedPct = 0f;
			return m_motionAllowedPct;
		}	
		
		// do a pre-hack for collision fixup using capsule cast (at least until we get a motion cast version of method)
		Vector3 ctrlP1 = Vector3.zero;
		Vector3 ctrlP2 = Vector3.zero;
		GetCapsulePoints(ref ctrlP1, ref ctrlP2);
		
		float closest = 1.0f;
		RaycastHit[] motionHits = Physics.CapsuleCastAll(ctrlP1, ctrlP2, m_collider.radius, deltaMove.normalized, deltaMove.magnitude, CollisionMask);
		foreach (RaycastHit motionHit in motionHits)
		{
			if (IsCollisionIgnored(motionHit))
            {
				continue;
            }

            if (!isVertical && IsGrounded)
            {
                // Grounded horizontal hits low enough to step over, with a clear path past them,
                // do not limit the move.
                if (!isVertical && !ShouldCollisionBeSkippedFromStepHeight(deltaMove, motionHit))
                {
                    float adjustedHitDist = motionHit.distance - SkinRadius;
                    // Fraction of the move allowed before this hit, kept to the skin distance and
                    // scaled by m_allowedMotionFactor. With skin 0.05, hit at 0.15 and a 0.2 move:
                    // (0.10 / 0.2) * 0.5 = 0.25. A hit at distance 0 gives 0, and any hit gives at
                    // most the factor.
                    float moveAmt = Mathf.Max(adjustedHitDist / deltaMove.magnitude * m_allowedMotionFactor, 0f);
                    if (moveAmt < closest)
                    {
                        closest = moveAmt;
                        CacheCollisionPoint(isVertical, motionHit);
                        ActorControllerHit controllerHit = new ActorControllerHit(this, motionHit);
                        controllerHit.side = (Vector3.Dot(m_transform.forward, deltaMove) > 0f) ? ActorControllerHitSide.FrontSide : ActorControllerHitSide.BackSide;
                        SendMessage("OnActorControllerHit", controllerHit);
                    }

                }
            }
            else
            {
                float adjustedHitDist = motionHit.distance - SkinRadius;
                float moveAmt = Mathf.Max(adjustedHitDist / deltaMove.magnitude * m_allowedMotionFactor, 0f);
                if (UseReflectiveSliding)
                    DoReflectiveSliding(deltaMove, isVertical, motionHit);

                if (moveAmt < closest)
                {
                    closest = moveAmt;
                    CacheCollisionPoint(isVertical, motionHit);
                    if (motionHit.transform != null)
                    {
                        ActorControllerHit controllerHit = new ActorControllerHit(this, motionHit);
                        controllerHit.side = DetermineControllerHitSide(motionHit);
                        DetermineSlidingNeeds(controllerHit);
                        
                        // Bottom hits are reported only while snap-to-ground is on; other sides
                        // always are.
                        if (m_snapToGround || controllerHit.side != ActorControllerHitSide.Bottom)
                            SendMessage("OnActorControllerHit", controllerHit); 
                    }
                }

            }
		}
	
		// Fall sliding is cleared only when nothing limited the move; any hit leaves it to
		// DetermineSlidingNeeds.
		if (closest == 1.0f)
		{
			IsFallSliding = false;
		}
		
		// Stays within 0..1. 1 means no hit limited the move.
		m_motionAllowedPct = Mathf.Clamp01(closest);
		return m_motionAllowedPct;
	}

	
	//
	// Capsule cast helpers
	//
	private bool IsCollisionIgnored(RaycastHit motionHit)
	{
		bool isIgnoreListed = m_ignoreList.IndexOf(motionHit.transform) >= 0;
		// One-way layer: its hits are skipped only while rising. The transform is then kept on the
		// ignore list, so it stays skipped after velocity turns down, until Update clears the list
		// once falling with a valid capsule.
		bool isIgnoreLayer = motionHit.transform.gameObject.layer == LayerMask.NameToLayer(IGNORE_COLLISION_LAYER) && m_desiredVerticalVelocity > 0f;
		
		if (isIgnoreListed || isIgnoreLayer)
		{
			if (!isIgnoreListed)
				m_ignoreList.Add(motionHit.transform);

            return true;
		}	

        return false;
	}
	
	private bool IsSlopeLimitViolated(Vector3 deltaMove, bool isVertical)
	{
		if (IsGrounded && !isVertical)
		{
			bool movingForward = Vector3.Dot(m_transform.forward, deltaMove) > 0;
			
			float trailingAngle = 0f;
			RaycastHit trailHit;
			if (Physics.Raycast((movingForward) ? m_leadingRay : m_trailingRay, out trailHit, m_actualDownwardTestDistance, CollisionMask))
			{
				trailingAngle = Vector3.Angle(Vector3.up, trailHit.normal);
			}
			
			// Blocks a grounded horizontal move only when the ground under the leading or trailing
			// ray is steeper than the limit. The leading hit must also be higher than the center
			// hit, with a normal not facing along forward.
			if (trailingAngle > SlopeLimit)
			{
				// compare the bottom hit point against the side hit point - so we can tell which is higher up the slope
				// that way we can compare just the side point (which is what the hit will be)
				if (m_downHitInfo.point.y < m_leadingHitInfo.point.y)
				{
					// look at the things we're hitting to see if it level enough (doesn't count as slope
					// if we're hitting something that has a surface normal pointing towards us
					if (Vector3.Dot(m_transform.forward, m_leadingHitInfo.normal) > 0)
					{
						return false;
					}
					else
					{
						return true;
					}
				}
			}
		}
		
		return false;
	}

    // record the collision pt for gizmos and debugging
	private void CacheCollisionPoint(bool isVertical, RaycastHit motionHit)
	{
		if (isVertical)
		{
			m_motionCollisionPtV = motionHit.point;
		}
		else
		{
			m_motionCollisionPtH = motionHit.point;
		}
	}


    /// <summary>
    /// Check to see if should allow the colliders height - bottom of our capsule - to
    /// determine if it should be moved due to horizontal collision. This allows us to step
    /// up small heights w/o treating colliders as walls.
    /// </summary>
    /// <param name="motionHit"></param>
    /// <returns></returns>
	private bool ShouldCollisionBeSkippedFromStepHeight(Vector3 deltaMove, RaycastHit motionHit)
	{
        // Falls back to the pivot when the chosen reference ray found no ground.
        Vector3 referencePt = GetPosition();

		switch (m_stepRef)
		{
			case StepHeightReference.Center:
				referencePt = (m_centerGrounded) ? m_downHitInfo.point : GetPosition();
				break;

			case StepHeightReference.LeadingEdge:
				referencePt = (!LeadingUngrounded) ? m_leadingHitInfo.point : GetPosition();
				break;

			case StepHeightReference.TrailingEdge:
				referencePt = (!TrailingUngrounded) ? m_trailingHitInfo.point : GetPosition();
				break;
		}

		Vector3 localHitPt = m_transform.InverseTransformPoint(motionHit.point);
		Vector3 localStepPt = m_transform.InverseTransformPoint(referencePt);

		// Compared in local space, so step height follows the actor's tilt. Step 0.25 with a hit
		// 0.2 above the reference counts as a step if the forward ray below is clear.
		bool solidToReferencePt = (localHitPt.y - localStepPt.y < m_stepHeight);
		
		if (!solidToReferencePt)
			return false;
		
		// do forward ray test from step height and see if something is still there
		Ray stairStepRay = new Ray(CapsuleLeadingCenterPoint, deltaMove.normalized);
				
		// in case we were trying to walk up stairs, see if there is anything in the direction we're going
		return !Physics.Raycast(stairStepRay, deltaMove.magnitude, CollisionMask);
	}
	
	private void DetermineSlidingNeeds(ActorControllerHit theHit)
	{
		IsSlopeSliding = false;
		IsFallSliding = false;

        // Only for airborne, gravity-driven hits against surfaces with an upward-facing normal.
        // Both sliding flags are cleared on every call first.
        if (UseGravity && !IsGrounded && theHit.normal.y > 0f)
        {
            if (theHit.side == ActorControllerHitSide.FrontSide)
            {
                // check front collisions against the side of a cliff so can wall slide
                float colliderHeight = GetActualColliderHeight();

                RaycastHit trailingHit;
                Ray trailingRay = new Ray(m_leadingCapsuleRay.origin + Vector3.up * colliderHeight, Vector3.down);
                bool downHit = Physics.Raycast(trailingRay, out trailingHit, colliderHeight * 4.0f, CollisionMask);
                if (downHit)
                {
                    float slopeAngle = Vector3.Angle(trailingHit.normal, Vector3.up);
                    if (slopeAngle > SlopeLimit)
                    {
                        RaycastHit leadingHit;
                        if (Physics.Raycast(m_trailingRay, out leadingHit, colliderHeight * 4.0f, CollisionMask))
                        {
                            // Direction down the steep face, perpendicular to the actor's right.
                            // The push is applied at once, not through the accumulated move.
                            Vector3 downhillDir = Vector3.Cross(leadingHit.normal, m_transform.right);
                            AddToPosition(downhillDir.normalized * m_wallSlideForce * Time.deltaTime);

                            IsSlopeSliding = true;
                        }
                    }
                }
            }
            else if (theHit.side == ActorControllerHitSide.BackSide)
            {
                // A back-side hit while airborne starts a forward fall slide, which Update runs
                // next frame.
                IsFallSliding = true;
                CornerSlidingForward = true;
            }
        }
	}
	
	private void DoReflectiveSliding(Vector3 deltaMove, bool isVertical, RaycastHit motionHit)
	{
		// current situation has us moving into the side of a cliff, rotate into the normal of that cliff
		Vector3 reflectDir = Vector3.Reflect(deltaMove.normalized, motionHit.normal);
		
		if (isVertical)
		{
			reflectDir.y = reflectDir.z = 0f;
		}
		else
		{
			reflectDir.x = reflectDir.z = 0f;
		}
		
		// attempt to figure out % of reflection we should do - if wall is at 90 degrees, we don't reflect at all
		// (as we are already hitting the wall and unable to go any more directly forward)
        // if wall is at 270 degrees, we hit a max reflect % of 90 degrees rotation along the surface normal
		float maxReflectAngle = 45.0f;
		float moveToNormalAngle = Vector3.Angle(-deltaMove.normalized, motionHit.normal);
		float reflectAdjustAngle = Mathf.Abs(moveToNormalAngle - maxReflectAngle);
		// 0 when moving straight into the normal, 1 at 45 degrees, back to 0 at 90. At 30 degrees:
		// 1 - 15/45 = 0.67.
		float reflectFactor = 1.0f - reflectAdjustAngle / maxReflectAngle;

		Vector3 oldPosition = GetPosition();
		AddToPosition(reflectDir * deltaMove.magnitude * reflectFactor);
		
		// if the new reflect direction is going to still result in capsule penetration, reset the character position
		if (!CheckCapsuleForValidity(CAPSULE_VALIDITY_PCT))
		{
            // A reflected step that would leave the capsule penetrating is undone.
            SetPosition(oldPosition);
		}
	}

    /// <summary>
    /// Handles all of the snap to ground processing.  Essentially does a cast forwards for down testing,
    /// and shrinks the max down test distance by the amount that we have moved.  So if we are moving down at a high rate,
    /// we increase our chance of snapping to the ground, but if moving up, we reduce that.
    /// </summary>
	private void DoSnapToGround()
	{
		if (Bypass || !SnapToGround || !UseGravity)
		{
			if (!SnapToGround)
			{
				m_centerGrounded = false;
			}
				
			return;
		}

        Vector3 p1 = Vector3.zero;
        Vector3 p2 = Vector3.zero;
        GetCapsulePoints(ref p1, ref p2);
        p1.y += m_downwardTestHeight;
        p2.y += m_downwardTestHeight;
        RaycastHit[] downHits = Physics.CapsuleCastAll(p1, p2, radius, Vector3.down, m_actualDownwardTestDistance, CollisionMask);

        if (downHits.Length > 0)
        {
            // retrieve the collider height - this is half of the height, so we'll invert
            // it and place the center point at 0, 0, 0 local space (so we can compare the hit point with where our feet are
            // calculated at, to make sure that the ground is actually in contact with our feet
            float colliderHeight = GetActualColliderHeight() / 2.0f;

            float closestDistance = float.MaxValue;
            int findIndex = -1;
            for (int i = 0; i < downHits.Length; ++i )
            {
                RaycastHit downHit = downHits[i];

                Vector3 localPos = m_transform.InverseTransformPoint(downHit.point);

                // Hits above half of the collider's top height belong to the upper body, not the
                // feet, and are discarded. If every hit is discarded the actor counts as
                // ungrounded.
                if (localPos.y > colliderHeight)
                {
                    continue;
                }

                if (downHit.distance < closestDistance)
                {
                    closestDistance = downHit.distance;
                    findIndex = i;
                }
            }

            if (findIndex < 0)
            {
                m_centerGrounded = false;
                return;
            }

            RaycastHit bestHit = downHits[findIndex];

            Vector3 correctionVector = (bestHit.point - GetPosition());
            Vector3 localVector = m_transform.InverseTransformDirection(correctionVector);
            Vector3 newPosition = GetPosition();
            // Moves only vertically, by the local height of the hit plus the skin, so the capsule
            // hovers one skin width above ground. Pivot at 1.0, ground at 0.9, skin 0.05 gives
            // 0.95.
            newPosition.y += localVector.y;
            // Same value as SkinRadius.
            newPosition.y += m_collider.radius * m_skinWidthPct;
            
			SetPosition(newPosition);

			// if vertical motion is zeroed out, controller will seem to stick on the ground (when
			//  controller is centered)
			m_desiredVerticalVelocity = 0f;

            ActorControllerHit controllerHit = new ActorControllerHit(this, bestHit);

            // The hit is classified and reported only on landing, when not already grounded and a
            // previous down hit exists.
            if (!IsGrounded && (m_downHitInfo.transform != null))
            {
                controllerHit.side = DetermineControllerHitSide(bestHit);
                SendMessage("OnActorControllerHit", controllerHit);
            }

            if (controllerHit.side == ActorControllerHitSide.Bottom)
            {
				m_centerGrounded = true;
            }
        }
		else
		{
			m_centerGrounded = false;
		}
	}
	
    private ActorControllerHitSide DetermineControllerHitSide(RaycastHit hitInfo)
	{
		float slopeAngle = Vector3.Angle(hitInfo.normal, Vector3.up);
		
		float downOblongOffset = (m_collider.direction == (int)MathUtils.AxisDirection.Y_Axis) ? m_collider.radius : m_oblongBottomDetection;
		
		Vector3 testVector = hitInfo.point - GetPosition();
		Vector3 localVector = m_transform.InverseTransformDirection(testVector);
		// Bottom requires the hit to be within one radius above the pivot (Y axis) or
		// m_oblongBottomDetection otherwise. It also requires no upward velocity, bottom reporting
		// on, and a slope under the limit. With UseSlopeLimit off the limit is 0, so nothing is
		// ever classed as Bottom.
		if (localVector.y < downOblongOffset && m_desiredVerticalVelocity <= 0f && ReportBottomCollision && slopeAngle < SlopeLimit)
		{
			// A valid bottom hit under gravity turns snapping back on.
			if (UseGravity)
			{
				// this is a bit hefty, but currently if we disregard our slope against this
				// collision, then there is no point in keeping snap to ground off
				SnapToGround = true;
			}
			
			return ActorControllerHitSide.Bottom;
		}
		
		// no top collision for slopes or anything outside the "oblong" shape - for that, a bit more is needed to 
		// insure that we cleanly get collisions (and thus stop upwards motion)
		float topCollisionYForThisFrame = (m_collider.direction == (int)MathUtils.AxisDirection.Y_Axis) ? m_collider.radius * m_topCollisionRadiusRatio : m_oblongBottomDetection;
		Vector3 topObstructionPoint = GetPosition() + GetActualColliderHeight() * Vector3.up;
		
		// measure the hit against the top of the collider in local space
		testVector = topObstructionPoint - hitInfo.point;
		localVector = m_transform.InverseTransformDirection(testVector);
		
		// Top if the hit is above the capsule top, or within radius * m_topCollisionRadiusRatio of
		// it vertically. With radius 0.5 that band is 0.375. Upward velocity is cancelled so a
		// jump stops at a ceiling.
		if ((hitInfo.point.y > topObstructionPoint.y) || (Mathf.Abs(localVector.y) < topCollisionYForThisFrame))
		{
			if (m_desiredVerticalVelocity > 0f)
			{
				m_desiredVerticalVelocity = 0f;
			}
			
			return ActorControllerHitSide.Top;
		}
		
		// local coords along the XZ plane of ^ is forward and > (in Unity lingo), if the dot product
		// of the collision point minus the character position is against our forward vector, we know that 
		// we ran into something in a frontward direction, either to the side, or at a desired climbing angle
		// any greater than the collider's slope angle
		Vector3 frontTest = hitInfo.point - GetPosition();
		if (Vector3.Dot(m_transform.forward, frontTest.normalized) > 0)
		{
			return ActorControllerHitSide.FrontSide;
		}
		
		return ActorControllerHitSide.BackSide;
	}

	public Vector3 NonCornerSlideVelocity
	{
		get { return m_lastNonCornerSlideVelocity; }
	}

	public float NonCornerSlideLateralSpeed
    {
		get
		{
			Vector3 vel = m_lastNonCornerSlideVelocity;
			vel.y = 0f;
			return vel.magnitude;
		}
	}
	
	public float DesiredVerticalVelocity
	{
		get { return m_desiredVerticalVelocity; }
		set { m_desiredVerticalVelocity = value;}
	}

	public bool IgnoreBackupCheck { get; set; }

	public bool IsParented 
	{ 
		get { return m_isParented; }
		set { m_isParented = value; }
	}
	
	public Transform OriginalParent 
	{ 
		get { return m_originalParent; }
	}

    public bool UseSlopeLimit { get; set; }
	public float SlopeLimit
	{
		// Reads 0 when disabled, so every angle test against it treats all non-flat ground as too
		// steep.
		get { return UseSlopeLimit ? m_slopeLimit : 0; }
	}

	public bool DoMotionValidation
	{
        // Validation is always off in snap-to-ground-only mode, whatever was set.
        get { return m_validateMotion && !m_snapToGroundOnly; }
		set { m_validateMotion = value; }
	}
	
	public bool UseGravity
	{
		// The setter writes only the runtime flag. Gravity also needs m_useGravity.
		set { m_willUseGravity = value; }
		get { return m_useGravity && m_willUseGravity; }
		
	}	

	public Vector3 Gravity
	{
		get
		{
			float gravStrength = (OverrideGravity >= 0f) ? OverrideGravity : m_gravityStrength;
			return Physics.gravity * gravStrength;
		}
	}

	public float OverrideGravity { get; set; }

	// adjust root motion effects based on angle with ground
	// useful for skiing or sliding - but should be replaced by state machines
	// in general...
	public virtual bool AdjustRootMotionByAngle
	{
		get
		{
			return false;
		}
		set
		{

		}
	}

    // whether to snap to the ground after a move-up
	public bool SnapToGround
	{
		get
		{
			return m_snapToGround;
		}
		set
		{
			m_snapToGround = value;
			
			// Turning snapping off also ends grounding and corner sliding.
			if (!m_snapToGround)
			{
				m_centerGrounded = false;
				IsCornerSliding = false;
			}
		}
	}
	
	// whether the center capsule test is locked in
	public bool IsGrounded
	{
		// Corner sliding counts as grounded. Disabled or bypassed actors are never grounded.
		get { return enabled && !m_bypass && (m_centerGrounded || IsCornerSliding); }
	}
	
	public bool CenterUngrounded
	{
		get { return !m_centerGrounded; }
	}

	// these two functions are identical, except they return variable ray,
	// which can be shifted back up to X hundredths of a second through
	// history (if moving fast) or front of the cap when moving slowly (so that
	// the sliding threshold can be hit with more accuracy)
	public bool VariableUngrounded { get; set; }
	
	public bool LeadingUngrounded { get; set; }
	public bool TrailingUngrounded { get; set; }
    public bool LeadingCapsuleUngrounded { get; set; }
    public bool TrailingCapsuleUngrounded { get; set; }
	
	// basically flag default states...this counts as a forced
	// geometry touch
	private void ResetGrounding()
	{
		m_centerGrounded = true;
		
		// center states are implied or default, so no need to force
		LeadingUngrounded = false;
		TrailingUngrounded = false;
	}

	public float GroundedDistance
	{
		get
		{
			if (m_centerGrounded)
			{
				// Subtracts the raised start and the skin. Distance 0.6, height 0.5, skin 0.05
				// gives 0.05. Not grounded reads as float.MaxValue.
				return m_downHitInfo.distance - (m_downwardTestHeight + SkinRadius);
			}
			
			return float.MaxValue;
		}
	}
    public float GroundedDistanceMin
    {
        get
        {
            if (m_centerGrounded)
            {
                float distance = Mathf.Min(m_leadingHitInfo.distance, m_trailingHitInfo.distance);
                return distance - (m_downwardTestHeight + SkinRadius);
            }

            return float.MaxValue;
        }
    }

    public float GroundedDistanceForForcesMin
    {
        get
        {
            if (m_centerGrounded)
            {
                // Unlike GroundedDistanceMin, the raised start is not subtracted here.
                return Mathf.Min(m_leadingHitInfo.distance, m_trailingHitInfo.distance);
            }

            return float.MaxValue;
        }
    }
    public RaycastHit GroundedInfo { get { return m_downHitInfo; } }
	/// <summary>
	/// Falls back from center to leading to trailing hit.
	/// </summary>
	public Transform GroundedObject 
	{ 
		get
		{
			Transform theTransform = m_downHitInfo.transform;
			if (theTransform == null)
			{
				theTransform = m_leadingHitInfo.transform;
			}
			
			if (theTransform == null)
			{
				theTransform = m_trailingHitInfo.transform;
			}
			
			return theTransform;
		}
	}

    public Collider GroundedCollider
    {
        get
        {
            Collider finalCollider = m_downHitInfo.collider;
            if (finalCollider == null)
            {
                finalCollider = m_leadingHitInfo.collider;
            }

            if (finalCollider == null)
            {
                finalCollider = m_trailingHitInfo.collider;
            }

            // Capsule-edge hits are used as a last fallback only for lying capsules.
            if (AxisDirection != MathUtils.AxisDirection.Y_Axis)
            {
                if (finalCollider == null)
                {
                    finalCollider = m_leadingEdgeHitInfo.collider;
                }

                if (finalCollider == null)
                {
                    finalCollider = m_trailingEdgeHitInfo.collider;
                }
            }

            return finalCollider;
        }
    }

	public float GroundedAngle
	{
		get
		{
			if (!IsGrounded)
			{
				// not grounded reads as flat
				return 0.0f;
			}
			
			return Vector3.Angle(m_downHitInfo.normal, Vector3.up);
		}
	}

	public RaycastHit LeadingGroundedInfo { get { return m_leadingHitInfo; } }

	public RaycastHit TrailingGroundedInfo { get { return m_trailingHitInfo; } }

    public RaycastHit LeadingEdgeGroundedInfo { get { return m_leadingEdgeHitInfo; } }

    public RaycastHit TrailingEdgeGroundedInfo { get { return m_trailingEdgeHitInfo; } }

	public Vector3 AverageGroundNormal
	{
		get
		{
			Vector3 sum = m_leadingHitInfo.normal + m_trailingHitInfo.normal;
			sum += m_leadingEdgeHitInfo.normal + m_trailingEdgeHitInfo.normal;
			
			// Stale normals from rays that missed are included. Dividing before Normalize does not
			// change direction, and an all-zero sum normalizes to zero.
			sum /= 4.0f;
			sum.Normalize();
			
			return sum;
		}
	}
	
	public float CurrentSlopeDelta
	{
		get
		{
            if (m_downHitInfo.transform == null)
            {
                // not on ground, we can probably assume no slope
                return 0.0f;
            }

            // how far is this ground surface from flat
			float slopeAngle = Vector3.Angle(m_downHitInfo.normal, Vector3.up);
			
			// tangent of an angle between 0 and 90 - 1.0 is 45 degrees, or
			// twice as tall as it is wide
			float soh = Mathf.Tan(slopeAngle * Mathf.Deg2Rad);
			
			// Height the slope rises across the capsule's forward extent. 35 degrees with radius
			// 0.5 gives 0.5 * 0.700 = 0.35.
			switch ((MathUtils.AxisDirection)m_collider.direction)
			{
				// moving sideways - colliders height is side to side
				case MathUtils.AxisDirection.X_Axis:
					return m_collider.height * soh;
				
				// moving forward - colliders radius (circle in XZ is forward/backward)
				case MathUtils.AxisDirection.Y_Axis:
				case MathUtils.AxisDirection.Z_Axis:
					return m_collider.radius * soh;
				
				default:
					return 0.0f;
			}
		}
	}

	public float height
	{
		get
		{
			return m_collider.height;
		}
		set
		{
			m_collider.height = value;
		}
	}

	public float radius
	{
		get
		{
			return m_collider.radius;
		}
		set
		{
			m_collider.radius = value;
		}
	}

	public Vector3 center
	{
		get
		{
			return m_collider.center;
		}
		set
		{
			m_collider.center = value;
		}
	}

	public Vector3 velocity
	{
		get
		{
		    return m_velocity.GetSmoothedVelocity();
		}
	}

	public Vector3 lateralVelocity
	{
		get
		{
		    return m_velocity.GetSmoothedLateralVelocity();
		}
	}

	public Bounds bounds
	{
		get
		{
			return m_collider.bounds;
		}
	}
	
	public bool UseReflectiveSliding { get; set; }
	public bool ReportBottomCollision { get; set; }
	public bool UseVariableSpeedSlideCheck { get; set; }
	
	protected bool VariableSpeedSlideCheck
	{
		get
		{
			return m_variableSpeedSlideCheck && UseVariableSpeedSlideCheck;
		}
	}

	// half of the time it takes to fall the distance between the center cap point and
	// the actual ground collider
	// effectively how long the character has to latch onto the leading edge when
	// it transitions between a fully grounded state, and leading edge free fall
	public float GroundEscapeDistance
	{
		// Two times the extra reach beyond the raised start. Distance 0.6 and height 0.5 give 0.2.
		get { return 2.0f * (m_actualDownwardTestDistance - m_downwardTestHeight); }
	}
	
	public bool CheckSliding { get; set; }
	public bool IsCornerSliding { get; set; }
	public bool CornerSlidingForward { get; set; }
	public bool IsFallSliding { get; set; }
	public bool IsSlopeSliding { get; set; }

	public float GroundCheckModifier { get; set; }

    public int TotalGroundedFrameCount { get; set; }

	public Vector3 CapsuleCenterPoint
	{
		get
		{
			Vector3 l_p1 = Vector3.zero;
			Vector3 l_p2 = Vector3.zero;
			GetCapsulePoints(ref l_p1, ref l_p2);
			
			return (l_p1 + l_p2) / 2;
		}
	}
	
	public Vector3 CharacterCenterPoint
	{
		get
		{
			Vector3 center = CapsuleCenterPoint;
			center += m_transform.forward * m_detectOffsetCenter;
			
			return center;
		}
	}


    /// <summary>
    /// Turn center point may be the radius of turn around for the character.  However, if that point causes
    /// capsule collisions, we fall-back to our center capsule point (thus allowing for turns in-site)
    /// </summary>
    public Vector3 TurnCenterPoint
    {
        get
        {
            Vector3 ctrlP1 = Vector3.zero;
            Vector3 ctrlP2 = Vector3.zero;
            GetCapsulePoints(ref ctrlP1, ref ctrlP2);

            Vector3 capsuleCenter = (ctrlP1 + ctrlP2) / 2.0f;
            Vector3 forwardCenter = capsuleCenter + m_transform.forward * m_detectOffsetCenter;

            Vector3 relativeLeading = ctrlP1 - forwardCenter;
            Vector3 relativeTrailing = ctrlP2 - forwardCenter;

            float leadDist = Vector3.Magnitude(Vector3.Project(relativeLeading, m_transform.forward));
            float trailDist = Vector3.Magnitude(Vector3.Project(relativeTrailing, m_transform.forward)); 
            
            Vector3 newLeader = forwardCenter + m_transform.forward * leadDist;
            Vector3 newTrailer = forwardCenter + m_transform.forward * -trailDist;

            // Tests a capsule run along forward through the offset center at 99% radius; on
            // overlap the plain capsule center is used instead.
            bool compressedIntoGeometry = Physics.CheckCapsule(newLeader, newTrailer, m_collider.radius * CAPSULE_VALIDITY_PCT, CollisionMask);
            if (compressedIntoGeometry)
            {
                // if turn center point would result in collision, fall back to the center capsule point
                return CapsuleCenterPoint;
            }

            return CharacterCenterPoint;
        }
    }
	// capsule height becomes important when handling start/stop on ledges or
	// thin objects, including going down stairs...
	// should be within a few pixels for those sorts of calculations
    public void GetCapsulePoints(ref Vector3 p1, ref Vector3 p2) 
    {
        // ctrl point calcs begin here
        Vector3 ctrlP1 = Vector3.zero;
        Vector3 ctrlP2 = Vector3.zero;
        float localHeight = m_collider.height * 0.5f;
        float localZ = 0f;
        float localY = 0f;
        float localX = 0f;

        // capsule collider is already offset at this point, so need to roll their offset into
        // the calculation
        switch ((MathUtils.AxisDirection)m_collider.direction)
        {
            case MathUtils.AxisDirection.X_Axis:
                localZ = m_collider.center.z;
                localY = m_collider.center.y - m_collider.radius;
                localX = -(localHeight - m_collider.radius) - m_collider.center.x;
                ctrlP2 = m_transform.right;

                break;

            case MathUtils.AxisDirection.Y_Axis:
                localZ = m_collider.center.z;
                localY = m_collider.center.y - localHeight;
                localX = m_collider.center.x;
                ctrlP2 = m_transform.up;
                break;

            case MathUtils.AxisDirection.Z_Axis:
                localZ = -(localHeight - m_collider.radius) + m_collider.center.z;
                localY = m_collider.center.y - m_collider.radius;
                localX = -m_collider.center.x;
                ctrlP2 = m_transform.forward;
                break;
        }

        ctrlP1 += localZ * m_transform.forward;
        ctrlP1 += localY * m_transform.up;
        ctrlP1 += localX * m_transform.right;
        p1 = GetPosition() + ctrlP1 + (m_transform.up * m_collider.radius);

        // p1 and p2 are the centers of the two end spheres. Y axis, height 2, radius 0.5, center y
        // 1: p1 is 0.5 above the pivot and p2 1.5 above. Collider sizes are taken as world units,
        // so transform scale is not applied.
        p2 = p1 + (ctrlP2 * (m_collider.height - m_collider.radius * 2.0f));
    }

	public float GetActualColliderHeight()
	{
		switch ((MathUtils.AxisDirection)m_collider.direction)
		{
			case MathUtils.AxisDirection.Y_Axis:
		        // Y axis: top of the capsule above the pivot. Height 2 with center y 1 gives 2.
		        return m_collider.height * 0.5f + m_collider.center.y;

			default:
		        // Lying capsules use radius plus center height.
		        return m_collider.radius + m_collider.center.y;
		}
	}
	// if we ever hit this situation, we might want to be smarter about raycast directions when doing the collider
	// reseating work...
	// our normal move rules do a lot of work to make sure the character
	// moves as horizontally as it can in one shot, which means it's possible to try to move
	// from a falling state to the leading edge of the platform due to a move that would otherwise
	// cause it to be a violation - but we use up our characters motion either by reseating the character to
	// the falling bottom center, or by pushing the character to the platform and then falling off
	// anyway...and there's not always a way to get the controller back under where it started misstepping
	// because of our momentum gains and losses
	// so we just do a little hacky loop to try to solve this
	public void GetUnstuckFromCollision()
	{
		// we're trying to do edge methods, but for some reason the player is still locked
		// to some point where it was able to line itself up with that edge, so do some hacky fixes
		Logging.LogError("We had to panic our way out of geometry while in perpetual fall");
		
		Vector3 fixP1 = Vector3.zero;
		Vector3 fixP2 = Vector3.zero;
		GetCapsulePoints(ref fixP1, ref fixP2);
		
		float horz = 0f;
		float vert = 0f;
		switch ((MathUtils.AxisDirection)m_collider.direction)
		{
			case MathUtils.AxisDirection.X_Axis:
			case MathUtils.AxisDirection.Z_Axis:
				horz = height;
				vert = radius * 2f;
				break;
			
			case MathUtils.AxisDirection.Y_Axis:
				horz = radius * 2f;
				vert = height;
				break;
		}
		
		// update the points to be up and in the direction of movement
		// if the new position is good, get out
		if (IsUnstuckPositionFree(fixP1, fixP2, horz, vert, false))
			return;
		
		// Backward is tried first, then forward. Each shifts by one capsule length along forward
		// and one capsule height up. If both are blocked nothing moves.
		if (IsUnstuckPositionFree(fixP1, fixP2, horz, vert, true))
			return;
	}
	
	private bool IsUnstuckPositionFree(Vector3 p1, Vector3 p2, float horz, float vert, bool moveForward)
	{
		float whichWay = (moveForward) ? 1f : -1f;
		
		p1 += (m_transform.forward * horz * whichWay);
		p1 += (Vector3.up * vert);
		p2 += (m_transform.forward * horz * whichWay);
		p2 += (Vector3.up * vert);
		// The test capsule is moved by both offsets together, and the position only when it is
		// free.
		if (!Physics.CheckCapsule(p1, p2, m_collider.radius, CollisionMask))
		{
			AddToPosition(m_transform.forward * horz * whichWay);
			AddToPosition(Vector3.up * vert);
			return true;
		}
		
		return false;
	}

	// if playerUngrounded is true, that could mean that either we're airborne in a down motion
	//  or we're sliding. if the former, we don't mind if the center is ungrounded
	//  but if the latter, if the center is ungrounded, we fallback on an attempt to set center grounded
	//  and capsule rotated (so that we keep sliding	
	private bool ShouldCornerSlide(
		bool ungroundCenter)
	{
		bool wantsCornerSlide = false;

		// Transitioning means the outer ray lost ground while the capsule-edge ray still has it,
		// on either end.
		bool transitioning = LeadingUngrounded && !LeadingCapsuleUngrounded || TrailingUngrounded && !TrailingCapsuleUngrounded;

		bool upSlide = (m_velocity.GetSmoothedVelocity().y > 0f);
		
		bool edgeCheck = false;
		
		// in order to conform to a normal if the capsule is violating
		bool axesViolate = false;
		
		switch ((MathUtils.AxisDirection)m_collider.direction)
		{
			case MathUtils.AxisDirection.X_Axis:
			case MathUtils.AxisDirection.Y_Axis:
				bool groundUngrounded = (VariableSpeedSlideCheck) ? VariableUngrounded : ungroundCenter;
				
				axesViolate = (LeadingUngrounded != TrailingUngrounded);
				// Only slow, non-rising actors over missing center ground corner slide, and only
				// when the two edge rays disagree or an edge is transitioning.
				edgeCheck = !upSlide && (m_velocity.GetSmoothedLateralSpeed() < m_slideThreshold) && groundUngrounded && (axesViolate || transitioning);
				break;

			case MathUtils.AxisDirection.Z_Axis:
				bool zGroundUngrounded = (VariableSpeedSlideCheck) ? VariableUngrounded : LeadingUngrounded;
				
				axesViolate = (zGroundUngrounded != TrailingUngrounded);
				edgeCheck = !upSlide && (m_velocity.GetSmoothedLateralSpeed() < m_slideThreshold) && (axesViolate || transitioning);
				break;
		}
		
		// Set on every call, even when no slide follows. Update reads it afterwards.
		CornerSlidingForward = LeadingCapsuleUngrounded;
		if (edgeCheck)
		{
			Vector3 ctrlP1 = Vector3.zero;
			Vector3 ctrlP2 = Vector3.zero;
			GetCapsulePoints(ref ctrlP1, ref ctrlP2);
			
			Vector3 forwardDir = (CornerSlidingForward) ? m_transform.forward : -m_transform.forward;

            // Slide is cancelled if anything lies within radius plus skin plus one frame of
            // sliding force in the slide direction.
            if (Physics.Raycast(ctrlP2, forwardDir, m_collider.radius + SkinRadius + m_slidingForce * Time.deltaTime, CollisionMask))
			{
				// something blocks the slide direction, so don't corner slide
				edgeCheck = false;
			}
		}
		
		return edgeCheck;
	}

    // note that we use center point of cast for all, since Unity cast by padding extents
	// and not by insetting a projected rcast from the leading and trailing collider edge rays
	// this form is much more user-friendly than the Unity method
	private void CreateDetectionRays()
	{
		// determine how far forward/backward we move the ray based on character direction
		// the point here is to be able to detect ground below us at high speeds - and with a
		// zero-height collider, that's not possible at all (down ray under top center is usually
		// offset from the ground being detected because of forward velocity
		float detectOffsetFwdBck = 0f; 
		float leadingTest = 0f;
		float trailingTest = 0f;

		float edgeDepth = 0f;
		
		Vector3 rayDirection = Vector3.zero;
		Vector3 rayOrigin = Vector3.zero;
		switch ((MathUtils.AxisDirection)m_collider.direction)
		{
			// Both X and Y Axes have the same idea - so make account for left/right leaning
			case MathUtils.AxisDirection.X_Axis:
			case MathUtils.AxisDirection.Y_Axis:
				detectOffsetFwdBck = m_detectOffsetCenter;
				leadingTest = (m_collider.radius + m_detectOffsetLeading);
				trailingTest = (m_collider.radius + m_detectOffsetTrailing);

				// edge detect depth - if collider deep enough
				// Y Axis, or X axis and curled left-right
				// NOTE - Y Axis is same as X axis, but with a localZ component of 0
				if (m_collider.direction == 0)
				{
					// local Z + localX is full height of the capsule (in Unity facing this way
					float localHeight = m_collider.height / 2f;
					float localZ = m_collider.center.z;
					float localY = m_collider.center.y - m_collider.radius;
					float localX = -(localHeight - m_collider.radius) - m_collider.center.x;
					rayOrigin = GetPosition() + (localZ * m_transform.forward) + (localY * m_transform.up) + (localX * m_transform.right);
					rayDirection = Vector3.up * (2 * m_collider.radius - m_downwardTestHeight);
				}
				else
				{
                    rayOrigin = GetPosition() + m_collider.center - m_transform.up * (m_collider.height * 0.5f - m_collider.radius);
				    rayOrigin.y = GetPosition().y;
				}

				// Edge rays are raised this far above their base point before casting down.
				rayDirection = Vector3.up * m_downwardTestHeight;

				// adjust leading and trailing rays for raycast offset
				edgeDepth = 0.01f + m_collider.radius;
				
				break;
			
			// Z Axis - lean in/out
			case MathUtils.AxisDirection.Z_Axis:
				// rebuild forward value as Z center plus detectFwdBck
				detectOffsetFwdBck = m_collider.center.z + m_detectOffsetCenter;

				// rebuild lead/trailing tests as height/2 + lead/trail test
				leadingTest = m_collider.height / 2f + m_detectOffsetLeading;
				trailingTest = m_collider.height / 2f + m_detectOffsetTrailing;
				
				// start out from the canonical "center of Z axis - radius) * forward value

				rayOrigin = GetPosition() + m_transform.up * m_collider.radius;
				rayOrigin += m_transform.forward * m_collider.center.z;

				edgeDepth = 0.01f + m_collider.height / 2f;

                rayDirection = m_transform.up * m_collider.radius * 0.1f;
				
				break;
		}
	
		// build the down ray at the offset forward position
        Vector3 offsetPosition = GetPosition() + m_transform.forward * detectOffsetFwdBck;
        // Starts m_downwardTestHeight above the pivot, so ray distances include that height.
        m_downRay = new Ray(offsetPosition + Vector3.up * m_downwardTestHeight, Vector3.down);
		
		// down ray for transform points is straight down from where the transform is at (not forward
		// or aft adjusted like down ray or edge detection rays - this is important to make sure the transform
		// can hit the ground
        m_transformRay = new Ray(GetPosition() + Vector3.up * m_downwardTestHeight, Vector3.down);
		
		// build the leading ray and move it forward by the lead ray offset value computed earlier
		Vector3 leadingOrigin = rayOrigin + (m_transform.forward * edgeDepth) + rayDirection;
		// Edge rays sit 0.01 beyond the capsule's front and back surfaces.
		m_leadingCapsuleRay = new Ray(leadingOrigin, Vector3.down);
		
		// build the trailing ray and move it forward by the lead ray offset value computed earlier
		Vector3 trailingOrigin = rayOrigin - (m_transform.forward * edgeDepth) + rayDirection;
		m_trailingCapsuleRay = new Ray(trailingOrigin, Vector3.down);

        if (m_uniqueLeadTrailRaycasts)
        {
            m_leadingRay = new Ray(offsetPosition + m_transform.forward * leadingTest + Vector3.up * m_downwardTestHeight, 
                                   Vector3.down);

            m_trailingRay = new Ray(offsetPosition - m_transform.forward * trailingTest + Vector3.up * m_downwardTestHeight,
                                    Vector3.down);
        }
        else
        {
            // Without separate lead and trail rays the outer rays are the capsule-edge rays
            // themselves.
            m_leadingRay = m_leadingCapsuleRay;
            m_trailingRay = m_trailingCapsuleRay;
        }

		// Vertical drop a slope at the limit angle can add across the lead-to-trail span. With
		// radius 0.5, zero offsets and a 35 degree limit: (0.5 + 0.5) * tan 35 = 0.70. The term is
		// zero while UseSlopeLimit is off, because SlopeLimit then reads 0.
		m_maxSlopeDeltaV = (Mathf.Abs(leadingTest) + Mathf.Abs(trailingTest)) * Mathf.Tan(SlopeLimit * Mathf.Deg2Rad);
		
		// Edge rays reach farther than the down ray by the slope allowance.
		m_edgeTestDistance = m_actualDownwardTestDistance + m_maxSlopeDeltaV;
		
		SetupVariableRay();
	}

    protected Queue<float> m_downwardCheckHistory = new Queue<float>();
    public int m_downwardCheckHistorySize = 3;

    /// <summary>
    /// Just to fall back in case we're at odd places w/o ground - we'll raise this
    /// </summary>
    protected void CalculateDownwardCheckDistance()
    {
        float downDelta = Mathf.Abs(m_lastVerticalVelocityMove) * 1.25f + m_downwardTestHeight;
        // The test distance is the larger of the last vertical step (padded by 25%) plus the test
        // height and the configured distance. A further slope allowance is added while grounded.
        // With a -0.2 step, height 0.5, distance 0.6 and allowance 0.7, that is max(0.75, 0.6) +
        // 0.7 = 1.45.
        float downCheck = Mathf.Max(downDelta, m_downwardTestDistance * GroundCheckModifier) + (m_centerGrounded ? m_maxSlopeDeltaV : 0f);

        m_downwardCheckHistory.Enqueue(downCheck);
        if (m_downwardCheckHistory.Count > m_downwardCheckHistorySize)
        {
            m_downwardCheckHistory.Dequeue();
        }

        // The largest value over the last m_downwardCheckHistorySize frames wins, so after a fast
        // fall the longer reach holds for that many frames. The slope allowance comes from the
        // previous CreateDetectionRays call, because Update calls this first.
        m_actualDownwardTestDistance = 0.0f;
        foreach (float downMove in m_downwardCheckHistory)
        {
            if (downMove > m_actualDownwardTestDistance)
            {
                m_actualDownwardTestDistance = downMove;
            }
        }
    }

    public Vector3 CapsuleLeadingCenterPoint
    {
        get
        {
            float dragDistance = 0.0f;

            switch ((MathUtils.AxisDirection)m_collider.direction)
            {
                case MathUtils.AxisDirection.X_Axis:
                case MathUtils.AxisDirection.Y_Axis:
                    dragDistance = m_collider.radius;
                    break;

                case MathUtils.AxisDirection.Z_Axis:
                    dragDistance = m_collider.height / 2.0f;
                    break;
            }

            // Point on the capsule's front surface: radius ahead for X and Y axes, half height for
            // Z.
            return CapsuleCenterPoint + m_transform.forward * dragDistance;
        }
    }

	private void SetupVariableRay()
	{
		float edgeRight = 0f;

        float speed = m_velocity.GetSmoothedLateralSpeed();
		// 0 at or below the min check speed, 1 at the max. With min 1, max 3 and speed 2 the value
		// is 0.5.
		float speedPct = Mathf.Clamp01((speed - m_minSlideCheckSpeed) / (m_maxSlideCheckSpeed - m_minSlideCheckSpeed));

		switch ((MathUtils.AxisDirection)m_collider.direction)
		{
			case MathUtils.AxisDirection.X_Axis:
			case MathUtils.AxisDirection.Y_Axis:
				edgeRight = Mathf.Abs(m_downRay.origin.x - m_trailingRay.origin.x);
				m_variableRay = m_downRay;
				break;
			
			case MathUtils.AxisDirection.Z_Axis:
				edgeRight = Mathf.Abs(m_leadingRay.origin.x - m_downRay.origin.x);
				m_variableRay = m_leadingRay;
				break;
		}

		if (speed >= m_minSlideCheckSpeed)
		{
			// Shifts the variable ray backward as speed rises. At 0.5 with the 0.75 cap it moves
			// 0.375 of the edge spacing, so a fast actor detects a ledge later.
			m_variableRay.origin += (-m_transform.forward) * speedPct * m_maxSlideCheckPct * edgeRight;
		}
	}

	public Ray LeadingRay
	{
		get { return m_leadingRay; }
	}
	
	public Ray TrailingRay
	{
		get { return m_trailingRay; }
	}

    public Ray LeadingCapsuleRay
    {
        get { return m_leadingCapsuleRay; }
    }

    public Ray TrailingCapsuleRay
    {
        get { return m_trailingCapsuleRay; }
    }

	public void AddDynamicForce(Vector3 force)
	{
		if (!m_isDynamic)
		{
			IsDynamic = true;
		}
		
		// Switches the actor to dynamic first. It stays dynamic until IsDynamic is set back.
		m_rigidBody.AddForce(force, ForceMode.Impulse);
	}

	private void OnDrawGizmosSelected()
	{
		if (!enabled || m_collider == null)
		{
			return;
		}
		
		CreateDetectionRays();
		
		Gizmos.color = (Bypass) ? Color.green : Color.magenta;
		Gizmos.DrawWireSphere(m_capPoint1 + m_accumulatedAttemptedMove, m_collider.radius);
		Gizmos.DrawWireSphere(m_capPoint2 + m_accumulatedAttemptedMove, m_collider.radius);
		
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(CharacterCenterPoint, 0.025f);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(CapsuleCenterPoint, 0.025f);

        if (m_displayLastValid)
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(m_lastValidPosition, 0.2f);
        }

		if (!Bypass)
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere(m_capPoint1 + m_accumulatedAttemptedMove,
			                      m_collider.radius * m_intersectRadiusFactor);
			
            Gizmos.DrawWireSphere(m_capPoint2 + m_accumulatedAttemptedMove, 
                                  m_collider.radius * m_intersectRadiusFactor);
			
			Gizmos.color = (m_snapToGround) ? Color.white : Color.black;
			
            Gizmos.DrawLine(m_leadingCapsuleRay.origin, m_leadingCapsuleRay.origin + m_leadingCapsuleRay.direction * m_edgeTestDistance);
			Gizmos.DrawLine(m_leadingRay.origin, m_leadingRay.origin + m_leadingRay.direction * m_edgeTestDistance);
			Gizmos.DrawLine(m_downRay.origin, m_downRay.origin + m_downRay.direction * m_actualDownwardTestDistance);
			Gizmos.DrawLine(m_trailingRay.origin, m_trailingRay.origin + m_trailingRay.direction * m_edgeTestDistance);
			Gizmos.DrawLine(m_trailingCapsuleRay.origin, m_trailingCapsuleRay.origin + m_trailingCapsuleRay.direction * m_edgeTestDistance);
			
			if (SnapToGround)
			{
				Gizmos.color = Color.yellow;
				Gizmos.DrawLine(m_variableRay.origin, m_variableRay.origin + m_variableRay.direction * m_actualDownwardTestDistance);
				
				Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(m_leadingHitInfo.point, 0.05f);
				Gizmos.DrawWireSphere(m_trailingHitInfo.point, 0.05f);
                
                if (this.IsCornerSliding)
                {
                    Gizmos.color = Color.cyan;
                    Gizmos.DrawWireSphere(m_slidingCollisionPt, 0.075f);
                }
			}

			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere(m_motionCollisionPtH, 0.075f);
			
			Gizmos.color = Color.cyan;
			Gizmos.DrawWireSphere(m_motionCollisionPtV, 0.075f);
			// Collision points are cleared after drawing, so each draw shows only hits since the
			// last one.
			m_motionCollisionPtH = Vector3.zero;
			m_motionCollisionPtV = Vector3.zero;
		}

        // Cached for the next draw, so the spheres show the pose from the previous gizmo pass.
        GetCapsulePoints(ref m_capPoint1, ref m_capPoint2);
	}

    protected UIManager ObservedUiManager
    {
        get
        {
            return m_observedUiManager;
        }
        private set
        {
            m_observedUiManager = value;
        }
    }
}
