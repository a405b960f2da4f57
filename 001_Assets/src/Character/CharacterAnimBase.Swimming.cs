/*
 * Keeps the trigger references and state flags of a character's animation component. It also runs
 * the swimming logic and answers queries about the current animator state. Entering water goes
 * through OnSwimTransition, which only sets WillSwim and the tread parameter; ForceIntoSwim is
 * what sets IsSwimming and reconfigures the character controller. While swimming,
 * AdjustSwimmingPitch turns the body through SetSwimRotation and Swim pushes it along SwimVector.
 * Neither moves the transform directly: like the rigidbody carry, repulsion and precision magnet
 * code, they feed AddAccumulatedMotion. The state queries only read the hashes in
 * m_currentAnimState and m_nextAnimState and never refresh them.
 */
using UnityEngine;
using System;

public abstract partial class CharacterAnimBase : BasicAnimation
{
	#region common members
	
	public SlideTrigger ActiveSlideTrigger
	{
		get{ return m_activeSlideTrigger; }
		// A null value leaves m_doPostSlideSlippery at whatever the last non-null trigger set.
		set {
			m_activeSlideTrigger = value;
			if (m_activeSlideTrigger != null) {
				m_doPostSlideSlippery = m_activeSlideTrigger.m_doSlipperyOnExit;
			}
		}
	}

	public LedgeTrigger ActiveLedgeTrigger
	{
		get{ return m_activeLedgeTrigger; }
		set{ m_activeLedgeTrigger = value;}
	}
	
	public SwimTrigger ActiveSwimTrigger
	{
		get{ return m_activeSwimTrigger; }
		set{ m_activeSwimTrigger = value;}
	}

	public SwimTrigger ActiveDrownTrigger
	{
		get{ return m_activeDrownTrigger; }
		set{ m_activeDrownTrigger = value;}
	}

	// Prioritize Swim trigger if in both
	public SwimTrigger ActiveSwimOrDrownTrigger
	{
		// When both triggers are set, the swim trigger wins.
		get{ return m_activeSwimTrigger == null ? m_activeDrownTrigger : m_activeSwimTrigger; }
	}
	
	public WindDriftTrigger ActiveWindDriftTrigger
	{
		get{ return m_activeWindDriftTrigger; }
		set{ m_activeWindDriftTrigger = value;}
	}

	public GroundConditionTrigger ActiveGroundConditionTrigger
	{
		get {return m_activeGroundConditionTrigger;}
		// Clearing to null does not stop the post-slide timer; only assigning a new trigger does.
		set { 
			m_activeGroundConditionTrigger = value;
			// cancel post slide timer when a new one takes over, otherwise we
			// won't see the new material
			if (m_activeGroundConditionTrigger != null) {
				StopPostSlideTimer();
			}
		}
	}

	public StanceTrigger ActiveStanceTrigger
	{
		get {return m_activeStanceTrigger;}
		set { m_activeStanceTrigger = value;}
	}
	
	public Transform HangTargetObject
	{
		get {return m_hangTargetObject;}
		// m_lastUsedLedgeTarget keeps the last non-null target, so it survives when the hang
		// target is cleared.
		set { 
			m_hangTargetObject = value;
			if (value != null) 
			{
				m_lastUsedLedgeTarget = value;
			}
		}
	}

	public Vector3 InitialJumpPosition
	{
		get { return m_initialJumpPos;}
		set { m_initialJumpPos = value;}
	}

	public Vector3 InitialReachPosition
	{
		get { return m_initialReachPos;}
		set { m_initialReachPos = value;}
	}
	
	// * * * * * 
	// Look at Weightee
	public virtual float CurrentManualLookWeight
	{
		get {return 0f;}
	}
	public virtual void SetLookAtWeightManually(float weight)
	{
		// depending on animals, different slots will need weights set
	}

	public Vector3 GazeUponPoint
	{ get {return m_gazeUponBone == null ? Vector3.zero : m_gazeUponBone.position;} }
	
	// * * * * * * * * *
	// class extendable state properties

	public bool IsFalling
	{get; set;}
	public bool AllowReaching
	{ 	get {return m_allowReaching;}
		// The field and the animator parameter are written together so they stay in step.
		set 
		{ 	m_allowReaching = value; 
			m_anim.SetBool(PARAM_ALLOW_REACHING, m_allowReaching);
		} 
	}  // for reach FX animations in tether tech app (no perception jumping looking for reach options)
	public bool IsDangling
	{get; set;}
	public bool IsLedgeLanding
	{get; set;}
	public bool IsLedgeBrinking
	{get; set;}
	public bool IsJumpingFromBrink
	{get; set;}
	public bool EnteredDangleFromAbove
	{get; set;}
	public bool DoingLedgeReach
	{get; set;}
	public bool DoingLedgePullUp
	{get; set;}
	public bool QueueLedgePullUpHunker
	{get; set;}

	public bool ShouldAdjustQuadrupedRotation
	{ 	get {return m_shouldAdjustQuadrupedRotation;}
		// While swimming, the controller flag is left alone; ForceIntoSwim has already set
		// BypassAxisAlignment to true.
		set 
		{ 	m_shouldAdjustQuadrupedRotation = value;
			if (!IsSwimming) // swimming overrides
			{
				m_charCtrl.BypassAxisAlignment = m_shouldAdjustQuadrupedRotation;
			}
		} 
	}

	public bool QuadrupedRotationInProgress
	{ 	get; set;}

	// maze runner specific
	public bool IsInteractible
	{ 	get; set;	}
	
	public CharacterStance CurrentStance
	{ 	get; set;	}

	public bool ProhibitStanceChange
	{ 	get; set;	}

	public float CurrentWeight
	{
		get { return m_currentWeight;}
		// The value is a fraction added on top of the default, not an absolute weight. For
		// example, a default of 10 and a value of 0.5 store 15, and a value of 0 restores the
		// default.
		set { m_currentWeight = m_defaultWeight + m_defaultWeight * value;}
	}
	
	public float CharacterHeight
	{
		get {return m_defaultHeight;}
		set {m_defaultHeight = value;}
	}
	
	// precision trigger player predictive movement
	public void PrecisionMagnetize(PlayerPrecisionTrigger precisionTrigger)
	{
		m_charCtrl.CheckSliding = false;
		// if near a precision trigger and input has changed, recalc magnet direction
		ShouldCheckFalling = (m_currentAbsSpeedVal > DEADZONE_H);
		if (precisionTrigger.m_magnet != null && precisionTrigger.m_threshold > 0f)
		{
			// how powerful is the attraction (this is only due to input, distance alone does not dictate attraction...that's where threshold comes in, but it can directly modify distance...)
			float force = Mathf.Lerp(0f, precisionTrigger.m_strength, 1f - Mathf.Clamp01(m_currentAbsSpeedVal / precisionTrigger.m_threshold));
			// direction of attraction
			float newPos = Mathf.Lerp(transform.position.x, precisionTrigger.m_magnet.position.x, force * Time.deltaTime);
			// Only the x offset is applied, and it goes through accumulated motion rather than the
			// transform.
			AddAccumulatedMotion(Vector3.right * (newPos - transform.position.x));
		}
	}


	// used to forcibly trigger animation transitions in the animator
	public bool ForceInteractionStart
	{ 	get; set; }
	public bool ForceInteractionStop
	{ 	get; set; }
	public bool ForceJump
	{ 	get; set; }
	public bool ForceJumpStop
	{ 	get; set; }

	
	// * * * * * * * * *
	// class extendable state properties

	public bool SpawnSwimming
	{get; set;}
	
	public bool WillSwim
	{get; set;}
	public bool IsSwimming
	{
		get; set;
	}

	public virtual bool IsSubmerged
	{
		get { return m_isSubmerged;}
		set { m_isSubmerged = value;}
	}

	public virtual bool IsFlying
	{
		get { return false; }
		set {}
	}

	public bool TreadToSwimPending
	{get; set;}
	public bool IsSwimBursting { get; set; }
	public bool IsSwimOrienting
	{ get; set; }

	public float WaterLevelElevation
	{
		get { return m_waterLevelElevation; }
		set { m_waterLevelElevation = value; m_actualWaterLevel = m_waterLevelElevation; }
	}
	/*
		m_actualWaterLevel marks the elevation above which the animal is considered above
			water.
		m_waterLevelElevation marks the average water elevation.
	*/
	public virtual Vector3 SwimVector	// AKA Swimming Nose direction
	{
		get { return transform.up; }
	}
	protected virtual Vector3 UprightSwimVector
	{
		get { return Vector3.up;}
	}
	public Vector3 DesiredSwimVector
	{
		get; set;
	}
	// extended classes can change which direction is "forward" for nudging rotation
	protected virtual Vector3 RotationNudgeVector
	{
		get { return transform.forward; }
	}

	public bool IsTreadForwardDirection
	{
		get; set;
	}
	public bool LedgeInWater
	{ get; set; }
	
	public void OnSwimTransition(bool toSwim, float waterElevation, bool disableSwimFur = true)
	{ 
		// The water elevation is updated on every call past this check, including exits that match
		// neither branch below.
		if (!m_canSwim)
			return;
		// pop out of parenting to activate swim state
		if (toSwim && ActiveParentingTrigger != null && GamestateManager.HasInstance())
		{
			Unparent();
		}
		WaterLevelElevation = waterElevation;
		// Entry only arms the swim. WillSwim plus the tread parameter let the animator lead into
		// swimming, and ForceIntoSwim later flips IsSwimming. A second call while already swimming
		// does nothing beyond the elevation update.
		if (!IsSwimming && toSwim)
		{
			WillSwim = true;
			m_anim.SetBool(PARAM_TREAD, true);

			if (SwimTransitionOccurred != null)
			{ SwimTransitionOccurred (this, new SwimTransitionArgs(true)); }

			if (m_dropShadowObject != null)
			{ m_dropShadowObject.SetActive(false); }
			if (disableSwimFur)
			{ DisableFur(); }
		}
		else if (!toSwim && LedgeInWater)
		{
			// leaving water via ledges (cue exit out of water and just restart state machine)
			LedgeInWater = false;

			if (SwimTransitionOccurred != null)
			{ SwimTransitionOccurred (this, new SwimTransitionArgs(false)); }
			
			if (m_dropShadowObject != null)
			{ m_dropShadowObject.SetActive(true); }
			if (disableSwimFur)
			{ DisableFur(); }
		}
	}

	private void DisableFur(bool force = false)
	{
		// Fur is hidden only when the current swim trigger asks for it or force is set. A missing
		// FurAlphaTimer component is skipped silently.
		if ((m_activeSwimTrigger != null && m_activeSwimTrigger.m_disableFurOnSwim) || force)
		{
			FurAlphaTimer fatComp = GetComponent<FurAlphaTimer>();
			if (fatComp != null)
			{
				fatComp.ToggleFur(false);
			}
		}
	}

	public bool ActiveLedgeIsUnderWater
	{
		// Compares heights in world y only: the ledge counts as under water when its hang point
		// sits below the water surface of the swim or drown trigger.
		get { return m_canSwim && ActiveSwimOrDrownTrigger != null && ActiveLedgeTrigger != null &&
					ActiveLedgeTrigger.m_hangPosition.position.y < ActiveSwimOrDrownTrigger.m_waterSurface.position.y;}
	}
	
	public void OnSpawnSwimming()
	{
		// The yaw is set to +90 or -90 degrees from the direction sign, so the character faces
		// along the path before swimming starts.
		transform.localEulerAngles = new Vector3(0f, GetDirectionSign() * 90f, 0f);
		m_anim.SetBool(PARAM_SWIM, true);
		ForceIntoSwim();
	}

	/// <summary>
	/// Commits the swim state. Snapping and gravity are turned off and reflective sliding and axis
	/// bypass are turned on, so the swim code alone controls orientation. The character always ends
	/// facing forward, flipping first if needed.
	/// </summary>
	public void ForceIntoSwim()
	{
		WillSwim = false;
		IsSwimming = true;
		IsSubmerged = true;
		m_charCtrl.SnapToGround = false;
		m_charCtrl.UseGravity = false;
		m_charCtrl.UseReflectiveSliding = true;
		m_charCtrl.BypassAxisAlignment = true;
		
		OrientToPath(false);
		
		if (!IsForwardDirection)
		{
			FlipFacingDirection();
			IsForwardDirection = true;
		}
	}

	/// <summary>
	/// Snapshots the current stick values. While the timer runs, AdjustSwimmingPitch steers with
	/// these instead of live input, holding the dive heading.
	/// </summary>
	public void CacheSwimDiveOrientation()
	{
		m_swimDiveHorz = m_desiredSpeed;
		m_swimDiveVert = m_desiredVertical;
		m_swimDiveTimer.StartTiming();
	}

	public virtual void SetUprightWaterRotation(float typeSpeed, bool treading = false)
	{
		// The Euler target is (0, 90, 0), the upright pose, using the tuned navigation speed
		// scaled by typeSpeed.
		SetSwimRotation(0f, 90f, 0f, UprightSwimVector, m_swimNavigationLerpSpeed * typeSpeed, treading);
	}

	public virtual void ForceNonSwimRotation()
	{
		Quaternion curRot = transform.rotation;
		// Turns back toward a plain side-facing yaw of 90 or 270 degrees, easing a little each
		// frame rather than snapping.
		Quaternion desiredRot = Quaternion.Euler(new Vector3(0f, IsForwardDirection ? 90f : 270f, 0f));
		transform.rotation = Quaternion.Slerp(curRot, desiredRot, Time.deltaTime * m_swimLedgeRotationLerpSpeed);
	}

	// override this to provide different euler mapping based on character (fish, tortoise, etc)
	protected virtual void GetSwimHeading(float stickAngle, float horzValue, float vertValue, ref float xAngle, ref float yAngle, ref float zAngle)
	{
		// The four branches map the stick quadrant to a pitch. For example, stick (1, 1) gives 45
		// degrees, so x = 45, y = 90, z = 0. Stick (-1, -1) gives -135, falling into the last
		// branch, so x = 315, y = 270, z = 180. Any negative vertical value flips yaw and roll by
		// 180 degrees.
		if (horzValue > 0f && vertValue >= 0f)
		{
			xAngle = 90f - stickAngle;
		}
		else if (horzValue >= 0f && vertValue < 0f)
		{
			xAngle = stickAngle + 90f;
		}
		else if (horzValue <= 0f && vertValue > 0f)
		{
			xAngle = 360f - (stickAngle - 90f);
		}
		else
		{
			xAngle = stickAngle + 450f;
		}
		yAngle = vertValue > 0f ? 90f : 270f;
		zAngle = vertValue > 0f ? 0f : 180f;
	}
	
	// NOT CURRENTLY USED FOR ANIMAL
	public void ForceSwimmingPitch(Vector3 heading, float speed)
	{
		if (!m_canSwim)
			return;

		float stickAngle = Mathf.Atan2(heading.y, heading.x) * Mathf.Rad2Deg;
	
		float xAngle = 0f;
		float yAngle = 0f;
		float zAngle = 0f;
		
		GetSwimHeading(stickAngle, heading.x, heading.y, ref xAngle, ref yAngle, ref zAngle);
		
		// Only one wrap is applied, which is enough for the ranges the base mapping produces.
		if (xAngle < 0f)
		{
			xAngle += 360f;
		}
		else if (xAngle > 360f)
		{
			xAngle -= 360f;
		}
		
		SetSwimRotation(xAngle, yAngle, zAngle, heading, speed);
	}
	
	public void AdjustSwimmingPitch(bool diving = false) 
	{
		if (!m_canSwim)
			return;

		// With both axes inside the deadzone, no turn is attempted and only the roll parameter is
		// eased.
		if (Mathf.Abs(m_desiredSpeed) > DEADZONE_H || Mathf.Abs(m_desiredVertical) > DEADZONE_H) 
		{
			float horzValue = m_swimDiveTimer.IsTiming() ? m_swimDiveHorz : m_desiredSpeed;
			float vertValue = m_swimDiveTimer.IsTiming() ? m_swimDiveVert : m_desiredVertical;
			
			if (m_canSwimCourseCorrect)
			{
				// May replace the stick values with a direction along a nearby wall.
				CheckForSwimCourseCorrect(ref horzValue, ref vertValue);
			}
			
			float stickAngle = Mathf.Atan2(vertValue, horzValue) * Mathf.Rad2Deg;
		
			float xAngle = 0f;
			float yAngle = 0f;
			float zAngle = 0f;
			
			GetSwimHeading(stickAngle, horzValue, vertValue, ref xAngle, ref yAngle, ref zAngle);
			
			if (xAngle < 0f)
			{
				xAngle += 360f;
			}
			else if (xAngle > 360f)
			{
				xAngle -= 360f;
			}

			// The normalized stick direction drives the swim vector lerp in SetSwimRotation.
			Vector3 rotationVec = horzValue * Vector3.right + vertValue * Vector3.up; 
			rotationVec.Normalize();
			
			SetSwimRotation(xAngle, yAngle, zAngle, rotationVec, diving ? m_swimDiveLerpSpeed : m_swimNavigationLerpSpeed, false, diving);
		}
		else
		{
			SetSwimRoll();
		}
	}
	
	protected void CheckForSwimCourseCorrect(ref float horzValue, ref float vertValue)
	{
		// Cleared on every call, so a correction lasts only for the frame that found it.
		m_inCourseCorrection = false;
		Vector3 point1 = Vector3.zero;
		Vector3 point2 = Vector3.zero;
		
		m_charCtrl.GetCapsulePoints(ref point1, ref point2);
		
		float collisionRadius = m_charCtrl.radius * m_courseCorrectRadiusFactor;
		
		// Probes around point2 of the capsule with a sphere scaled by m_courseCorrectRadiusFactor.
		Collider[] overlappedObjects = Physics.OverlapSphere(point2, collisionRadius, m_charCtrl.CollisionMask);
		
		// Acts only when exactly one collider overlaps; zero or several colliders leave the input
		// untouched.
		if (overlappedObjects.Length == 1)
		{
			RaycastHit hitInfo = new RaycastHit();
			
			// Only the direction of this ray matters; the cast distance is collisionRadius * 2.
			Ray collisionForwardRay = new Ray(point2, transform.forward * m_charCtrl.radius * m_courseCorrectRadiusFactor * 2f);
			
			if (	  Physics.Raycast(collisionForwardRay, out hitInfo, collisionRadius * 2f, m_charCtrl.CollisionMask) 
			   && SwimCourseCorrect(ref horzValue, ref vertValue, hitInfo.normal))
			{
				return;
			}
			
			// The backward ray is cast only if the forward ray missed or its hit did not produce a
			// correction.
			Ray collisionBackwardRay = new Ray(point2, -transform.forward * m_charCtrl.radius * m_courseCorrectRadiusFactor * 2f);
			
			if (Physics.Raycast(collisionBackwardRay, out hitInfo, collisionRadius * 2f, m_charCtrl.CollisionMask))
			{
				SwimCourseCorrect(ref horzValue, ref vertValue, hitInfo.normal);
			}
		}
	}
	
	protected bool SwimCourseCorrect(ref float horzValue, ref float vertValue, Vector3 hitNormal)
	{
		// The cross of the wall normal with transform.right, flattened to the XY plane, gives a
		// direction along the wall surface.
		Vector3 crossVec = Vector3.Cross(hitNormal, transform.right);
		
		crossVec.z = 0f;
		
		crossVec.Normalize();
		
		// Projecting the current swim vector picks the along-wall direction that matches the way
		// the character is already heading.
		Vector3 projVec = Vector3.Project(SwimVector, crossVec);
		
		projVec.Normalize();
		
		Vector3 xyVec = horzValue * Vector3.right + vertValue * Vector3.up;
		Vector3 xyNorm = xyVec.normalized;
		
		// If the stick points more than m_courseCorrectCancelAngle away from that direction, the
		// player is steering elsewhere and no correction is made.
		if (Vector3.Angle(xyNorm, projVec) > m_courseCorrectCancelAngle)
		{
			return false;
		}
		
		Vector3 hitNormalProjCross = Vector3.Cross(hitNormal, projVec);
		Vector3 xyProjCross = Vector3.Cross(xyNorm, projVec);
		
		// The signs differ when the stick and the wall normal lie on opposite sides of the
		// along-wall direction, meaning the stick points into the wall. Only then is the input
		// replaced with the along-wall direction. Mathf.Sign returns 1 for zero.
		if (Mathf.Sign(hitNormalProjCross.normalized.z) != Mathf.Sign(xyProjCross.normalized.z))
		{
			m_inCourseCorrection = true;
			m_courseCorrectVector = projVec;
			horzValue = projVec.x;
			vertValue = projVec.y;
			return true;
		}
		
		return false;
	}
	
	protected float SetSwimRotation(float xAngle, float yAngle, float zAngle, Vector3 stickVector, float navSpeed, bool treading = false, bool diving = false)
	{
		Quaternion desiredQuat = Quaternion.Euler(xAngle, yAngle, zAngle);
		
		// From the target quaternion only the size of this frame's step is used. The actual turn
		// is applied below about transform.right through the controller.
		Quaternion interpQuat = Quaternion.Slerp(transform.rotation, desiredQuat, navSpeed * Time.deltaTime);
		
		float rotationAngle = Quaternion.Angle(transform.rotation, interpQuat);

		DesiredSwimVector = Vector3.Lerp(SwimVector, stickVector, navSpeed * Time.deltaTime);

		Vector3 crossVec = Vector3.Cross(SwimVector, DesiredSwimVector.normalized);

		// The turn direction comes from the z of the cross of the current and desired swim
		// vectors. When diving, the stick's x sign decides it instead.
		bool yawLeft = crossVec.z <= 0f;

		Vector3 pivot = CharacterCapsuleCenterPoint;
		
		if (diving)
		{
			yawLeft = stickVector.x >= 0f;
		}
		
		IsSwimOrienting = false;
		// after either lerp type, rotate to the new quaternion
		if (Mathf.Abs(rotationAngle) > 0.01f)
		{
			IsSwimOrienting = true;
			
			// Rotating through the controller lets it report a collision. Any non-zero result
			// triggers a nudge out of the obstacle.
			int collisionResult = m_charCtrl.Rotate(pivot, transform.right, rotationAngle * (yawLeft ? 1f : -1f));
			
			if (collisionResult != 0)
			{
				Vector3 normalForce = Vector3.zero;
				
				RaycastHit frontHit; // will use to help determine how much force to apply to normal nudge
				
				// Looks up to two radii ahead, then behind, along RotationNudgeVector, ignoring
				// characters, to find the surface to push away from along its normal.
				if (Physics.Raycast(pivot, RotationNudgeVector, out frontHit, m_charCtrl.radius * 2f, PhysicsUtils.IgnoreCharactersMask) ||
				    Physics.Raycast(pivot, -RotationNudgeVector, out frontHit, m_charCtrl.radius * 2f, PhysicsUtils.IgnoreCharactersMask))
				{
					// intersected so get normal
					normalForce = m_swimRotationNormalNudgeAmount * frontHit.normal * Time.deltaTime;
				}
				// A negative result also pushes along SwimVector scaled by that result, so the
				// push points backward.
				if (collisionResult < 0)
				{
					normalForce += SwimVector * (float)collisionResult * m_swimRotationNudgeAmount * Time.deltaTime;
				}
				
				AddAccumulatedMotion(normalForce);
			}
		}

		if (treading)
		{
			SetTreadRoll();
		}
		else
		{
			SetSwimRoll();
		}

		// The twist is this frame's turn as a fraction of m_swimTwistMaxAngle, clamped to 0..1 and
		// signed by yaw. For example, a 5 degree step with a 20 degree maximum gives 0.25, which
		// the animator parameter then eases toward.
		float curRot = Mathf.Clamp01(rotationAngle / m_swimTwistMaxAngle) * (yawLeft ? 1f : -1f);
		m_curSwimTwist = Mathf.Lerp(m_anim.GetFloat(PARAM_SWIM_TWIST), curRot, m_swimTwistLerpSpeed * Time.deltaTime);
		m_anim.SetFloat(PARAM_SWIM_TWIST, m_curSwimTwist);
		return rotationAngle;
	}

	protected virtual void SetSwimRoll()
	{
		if (LockFidget)
			return;

		Vector3 rotVector = SwimVector;
		// During a course correction, the roll follows a blend toward the along-wall direction
		// instead of the raw swim vector.
		if (m_canSwimCourseCorrect && m_inCourseCorrection)
		{
			rotVector = Vector3.Lerp(SwimVector, m_courseCorrectVector, m_courseCorrectLerpSpeed * Time.deltaTime);
		}

		m_anim.SetFloat(PARAM_SWIM_ROLL, Mathf.Lerp(m_anim.GetFloat(PARAM_SWIM_ROLL), rotVector.x, m_swimNavigationLerpSpeed * Time.deltaTime));
	}
	protected virtual void SetTreadRoll()
	{
		if (LockFidget)
			return;
		// Treading rolls from horizontal input rather than from the body's direction.
		m_anim.SetFloat(PARAM_SWIM_ROLL, Mathf.Lerp(m_anim.GetFloat(PARAM_SWIM_ROLL), m_desiredSpeed, m_swimNavigationLerpSpeed * Time.deltaTime));
	}
	
	public virtual float SwimGlideSpeed
	{
		get { return m_swimGlideSpeed;}
	}

	// override for different motions based on animal
	public virtual void Swim(float overrideSwimSpeed = 0f)
	{
		if (!m_canSwim)
			return;
		
		// we don't want to carry parent motion when swimming
		Unparent();
		
		// Stays 0 when there is no override, no burst and no input above the deadzone, so the
		// speed below eases down to a stop.
		float desiredSwimSpeed = 0f;
		
		// an override value is used to set something differently than what is mapped/tuned in the animal's animator
		// useful for cutscenes where the comboOut also triggers a little bit before and the animal's animator has different settings for TreadToSwim/SwimMove than
		// animal's own swimming motions.
		if (overrideSwimSpeed > 0f)
		{
			desiredSwimSpeed = overrideSwimSpeed;
		}
		else if (IsSwimBursting)
		{
			// A burst adds stroke speed scaled by an animator curve value. For example, glide 2,
			// stroke 3 and a burst value of 0.5 give 3.5.
			desiredSwimSpeed = SwimGlideSpeed + m_swimStrokeSpeed * m_anim.GetFloat(PARAM_SWIM_SPEED_BURST);
		}
		else if (Mathf.Abs(m_desiredSpeed) > DEADZONE_H || Mathf.Abs(m_desiredVertical) > DEADZONE_H)
		{
			desiredSwimSpeed = SwimGlideSpeed;
		}
		
		if (InputProxy.IsAI())
		{
			Vector2 compareVector = new Vector2(m_desiredSpeed, m_desiredVertical);
			// AI input is scaled by stick magnitude, so partial AI input swims slower. Player
			// input is not scaled.
			desiredSwimSpeed *= compareVector.magnitude;
		}
		
		// Non-finite values are reset to zero so they cannot leak into accumulated motion.
		if (!MathUtils.IsValidAndFiniteFloat(desiredSwimSpeed))
		{
			desiredSwimSpeed = 0f;
		}
		
		if (!MathUtils.IsValidAndFiniteFloat(m_currentSwimSpeed))
		{
			m_currentSwimSpeed = 0f;
		}

		Vector3 swimDirection = SwimVector;
		
		if (m_canSwimCourseCorrect && m_inCourseCorrection)
		{
			swimDirection = Vector3.Lerp(SwimVector, m_courseCorrectVector, m_courseCorrectLerpSpeed * Time.deltaTime);
		}
		
		// Acceleration and deceleration use separate rates.
		float lerpSpeed = desiredSwimSpeed > m_currentSwimSpeed ? m_swimLerpUpSpeed : m_swimLerpDownSpeed;
		
		m_currentSwimSpeed = Mathf.Lerp(m_currentSwimSpeed, desiredSwimSpeed, lerpSpeed * Time.deltaTime);
		
		// looking at overriding the SwimVector if extents are in effect
		CorrectSwimDirectionForExtents(ref swimDirection);		
		
		AddAccumulatedMotion(swimDirection * m_currentSwimSpeed * Time.deltaTime);
	}
	
	protected void CorrectSwimDirectionForExtents(ref Vector3 swimDirection)
	{
		// When an extent is exceeded, the component heading further past it is zeroed and only
		// motion back inside is kept. For example, (0.7, 0.7) with X exceeded forward becomes (0,
		// 0.7). The vector is not renormalized, so the overall speed drops.
		if (ExtentsAreViolatedX)
		{
			if (RestrictedDirectionX == CurrentDirection.DirForward)
			{
				swimDirection.x = Mathf.Min(swimDirection.x, 0f);
			}
			else
			{
				swimDirection.x = Mathf.Max(swimDirection.x, 0f);
			}
		}
		if (ExtentsAreViolatedY)
		{
			if (RestrictedDirectionY == CurrentDirection.DirForward)
			{
				swimDirection.y = Mathf.Min(swimDirection.y, 0f);
			}
			else
			{
				swimDirection.y = Mathf.Max(swimDirection.y, 0f);
			}
		}
	}

	public void ResetSwimSpeed()
	{
		m_currentSwimSpeed = 0f;
	}
	
	protected virtual void OnSwimBubble(bool enter)
	{
		m_anim.SetBool(PARAM_SWIM_BUBBLE, enter);
	}

	public virtual void CheckForSwimBurst()
	{
		// Only requests a stroke through the animator parameter; IsSwimBursting is not set here.
		if (!IsSwimBursting && CanJump())
		{
			m_anim.SetBool(PARAM_SWIM_STROKE, true);
		}
	}

    // fear decorators only trigger when someone has entered from the top
    public bool FearDecoratorPending
    { get; set; }
	
	public virtual bool IsInIdleState()
	{
		// These checks compare hashes only, so they are only as current as the cached animator
		// state info.
		return m_currentAnimState.nameHash == m_idleState;
	}

	public bool IsInMotionState()
	{
		return m_currentAnimState.nameHash == m_motionState;
	}

	public bool IsInIdleMotionTransition()
	{
		// Only layer 0 is considered, and only transitions between idle and motion in either
		// direction count.
		if (!m_anim.IsInTransition(0))
			return false;
				
		return (m_currentAnimState.nameHash == m_idleState && m_nextAnimState.nameHash == m_motionState) ||
		(m_currentAnimState.nameHash == m_motionState && m_nextAnimState.nameHash == m_idleState);
	}
	
	public bool IsInIdleOrMotionState()
	{
		return (IsInIdleState() || IsInMotionState() || IsInIdleMotionTransition());
	}
	
	// turn states (quick turns)
	public virtual bool IsInTurnState()  
	{
		return (m_currentAnimState.nameHash == m_turnRState ||
		        m_currentAnimState.nameHash == m_turnLState || 
		        m_currentAnimState.nameHash == m_turnCrawlRState || 
		        m_currentAnimState.nameHash == m_turnCrawlLState);  
	 }	
	
	// jump states
	public bool IsInJumpStartState()
	{
		// Also true while already transitioning into jump start, so callers see the jump before
		// the state is entered.
		return m_currentAnimState.nameHash == m_jumpStartState || 
				(m_anim.IsInTransition(0) && m_nextAnimState.nameHash == m_jumpStartState);
	}
	public virtual bool IsInJumpFallState()
	{ return m_currentAnimState.nameHash == m_jumpFallState; }
	public virtual bool IsInJumpLandState()
	{ return m_currentAnimState.nameHash == m_jumpLandState; }
	
	public bool IsInJumpingStates()
	{ return IsInJumpStartState() || IsInJumpFallState() || IsInJumpLandState(); }
	
	public bool IsLanding 
	{
		get {return m_isLanding;} 
		set {m_isLanding = value;}
	}
	
	// crawl states
	public bool IsInCrouchTurnState()
	{
		return (m_currentAnimState.nameHash == m_turnCrawlRState || 
				m_currentAnimState.nameHash == m_turnCrawlLState);
	}
	public bool IsInCrouchIdleState()
	{
		return (m_currentAnimState.nameHash == m_crouchIdleState);
	}
	
	public bool IsInCrawlingState()
	{
		return (m_currentAnimState.nameHash == m_crawlState);
	}
	
	public bool IsInCrouchingState()
	{
		// Unlike the jump start check, this one reads the next state without checking whether a
		// transition is in progress.
		return (m_currentAnimState.nameHash == m_crouchState || m_nextAnimState.nameHash == m_crouchState);
	}

	public bool IsInStandUpState()
	{
		return (m_currentAnimState.nameHash == m_standupState);
	}

	public bool IsInSlideState()
	{
		return (m_currentAnimState.nameHash == m_slideState || m_currentAnimState.nameHash == m_backslideState);
	}

	public bool IsInBackslideState()
	{
		return (m_currentAnimState.nameHash == m_backslideState);
	}
	
	public bool IsCrouching()
	{
		return (CurrentStance == CharacterStance.Crouching);
	}
	// ledge states
	public bool IsInLedgeReachState()
	{
		return m_currentAnimState.nameHash == m_ledgeReachState;
	}
	
	public bool IsInLedgeHangState()
	{
		return m_currentAnimState.nameHash == m_ledgeHangState;
	}
	
	public bool IsInDangleState()
	{
		return m_currentAnimState.nameHash == m_ledgeDangleState;
	}
	
	public bool IsInLedgeLandState()
	{
		return m_currentAnimState.nameHash == m_ledgeLandState;
	}
	
	public bool IsInLedgePullUpState()
	{
		return m_currentAnimState.nameHash == m_ledgePullUpState;
	}
	
	public bool IsInLedgeStates()
	{
		return (IsInLedgeReachState() || IsInLedgeHangState() || IsInDangleState() || IsInLedgePullUpState() || IsInLedgeLandState());
	}
	
	// plummet states
	public bool IsInPlummetFallState()
	{
		return m_currentAnimState.nameHash == m_plummetFallState;
	}
	public bool IsInPlummetRiseState()
	{
		return m_currentAnimState.nameHash == m_plummetRiseState;
	}

	// rigidbody extensions
	
	// collision detection done here for rigidbody state stored
	public void DetectRigidbodyCollision(ControllerColliderHit hit)
	{
		// Follows a touched rigidbody's displacement between hits so the character can ride along
		// with it.
		if (hit.gameObject.GetComponent<Rigidbody>() != null) 
		{
			// since we're colliding with a new rigidbody but have not stored the ref, store it and sets position
			if (m_prevHitPoint == Vector3.zero)
			{
				m_prevHitPoint = hit.transform.position;
			}
			
			// if the last rigidbody being colliding with is not the same as the current one, reset positional offset
			if (m_currRigidBody != hit.gameObject)
			{
				m_prevHitPoint = hit.transform.position;
				m_currRigidBody = hit.gameObject;
				m_totalRigidbodyOffset.Set(0.0f, 0.0f, 0.0f);
			}
			
			// negates some floating point glitches being recorded with rigidbody position changes, by checking position change is significant f.point inaccuracy
			if (!m_prevHitPoint.Equals(hit.transform.position))
			{
				Vector3 offset = hit.transform.position - m_prevHitPoint;
				m_prevHitPoint = hit.transform.position;
				
				// The offset is only gathered when x moved; a y or z change alone is dropped.
				if (offset.x != 0f)
				{
					m_hitRigidBody = true;
					m_totalRigidbodyOffset += offset;
				}
			}
		}
	}
	
	// post-movement aggregation moves motion via rigidbody movement here
	public void UpdateRigidbodyPosition()
	{
		// Applies the gathered offset once and clears it, so each movement of the body is carried
		// only one time.
		if (m_hitRigidBody && m_totalRigidbodyOffset.x != 0f)
		{
			AddAccumulatedMotion(new Vector3(m_totalRigidbodyOffset.x, m_totalRigidbodyOffset.y, m_totalRigidbodyOffset.z));
			m_hitRigidBody = false;
			m_totalRigidbodyOffset.Set(0.0f, 0.0f, 0.0f);
		}
	}
	
	public void ResetFallDetection()
	{ m_maxHeight = transform.position.y; }
	
	#endregion

	public void Repulse()
	{
        // Assumes a repulsion trigger is set; it is dereferenced without a check.
        Vector3 repelVec = ActiveRepulsionTrigger.GetRepelVector(transform.position);
        Vector3 repelTriggerVel = ActiveRepulsionTrigger.Velocity;
        // Pushes only when the repel direction has a positive component along the trigger's
        // velocity. The push distance per frame equals the trigger's speed times deltaTime.
        if (Vector3.Dot(repelVec, repelTriggerVel.normalized) > 0f)
        {
            AddAccumulatedMotion(repelVec * repelTriggerVel.magnitude * Time.deltaTime);
        }
	}

    public RepulsionTrigger ActiveRepulsionTrigger
    { get; set; }
	
	#region Ragdoll
	
	public GameObject Ragdoll()
	{
		return Ragdoll(0f, Vector3.zero);
	}
	
	public GameObject Ragdoll(float forceAmt, Vector3 forceDir)
	{
		// Returns null if ragdolling is not allowed, there is no prefab, or a ragdoll already
		// exists. The base CanRagdoll always returns false, so only classes that override it can
		// ragdoll.
		if (!CanRagdoll() || m_ragdollPrefab == null)
		{
			return null;
		}
		if (m_currRagdoll != null)
		{
			// no spawning more until current one is cleaned up when terrain goes flat
			return null;
		}
		
		m_currRagdoll = (GameObject)GamestateManager.Instance.InstantiateObject(m_ragdollPrefab, transform.position, transform.rotation);
		
		// The ragdoll takes the character's current pose before the character is hidden.
		SceneObject.CopyPositionsAndRotations(gameObject, m_currRagdoll);	
		
		gameObject.SetActive(false);
		
		Rigidbody[] pieces = m_currRagdoll.GetComponentsInChildren<Rigidbody>();
		
		foreach (Rigidbody rb in pieces)
		{
			// Each piece inherits the character's velocity scaled by RagdollVelocityScale.
			rb.velocity = Velocity * RagdollVelocityScale;
			
			if (forceAmt > 0f)
			{
				rb.AddForce(forceAmt * forceDir, ForceMode.Impulse);
			}
			else
			{
				// With no impulse requested, every piece still gets a tiny push of deadzone size
				// on each axis.
				rb.AddForce(new Vector3(DEADZONE_H, DEADZONE_H, DEADZONE_H));
			}
		}
		
		if (RagdollOccurred != null)
		{ RagdollOccurred (this, new RagdollArgs(m_currRagdoll)); }
		
		return m_currRagdoll; 
	}

	public void RagdollCleanup()
	{
		if (m_currRagdoll != null)
		{
			m_currRagdoll.SetActive(false);
			// we set it inactive because it sometimes is a heavy operation for FLAME.  to avoid stuttering, we make
			// this hierarchy inactive
			GameObject.Destroy(m_currRagdoll);
			// Clearing the reference is what allows the next Ragdoll call to spawn again.
			m_currRagdoll = null;
		}
	}
	
	public float RagdollVelocityScale
	{ get; set;}
	public virtual bool CanRagdoll()
	{ return false; }
	
	public GameObject CurrentRagdoll()
	{	return m_currRagdoll;	}
	
	#endregion
}
