using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class BaseAI : MonoBehaviour, IDebugInfoPublisher
{			
	#region public member data
	public float m_destinationHorizontalThreshold = 0.25f;
	public float m_destinationVerticalThreshold = 0.25f;
	public float m_fullSpeedDistance = 3.0f;
	public int m_nearbyWaypointCount = 8;	// how many nearby waypoints should be considered and how many will be drawn gizmo'd
	public float m_jumpForLedgesHeight = 2.2f;
	public float m_jumpForLedgesAboveThresh = 0.1f;
	public float m_prohibitTurnDuration = 0.5f;

	public bool m_showWaypointPath;

	public float m_lifespan = -1.0f;
	public float m_maxDistanceFromTarget;

	public AnimationCurve m_timeOfDaySpawnChance;

	#endregion
	
	
	#region Internal fields
	
	protected AIStateMachine m_fsm;
	protected CharacterAnimBase m_animCtrl;
	protected ActorController m_charCtrl;
	protected PathController m_pathCtrl;
	protected EnemySpawner m_spawner;

	[SerializeField]
	protected WaypointSystem m_waypoints;
	
	protected bool m_aiEnabled = true;

	protected CurrentDirection m_desiredDirection;
	protected float m_desiredSpeed;
	protected float m_desiredVertical;
	
	protected Vector3 m_destination = Vector3.zero;
	protected Vector3 m_finalDestination = Vector3.zero;

	protected GameObject m_currentThreat;
	protected GameObject m_currentTarget;

	protected Stack<Vector3> m_wptPath;
	protected List<Waypoint> m_nearbyWaypointsStart;
	protected List<Waypoint> m_nearbyWaypointsEnd;

	// Enabling these flags triggers an ledge reach jump or a floor drop.
	// Note this flags indicate focus AI intent, not to be confused with another process that can take
	// control of the character at any moment. (e.g. climbing or jump landing)
	protected bool m_shouldDrop;
	protected bool m_shouldJump;
	protected bool m_jumpPending;

	protected float m_jumpDuration;

	protected bool m_ledgeJumping;
	
	protected bool m_isStunned;

	protected Timer m_jumpTimer;
	protected Timer m_lifespanTimer;

	#endregion
	
	
	#region Delegates

	public delegate void DestinationHandler(BaseAI aiObj, DestinationArgs args);
	public DestinationHandler DestinationReached;

	public delegate void StateChangeHandler(BaseAI aiObj, StateChangeArgs args);
	public StateChangeHandler AIStateChanged;

	#endregion
	

	#region Properties

	public abstract List<string> GetAIStateNames();

	public virtual bool AIEnabled 
	{
		get { return m_aiEnabled; }
		set 
		{ 
			m_aiEnabled = value;

			if(m_aiEnabled && m_animCtrl != null)
			{
				m_animCtrl.ProhibitedTurnDuration = m_prohibitTurnDuration;
			}
		}
	}

	public bool IsDead { 
		get; 
		set; 
	}

	public virtual bool IsStunned
	{
		get { return m_isStunned; }
		set 
		{ 
			m_isStunned = value;

			GameEventManager.Instance.FireEvent(GameEvent.Stun, this.gameObject, new StunnedArgs(m_isStunned));
		}
	}

	public virtual int ThreatLevel { 
		get { return 0; }
	}

	public virtual bool IsThreatening {
		get { return ThreatLevel > 0; }
	}

	public EnemySpawner ParentSpawner {
		get { return m_spawner; }
		set { 			
			m_spawner = value; 
		}
	} 

	public virtual bool WasSpawned {
		get { return (m_spawner != null); }
	}

	public bool LockFSM {
		get { return (m_fsm != null) ? m_fsm.Locked : false; }
		set {
			if (m_fsm != null) {
				m_fsm.Locked = value;
			}
		}
	}

	public bool ShouldUpdatePath { 
		get; 
		set; 
	}	

	public bool ShouldCachePathPoints{ 
		get; 
		set; 
	}

	public float ClampSpeed {
		get; 
		set;
	}

	public Vector3 CurrentDestination {
		get { return m_destination; }
	}

	public float DesiredSpeed {
		get {
			return m_desiredSpeed;
		}
		set { 
			m_desiredSpeed = value; 
		}
	}

	public float DesiredVertical { 
		get {
			return m_desiredVertical;
		}
		set { 
			m_desiredVertical = value; 
		}
	}

	// Override if object supports waypoint path following
	public virtual Vector3 WaypointPathNavigationPoint {
		get { 
			return this.transform.position;
		} 
	}

	// Override if object supports waypoint path following
	public virtual Vector3 WaypointPathDirection {
		get {
			return transform.forward;
		}
	}

	// Override if needed
	public virtual float DestinationThresholdHorz {
		get {
			return m_destinationHorizontalThreshold;
		}
	}
	
	// Override if needed
	public virtual float DestinationThresholdVert {
		get {
			return m_destinationVerticalThreshold;
		}
	}

	#endregion
	

	#region Unity functions

	protected BaseAI()
	{	
	}
	
	/// <summary>
	/// Perform MonoBehaviour Awake tasks
	/// </summary>
	protected virtual void Awake()
	{
		GameEventManager.Instance.Subscribe(OnSpawned, GameEvent.ObjectSpawned);
	}

	/// <summary>
	/// Perform MonoBehaviour Start tasks
	/// </summary>
	protected virtual void Start ()
	{
		// Init core AI components
		m_fsm = new AIStateMachine();
		m_animCtrl = GetComponent<CharacterAnimBase>();
		m_charCtrl = GetComponent<ActorController>();
		m_pathCtrl = GetComponent<PathController>();
		InitializePathing();

		// Set initial AI state
		m_aiEnabled = false;
		m_jumpPending = false;
		if (m_animCtrl != null)
		{
			m_animCtrl.ProhibitedTurnDuration = m_prohibitTurnDuration;
			m_animCtrl.AnimEventFired += OnAnimationEventFired;
		}

		m_jumpTimer = new Timer();
		m_lifespanTimer = new Timer();

		// Start lifespan timer
		if (m_lifespan > 0) {
			m_lifespanTimer.StartTiming();
		}

		// default values
		ShouldUpdatePath = true;
		ClampSpeed = 1.0f;
		IsDead = false;
	}

	/// <summary>
	/// Perform MonoBehaviour OnDestroy tasks
	/// </summary>
	protected virtual void OnDestroy()
	{
		GameEventManager.Instance.Unsubscribe(OnSpawned, GameEvent.ObjectSpawned);

		if (m_animCtrl)
		{
			m_animCtrl.AnimEventFired -= OnAnimationEventFired;
		}
	}

	/// <summary>
	/// Perform MonoBehaviour Update tasks
	/// </summary>
	protected virtual void Update ()
	{
		if (!m_aiEnabled)
		{
			return;
		}

		// Update F.S.M
		m_fsm.Update();

		if ( (m_animCtrl != null) && (!m_jumpTimer.IsTiming()) ) {
			m_animCtrl.ForceJumpStop = false;
		}
		if ( m_jumpTimer.IsRunElapsed( m_jumpDuration ) ) {
			m_animCtrl.ForceJumpStop = true;
			m_animCtrl.OverrideJumpHeight = -1.0f;
			m_jumpDuration = 0.0f;
			m_jumpTimer.StopTiming();
		}

		if (!IsDead && m_lifespanTimer.IsRunElapsed(m_lifespan)) {
			CleanUp();
		}
	}


	#endregion

	#region DebugInfo

	/// <summary>
	/// Optional method that fills a debug info structure with data to draw at runtime.
	/// </summary>
	public virtual void ReportDebugInfo(DebugInfo dbg)
	{
		dbg.AddField("Position", this.transform.position, 2);

		// Get current AI state name
		string stateStr = "Unknown";
		List<string> stateNames = GetAIStateNames();		
		if (m_fsm.CurrentStateID < stateNames.Count) 
		{
			stateStr = stateNames[m_fsm.CurrentStateID];
		}

		dbg.AddField("AI Enabled", m_aiEnabled);
		dbg.AddField("AI State", stateStr, Color.cyan, false);
		dbg.AddField("Final Destination", m_finalDestination, 2);
	}
	
	/// <summary>
	/// Returns the name of the current state.
	/// </summary>
	/// <returns>
	/// The state name.
	/// </returns>
	protected virtual string CurrentStateName()
	{
		return string.Empty;
	}

	#endregion


	#region AI Functions

	/// <summary>
	/// Call to initialize movement-control and waypoint path-tracking data
	/// </summary>
	private void InitializePathing()
	{
		m_wptPath = new Stack<Vector3>();
		m_nearbyWaypointsStart = new List<Waypoint>();
		m_nearbyWaypointsEnd = new List<Waypoint>();
	}
	
	private void OnSpawned(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
		SpawnArgs sArgs = args as SpawnArgs;
		if (sArgs == null || sArgs.m_objectSpawned != this.gameObject)
			return;

		if (sArgs.m_spawner is EnemySpawner)
		{
			this.ParentSpawner = sArgs.m_spawner as EnemySpawner;
		}

		this.SetWaypoints(sArgs.m_waypoints);

		if (sArgs.m_maxDistFromTarget > 0)
		{
			m_maxDistanceFromTarget = sArgs.m_maxDistFromTarget;
		}
	}

	public virtual void CleanUp() 
	{				
		TargetManager tgtManager = Game.Acquire<TargetManager>();
		Targetable tgtScript = GetComponent<Targetable>();
		if (tgtScript != null && tgtManager != null)
			tgtManager.UnregisterTarget(tgtScript);
		
		if (m_spawner)
			m_spawner.RemoveChild(this.gameObject);
		
		Destroy(this.gameObject);
	}

	// Hook-ups to AIStateMachine functions
	public void AddState(int stateId, AIState state)
	{
		if (m_fsm == null) {
			return;
		}
		
		m_fsm.AddState(stateId, state);
	}

	public void GotoState(int state)
	{
		if (m_fsm == null) {
			return;
		}
		
		m_fsm.GotoState(state);
	}
	
	public int CurrentStateID
	{
		get { return (m_fsm == null) ? 0 : m_fsm.CurrentStateID; }
	}
	
	public bool IsInState(int stateID) 
	{
		if (m_fsm == null) {
			return false;
		}
		return m_fsm.IsInState(stateID);
	}

	public virtual void GotoFollowState() 
	{ 
	}

	public virtual void GotoWaitState(int style = 0) 
	{ 
	}

	public virtual bool IsInWaitState() 
	{ 
		return false; 
	}

	public virtual void OnAnimationEventFired(BasicAnimation animationObj, AnimEventArgs args)
	{
		m_fsm.OnAnimationEventFired(args.m_param);
	}

	public virtual void OnTurnComplete()
	{
	}

	public virtual void OnTreadDirectionChange()
	{
	}

	public float GetTimeOfDaySpawnModifier(float timeOfDay) 
	{
		if (timeOfDay >= 0.0f) 
		{
			return m_timeOfDaySpawnChance.Evaluate(timeOfDay);
		}

		return 1.0f;   // default time of day chance
	}

	#endregion
	
	
	#region Movement functions
		
	public void Freeze(bool freeze)
	{
		AIEnabled = !freeze;
		if (freeze)
		{
			StopMoving();
		}
	}
		
	protected bool PointIsBehindMe(Vector3 point) {		
		return ( m_animCtrl.IsForwardDirection ) ? 
			(point.x < this.transform.position.x) : (point.x > this.transform.position.x);
	}

	public virtual void MoveToPointCES(CauseAndEffectSystem system, Vector3 destination) {
		ShouldUpdatePath = true;		
		MoveToPoint(destination);
	}

	public virtual void OnDeath() {
		IsDead = true;
		// Stop lifespan timer
		if (m_lifespanTimer != null && m_lifespanTimer.IsTiming()) {
			m_lifespanTimer.StopTiming();
		}
		if (m_spawner) {
			m_spawner.RemoveChild(this.gameObject);
			m_spawner = null;
		}
	}
	
	public void SetWaypoints(WaypointSystem wpts) {
		m_waypoints = wpts;
	}
		
	/// <summary>
	/// Get the character heading a particular point
	/// </summary>
	/// <param name='destination'>
	/// Destination.
	/// </param>
	
	public void MoveToPoint(Vector3 destination, bool force = false)
	{	
		float distToDestH = Mathf.Abs(transform.position.x - destination.x);
		float distToDestV = Mathf.Abs(transform.position.y - destination.y);
		
		// Cache final destination
		m_finalDestination = destination;

		// no changing destination during traversal;
		if (m_animCtrl.IsTraversing) {
			return;
		}

		// Check threshold point first to avoid redundant waypoint processing
		if (!force && (distToDestH <= DestinationThresholdHorz) && (distToDestV <= DestinationThresholdVert))
		{
			m_destination = m_finalDestination;	
			return;
		}

		// If this object supports waypoint path-finding, get path

		if (m_waypoints != null && ShouldUpdatePath)
		{
			ShouldUpdatePath = false;
			m_waypoints.GetPath(this, destination, false, null, null);

			// Get starting destination
			GetNextDestination();

			// Advance to next destination is we'll hit the current one as we get underway
			Vector3 actualDest = (m_wptPath.Count > 0) ? m_wptPath.Peek() : m_finalDestination;
			if ( ( (transform.position.x > m_destination.x) && (transform.position.x < actualDest.x) ) ||
				 ( (transform.position.x < m_destination.x) && (transform.position.x > actualDest.x) ))
			{
				GetNextDestination();
			}
		}
		else if (m_waypoints == null)
		{
			GetNextDestination();
		}

		if (!m_animCtrl.IsTraversing)
		{
			m_desiredDirection = (transform.position.x < m_destination.x) ? CurrentDirection.Right : CurrentDirection.Left;
		}
	}

	public void ResetDestinations()
	{
		if (m_wptPath == null)
		{
			return;
		}
		
		m_destination = m_finalDestination = Vector3.zero;
		m_wptPath.Clear();
	}

	public void StopMoving()
	{	
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		ResetDestinations();
		m_desiredSpeed = 0.0f;
		m_desiredVertical = 0.0f;
		m_shouldJump = false;
		m_jumpPending = false;

		// Clear turn prohibition
		if ((m_animCtrl != null) && !m_animCtrl.ForceTurn) {
			m_animCtrl.SetAnimFlag("Turn", false);
		}
	}

	protected void GetNextDestination()
	{
		if (m_wptPath == null)
		{
			return;
		}

		m_destination = (m_wptPath.Count > 0) ? m_wptPath.Pop() : m_finalDestination;
	}
	
	public bool IsAtDestination()
	{
		return (m_finalDestination.Equals(Vector3.zero) || m_destination.Equals(Vector3.zero));
	}

	protected bool DestinationIsFinal()
	{
		return (m_finalDestination.Equals(m_destination));
	}
	
	protected virtual void OnReachedDestination(bool arriving)
	{
		ResetDestinations();

		if (DestinationReached != null)
		{
			DestinationArgs args = new DestinationArgs(this.transform.position, arriving);
			DestinationReached(this, args);
		}

		m_fsm.OnReachedDestination(arriving);
	}
	
	protected virtual bool IsDestinationReached(float distanceToDestH, float distanceToDestV) {
		return distanceToDestH <= DestinationThresholdHorz && distanceToDestV <= DestinationThresholdVert;
	}

	protected bool CheckChangeDestination(float distanceToDestH, float distanceToDestV) {
		if (IsDestinationReached(distanceToDestH, distanceToDestV)) {
			if (DestinationIsFinal()) {
				OnReachedDestination(true);
				return true;
			}
			else {
				GetNextDestination();
			}
		}
		return false;
	}

	public bool UpdateDestination()
	{					
		// Check if character has reached his destination
		if (IsAtDestination())
		{
			StopMoving();
			OnReachedDestination(false);   // stopped prematurely
			return true;
		}
		
		float distanceToDestH = Mathf.Abs( transform.position.x - m_destination.x );
		float distanceToDestV = Mathf.Abs( transform.position.y - m_destination.y );
	
		if (!m_animCtrl.IsTraversing && (distanceToDestH >= DestinationThresholdHorz))
		{
			m_desiredDirection = (transform.position.x < m_destination.x) ? CurrentDirection.Right : CurrentDirection.Left;	
		}

		// Motion direction
		float motionDir = (m_desiredDirection == CurrentDirection.Right) ? 1.0f : -1.0f;

		// Check if gap jump needed
		UpdateCheckForJump();

		// Check if ladder or rope climb needed
		if (UpdateCheckForLadder() || UpdateCheckForRope())
		{
			// Climbing ladder or rope, stop horizontal motion
			m_desiredSpeed = 0.0f;
			m_animCtrl.OverrideSpeed = -1.0f;			

			// Has destination been reached?			
			return CheckChangeDestination(distanceToDestH, distanceToDestV);
		}

		// Other ongoing trigger-based process in effect, prefer that control
		if (m_jumpPending)
		{
			m_desiredSpeed = motionDir;
			return false;
		}

		// Has destination been reached?			
		if (CheckChangeDestination(distanceToDestH, distanceToDestV)) 
		{	
			return true;
		}

		// Update desired speed and move character
		Vector3 distVect = m_finalDestination - this.transform.position;
		float pct = Mathf.Clamp01(distVect.sqrMagnitude / MathUtils.Square(m_fullSpeedDistance)); 
		
		// Check if we need to drop from ledge
		if (m_ledgeJumping && m_animCtrl.IsDangling)
		{
			if (m_destination.y < this.transform.position.y)
			{
				bool movingFwd = (m_animCtrl.IsForwardDirection && (m_destination.x < this.transform.position.x));
				bool movingBck = (!m_animCtrl.IsForwardDirection && (m_destination.x > this.transform.position.x));
				
				if (movingFwd || movingBck)
				{
					m_shouldDrop = true;
				}
			}
		}

		if (m_animCtrl.OverrideSpeed >= 0) {
			m_desiredSpeed =  motionDir * m_animCtrl.OverrideSpeed;
		}
		else {
			m_desiredSpeed = motionDir * Mathf.Lerp(0.11f, m_animCtrl.MaxSpeed, pct); 
		}

		return false;
	}

	public void ConstructPathFromGoal(Waypoint endWpt) {
		m_wptPath.Clear();

		Waypoint curWpt = endWpt;
		if (endWpt == null)	{
			m_wptPath.Push( transform.position );
			return;
		}

		while (curWpt.ParentWpt != null)
		{
			// Check for loop...bail out if we encounter one
			if (curWpt == curWpt.ParentWpt) {
				Logging.LogWarning("Recursive waypoint path found! - Probably no valid path to destination");
				return;
			}

			m_wptPath.Push( curWpt.transform.position );

			curWpt = curWpt.ParentWpt;
		}
	}

	public void CacheNearbyWaypoints(Vector3 endPoint) {
		
		EventLogger.Instance.Log(EventLogger.EventType.AI, gameObject, "Cache Nearby Waypoints");
		m_nearbyWaypointsStart.Clear();
		m_nearbyWaypointsEnd.Clear();

		if (m_waypoints == null) {
			return;
		}

		List<Waypoint> availablePts = new List<Waypoint>();
		availablePts.AddRange( m_waypoints.WaypointList );

		CacheNearbyWaypoints( availablePts, ref m_nearbyWaypointsStart, transform.position ); // from start

		availablePts.Clear();
		availablePts.AddRange( m_waypoints.WaypointList );

		CacheNearbyWaypoints( availablePts, ref m_nearbyWaypointsEnd, endPoint );		// from end
	}

	public void CacheNearbyWaypoints( List<Waypoint> allPts, ref List<Waypoint> nearbyPoints, Vector3 point )
	{
		// remove points outside of max reachability distance
		for (int idx = allPts.Count - 1; idx >= 0; --idx) {
			float dist = (allPts[idx].transform.position - point).sqrMagnitude;
			if (dist > MathUtils.Square(m_waypoints.m_maxReachabilityDistance)) {
				allPts.RemoveAt(idx);
			}
		}

		allPts.Sort( new CloseWaypointSorter(point) );

		// Cache initial waypoint points (we'll use these to estimate our end path)
		for (int idx = 0; idx < Mathf.Min(m_nearbyWaypointCount, allPts.Count); ++idx) {
			nearbyPoints.Add( allPts[idx] );
		}
	}

	/// <summary>
	/// Determine if the current path is obstructed along a straight-line path
	/// </summary>
	/// <returns><c>true</c> if is path obstructed; otherwise, <c>false</c>.</returns>
	/// <param name="specificObstruction">Specific obstruction.</param>
	/// <param name="layerMask">Layer mask.</param>
	public bool IsPathObstructed(Transform specificObstruction = null, int layerMask = 0) {

		Vector3 startPoint = transform.position;
		foreach (Vector3 endPoint in m_wptPath) {
			bool obstructed = IsPathSegmentObstructed(startPoint, endPoint, specificObstruction, layerMask);
			if (obstructed) {
				return true;
			}
			startPoint = endPoint;
		}

		return IsPathSegmentObstructed(startPoint, m_finalDestination, specificObstruction, layerMask);
	}

	protected bool IsPathSegmentObstructed(Vector3 curPoint, Vector3 nextPoint, Transform specificObstruction = null, int layerMask = 0) {		

		Vector3 segVector = nextPoint - curPoint;
		Ray ray = new Ray(curPoint, segVector.normalized);

		RaycastHit[] hits = (layerMask == 0) ?
			Physics.RaycastAll (ray, segVector.magnitude) :
				Physics.RaycastAll (ray, segVector.magnitude, layerMask);

		// Don't check for specific obstruction
		if (specificObstruction == null) {
			return (hits.Length > 0);
		}
		
		// Check if specified obstruction is in the way
		foreach (RaycastHit hit in hits) {
			if (hit.transform == specificObstruction) {
				return true;
			}

		}
		return false;
	}

	#endregion
	
	
	#region Targeting functions

	public abstract GameObject GetCurrentTarget();

	public virtual bool IsInAutomatonState()
	{
		return false;
	}
	
	protected Vector3 GetCurrentTargetPosition()
	{
		if (IsInAutomatonState())
		{
			return m_destination;
		}

		GameObject targetObj = GetCurrentTarget();
		if (targetObj == null)
		{
			return Vector3.zero;
		}
		
		return targetObj.transform.position;
	}
	
	public bool IsFacingCurrentTarget()
	{	
		Vector3 tgtPosition = GetCurrentTargetPosition();

		return ( (m_animCtrl.IsForwardDirection && (tgtPosition.x > transform.position.x)) ||
				 (!m_animCtrl.IsForwardDirection && (tgtPosition.x < transform.position.x)) );
	}
	
	public bool IsTargetAbove()
	{
		Vector3 tgtPosition = GetCurrentTargetPosition();

		return (this.transform.position.y < tgtPosition.y);
	}
	
	public float DistanceToTarget()
	{	
		Vector3 tgtPosition = GetCurrentTargetPosition();

		return Vector3.Distance(this.transform.position, tgtPosition);
	}
	
	public float DistanceToTargetSq()
	{	
		Vector3 tgtPosition = GetCurrentTargetPosition();

		return (tgtPosition - this.transform.position).sqrMagnitude;
	}
	
	// Turn to face current target within victory anims
	public void StationaryFaceCurrentTarget()
	{
		if (!IsFacingCurrentTarget())
		{	
			m_desiredSpeed = (m_animCtrl.IsForwardDirection ? -m_animCtrl.MaxSpeed : m_animCtrl.MaxSpeed) * 0.15f;
		}
	}

	#endregion


	#region Jump Functions

	/// <summary>
	/// Called before every frame update to check if character needs to jump.
	/// </summary>
	protected virtual void UpdateCheckForJump()
	{	
		m_shouldJump = false;
		m_shouldDrop = false;
		CancelPendingJump ();

		// Check if we should jump to ledge
		if ((m_animCtrl.ActiveLedgeTrigger != null) && 
		    !m_animCtrl.DoingLedgeReach && !m_animCtrl.DoingLedgePullUp) {

			Vector3 distToDest = m_destination - this.transform.position;
			bool toTheBack = m_animCtrl.IsDangling && (Vector3.Dot (distToDest.normalized, transform.forward) < 0.0f);

			Transform tgtTransform = m_animCtrl.ActiveLedgeTrigger.m_hangPosition;
			Vector3 vtrToTgt = tgtTransform.position - transform.position;

			// Check if trying to oscillate at hang position...if so, force it!
			if (toTheBack || 
			    (!m_animCtrl.IsDangling	&& 
			 	(Vector3.Dot (vtrToTgt.normalized, transform.forward) > 0.0f) &&
			 	(this.transform.position.y < tgtTransform.position.y - m_jumpForLedgesAboveThresh) &&
			 	(this.transform.position.y > tgtTransform.position.y - m_jumpForLedgesHeight))) {

				m_shouldJump = true;
				m_ledgeJumping = toTheBack;
				
				return;
			}
		}

		if (m_animCtrl.IsInJumpingStates()) {
			m_shouldJump = false;
		}
		else {
			m_jumpPending = false;
		}
	}

	public void CancelPendingJump() {
		// Can't apply after landing yet
		if ( m_animCtrl.GetAnimFlag( "Land" ) || m_animCtrl.GetAnimFlag( "Reach" ) || m_animCtrl.GetAnimFlag( "Plummet" ) || m_animCtrl.GetAnimFlag( "PullUp" ) ) {
			m_jumpPending = false;
			m_shouldDrop = false;
		}
	}

	public void Jump()
	{
		m_animCtrl.ForceJump = true;

		// Custom jump height support...modify timer by given override pct
		if ((m_animCtrl.OverrideJumpHeight > 0) && (m_animCtrl.OverrideJumpHeight <= 1.0f)) {
			m_jumpDuration = m_animCtrl.m_jumpTapMaxDuration * Mathf.Clamp01( m_animCtrl.OverrideJumpHeight );
			m_jumpTimer.StartTiming();
		}
	}

	#endregion

	#region Ladder Functions		
	// we check for ladders on the F.O.V.  if so, try to climb them
	protected virtual bool UpdateCheckForLadder()
	{	
		// placeholder
		return false;
	}
			
	protected virtual bool UpdateCheckForRope()
	{	
		// placeholder
		return false;
	}
	
	#endregion
	
	public virtual void ProcessRopeJump(RopeJumpTrigger trigger) {
		// placeholder
	}
		
	public virtual void OnDrawGizmos() {
		Gizmos.matrix = Matrix4x4.identity;
		Gizmos.color = Color.red;

		// Draw to wpts
		if (m_showWaypointPath) {

			// Draw destination and final destination
			if (!IsAtDestination()) {
				Gizmos.DrawIcon(m_destination, "icons_next_dest.png", false);
				Gizmos.DrawIcon(m_finalDestination, "icons_final_dest.png", false);
			}
			
			// Draw all remaining points along the path
			if ((m_wptPath != null) && (m_wptPath.Count > 0) ) {
				foreach( Vector3 wpt in m_wptPath ) {
					Gizmos.DrawIcon(wpt, "icons_wpt_dest.png", false);
				}
			}
		}
	}
}
