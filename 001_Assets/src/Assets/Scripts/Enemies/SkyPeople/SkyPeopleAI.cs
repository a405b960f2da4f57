//------------------------------------------
// this is the ai for the skypeople enemies.
// they follow a set path, and follow the scott when they see him.
//------------------------------------------

using System;
using UnityEngine;
using System.Collections.Generic;

//--------------------------------
// logic and action manager
//--------------------------------
public class SkyPeopleAI : FloatingThreatAI 
{			
	// for capture
    public float m_grabDuration = 0.5f;
	
	// spline
	public List<Transform> m_splineFollowers = new List<Transform>();
	/// <summary>
	/// Per-second blend rate for turning each spline follower toward its target angle in
	/// MorphToSpline; it is multiplied by Time.deltaTime before LerpAngle.
	/// </summary>
	public float m_morphSpeed = 15.0f;
  
    // these properties allow the skypeople to bend their arms and legs and unmorph after departing the spline
    public float m_unMorphSpeed = 3.0f;
    /// <summary>
    /// Stagger between followers when straightening: follower i waits until the unmorph timer has
    /// run m_unMorphDelay * i, so with 0.25 the first starts at once, the second after 0.25 and the
    /// third after 0.5.
    /// </summary>
    public float m_unMorphDelay = 0.25f;

    // if this value is 0, the morphing will not continue to the destined path. if it is 1,
    // if will continue until the end of the path. use this value to specify how far the spline morphing should go.
    [Range(0, 1)]
    public float m_splineDeparturePct = 0.5f;

    /// <summary>
    /// Set in Start by casting the base anim controller; GrabCurrentTarget and the arm blend in
    /// MorphToSpline call it without a null check, so the threat's anim controller needs to be a
    /// SkyPeopleAnimController.
    /// </summary>
    protected SkyPeopleAnimController m_skyPeopleAnimCtrl;
    /// <summary>
    /// Guards OnAbscondComplete so that damage is dealt once per abscond; DoAttack clears it when a
    /// new abscond begins.
    /// </summary>
    protected bool m_reachedAbscond;
  
    // grab
    protected Timer m_grabTimer;
    /// <summary>
    /// This and the next three fields hold the captive's local pose taken right after reparenting
    /// and the pose it is pulled to; UpdateGrabbing blends from the first to the second over
    /// m_grabDuration.
    /// </summary>
    protected Vector3 m_initGrabPosOffset;
    protected Quaternion m_initGrabRotOffset;
    protected Quaternion m_finalGrabRotOffset;
    protected Vector3 m_grabTargetOffset;
  
    /// <summary>
    /// One entry per spline follower, in the same order: its straight-line distance from this
    /// transform divided by the spline length, used as a path-percentage offset; e.g. 2 units on a
    /// 40-unit spline gives 0.05.
    /// </summary>
    protected List<float> m_splineFollowerOffsets;
    /// <summary>
    /// Zero until MorphToSpline first finds a spline; while it is not positive the offsets are
    /// built, so it doubles as the mark that setup is done.
    /// </summary>
    protected float m_totalPathLength;
    /// <summary>
    /// Started when the flyer leaves the spline; StraightenOut reads it to stagger the followers.
    /// </summary>
    protected Timer m_unMorphTimer;
  
    // arm follow
    public float m_armAnimationMaxTurn = 10.0f;
    /// <summary>
    /// Per-second lerp rate for the "ArmDirection" anim float.
    /// </summary>
    public float m_armLerpSpeed = 5;
    /// <summary>
    /// Arm reference distance from this transform as a path fraction; it is added to the current
    /// percentage so the arm samples the path ahead.
    /// </summary>
    protected float m_armFollowerOffset;
    /// <summary>
    /// Angle difference from the previous arm update, used to spot a jump across the 0/360 seam.
    /// </summary>
    protected float m_lastArmAngle;

    /// <summary>
    /// Parent for the captive while carried; when unset, the captive is parented to this transform.
    /// </summary>
    public Transform m_abscondBone;
    /// <summary>
    /// Destination while the captive is alive, and the point UpdateAbscond measures arrival against
    /// in every case.
    /// </summary>
    public Transform m_abscondPoint;
    /// <summary>
    /// Destination once the captive has been damaged at the abscond point.
    /// </summary>
    public Transform m_abscondContinuePoint;

    /// <summary>
    /// Character being carried; stays null if the target has no CharacterAnimBase, which skips all
    /// of the captive handling.
    /// </summary>
    protected CharacterAnimBase m_captive;
  
    // behaviour on zones
    protected float m_currentPatrolSpeed;
    /// <summary>
    /// SmoothDamp velocity shared by every branch of PatrolSpeed, so switching between the zone,
    /// abscond and default targets stays continuous.
    /// </summary>
    protected float m_motionSmoothingVel;
    /// <summary>
    /// Smooth time handed to SmoothDamp; larger values make speed changes slower.
    /// </summary>
    public float m_speedSmoothing = 0.9f;
    /// <summary>
    /// Multiplier on m_patrolSpeed that PatrolSpeed eases toward while absconding.
    /// </summary>
    public float m_grabbedSpeedUp = 2.0f;
    /// <summary>
    /// When false, LateUpdate leaves the followers alone and the abscond state goes straight to
    /// UpdateAbscond instead of following the path first.
    /// </summary>
    public bool m_morphToPath;
    /// <summary>
    /// Optional; when set, its distance from this transform decides how far ahead on the path the
    /// arm angle is sampled.
    /// </summary>
    public Transform m_armFollowerReference;
    /// <summary>
    /// Path ranges with speed modifiers; only the first range that contains the current percentage
    /// counts.
    /// </summary>
    public List<SkyPeopleSpeedZone> m_speedZones;
    /// <summary>
    /// Path ranges whose 1-based list position becomes ThreatLevel.
    /// </summary>
    public List<SkyPeopleThreatZone> m_threatZones;
    

    //--------------------------------
    // startup
    //--------------------------------
    public override List<string> GetAIStateNames() 
	{
		// Names are built in enum order: every base ID from IDLE through GETUP, which relies on
		// those values being contiguous because the loop steps with ++, then ABSCOND appended
		// last.
		List<string> stateNames = new List<string>();
		
		// load all default states
		for (FloatingThreatAIStateID stateId = FloatingThreatAIStateID.IDLE; stateId <= FloatingThreatAIStateID.GETUP; ++stateId)
		{
			stateNames.Add(stateId.ToString());
		}
		stateNames.Add(SkyPeopleAIStateID.ABSCOND.ToString());
		
		return stateNames;
	}
	
	//--------------------------------
	// initialization
	//--------------------------------    
	protected override void Start()
	{
        // call base
        base.Start();

        // cache anim control
        m_skyPeopleAnimCtrl = m_threatAnimCtrl as SkyPeopleAnimController;
        // Start gives the abscond bookkeeping its first values, so a fresh flyer begins on its
        // path with no captive.
        m_reachedAbscond = false;

        // grabtimer
        m_grabTimer = new Timer();
        m_unMorphTimer = new Timer();
        // Not departed, so LateUpdate morphs the followers to the spline until the departure
        // window is hit.
        DepartedSpline = false;

        m_captive = null;
        CaptiveKilled = false;

        // state stuff
        m_currentPatrolSpeed = m_patrolSpeed;

        // defer the collection building till runtime
        m_splineFollowerOffsets = new List<float>();

        // add our extra state
        AddState((int)SkyPeopleAIStateID.ABSCOND, new SkyPeopleAbscondAIState((int)SkyPeopleAIStateID.ABSCOND, this.gameObject));
	}

    //--------------------------------
    // speed blend on zone
    //--------------------------------
    protected override float PatrolSpeed
    {
        // Every read moves m_currentPatrolSpeed and m_motionSmoothingVel one SmoothDamp step, so
        // reading it has side effects. The order of priority is absconding, then the first speed
        // zone that contains the path percentage, then the base patrol speed.
        get
        {
            // if abscond, the patrol speed is increased
            if (IsAbsconding)
            {
                m_currentPatrolSpeed = Mathf.SmoothDamp(m_currentPatrolSpeed, m_patrolSpeed * m_grabbedSpeedUp, ref m_motionSmoothingVel, m_speedSmoothing);
                return m_currentPatrolSpeed;
            }

            // check zone data
            foreach (SkyPeopleSpeedZone zone in m_speedZones)
            {
                // Bounds are strict and there is no wrap handling here, so a zone with start above
                // end never matches. Example: a zone from 0.2 to 0.4 with modifier 0.5 and a
                // patrol speed of 4 eases toward 2.
                if (m_pathCtrl.PathPercentage > zone.m_startPct && m_pathCtrl.PathPercentage < zone.m_endPct)
                {
                    m_currentPatrolSpeed = Mathf.SmoothDamp(m_currentPatrolSpeed,
                    m_patrolSpeed * zone.m_speedModifier, ref m_motionSmoothingVel, m_speedSmoothing);

                    return m_currentPatrolSpeed;
                }
            }

            // return default patrol
            m_currentPatrolSpeed = Mathf.SmoothDamp(m_currentPatrolSpeed, base.PatrolSpeed, ref m_motionSmoothingVel, m_speedSmoothing);
            return m_currentPatrolSpeed;
        }
    }
  
	//-------------------------------
	// late update for spline almagamation
	//-------------------------------
	protected void LateUpdate()
	{
        // Without path morphing the followers keep whatever rotation they have.
        if (!m_morphToPath)
            return;

        if (IsAbsconding)
        {
            // Departure fires inside a window of ±0.025 around m_splineDeparturePct, e.g. 0.475 to
            // 0.525 for 0.5, and DepartedSpline guards it so it fires once.
            if (!DepartedSpline && m_pathCtrl.PathPercentage > m_splineDeparturePct - 0.025 && m_pathCtrl.PathPercentage < m_splineDeparturePct + 0.025)
            {
                DepartedSpline = true;
                // Stops path following and starts the unmorph stagger; from here the abscond state
                // calls UpdateAbscond and the followers straighten instead of morphing.
                FollowPath = false;
                m_unMorphTimer.StartTiming();
            }

            if (DepartedSpline)
            {
                StraightenOut();
            }
            else
            {
                MorphToSpline();
            }
        }
        else
        {
            MorphToSpline();
        }
	}

    /// <summary>
    /// Read by the abscond state to choose between path following and flying to the abscond point.
    /// </summary>
    public bool DepartedSpline { get; set; }

    //-------------------------------
	// move back to 0 rotation
	//-------------------------------
    protected void StraightenOut()
    {
        // do to offsets
        for (int i = 0; i < m_splineFollowers.Count; ++i)
        {
            // Staggered start: follower i only straightens after m_unMorphDelay * i has run on the
            // unmorph timer.
            if (!m_unMorphTimer.IsRunElapsed(m_unMorphDelay * i))
                continue;

            Transform t = m_splineFollowers[i];
            // Eases only the local y angle toward 0 and zeroes x and z; LerpAngle takes the short
            // way around.
            Vector3 eulers = new Vector3(0, Mathf.LerpAngle(t.localEulerAngles.y, 0, Time.deltaTime * m_unMorphSpeed), 0);
            t.localEulerAngles = eulers;
        }
    }
  
	//-------------------------------
	// take the path percentage, add offsets to it and the percentages, and rotate them
	// like the path
	//-------------------------------
	protected void MorphToSpline()
	{	
		// With no spline there is nothing to sample, so the followers keep their current rotation.
		if (m_pathCtrl.pathGuide == null || m_pathCtrl.pathGuide.GetSpline() == null)
			return;

		// calculate the pct at start
		if (m_totalPathLength <= 0)
		{
			// One-time setup on the first frame a spline exists; follower offsets are measured
			// from their positions at that moment.
			m_totalPathLength = m_pathCtrl.pathGuide.GetSpline().CurveLength;
			
			foreach (Transform t in m_splineFollowers)
			{
				// Straight-line distance stands in as an approximation of distance along the
				// curve.
				m_splineFollowerOffsets.Add(Vector3.Distance(t.position, transform.position) / m_totalPathLength);
			}
			
            if (m_armFollowerReference != null)
                m_armFollowerOffset = Vector3.Distance(m_armFollowerReference.position, transform.position) / m_totalPathLength;
		}
		
		Vector3 tangent = Vector3.zero;
		
		// Path direction decides which way the spline's tangent points.
		bool forward = m_pathCtrl.m_direction == PathController.Direction.Right;
		float pct = m_pathCtrl.PathPercentage;
		
		// A full percentage is wrapped to 0, matching ClampSplinePct, which treats 1 as 0.
		if (pct == 1.0f)
			pct = 0.0f;
			
		m_pathCtrl.pathGuide.GetSpline().CalculateTangentFromPercentage(pct, forward, ref tangent);		
		Vector3 cross = Vector3.Cross(tangent, Vector3.right);	
		// Vector3.Angle gives 0 to 180; the sign of the cross product's z turns this into -180 to
		// 180, and ClampAngle then maps negatives to 180 to 360, so every sampled angle ends up
		// between 0 and 360.
		float angle = Vector3.Angle(-tangent, Vector3.right) * Mathf.Sign(cross.z);
		ClampAngle(ref angle);
		
		// Each follower is rotated relative to the one before it, starting from the head's angle.
		float prevAngle = angle;
		
		// do to offsets
		for (int i = 0; i < m_splineFollowers.Count; ++i)
		{
			Transform t = m_splineFollowers[i];
			
			// offset this guy
			float pctOffset = pct - m_splineFollowerOffsets[i];
			// Followers sit behind the head, so their offset is subtracted; e.g. pct 0.02 with
			// offset 0.05 gives -0.03, which is wrapped to 0.97.
			ClampSplinePct(ref pctOffset);
			
			m_pathCtrl.pathGuide.GetSpline().CalculateTangentFromPercentage(pctOffset, forward, ref tangent);		
			cross = Vector3.Cross(tangent, Vector3.right);	
			float angle2 = Vector3.Angle(-tangent, Vector3.right) * Mathf.Sign(cross.z);
			
			ClampAngle(ref angle2);
			
			// calculate angle diff
			float angleDiff = angle2 - prevAngle;
			
			// change the eulers
			Vector3 eulers = new Vector3(0, Mathf.LerpAngle(t.localEulerAngles.y, angleDiff, Time.deltaTime * m_morphSpeed), 0);
			// The target is the difference from the previous sample, e.g. head 10 and follower 25
			// gives 15; LerpAngle eases the local y angle toward it.
			t.localEulerAngles = eulers;
			
			prevAngle = angle2;
		}
		
		// do arm rotation if we're specified to
		if (m_armFollowerReference != null)
		{
			// offset this guy
			float pctOffset = pct + m_armFollowerOffset;
			// The arm samples ahead of the head, so its offset is added rather than subtracted.
			ClampSplinePct(ref pctOffset);
			
			m_pathCtrl.pathGuide.GetSpline().CalculateTangentFromPercentage(pctOffset, forward, ref tangent);		
			cross = Vector3.Cross(tangent, Vector3.right);
			float angle2 = Vector3.Angle(-tangent, Vector3.right) * Mathf.Sign(cross.z);
			ClampAngle(ref angle2);
			
			// blend anim
			float armAxis = m_skyPeopleAnimCtrl.GetAnimFloat("ArmDirection");
			
			// Unlike the followers, the arm is compared with the head's angle, not with a previous
			// sample.
			float angleDiff = angle2 - angle;
			
			// fix wrap around angles
			if (Mathf.Abs(m_lastArmAngle - angleDiff) > 90.0f)
			{
				// A jump of more than 90 from the last frame is read as crossing the 0/360 seam:
				// e.g. a difference of 350 becomes 10, signed like the current arm value.
				angleDiff = 360.0f - Mathf.Abs(angleDiff);
				angleDiff *= Mathf.Sign(armAxis);
			}
			
			// The target is the angle difference over m_armAnimationMaxTurn, e.g. 5 over 10 gives
			// 0.5, eased toward at m_armLerpSpeed per second.
			m_skyPeopleAnimCtrl.SetAnimFloat("ArmDirection", Mathf.Lerp(armAxis, angleDiff / m_armAnimationMaxTurn, Time.deltaTime * m_armLerpSpeed));
			// Stores the possibly adjusted difference so the next frame's seam test compares
			// against it.
			m_lastArmAngle = angleDiff;
		}
	}
	
	//-----------------------------------
	// wrap around euler angle
	//-----------------------------------
	protected void ClampAngle( ref float angle )
	{
		// Only one 360 step is applied, so inputs need to lie within -360 to 720; exactly 360 is
		// left as is. The angles passed here lie between -180 and 180.
		if (angle > 360.0f)
		{
			angle = angle - 360.0f;	
		}
		else if (angle < 0.0)
		{
			angle = angle + 360.0f;
		}
	}
	
	//-----------------------------------
	// wrap around spline pct
	//-----------------------------------
	protected void ClampSplinePct( ref float pct )
	{
		// A single wrap: -0.1 becomes 0.9, 1.2 becomes 0.2 and exactly 1 becomes 0; inputs need to
		// lie within -1 to 2.
		if (pct < 0.0f)
		{
			pct = pct + 1.0f;	
		}
		else if (pct > 1.0f)
		{
			pct = pct - 1.0f;
		}
		else if (pct == 1.0f)
		{
			pct = 0;
		}
	}

    /// <summary>
    /// Returns the 1-based position of the first threat zone containing the path percentage, or 0
    /// when none does, when the list is empty or when there is no path controller.
    /// </summary>
    public override int ThreatLevel
    {
        get
        {
            for (int i = 0; i < m_threatZones.Count; ++i)
            {
                SkyPeopleThreatZone zone = m_threatZones[i];

                if (m_pathCtrl == null)
                    continue;

                // The second clause handles zones that wrap past the end of the path: start 0.9
                // and end 0.1 match at both 0.95 and 0.05.
                if ((m_pathCtrl.PathPercentage > zone.m_startPct && m_pathCtrl.PathPercentage < zone.m_endPct) ||
                    (zone.m_startPct > zone.m_endPct && (m_pathCtrl.PathPercentage > zone.m_startPct || m_pathCtrl.PathPercentage < zone.m_endPct)))
                {
                    return i+1;
                }
            }
            return 0;
        }
    }

    //--------------------------------
  	// attack
  	//--------------------------------
  	protected override void DoAttack(Targetable target, bool capture = false)
  	{
    	// A null target or an abscond already under way is ignored, so a second attack cannot
    	// restart the grab.
    	if (target == null || IsAbsconding)
    	    return;
		
        // state change
        m_currentTarget = target.gameObject;
    	// The abscond state's OnEnter grabs m_currentTarget, which is set just above.
    	GotoState((int)SkyPeopleAIStateID.ABSCOND);
        // Cleared after the state change, so the new abscond can complete and deal damage.
        m_reachedAbscond = false;
  	}

    //--------------------------------
	// grab the current tgt
	//--------------------------------
	public void GrabCurrentTarget()
	{
        if (m_currentTarget == null)
            return;

        // is the tgt a skypeople ?
        if (GameObjectUtils.GetComponentInParents<SkyPeopleAI>(m_currentTarget.transform) != null)
            return;
  
        // The grab anim and timer start even when the target has no CharacterAnimBase; only the
        // captive handling below is skipped.
        m_skyPeopleAnimCtrl.SetAnimFlag("Grab", true);
        m_grabTimer.StartTiming();
		
    	m_captive = m_currentTarget.GetComponent<CharacterAnimBase>();
    	
    	if (m_captive != null)
    	{
     		// Reparented before the local pose is read, so the start offsets are in the new
     		// parent's space.
     		SetCaptiveParent();

    	    // calculate the init offsets
            m_initGrabPosOffset = m_captive.transform.localPosition;
            m_initGrabRotOffset = m_captive.transform.localRotation;
          
            // have the parent take control of the parenting
            m_captive.ProhibitAutoparenting = true;

            // calculate the target
            m_grabTargetOffset = new Vector3(0, -m_captive.CharController.center.y, 0);
            // The final turn depends on which way the captive faces: 270 degrees if forward, 90
            // otherwise.
            m_finalGrabRotOffset = Quaternion.Euler(new Vector3(0, (m_captive.IsForwardDirection ? 270.0f : 90.0f), 0));

            // turn off controller
            m_captive.CharController.Bypass = true;
            m_captive.CharController.UseGravity = false;

            // stop them from moving
            m_captive.FollowPath(false);
            m_captive.OrientToPath(false);
            m_captive.SetAnimSpeed(1);

            // set grab flag
            m_captive.SetAnimFlag("GrabbedAlt", true);
        }
   	}

    /// <summary>
    /// The abscond state calls this on every update, so the captive stays attached to the bone or
    /// to this transform.
    /// </summary>
    public void SetCaptiveParent()
    {
        if (m_captive != null)
            m_captive.transform.parent = (m_abscondBone == null) ? transform : m_abscondBone;
    }
  
    //--------------------------------
  	// the grabbing transform
  	//--------------------------------
  	public void UpdateGrabbing()
  	{
  	    // Only runs while a grab is timing and there is a captive.
  	    if (!m_grabTimer.IsTiming() || m_captive == null)
   	        return;
   	    
        // The timer's progress through m_grabDuration drives both the position and the rotation
        // blends.
        float tlerp = m_grabTimer.GetElapsedPercentage(m_grabDuration);
        m_captive.transform.localPosition = Vector3.Lerp(m_initGrabPosOffset, m_grabTargetOffset, tlerp);
        m_captive.transform.localRotation = Quaternion.Slerp(m_initGrabRotOffset, m_finalGrabRotOffset, tlerp);

        // Stops the timer once the duration has run, so later calls return at the guard above.
        if (m_grabTimer.IsRunElapsed(m_grabDuration))
        {
            m_grabTimer.StopTiming();
        }
  	}

    //--------------------------------
  	// update
  	//--------------------------------
  	public void UpdateAbscond()
  	{
        // Both abscond points have to be set, otherwise the whole abscond update, grabbing
        // included, is skipped.
        if (m_abscondPoint == null || m_abscondContinuePoint == null)
            return;

        // update grabbing
        UpdateGrabbing();

        // the motion type of this ai overrides any of the other motions
        if (m_behaviorType == FloatingThreatBehaviorType.Flight || m_behaviorType == FloatingThreatBehaviorType.Patterned)
        {
            // no custom motion for this behaviortype
        }
        else
        {
            // Flight and Patterned types get no movement here; other types head to the abscond
            // point, or to the continue point once the captive has been damaged.
            MoveToDestination(CaptiveKilled ? m_abscondContinuePoint.position : m_abscondPoint.position);
        }
  	    
  	    // the horizontal distance between the flyer and the follower must be within tolerance for a frame or
  	    // the lock animation does not play
  	    float hdist = Mathf.Abs(transform.position.x - m_abscondPoint.position.x);
  	    float vdist = Mathf.Abs(transform.position.y - m_abscondPoint.position.y);
  	    
  	    // m_reachedAbscond makes the completion run once per abscond.
  	    if (IsDestinationReached(hdist, vdist) && !m_reachedAbscond)
  	    {
            OnAbscondComplete();
  	    }
    }
  
  	//--------------------------------
  	// callback for finishing abscond
  	//--------------------------------
  	private void OnAbscondComplete()
  	{		      		
    	// Marked as reached before the damage, so a missing Health or damage definition still ends
    	// the arrival check.
    	m_reachedAbscond = true;
		
  		if (m_currentTarget != null) 
  		{
    		Health targetHealth = m_currentTarget.GetComponent<Health>();
    		if (targetHealth != null && m_damageDef != null)
    		{
				// Damage uses the definition's initial amount; the flyer then heads to the
				// continue point, and CaptiveKilled keeps UpdateAbscond steering there.
				targetHealth.GiveDamage(gameObject, m_damageDef, m_damageDef.InitialDamage);
                MoveToDestination(m_abscondContinuePoint.position);

                CaptiveKilled = true;
    		}
		}
  	}

    /// <summary>
    /// Set only after damage has been dealt at the abscond point; Start clears it.
    /// </summary>
    protected bool CaptiveKilled { get; set; }

    //------------------------------------------------
  	// abscond state getter
  	//------------------------------------------------
  	public bool IsAbsconding
  	{
  	    get
  	    {
  	        // True while the state machine is in ABSCOND; PatrolSpeed, LateUpdate and DoAttack all
  	        // branch on it.
  	        return IsInState((int)SkyPeopleAIStateID.ABSCOND);
  	    }
  	}

    //------------------------------------------------
    // color the gizmos!
    //------------------------------------------------
    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        // Editor gizmos: blue marks the departure point, green and red mark the start and end of
        // speed zones, and yellow and cyan mark the start and end of threat zones.
        if (m_pathCtrl == null || m_pathCtrl.pathGuide == null)
            return;
      
        // Positions use the same direction flag as the runtime code, so the markers land where the
        // flyer reads those percentages.
        bool forward = m_pathCtrl.m_direction == PathController.Direction.Right;
        
        // morph point
        Vector3 morphPos = m_pathCtrl.pathGuide.GetSpline().CalculatePositionFromPercentage(m_splineDeparturePct, forward);
        DebugTools.DrawCircleOnZ(morphPos, 0.25f, 24, Color.blue);

        // speed zones
        foreach (SkyPeopleSpeedZone z in m_speedZones)
        {
            Vector3 pos = m_pathCtrl.pathGuide.GetSpline().CalculatePositionFromPercentage(z.m_startPct, forward);
            DebugTools.DrawCircleOnZ(pos, 0.25f, 24, Color.green);

            pos = m_pathCtrl.pathGuide.GetSpline().CalculatePositionFromPercentage(z.m_endPct, forward);
            DebugTools.DrawCircleOnZ(pos, 0.25f, 24, Color.red);
        }

        foreach (SkyPeopleThreatZone z in m_threatZones)
        {
            Vector3 pos = m_pathCtrl.pathGuide.GetSpline().CalculatePositionFromPercentage(z.m_startPct, forward);
            DebugTools.DrawCircleOnZ(pos, 0.25f, 24, Color.yellow);

            pos = m_pathCtrl.pathGuide.GetSpline().CalculatePositionFromPercentage(z.m_endPct, forward);
            DebugTools.DrawCircleOnZ(pos, 0.25f, 24, Color.cyan);
        }
    }
}
