/*
 * Moves a held object along X while the interact input stays held, scaling speed and animation
 * effort by the object's weight. Begin picks the hand node by facing and caches the nearest
 * corner, the lowest other corner and the min/max X corners. It also measures the object's
 * starting tilt and chooses the speed ramp, and Update then reads those cached corners. Each
 * Update blocks motion at the use bounds and advances the speed-ramp and effort timers. While
 * holding, it raycasts down at the corners to tilt the object to the ground slope and lerp it
 * along, and End restores controller state and raises ObjectPushPulled.
 */
namespace Ash
{
    using UnityEngine;
    using System;
    using System.Collections.Generic;

    public class PushPullBehavior : ManipulatingBehavior
    {
        /// <summary>
        /// Signature for ObjectPushPulled, which Begin raises with started true and End raises with
        /// started false.
        /// </summary>
        public delegate void PushPullHandler(PushPullBehavior lifter, PushPullArgs args);

        /// <summary>
        /// Magnitude a direction value must exceed to count as pushing or moving; it is also the
        /// hysteresis band for m_wasPushing, which turns on above 0.2 and off only below -0.2.
        /// </summary>
        public const float        MOTION_THRESH          = 0.2F;
        /// <summary>
        /// Length of each per-weight array; those arrays are indexed by (int)ObjectWeight, so each
        /// needs an entry for every weight from Light to Heavy.
        /// </summary>
        public const int          PUSHPULL_WEIGHT_COUNT  = 3;

        /// <summary>
        /// Raised by Begin with the object, initial push direction and true, and by End with the
        /// last push state and false.
        /// </summary>
        public PushPullHandler           ObjectPushPulled;

        public bool                      m_buttonPressToPush           = true;

        // Speed controlling vars
        public Transform                 m_pushNodeFwd;
        /// <summary>
        /// Begin uses m_pushNodeFwd when the controller faces forward and this node otherwise,
        /// caching the choice in m_actualNode for the whole interaction.
        /// </summary>
        public Transform                 m_pushNodeBkwd;
        public AnimationCurve            m_pushSpeedRampLight;           // Speed curve the weight of object is light
        public AnimationCurve            m_pushSpeedRampMedium;          // Speed curve the weight of object is medium
        public AnimationCurve            m_pushSpeedRampHeavy;           // Speed curve the weight of object is heavy
        public AnimationCurve            m_pullSpeedRampLight;           // Speed curve the weight of object is light
        public AnimationCurve            m_pullSpeedRampMedium;          // Speed curve the weight of object is medium
        public AnimationCurve            m_pullSpeedRampHeavy;           // Speed curve the weight of object is heavy
        /// <summary>
        /// Seconds the speed ramp takes to reach full speed, indexed by the trigger's weight; a
        /// switch between push and pull while moving reselects from the matching array.
        /// </summary>
        public float[]                   m_pushTimeToMaxSpeedByWeights       = new float[PUSHPULL_WEIGHT_COUNT];
        public float[]                   m_pullTimeToMaxSpeedByWeights       = new float[PUSHPULL_WEIGHT_COUNT];
        /// <summary>
        /// Seconds spent at each effort level before stepping to the next, indexed by the current
        /// effort; with [0.3, 0.5, x] a Heavy object reaches Medium after 0.3 s of motion and Heavy
        /// 0.5 s later.
        /// </summary>
        public float[]                   m_pushTimeToEffortChange            = new float[PUSHPULL_WEIGHT_COUNT];
        public float[]                   m_pullTimeToEffortChange            = new float[PUSHPULL_WEIGHT_COUNT];

        /// <summary>
        /// Rate for easing the animator's PushPullWeight toward the effort target: each frame
        /// closes deltaTime × 3.5 of the gap, so at 50 fps going from 0 toward 0.5 the first step
        /// gives 0.035.
        /// </summary>
        public float                     m_effortTransitionFactor        = 3.5F;
        /// <summary>
        /// This and the next field are multiplied by deltaTime for the per-frame lerp of the
        /// object's position (MoveBoxToPosition) and of its Z rotation.
        /// </summary>
        public float                     m_translateLerpSpeed            = 3.0F;
        public float                     m_rotateLerpSpeed               = 3.0F;
        /// <summary>
        /// Largest gap, in degrees, between the object's current tilt and the slope target; a
        /// bigger gap ends the interaction instead of rotating.
        /// </summary>
        public float                     m_maxOrientDelta                = 60.0F;
        /// <summary>
        /// Height above each corner from which the near, far and segment rays are cast down, so
        /// ground rising up to this much above a corner is still found.
        /// </summary>
        public float                     m_maxElevationDelta             = 0.25F;
        /// <summary>
        /// Begin divides the X span between the two locators by this to get m_angleSegmentCount;
        /// zero or less leaves the count unchanged.
        /// </summary>
        public float                     m_angleSegmentDistance          = 0.25F;  // Distance to check box rotation at
        /// <summary>
        /// Largest X distance between the actor and the near corner before Update ends the
        /// interaction.
        /// </summary>
        public float     m_maxDistanceToLocator         = 1.5F;

        private Transform     m_actualNode;                       // The node whose position we care about 
        /// <summary>
        /// Animator PushPullWeight target for each effort level, indexed by (int)m_currentEffort.
        /// </summary>
        private float[]       m_effortWeights               = new float[] { 0.0F, 0.5F, 1.0F };

        /// <summary>
        /// Current ramp length and curve, chosen by push or pull direction and the trigger's weight
        /// in Begin and again whenever the push direction flips while moving.
        /// </summary>
        private float                    m_timeToMaxSpeed                = 1.0F;
        private AnimationCurve           m_speedRamp;
        /// <summary>
        /// Built in Awake from the three inspector curves in Light, Medium, Heavy order, so index 0
        /// holds the light curve.
        /// </summary>
        private List<AnimationCurve>     m_pushSpeedRampByWeights;
        private List<AnimationCurve>     m_pullSpeedRampByWeights;
        /// <summary>
        /// Runs from ResetPushPull until the ramp length elapses; paused while not moving so the
        /// ramp only advances during motion.
        /// </summary>
        private Timer                    m_speedRampTimer;

        // Effort controlling vars
        private Timer                    m_effortTimer;
        /// <summary>
        /// Effort steps up from Light toward m_finalEffort, the trigger's weight, while moving; the
        /// current value picks the animator weight target.
        /// </summary>
        private ObjectWeight             m_currentEffort;
        private ObjectWeight             m_finalEffort;
        private float                    m_currentEffortWeight;
        private float                    m_desiredEffortWeight;

        // push pull stuff
        private bool                     m_wasPushing;
        /// <summary>
        /// Pushing means the sign-adjusted input exceeds MOTION_THRESH; m_wasPushing is the
        /// hysteresis-filtered value read back from the animator, and a mismatch while moving
        /// restarts the ramps.
        /// </summary>
        private bool                     m_isPushing;
        private bool                     m_isMoving;
        /// <summary>
        /// Nearest corner to the actor and the lowest other corner, set in Begin and cleared by
        /// End; they act as the near and far edges for the slope raycasts.
        /// </summary>
        private Transform     m_locator;
        private Transform     m_farLocator;
        /// <summary>
        /// Object's Z tilt in degrees when Begin ran, measured against the ground; rotation targets
        /// are applied as offsets from it.
        /// </summary>
        private float         m_initialRotation;
        /// <summary>
        /// Number of sample points across the object counting both edges; Update casts
        /// m_angleSegmentCount - 2 extra rays between them.
        /// </summary>
        private int           m_angleSegmentCount           = 1;
        /// <summary>
        /// Last rays built in Update, kept so OnDrawGizmos can draw them.
        /// </summary>
        private Ray                      m_rayGround;
        private Ray                      m_rayNearEdge;
        private Ray                      m_rayFarEdge;
        /// <summary>
        /// Corners with the smallest and largest X, cached only when the trigger has the matching
        /// use bound.
        /// </summary>
        private Transform     m_minCorner;
        private Transform     m_maxCorner;
        /// <summary>
        /// Recomputed each frame; when set, input toward that X direction is dropped and the
        /// animation speed set to 0.
        /// </summary>
        private bool                     m_restrictNegative;
        private bool                     m_restrictPositive;

        /// <summary>
        /// Null when the anim controller is not a HumanoidAnimController; used for the push-back
        /// when the actor overlaps the box.
        /// </summary>
        private HumanoidAnimController    m_humanCtrl;


        protected override void Awake()
        {
            base.Awake();

            m_speedRampTimer = new Timer();
            m_effortTimer = new Timer();
            m_restrictNegative = false;
            m_restrictPositive = false;

            m_pushSpeedRampByWeights = new List<AnimationCurve>();
            m_pushSpeedRampByWeights.Add(m_pushSpeedRampLight);
            m_pushSpeedRampByWeights.Add(m_pushSpeedRampMedium);
            m_pushSpeedRampByWeights.Add(m_pushSpeedRampHeavy);

            m_pullSpeedRampByWeights = new List<AnimationCurve>();
            m_pullSpeedRampByWeights.Add(m_pullSpeedRampLight);
            m_pullSpeedRampByWeights.Add(m_pullSpeedRampMedium);
            m_pullSpeedRampByWeights.Add(m_pullSpeedRampHeavy);

            m_humanCtrl = m_animCtrl as HumanoidAnimController;
        }

        protected override void Update()
        {
            base.Update();

            // Releasing the interact input ends the behavior at once, before any movement this
            // frame.
            if (!m_animCtrl.InputProxy.IsInteractHeld())
            {
                End();
                return;
            }

            // We're too far away from the object so end the pushing behavior.
            if (m_locator != null)
            {
                // Only X distance counts: an actor at x 3.0 and a corner at x 1.2 are 1.8 apart,
                // beyond the default 1.5, so the interaction ends.
                float dist = Mathf.Abs(m_locator.position.x - transform.position.x);
                if (dist > m_maxDistanceToLocator)
                {
                    End();
                    return;
                }
            }
#region Effort Transitions

            // Holds the effort within Light..Heavy before it is used below to index the per-weight
            // arrays.
            m_currentEffort = (ObjectWeight)Mathf.Clamp((int)m_currentEffort, (int)ObjectWeight.Light, (int)ObjectWeight.Heavy);

#endregion

            // Handle interactions with objects
            if (m_interactiveObject)
            {
                // Bound restrictions are recomputed from scratch every frame.
                m_restrictNegative = false;
                m_restrictPositive = false;

                if (m_interactiveTrigger.m_pushPullMinUseBounds != null && m_minCorner != null)
                {  
                    // Negative X is blocked once the leftmost corner reaches the minimum bound, or
                    // when the controller reports X extents violated while moving backward.
                    if (m_minCorner.position.x <= m_interactiveTrigger.m_pushPullMinUseBounds.position.x ||
                        (m_animCtrl.ExtentsAreViolatedX && m_animCtrl.RestrictedDirectionX == CurrentDirection.DirBackward))
                    {
                     m_restrictNegative = true;
                    }
                }
                if (m_interactiveTrigger.m_pushPullMaxUseBounds != null && m_maxCorner != null)
                {
                    // Mirror of the negative check, using the rightmost corner, the maximum bound
                    // and the forward direction.
                    if (m_maxCorner.position.x >= m_interactiveTrigger.m_pushPullMaxUseBounds.position.x ||
                      (m_animCtrl.ExtentsAreViolatedX && m_animCtrl.RestrictedDirectionX == CurrentDirection.DirForward))
                    {
                        m_restrictPositive = true;
                    }
                }


                // This is the value written during the previous frame, so m_wasPushing lags one
                // frame; if it was pushing, a reading of 0.0 keeps it true until the value drops
                // below -0.2.
                float pushDirFloat = m_animCtrl.GetAnimFloat("PushPullDirection");
                m_wasPushing = pushDirFloat > MOTION_THRESH || (m_wasPushing && pushDirFloat > -MOTION_THRESH);
                float theDirection = m_animCtrl.InputProxy.GetDesiredSpeed();

                // Input toward a blocked side stops the animation and skips this frame's ramp,
                // effort and positioning work.
                if (theDirection > 0 && m_restrictPositive ||
                    theDirection < 0 && m_restrictNegative )
                {
                    m_animCtrl.SetAnimSpeed(0.0f);
                }
                else
                {
                    // Multiplying by the facing sign makes a positive value mean toward the
                    // actor's facing, that is, a push.
                    theDirection *= m_animCtrl.GetDirectionSign();
                    m_isPushing = theDirection > MOTION_THRESH;

                    if (m_speedRampTimer.IsTiming())
                    {
                        // Ramp progress is elapsed time over ramp length: with a 1.0 s ramp and
                        // 0.5 s elapsed the curve is sampled at 0.5 and clamped to 0..1; once the
                        // length elapses the timer stops and speed stays at 1.
                        m_animCtrl.OverrideSpeed = Mathf.Clamp01(m_speedRamp.Evaluate(m_speedRampTimer.GetElapsed() / m_timeToMaxSpeed));
                        if (m_speedRampTimer.IsRunElapsed(m_timeToMaxSpeed))
                        {
                            m_speedRampTimer.StopTiming();
                        }
                    }
                    else
                    {
                        m_animCtrl.OverrideSpeed = 1.0f;
                    }

                    // Each effort step waits the time listed for the current effort in the push or
                    // pull table; when it elapses, effort rises one level and the timer restarts
                    // unless the final weight has been reached.
                    float effortTime = m_isPushing ? m_pushTimeToEffortChange[(int)m_currentEffort] : m_pullTimeToEffortChange[(int)m_currentEffort];
                    if (m_effortTimer.IsRunElapsed(effortTime))
                    {
                        m_currentEffort = (ObjectWeight)((int)m_currentEffort + 1);
                        
                        if (m_currentEffort == m_finalEffort)
                        {
                            m_effortTimer.StopTiming();
                        }
                        else
                        {
                            m_effortTimer.StartTiming();
                        }
                    }


                    // Checked before the animator direction is written, so this exit leaves
                    // PushPullDirection from the last frame.
                    if (HandsAreAboveAllCorners())
                    {
                        End();
                        return;
                    }

                    m_animCtrl.SetAnimFloat("PushPullDirection",theDirection);
                   
                    // A collision of the manipulated object counts as not moving even while input
                    // is held, which also zeroes the animation speed below.
                    m_isMoving = Mathf.Abs(theDirection) > MOTION_THRESH && !ManipulatedObjectIsColliding();

                    // Validation is off only while pushing and moving, so pulls and idle frames
                    // keep it on.
                    m_animCtrl.CharController.DoMotionValidation = !m_isPushing || !m_isMoving;

                    m_animCtrl.SetAnimSpeed( m_isMoving ? 1.0f : 0.0f);
                    // Both timers pause while standing still so the ramp and effort only advance
                    // during motion, and resume once moving again.
                    if (!m_isMoving && m_speedRampTimer.IsTiming())
                    {
                        m_speedRampTimer.Pause();
                    }

                    if (!m_isMoving && m_effortTimer.IsTiming())
                    {
                        m_effortTimer.Pause();
                    }
                    else if (m_isMoving && m_speedRampTimer.IsPaused())
                    {
                        m_speedRampTimer.Resume();
                    }
                    if (m_isMoving && m_effortTimer.IsPaused())
                    {
                        m_effortTimer.Resume();
                    }
                    // Switching between push and pull while moving reselects the ramp for the new
                    // direction and restarts speed and effort from Light.
                    if (m_isMoving && m_isPushing != m_wasPushing)
                    {
                        m_timeToMaxSpeed = m_isPushing ? m_pushTimeToMaxSpeedByWeights[(int)m_finalEffort] : m_pullTimeToMaxSpeedByWeights[(int)m_finalEffort];
                        m_speedRamp = m_isPushing ? m_pushSpeedRampByWeights[(int)m_finalEffort] : m_pullSpeedRampByWeights[(int)m_finalEffort];
                        ResetPushPull();
                    }

                    m_desiredEffortWeight = m_effortWeights[(int)m_currentEffort];
                    m_currentEffortWeight = Mathf.Lerp(m_currentEffortWeight, m_desiredEffortWeight, Time.deltaTime * m_effortTransitionFactor);

                    m_animCtrl.SetAnimFloat("PushPullWeight", m_currentEffortWeight);
                    // Without a hand node the slope and position work cannot run.
                    if (m_actualNode == null)
                    {
                        return;
                    }


                    // Lerp the position of the box in XY to the Z of the actor
                    if (m_animCtrl.IsHoldingObject)
                    {
                        // The push box, when assigned, supplies the bounds instead of the object's
                        // collider; only its X size is used.
                        Bounds objBounds = (m_interactiveTrigger.m_pushPullBox == null) ? m_interactiveObject.collider.bounds : m_interactiveTrigger.m_pushPullBox.bounds;

                        // build rays to calculate height offset algorithm 
                        m_rayGround = new Ray(m_actualNode.position + transform.forward * objBounds.size.x * m_interactiveTrigger.m_pushPullTippingPoint, Vector3.down);
                        // The ground ray above starts ahead of the hand node by the object's X
                        // size times the tipping point; the edge rays start m_maxElevationDelta
                        // above each corner, and all point straight down.
                        m_rayNearEdge = new Ray(m_locator.position + Vector3.up * m_maxElevationDelta, Vector3.down);
                        m_rayFarEdge = new Ray(m_farLocator.position + Vector3.up * m_maxElevationDelta, Vector3.down);

                        // All probes use the collision-ignore mask and the trigger's raycast
                        // distance, and GetClosestValidHit drops hits on the object itself or on
                        // the use bounds.
                        int layerMask = PhysicsUtils.IgnoreCollisionMask;

                        RaycastHit groundHit = new RaycastHit();
                        RaycastHit[] groundResults = Physics.RaycastAll(m_rayGround, m_interactiveTrigger.m_pushPullRaycastDistance, layerMask);
                        bool hasValidGroundHit = GetClosestValidHit(groundResults, ref groundHit);

                        RaycastHit nearHit = new RaycastHit();
                        RaycastHit[] nearResults = Physics.RaycastAll(m_rayNearEdge, m_interactiveTrigger.m_pushPullRaycastDistance, layerMask);
                        bool hasValidNearHit = GetClosestValidHit(nearResults, ref nearHit);

                        RaycastHit farHit = new RaycastHit();
                        RaycastHit[] farResults = Physics.RaycastAll(m_rayFarEdge, m_interactiveTrigger.m_pushPullRaycastDistance, layerMask);
                        bool hasValidFarHit = GetClosestValidHit(farResults, ref farHit);

                        // When pushing with a far hit the far edge surface guides motion;
                        // otherwise the near edge does.
                        RaycastHit validHitToUse = (m_isPushing && hasValidFarHit) ? farHit : nearHit;
                        // No ground under the leading probe means the object has lost its support,
                        // which the else branch handles.
                        if (hasValidGroundHit)
                        {
                            float nearEdgeAngle = 0.0f;
                            List<float> middleAngles = new List<float>();
                            float farEdgeAngle = 0.0f;
                            int validAngleCount = 0;

                            if (hasValidNearHit)
                            {
                                // Slope angle from a hit normal: the angle between normal and up,
                                // negated and signed by the normal's X; a normal of (0.5, 0.866,
                                // 0) gives -30, flat ground gives 0.
                                float dt = Vector3.Dot(nearHit.normal, Vector3.up);
                                nearEdgeAngle = Mathf.Sign(nearHit.normal.x) * (-1 * Mathf.Rad2Deg * Mathf.Acos(dt));
                                validAngleCount++;
                            }

                            if (hasValidFarHit)
                            {
                                float dt = Vector3.Dot(farHit.normal, Vector3.up);
                                farEdgeAngle = Mathf.Sign(farHit.normal.x) * (-1 * Mathf.Rad2Deg * Mathf.Acos(dt));
                                validAngleCount++;
                            }

                            if (validAngleCount == 0)
                            {
                                // We don't have anything valid to rotate onto. Don't move.
                                return;
                            }


                            if (validAngleCount == 2)
                            {
                                // only do segments if we've got both valid angles, otherwise we don't care
                                int segments = m_angleSegmentCount - 2;
                                // Interior samples sit at fractions (i+1)/(segments+2) between the
                                // corners; with m_angleSegmentCount 5 that is 0.2, 0.4 and 0.6,
                                // and a count of 2 or less adds none.
                                for (int segIndex = 0; segIndex < segments; segIndex++)
                                {
                                    // Do a raycast at a segment every so often
                                    Vector3 checkPos = Vector3.Lerp(m_locator.position, m_farLocator.position, (segIndex + 1) / (2.0f + segments));
                                    Ray segRay = new Ray(checkPos + Vector3.up * m_maxElevationDelta, Vector3.down);

                                    RaycastHit segHit = new RaycastHit();
                                    RaycastHit[] segResults = Physics.RaycastAll(segRay, m_interactiveTrigger.m_pushPullRaycastDistance, layerMask);
                                    if (GetClosestValidHit(segResults, ref segHit))
                                    {
                                        float dt = Vector3.Dot(segHit.normal, Vector3.up);
                                        middleAngles.Add(Mathf.Sign(segHit.normal.x) * (-1 * Mathf.Rad2Deg * Mathf.Acos(dt)));
                                        validAngleCount++;
                                    }
                                }
                            }
        


                            // Average of every valid angle; with one valid edge the other
                            // contributes 0 and the count is 1, so the result is that edge's angle
                            // alone.
                            float angleToRotateToZ = nearEdgeAngle + farEdgeAngle;
                            foreach (float middleAngle in middleAngles)
                            {
                                angleToRotateToZ += middleAngle;
                            }
                            angleToRotateToZ /= validAngleCount;

                            // Set the correct rotation transition for the object
                            if (m_interactiveObject.transform.parent != null)
                            {
                                // The world target is made relative to the parent by subtracting
                                // its Z, first wrapped from 0..360 into the signed range, so 350
                                // becomes -10.
                                float parentZ = m_interactiveObject.transform.parent.eulerAngles.z;
                                if (parentZ > 180.0f)
                                {
                                    parentZ -= 360.0f;
                                }

                                angleToRotateToZ -= parentZ;
                            }

                            // Wrapping the target and the current offset into the same signed
                            // range keeps the comparison below from treating 350 and -10 as far
                            // apart.
                            if (angleToRotateToZ > 180.0f)
                            {
                                angleToRotateToZ -= 360.0f;
                            }

                            // The object's current tilt relative to its starting tilt, wrapped the
                            // same way.
                            float localZOffset = m_interactiveObject.transform.localEulerAngles.z - m_initialRotation;
                            if (localZOffset > 180.0f)
                            {
                                localZOffset -= 360.0f;
                            }

                            // Within the limit the tilt eases toward the target: offset 0, target
                            // -30, deltaTime 0.02 and lerp speed 3 give -1.8 this frame; the new
                            // local rotation zeroes local X and Y.
                            if (Mathf.Abs(angleToRotateToZ - localZOffset) < m_maxOrientDelta)
                            {
                                angleToRotateToZ = Mathf.Lerp(localZOffset, angleToRotateToZ, Time.deltaTime * m_rotateLerpSpeed);
                                m_interactiveObject.transform.localEulerAngles = new Vector3(0.0f, 0.0f, angleToRotateToZ + m_initialRotation);
                            }
                            else
                            {
                                // A slope change larger than m_maxOrientDelta ends the interaction
                                // rather than snapping the object.
                                End();
                                return;
                            }

                            // Get the delta which we want to use when updating the box's new position
                            Vector3 locZ = m_actualNode.position - m_locator.position;
                            // locZ is the hand node's XY offset from the near corner; it is
                            // carried over to the far corner so the far probe starts the same way
                            // relative to that edge.
                            locZ.z = 0;
                            bool useFar = m_isPushing && hasValidFarHit;
                            RaycastHit raycastHit = new RaycastHit();
                            // lerpToHit is the corner the object's position offset is measured
                            // from.
                            Vector3 lerpToHit = (useFar) ? m_farLocator.position : m_locator.position;

                            Vector3 sourcePt = (useFar) ? m_farLocator.position + locZ : m_actualNode.position;

                            // Cast opposite the guiding surface's normal, into that surface, to
                            // find where the corner should rest.
                            Ray deltaRay = new Ray(sourcePt, -validHitToUse.normal);
                            // On pulls the far corner AND push locator yaw will shift as they're against the box - causing a pop.
                            // therefore raycast to the box to compensate for this shift.

                            // shoot a raycast to the cube
                            RaycastHit[] nextHits = Physics.RaycastAll(deltaRay, m_interactiveTrigger.m_pushPullRaycastDistance, layerMask);
                            // The desired position keeps the object's offset from the chosen
                            // corner but moves it onto the probe's hit point; it is applied only
                            // when it lies ahead for a push or behind for a pull, so the object is
                            // not moved against the input.
                            if (GetClosestValidHit(nextHits, ref raycastHit))
                            {
                                // interpolate position otherwise
                                Vector3 normBoxPosOffset = m_interactiveObject.transform.position - lerpToHit;
                                Vector3 desireBoxPosOffset = raycastHit.point + normBoxPosOffset;
                                Vector3 desiredDir = desireBoxPosOffset - m_interactiveObject.transform.position;
                                bool desiredPositive = Vector3.Dot(transform.forward, desiredDir.normalized) > 0;

                                if (m_isPushing == desiredPositive)
                                {
                                    MoveBoxToPosition(desireBoxPosOffset);
                                }
                            }
                            else if (useFar)
                            {
                                // raycast to the box again if we missed the first time (from the far hit)
                                deltaRay.origin = m_actualNode.position;
                                // The retry measures from the near corner along the near hit's
                                // normal, repeating the non-far case.
                                deltaRay.direction = -nearHit.normal;

                                nextHits = Physics.RaycastAll(deltaRay, m_interactiveTrigger.m_pushPullRaycastDistance, layerMask);
                                if (GetClosestValidHit(nextHits, ref raycastHit))
                                {
                                    // Interpolate position otherwise
                                    Vector3 normBoxPosOffset = m_interactiveObject.transform.position - m_locator.position;
                                    Vector3 desireBoxPosOffset = raycastHit.point + normBoxPosOffset;
                                    Vector3 desiredDir = desireBoxPosOffset - m_interactiveObject.transform.position;
                                    bool desiredPositive = Vector3.Dot(transform.forward, desiredDir.normalized) > 0;

                                    if (m_isPushing == desiredPositive)
                                    {
                                        MoveBoxToPosition(desireBoxPosOffset);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // If we're in the air (nothing valid to stand on) then we should end pushing.
                            // If the object is targetable, then simulate the boxes physics to simulate them being dropped off the platform
                            if (m_interactiveObject.rigidbody != null && m_interactiveTrigger.m_dynamicType != PushPullDynamics.Never)
                            {
                                // Only objects with a rigidbody and a dynamic type other than
                                // Never are released to physics and kicked along the actor's
                                // facing; End runs either way.
                                EventLogger.Instance.Log(EventLogger.EventType.Game, m_animCtrl.gameObject, "PushPull Dynamic - PushPullBehavior::Update()");
                                m_interactiveObject.rigidbody.isKinematic = false;
                                m_interactiveTrigger.StartDynamicPushPullKickForce(transform.forward);
                            }

                            End();
                        }
   
                    }
                    else if (ActorCapsuleIsInsideBox())
                    {
                        // When not yet holding, an actor closer in X to the near corner than its
                        // capsule radius plus skin is pushed back.
                        m_humanCtrl.DoInteractionPushBack();
                    }
                }
            }

            
        }

        public bool IsPushing
        {
            get { return m_isPushing; }
        }

        public bool IsMoving
        {
            get { return m_isMoving; }
        }

        #region Box Positioning and Rotating

        /// <summary>
        /// Lerp the position of the object
        /// </summary>
        /// <param name="pos">Pos.</param>
        void MoveBoxToPosition(Vector3 pos)
        {
            // Eases by deltaTime × m_translateLerpSpeed, so at 50 fps and speed 3 the object
            // covers 6% of the remaining gap each frame.
            m_interactiveObject.transform.position = Vector3.Lerp(m_interactiveObject.transform.position, pos, Time.deltaTime * m_translateLerpSpeed);;
        }

      

        /// <summary>
        /// Gets the closest valid hit from the array,
        /// rejecting the manipulated object and the min/max use bounds
        /// </summary>
        /// <param name="hitArray">Hit array.</param>
        bool GetClosestValidHit(RaycastHit[] hitArray, ref RaycastHit validHit)
        {
            // Sorts the caller's array in place by distance, then returns the first hit that is
            // neither the manipulated object nor a use-bound transform; validHit is left untouched
            // when none qualifies, including for an empty array.
            PhysicsUtils.RaycastHitDistanceComparer comparer = new PhysicsUtils.RaycastHitDistanceComparer();
            Array.Sort(hitArray, comparer);
            foreach (var hit in hitArray)
            {
                // if we've hit the Lifting object, ignore it
                if (hit.transform.gameObject == m_interactiveObject)
                {
                    continue;
                }
                // if we've hit either corner, ignore. Probably default boxcoll of environment piece
                if (hit.transform == m_interactiveTrigger.m_pushPullMaxUseBounds || hit.transform == m_interactiveTrigger.m_pushPullMinUseBounds)
                {
                    continue;
                }

                validHit = hit;
                return  true;
            }
            return false;
        }

        protected override Vector3 ManiupulateDirection()
        {
            // While moving, the current push state sets the sign; when idle the
            // hysteresis-filtered m_wasPushing does, so the direction holds steady at rest.
            if (m_isMoving)
            {
                return transform.forward * (m_isPushing ? 1.0F : -1.0F);
            }
            return transform.forward * (m_wasPushing ? 1.0F : -1.0F);
        }
#endregion

        /// <summary>
        /// Check if hand origins are within the box corners in the XY axes.. This should be a viable event to trigger a walk transition
        /// to get around the box. Checking the foot origins will never be triggered as they will have little to no motion left to them.
        /// </summary>
        /// <returns><c>true</c>, if x y were checked, <c>false</c> otherwise.</returns>
        bool HandsAreInsideBox()
        {
            // A missing node or locator reports false instead of running the test.
            if (m_actualNode == null || m_locator == null || m_farLocator == null)
            {
                return false;
            }

            return MathUtils.VectorUtils.IsPointBetweenPointsOnXY(m_actualNode.position, m_locator.position, m_farLocator.position);
        }

        bool ActorCapsuleIsInsideBox()
        {
            if (m_locator == null)
            {
                return false;
            }

            float distToBox = Mathf.Abs(transform.position.x - m_locator.position.x);
            // Only X distance is compared with the controller's radius plus skin radius.
            return distToBox < (m_charCtrl.radius + m_charCtrl.SkinRadius);
        }

        bool HandsAreAboveAllCorners()
        {
            if (m_actualNode == null)
            {
                return false;
            }

            // Counts corners whose Y is higher than the hand node and returns true only when that
            // count is exactly four.
            int pointsAbove = 0;
            for (int corner = 0; corner < m_interactiveTrigger.m_pushPullCorners.Length; corner++)
            {
                if (m_actualNode.position.y < m_interactiveTrigger.m_pushPullCorners[corner].position.y)
                {
                    pointsAbove++;
                }
            }

            return pointsAbove == 4;
        }

        /// <summary>
        /// Calculates which corner coordinates to focus against vertically.
        /// </summary>
        void GetClosestCorner()
        {
            // Nearest corner by full 3D distance from the actor; ties keep the first, and at least
            // one corner is needed for the final lookup.
            float distMin = float.MaxValue;
            int closestCornerIndex = 0;
            for (int corner = 0; corner < m_interactiveTrigger.m_pushPullCorners.Length; corner++)
            {
                float dist = Vector3.Distance(transform.position, m_interactiveTrigger.m_pushPullCorners[corner].position);
                if (dist < distMin)
                {
                    closestCornerIndex = corner;
                    distMin = dist;
                }
            }

            m_locator = m_interactiveTrigger.m_pushPullCorners[closestCornerIndex];
        }

        /// <summary>
        /// Get the 3rd corner in addition to the closest corner we use to determine which channels to push the box in
        /// MAKE SURE TO CALL THIS AFTER GetClosestCorner();
        /// </summary>
        void GetFurthestGroundCorner()
        {
            if (m_locator == null)
            {
                return;
            }

            // Skips the near corner and keeps the lowest remaining one by Y; if the near corner is
            // the only corner, index 0, the near corner itself, is used.
            float yMin = float.MaxValue;
            int minYIndex = 0; 
            for (int corner = 0; corner < m_interactiveTrigger.m_pushPullCorners.Length; corner++)
            {
                if (m_interactiveTrigger.m_pushPullCorners[corner] == m_locator)
                {
                    continue;
                }

                float distY = Mathf.Min(m_interactiveTrigger.m_pushPullCorners[corner].position.y);
                if (distY < yMin)
                {
                    yMin = distY;
                    minYIndex = corner;
                }
            }

            m_farLocator = m_interactiveTrigger.m_pushPullCorners[minYIndex];
            return;
            m_farLocator = m_locator;
            Logging.LogWarning("Couldn't determine push locator properly");
        }

        /// <summary>
        /// Cache corners used for maximum and minimum bounds for object pushing & pulling.
        /// </summary>
        void CacheMinMaxBoundCorners()
        {
            // Each extreme is cached only when its matching use bound exists, since Update
            // compares it only against that bound.
            if (m_interactiveTrigger.m_pushPullMinUseBounds != null)
            {
                int minCorner = 0;
                float minX = float.PositiveInfinity;
                for (int corner = 0; corner < m_interactiveTrigger.m_pushPullCorners.Length; corner++)
                {
                    float cornerX = m_interactiveTrigger.m_pushPullCorners[corner].position.x;
                    if (cornerX < minX)
                    {
                        minCorner = corner;
                        minX = cornerX;
                    }
                }

                m_minCorner = m_interactiveTrigger.m_pushPullCorners[minCorner];
            }

            if (m_interactiveTrigger.m_pushPullMaxUseBounds != null)
            {
                int maxCorner = 0;
                float maxX = float.NegativeInfinity;
                for (int corner = 0; corner < m_interactiveTrigger.m_pushPullCorners.Length; corner++)
                {
                    float cornerX = m_interactiveTrigger.m_pushPullCorners[corner].position.x;
                    if (cornerX > maxX)
                    {
                        maxCorner = corner;
                        maxX = cornerX;
                    }
                }

                m_maxCorner = m_interactiveTrigger.m_pushPullCorners[maxCorner];
            }
        }

        /// <summary>
        /// Reset our Speed and Effort variables to their base states
        /// </summary>
        void ResetPushPull()
        {
            // Restarts the speed ramp and drops effort to Light; the effort timer runs only when
            // the target weight is heavier than Light, otherwise effort stays at Light.
            m_speedRampTimer.StartTiming();
            m_currentEffort = ObjectWeight.Light;
            m_desiredEffortWeight = 0.0F;
            m_animCtrl.SetAnimFloat("PushPullWeight", 0.0F);
            if (m_finalEffort != ObjectWeight.Light)
            {
                m_effortTimer.StartTiming();
            }
        }

        public override bool Begin(GameObject obj, InteractionTrigger trigger)
        {
            // No new push or pull can start while the trigger's dynamic kick is running.
            if (trigger.PushPullDynamicKicking)
            {
                return false;
            }

            // Make sure the pushbehavior is alright with triggering the interaction. 
            if (!base.Begin(obj, trigger))
            {
                return false;
            }

            m_interactiveTrigger.HasBeenPushPulled = true;
            m_restrictNegative = false;
            m_restrictPositive = false;

            // Cache which node to use to transfer movement over to the box.
            m_actualNode = m_animCtrl.IsForwardDirection ? m_pushNodeFwd : m_pushNodeBkwd;
            m_animCtrl.CharController.IgnoreBackupCheck = true;
            m_animCtrl.CharController.AdjustRootMotionByAngle = false;
            // The initial direction uses the raw input sign, before the facing-sign adjustment
            // that Update applies.
            m_wasPushing = m_animCtrl.InputProxy.GetDesiredSpeed() > 0.0F;

            // handle locator related things
            GetClosestCorner();
            // Reads m_locator, which GetClosestCorner has just set, so that call must come first.
            GetFurthestGroundCorner();
            CacheMinMaxBoundCorners();

            if (m_angleSegmentDistance > 0.0F)
            {
                // Corners 1.0 apart in X with the default 0.25 spacing give 4 sample points, two
                // of them between the edges.
                m_angleSegmentCount = Mathf.RoundToInt(Mathf.Abs(m_farLocator.position.x - m_locator.position.x) / m_angleSegmentDistance);
            }

            // Raycast down and facing forward to determine which direction to set the magnetic boxes pos towards and the boxes rotation
            // should always be flush with the rotation of the ground, unless our far edge proves otherwise.
            Ray groundRay = new Ray(m_interactiveObject.transform.position, Vector3.down);
            int layerMask = PhysicsUtils.IgnoreCollisionMask;
            RaycastHit[] closestGroundHits = Physics.RaycastAll(groundRay, m_interactiveTrigger.m_pushPullRaycastDistance, layerMask);
            RaycastHit groundHit = new RaycastHit();
            bool hasValidGroundHit = GetClosestValidHit(closestGroundHits, ref groundHit);

            if (hasValidGroundHit)
            {
                // Tilt is the angle between the ground normal and the object's up, so flat ground
                // under an upright object gives 0.
                float dt = Vector3.Dot(groundHit.normal, m_interactiveObject.transform.up);
                m_initialRotation = Mathf.Acos(dt) * Mathf.Rad2Deg;

                // clamp 
                if (float.IsNaN(m_initialRotation))
                {
                    // Acos returns NaN when rounding pushes the dot product past ±1, so that case
                    // counts as no tilt.
                    m_initialRotation = 0.0F;
                }

                // Handle 90 degree angle rotation only on the y output
                if (Mathf.Abs(dt) < 0.01F)
                {
                    // Near 90 degrees Acos cannot tell the two sides apart, so an up axis pointing
                    // toward +X is moved to 270; up (1,0,0) on flat ground gives 90 + 180.
                    float r = Vector3.Dot(Vector3.right, m_interactiveObject.transform.up);
                    
                    if (r > 0.0F)
                    {
                        m_initialRotation += 180;
                    }
                }
            }

            // The trigger's weight sets the final effort and picks this direction's ramp length
            // and curve.
            m_finalEffort = trigger.m_weight;
            m_timeToMaxSpeed = m_wasPushing ? m_pushTimeToMaxSpeedByWeights[(int)m_finalEffort] : m_pullTimeToMaxSpeedByWeights[(int)m_finalEffort];
            m_speedRamp = m_wasPushing ? m_pushSpeedRampByWeights[(int)m_finalEffort] : m_pullSpeedRampByWeights[(int)m_finalEffort];

            m_animCtrl.SetAnimFlag("PushPull", true);
            // Starts the timers from zero and effort from Light.
            ResetPushPull();

            if (ObjectPushPulled !=null)
            {
                ObjectPushPulled(this,new PushPullArgs(m_interactiveObject, m_wasPushing, true));
            }

            return true;
        }

        public override void End()
        {
            // Resets anim controller state changed during the interaction: OverrideSpeed goes to
            // -1, flags off, and motion validation back on.
            m_animCtrl.OverrideSpeed = -1;
            m_animCtrl.SetAnimFlag("PushPull", false);
            m_animCtrl.SetAnimFlag("WallStop", false);
            m_animCtrl.IsHoldingObject = false;
            m_animCtrl.SetAnimSpeed( 1.0F );
            m_animCtrl.CurrentSpeed = 0.0F;
            m_animCtrl.CharController.DoMotionValidation = true;
            // Dynamic types WhenNotInteracting and Always hand an object with a rigidbody back to
            // physics on release.
            if (m_interactiveObject.rigidbody != null)
            {
                if (m_interactiveTrigger.m_dynamicType == PushPullDynamics.WhenNotInteracting || m_interactiveTrigger.m_dynamicType == PushPullDynamics.Always)
                {
                    EventLogger.Instance.Log(EventLogger.EventType.Game, m_animCtrl.gameObject, "PushPull Dynamic - PushPullBehavior::End()");
                    m_interactiveObject.rigidbody.isKinematic = false;
                }
            }

            EndInteraction();

            // Locators are cleared before base.End, so a later Update skips the distance check.
            m_locator = null;
            m_farLocator = null;

            base.End();

            // The end notification reports the last push state with started false.
            if (ObjectPushPulled !=null)
            {
                ObjectPushPulled(this,new PushPullArgs(m_interactiveObject, m_isPushing, false));
            }
        }

        /// <summary>
        /// This method is called by the Unity editor to allow you to draw gizmos.
        /// Use it to visualize aspects of your script that may not be obvious from
        /// the Unity3d editor.
        /// Gizmo drawing methods that can be used in this event include DrawRay(),
        /// DrawLine(), DrawWireSphere(), DrawCube() and others.
        /// </summary>
        void OnDrawGizmos()
        {
            // Draws the probe rays from the most recent holding frame at full raycast length:
            // ground in yellow, both edge rays in cyan.
            if (m_animCtrl != null && m_animCtrl.IsHoldingObject && m_interactiveObject!=null)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawLine(m_rayGround.origin, m_rayGround.origin + Vector3.down * m_interactiveTrigger.m_pushPullRaycastDistance);
                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(m_rayNearEdge.origin, m_rayNearEdge.origin + Vector3.down * m_interactiveTrigger.m_pushPullRaycastDistance);
                Gizmos.DrawLine(m_rayFarEdge.origin, m_rayFarEdge.origin + Vector3.down * m_interactiveTrigger.m_pushPullRaycastDistance);
            }
        }

        protected override Vector3 GetCollisionOffsetDir()
        {
            // The object's dominant up axis decides which world axis the offset uses: with up
            // (0,1,0) and a push along +X the result is (m_collisionAdvance, 0, 0); with up
            // (1,0,0) the offset moves to Y.
            if (Mathf.Abs(m_interactiveObject.transform.up.x) > Mathf.Abs(m_interactiveObject.transform.up.y))
            {
                float dir = m_interactiveObject.transform.up.x > 0 ? 1.0f : -1.0f;
                return new Vector3(0.0f, dir * Mathf.Sign(ManiupulateDirection().x) * m_collisionAdvance, 0.0f);
            }
            else
            {
                float dir = m_interactiveObject.transform.up.y > 0 ? 1.0f : -1.0f;
                return new Vector3(dir * Mathf.Sign(ManiupulateDirection().x) * m_collisionAdvance, 0.0f, 0.0f);
            }

        }

    }
}
