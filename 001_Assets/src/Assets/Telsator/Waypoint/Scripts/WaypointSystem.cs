/*
 * Builds and queries a waypoint graph. A serialized list of Waypoint objects gets one-way
 * connections from distance and line-of-sight tests, and these are thinned where two links point
 * almost the same way. Links are then tagged with cost categories from ledge, slide, stance,
 * ladder and rope triggers in the scene. At runtime Start caches the waypoints by UniqueID and
 * creates two helper waypoints; GetPath moves them to the actor and the goal, links them to nearby
 * graph waypoints and searches with A*. Search bookkeeping lives on the Waypoint objects
 * themselves, so every GetPath resets it before searching.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This component takes care of all waypoint path building and querying
/// </summary>
public class WaypointSystem : MonoBehaviour
{
	/// <summary>
	/// Serves both as the cost of a step involving a missing waypoint and as the starting minimum
	/// in nearest-waypoint searches.
	/// </summary>
	public const float MAX_COST = float.MaxValue;
	
    /// <summary>
    /// Next UniqueID to hand out. AddWaypoint increments it and removal never lowers it, so ids of
    /// deleted waypoints are not reused.
    /// </summary>
    [SerializeField]
	private int m_lastIndex = 0;
    [SerializeField]
    private List<Waypoint> m_waypoints = new List<Waypoint>();
	
	public bool m_showConnections = true;
	public bool m_showConnectionMidPoints = false;
	/// <summary>
	/// In degrees. With 5, two links from one waypoint count as colinear when the dot of their
	/// directions exceeds cos 5° ≈ 0.9962.
	/// </summary>
	public float m_maxColinearConnectionAngle = 5.0f;
	public Color m_oneWayConnectionColor = Color.cyan;
	public Color m_twoWayConnectionColor = Color.blue;
	
    /// <summary>
    /// Zero makes line of sight a plain raycast. A positive radius instead requires clear spheres
    /// at both ends and an unobstructed sphere sweep between them.
    /// </summary>
    public float m_reachabilityRadius = 0.0f;
	/// <summary>
	/// A link is a ledge candidate when its ends differ by more than m_ledgeDetectThresholdY
	/// vertically and by less than this horizontally; with the defaults, 2 up and 0.1 across
	/// qualifies.
	/// </summary>
	public float m_ledgeDetectThresholdX = 0.25f;
	public float m_ledgeDetectThresholdY = 1.5f;
    /// <summary>
    /// Waypoints farther apart than this are never linked; the test compares squared distances.
    /// </summary>
    public float m_maxReachabilityDistance = 20.0f;

    /// <summary>
    /// Zero disables the backward-step penalty in GetEncouragedCost and makes GetPath keep only the
    /// closest start link.
    /// </summary>
    public float m_forwardEncouragement = 0.0f;

    /// <summary>
    /// Indexed by (int)WptAdditionalCost on each connection, so it needs an entry for every value
    /// of that enum that can be assigned.
    /// </summary>
    public float[] m_additionalCostFactors = new float[] { 1.0f, 1.5f, 1.1f, 2.0f, 1.25f, 3.0f, 3.0f, 0.75f, 2.0f };

    /// <summary>
    /// Stays null until Start, so in edit mode LookupWaypoint falls back to the linear search in
    /// GetWaypoint.
    /// </summary>
    private Dictionary<int, Waypoint> m_waypointLookups = null; // caching locally so that getting a waypoint is lightning quick

    protected Waypoint m_pathStartWaypoint = null; // used for pathfinding for the seeker
    protected Waypoint m_pathEndWaypoint = null; // used for pathfinding for the goal
	
    /// <summary>
    /// call Start()
    /// </summary>
    private void Start()
    {
        // Dictionary.Add throws if two waypoints share a UniqueID, and waypoints added after Start
        // are not in this cache.
        m_waypointLookups = new Dictionary<int,Waypoint>();
        for (int i=0; i<m_waypoints.Count; i++)
        {
            Waypoint wpt = m_waypoints[i];
            m_waypointLookups.Add(wpt.UniqueID, wpt);
        }

        //Create a start and end wpt
        GameObject startWptPrefab = new GameObject("PathingStartWpt");
        // The helpers are children of this object but are not in m_waypoints, so graph waypoints
        // never link to them; only the helpers' own connection lists point into the graph.
        startWptPrefab.transform.parent = transform;
        startWptPrefab.transform.localPosition = Vector3.zero;
        m_pathStartWaypoint = startWptPrefab.AddComponent<Waypoint>();

        GameObject endWptPrefab = new GameObject("PathingEndWpt");
        endWptPrefab.transform.parent = transform;
        endWptPrefab.transform.localPosition = Vector3.zero;
        m_pathEndWaypoint = endWptPrefab.AddComponent<Waypoint>();
    }

    /// <summary>
    /// Call OnDestory()
    /// </summary>
    private void OnDestroy()
    {
        // Destroys the two helpers created in Start.
        if (m_pathStartWaypoint != null)
        {
            Destroy(m_pathStartWaypoint.gameObject);
            m_pathStartWaypoint = null;
        }

        if (m_pathEndWaypoint != null)
        {
            Destroy(m_pathEndWaypoint.gameObject);
            m_pathEndWaypoint = null;
        }
    }

    /// <summary>
    /// Return the list of Waypoints for iteration outside this class
    /// </summary>
    public List<Waypoint> WaypointList { get { return m_waypoints; } }

    /// <summary>
    /// Function to create a new intance of a waypoint. 
    /// Create in initial position of the core gameobject
    /// </summary>
    /// <returns>Return new waypoint instance</returns>
    public Waypoint AddWaypoint()
    {
        // The name and the UniqueID both come from m_lastIndex. For example, the sixth waypoint
        // added to a fresh system is "Wpt5" with id 5.
        string waypointName = "Wpt" + m_lastIndex;

        GameObject waypoint = new GameObject(waypointName);
        waypoint.transform.parent = this.transform;
        Waypoint newWpt = waypoint.AddComponent<Waypoint>();
        newWpt.UniqueID = m_lastIndex++;

        // A new waypoint appears on top of the last one in the list, or at this object when the
        // list is empty.
        if (m_waypoints.Count == 0)
        {
            waypoint.transform.position = this.transform.position;
        }
        else
        {
            // Start from last waypoint in list
            waypoint.transform.position = m_waypoints[m_waypoints.Count - 1].transform.position;
        }

        m_waypoints.Add(newWpt);

        return newWpt;
    }
    
    /// <summary>
    /// Remove an existing instance of a waypoint
    /// </summary>
    /// <param name="wpt">Waypoint instance</param>
    public void RemoveWaypoint(Waypoint wpt)
    {
        if (wpt == null)
            return;

        RemoveWaypoint(wpt.UniqueID);
    }

    /// <summary>
    /// Remove an waypoint using it's unique id
    /// </summary>
    /// <param name="index">The unique id of the waypoint</param>
    public void RemoveWaypoint(int index)
    {
        // Linear search by UniqueID; an id that is not present leaves everything unchanged.
        for (int i = 0; i < m_waypoints.Count; i++)
        {
            Waypoint wpt = m_waypoints[i];

            if (wpt.UniqueID == index)
            {
                // Every connection pointing at the waypoint being removed is stripped first, so no
                // remaining link resolves to a destroyed object.
                foreach (Waypoint neighbor in m_waypoints)
                {
                    if (neighbor == wpt)
                        continue;

                    // If the waypoint we're going to remove is in a current waypoint's list of neighbors, remove
                    foreach (WptConnection connection in neighbor.ConnectionList)
                    {
                        if (connection.m_id == wpt.UniqueID)
                        {
                          
                            neighbor.RemoveConnection(wpt.UniqueID); // Remove Waypoint
                            // Leaving the foreach right after RemoveConnection stops enumeration
                            // of a list that may just have changed.
                            break;
                        }
                    }
                }

                m_waypoints.RemoveAt(i);
                // DestroyImmediate works in edit mode as well as in play mode.
                DestroyImmediate(wpt.gameObject);

                
                break;
            }
        }
    }

    /// <summary>
    /// Returns the waypoint with the given unique id
    /// </summary>
    /// <param name="index">Unique id of the waypoint</param>
    /// <returns></returns>
    public Waypoint GetWaypoint(int index)
    {
        // Linear scan that returns null when no waypoint has that id.
        return m_waypoints.Find( waypoint => waypoint.UniqueID == index );
    }

    public Waypoint LookupWaypoint(int index)
    {
        // After Start, the dictionary indexer is used, which throws KeyNotFoundException for an
        // unknown id instead of returning null.
        if (m_waypointLookups == null)
            return GetWaypoint(index);
        else
            return m_waypointLookups[index];
    }

    /// <summary>
    /// Applies the connection's own cost category; for example, waypoints 4 apart with a factor of
    /// 1.5 cost 6.
    /// </summary>
    public float GetCost(Waypoint wpt, WptConnection conn)
    {
        Waypoint wpt2 = LookupWaypoint(conn.m_id);

        if (wpt == null || wpt2 == null)
            return MAX_COST;

        float dist = Vector3.Distance(wpt.transform.position, wpt2.transform.position);

        return dist * m_additionalCostFactors[(int)conn.m_additionalCost];
    }

    /// <summary>
    /// If wpt1 has a link to wpt2, that link's factor applies; otherwise the plain straight-line
    /// distance is returned.
    /// </summary>
    public float GetCost(Waypoint wpt1, Waypoint wpt2)
    {
        if (wpt1 == null || wpt2 == null)
            return MAX_COST;

        float dist = Vector3.Distance(wpt1.transform.position, wpt2.transform.position);

        foreach (WptConnection conn in wpt1.ConnectionList)
        {
            Waypoint wpt = LookupWaypoint(conn.m_id);

            if (wpt == wpt2)
                return dist * m_additionalCostFactors[(int)conn.m_additionalCost];
        }

        return dist;
    }
	
	/// <summary>
	/// Multiplies a step's cost. A step toward a point ahead of or level with the actor's path
	/// direction gets factor 1, while a step directly behind with encouragement 2 gets 1 + 1·2 = 3.
	/// </summary>
	public float GetEncouragedCost(BaseAI actor, Waypoint wpt)
    {
		if (m_forwardEncouragement == 0.0f)
			return 1.0f;
		
        Vector3 dir = (wpt.transform.position - actor.WaypointPathNavigationPoint);
        float align = Vector3.Dot(actor.WaypointPathDirection, dir.normalized);

        return 1.0f + (align > 0 ? 0.0f : -align * m_forwardEncouragement);
    }

    /// <summary>
    /// The end helper is never a lookup result, so GetCost finds no matching link and the heuristic
    /// is the straight-line distance to the goal.
    /// </summary>
    public float GetHeuristicCost( Waypoint wpt, Waypoint endWpt )
    {
        return GetCost( wpt, endWpt ); 
    }

    /// <summary>
    /// Check neighbor waypoint for reachability
    /// </summary>
    public void ComputeReachability()
    {
        // Rebuilds each waypoint's links against all others, then prunes colinear links. Cost
        // tagging runs last so it applies only to the links that survive.
        for (int i=0;i<m_waypoints.Count;++i)
        {
            Waypoint wpt = m_waypoints[i];

            ComputeWaypointReachability(wpt, m_reachabilityRadius);
        }

        CheckForColinearConnections();
        CheckConnectionAdditionalCosts();
    }
	
    private void ComputeWaypointReachability(Waypoint wpt, float reachabilityRadius, List<Waypoint> nearbyPoints=null)
    {
        // A nearby list limits both the candidates and the changes, so links to waypoints outside
        // it stay as they were. Only wpt's own list is edited, making links one-way; the reverse
        // link is decided when wpt2 is processed.
        List<Waypoint> pointsToSearch = (nearbyPoints == null) ? m_waypoints : nearbyPoints;
        for (int j = 0; j < pointsToSearch.Count; ++j)
        {
			Waypoint wpt2 = pointsToSearch[j];

			if (wpt == wpt2)
				continue;

            bool isinRange = (Vector3.SqrMagnitude(wpt.transform.position - wpt2.transform.position) <= MathUtils.Square(m_maxReachabilityDistance));
			if (!isinRange || !IsLineOfSightBetweenWaypoints(wpt, wpt2, reachabilityRadius))
			{
				wpt.RemoveConnection(wpt2.UniqueID);
			}
			else
			{
				if (wpt.FindConnection(wpt2.UniqueID) == null)
					wpt.AddConnection(wpt2.UniqueID);
			}
        }
    }

    private void KeepClosestConnection(Waypoint wpt)
    {
        // -1 marks "none found", which relies on valid ids being non-negative. If no connection
        // resolves to a waypoint, the list is left unchanged.
        int closestWpt = -1;
        float closestDist = MAX_COST;
        foreach (WptConnection conn in wpt.ConnectionList)
        {
            Waypoint wpt2 = LookupWaypoint(conn.m_id);

            if (wpt2)
            {
                float dist = Vector3.Distance(wpt.transform.position, wpt2.transform.position);

                if (dist < closestDist)
                {
                    closestDist = dist;
                    closestWpt = conn.m_id;
                }
            }
        }

        if (closestWpt >= 0)
        {
            wpt.ClearConnections();
            wpt.AddConnection(closestWpt);
        }
    }

    private void KeepForwardConnections(Waypoint wpt, BaseAI actor)
    {
        if (actor == null)
            return;

        // Drops links to waypoints behind the actor's path direction. i is stepped back after each
        // removal so the next entry is not skipped.
        for (int i = 0; i < wpt.ConnectionList.Count; i++)
        {
            WptConnection conn = wpt.ConnectionList[i];
            Waypoint wpt2 = LookupWaypoint(conn.m_id);

            if (wpt2)
            {
                Vector3 dir = (wpt2.transform.position - actor.WaypointPathNavigationPoint);
                float align = Vector3.Dot(actor.WaypointPathDirection, dir.normalized);

                if( align < 0 )
                {
                    wpt.RemoveConnection(conn.m_id);
                    i--;
                }
            }
        }

        // If nothing faces forward, links are recomputed against the whole list with
        // m_reachabilityRadius and only the closest is kept, so the start still gets one link
        // whenever any waypoint is visible.
        if (wpt.ConnectionList.Count == 0)
        {
            ComputeWaypointReachability(wpt, m_reachabilityRadius);
            KeepClosestConnection(wpt);
        }
    }

	private bool IsLineOfSightBetweenWaypoints(Waypoint wpt1, Waypoint wpt2, float reachabilityRadius)
	{
		Vector3 dir = wpt2.transform.position - wpt1.transform.position;

		float dist = dir.magnitude;

		// Points under 0.01 apart count as visible without a physics query.
		if (dist < 0.01f)
			return true;

		dir.Normalize();

		Ray ray = new Ray(wpt1.transform.position, dir);
		RaycastHit hitInfo;

		int ignorePlayerMask = PhysicsUtils.IgnoreCharactersMask;
		if (reachabilityRadius == 0.0f)
		{
			if(Physics.Raycast(ray, out hitInfo, dist, ignorePlayerMask))
			{
                return false;
            }
		}
		else
		{
			// With a radius, any collider touching either end sphere blocks the link even when the
			// swept path between them is clear.
			Collider[] overlaping1 = Physics.OverlapSphere(wpt1.transform.position,reachabilityRadius,ignorePlayerMask);
            Collider[] overlaping2 = Physics.OverlapSphere(wpt2.transform.position,reachabilityRadius,ignorePlayerMask);
			if(overlaping1.Length > 0 || overlaping2.Length > 0 || Physics.SphereCast(ray, reachabilityRadius, out hitInfo, dist, ignorePlayerMask))
			{
				return false;
			}
		}
		return true;
	}
	
	private void CheckForColinearConnections()
	{
		// When two of a waypoint's links point within m_maxColinearConnectionAngle of each other,
		// the farther one is removed in both directions, so the route passes through the nearer
		// waypoint instead of jumping past it.
		for(int i = 0; i < m_waypoints.Count; ++i)
		{
			Waypoint wpt = m_waypoints[i];
			
			for(int j = 0; j < wpt.ConnectionList.Count; ++j)
			{
				Waypoint wpt1 = GetWaypoint(wpt.ConnectionList[j].m_id);
				
				if(wpt1)
				{
					Vector3 dir1 = wpt1.transform.position - wpt.transform.position;
					float dist1 = dir1.sqrMagnitude;
					dir1.Normalize();
	
					for(int k = 0; k < wpt.ConnectionList.Count; ++k)
					{
						if(j == k)
							continue;
						
						Waypoint wpt2 = GetWaypoint(wpt.ConnectionList[k].m_id);
						
						if(wpt2)
						{
							Vector3 dir2 = wpt2.transform.position - wpt.transform.position;
							float dist2 = dir2.sqrMagnitude;
							dir2.Normalize();
							
							if( Vector3.Dot(dir1, dir2) > Mathf.Cos(m_maxColinearConnectionAngle * Mathf.Deg2Rad) )
							{
								if ( dist2 > dist1 )
								{
									// k-- compensates for the removed entry so the following link
									// is still compared.
									wpt.RemoveConnection( wpt.ConnectionList[k--].m_id );
									wpt2.RemoveConnection( wpt.UniqueID );
								}
							}
						}
					}
				}
			}
		}	
	}
	
	private void CheckConnectionAdditionalCosts()
	{
		// Scene triggers are gathered once and then tested against every connection.
		LedgeTrigger[] ledgeTriggers = FindObjectsOfType(typeof(LedgeTrigger)) as LedgeTrigger[];
		SlideTrigger[] slideTriggers = FindObjectsOfType(typeof(SlideTrigger)) as SlideTrigger[];
		StanceTrigger[] stanceTriggers = FindObjectsOfType(typeof(StanceTrigger)) as StanceTrigger[];
		LadderMountTrigger[] ladderTriggers = FindObjectsOfType(typeof(LadderMountTrigger)) as LadderMountTrigger[];
		RopeMountTrigger[] ropeTriggers = FindObjectsOfType(typeof(RopeMountTrigger)) as RopeMountTrigger[];
		
		for (int i = 0; i < m_waypoints.Count; ++i)
        {
			Waypoint wpt = m_waypoints[i];
			
			for (int j = 0; j < wpt.ConnectionList.Count; ++j)
			{
				Waypoint wpt1 = GetWaypoint(wpt.ConnectionList[j].m_id);
				
				Vector3 wpt1Pos = wpt1.transform.position;
				Vector3 wpt0Pos = wpt.transform.position;
				Vector3 midPt = (wpt1Pos + wpt0Pos) / 2.0f;
				
				// Ledges are checked only on steep, nearly vertical links, testing both ends and
				// the midpoint; the other trigger kinds test only the midpoint.
				if ( Mathf.Abs(wpt1Pos.y - wpt0Pos.y) > m_ledgeDetectThresholdY && Mathf.Abs(wpt1Pos.x - wpt0Pos.x) < m_ledgeDetectThresholdX )
				{
					for (int k = 0; k < ledgeTriggers.Length; ++k)
	                {						
	                    if (ledgeTriggers[k].IsPointInside(wpt0Pos) || ledgeTriggers[k].IsPointInside(midPt) || ledgeTriggers[k].IsPointInside(wpt1Pos))
	                    {
							WptAdditionalCost cost = (wpt1.transform.position.y > wpt.transform.position.y) ? WptAdditionalCost.LedgeUp : WptAdditionalCost.LedgeDown;
							wpt.ConnectionList[j].m_additionalCost = cost;
	                    }
	                }
				}
				
				// The categories run in a fixed order and each match overwrites the previous one,
				// so a rope match at the midpoint replaces a ledge or slide category on the same
				// link.
				for (int k = 0; k < slideTriggers.Length; ++k)
                {	
					if (slideTriggers[k].IsPointInside(midPt))
                    {
						// Climbing through a slide costs SlideUp, while going down it resets the
						// link to None.
						WptAdditionalCost cost = ( wpt1.transform.position.y > wpt.transform.position.y ) ? WptAdditionalCost.SlideUp : WptAdditionalCost.None;
						wpt.ConnectionList[j].m_additionalCost = cost;
                    }
                }
				
				for (int k = 0; k < stanceTriggers.Length; ++k)
                {	
					if (stanceTriggers[k].IsPointInside(midPt))
                    {
						// Only a crouching requirement adds CrawlHeight; any other required stance
						// sets None.
						WptAdditionalCost cost = ( stanceTriggers[k].m_requiredStance == CharacterStance.Crouching ) ? WptAdditionalCost.CrawlHeight : WptAdditionalCost.None;
						wpt.ConnectionList[j].m_additionalCost = cost;
                    }
                }
				
				for (int k = 0; k < ladderTriggers.Length; ++k)
                {	
					// Ladders and ropes count only when the midpoint lies inside a Middle mount
					// trigger.
					if (ladderTriggers[k].IsPointInside(midPt) && ladderTriggers[k].m_mountType == LadderMountTrigger.LadderMountType.Middle)
                    {
						WptAdditionalCost cost = ( wpt1.transform.position.y > wpt.transform.position.y ) ? WptAdditionalCost.LadderUp : WptAdditionalCost.LadderDown;
						wpt.ConnectionList[j].m_additionalCost = cost;
                    }
                }
				
				for (int k = 0; k < ropeTriggers.Length; ++k)
                {	
					if (ropeTriggers[k].IsPointInside(midPt) && ropeTriggers[k].m_mountType == RopeMountType.Middle)
                    {
						WptAdditionalCost cost = ( ropeTriggers[k].m_ropeDirection == RopeDirection.Horizontal) ? WptAdditionalCost.RopeAcross : WptAdditionalCost.RopeVertical;
						wpt.ConnectionList[j].m_additionalCost = cost;
                    }
                }
			}
		}
	}

    /// <summary>
    /// Creates the shortest path between the actor's navigation point and the end position
    /// </summary>
    /// <param name="actor">Actor that receives the path</param>
    /// <param name="endPos">End position</param>
    /// <returns>Returns the path cost, or -1 if there is no valid path.</returns>
    public float GetPath(BaseAI actor, Vector3 endPos, bool sweepCharCtrl = false, List<Waypoint> nearybyPointsStart = null, List<Waypoint> nearybyPointsEnd = null)
    {
        EventLogger.Instance.Log(EventLogger.EventType.AI, actor.gameObject, "Update Waypoint Path");

        // Check if GamestateManager is initialized by any chance
        if (GameObjectSingleton<GamestateManager>.Instance == null)
            return -1.0f;

		float reachRadius = m_reachabilityRadius; //previously computed connectivity is less

        Vector3 startPos = actor.WaypointPathNavigationPoint;
		// With sweepCharCtrl, the actor's controller radius replaces m_reachabilityRadius for the
		// helper links, so those links must be clear for a body of that width.
		if( sweepCharCtrl )
		{
			ActorController ctrl = actor.transform.GetComponent < ActorController >();
			if( ctrl != null )
				reachRadius = ctrl.radius;
		}

		PriorityQueue< float, Waypoint > waypointPQ = new PriorityQueue<float,Waypoint>();

        //Properly initialize waypoints (or has to be done lazily before expanding)
        for (int i = 0; i < m_waypoints.Count; ++i)
        {
            Waypoint wpt = m_waypoints[i];

            // Open/closed flags, costs and parents from an earlier search sit on these same
            // objects, so each one is cleared here.
            wpt.IsOnOpenList = false;
            wpt.IsOnClosedList = false;

            wpt.Cost = 0;
            wpt.TotalCost = 0;
            wpt.ParentWpt = null;
        }
		

        //Setup start
        Waypoint startWpt = m_pathStartWaypoint;

        if (startWpt == null)
        {
            Logging.LogErrorInEditor("System does not have pathing start waypoint");
            return -1.0f;
        }

        startWpt.transform.position = startPos;
        startWpt.IsOnOpenList = true;
        startWpt.IsOnClosedList = false;
        startWpt.Cost = 0;
        startWpt.ParentWpt = null;

        // Start links are computed from the actor's navigation point, then narrowed either to
        // forward-facing links or to the single closest one.
        ComputeWaypointReachability(startWpt, reachRadius, nearybyPointsStart);

        if (m_forwardEncouragement > 0.0f)
            KeepForwardConnections(startWpt, actor);
        else
            KeepClosestConnection(startWpt);
		
        //Setup end
        Waypoint endWpt = m_pathEndWaypoint;

        if (endWpt == null)
        {
            Logging.LogErrorInEditor("System does not have pathing end waypoint");
            return -1.0f;
        }

        endWpt.transform.position = endPos;
        endWpt.IsOnOpenList = false;
        endWpt.IsOnClosedList = false;
        endWpt.Cost = 0;
        endWpt.TotalCost = 0;
        endWpt.ParentWpt = null;

        ComputeWaypointReachability(endWpt, reachRadius, nearybyPointsEnd);

        // The end helper keeps at most one link, to the nearest visible graph waypoint, and that
        // waypoint becomes the search goal.
        KeepClosestConnection(endWpt);

        Waypoint preTargetWpt;
        if (endWpt.ConnectionList.Count > 0)
        {
            // Make sure to add connection between nearest waypoint to end, but not the end itself
            preTargetWpt = LookupWaypoint(endWpt.ConnectionList[0].m_id);
        }
        else
        {
            // Pathing to a position which is unreachable from any of the waypoints
            preTargetWpt = endWpt;
        }

        // The end helper's link is cleared because the search never expands from it; dequeuing
        // preTargetWpt is the stopping condition.
        endWpt.ClearConnections();

        // ready to go
        startWpt.TotalCost = GetHeuristicCost(startWpt, endWpt);
        // The start helper's Cost is 0, so its total is just its straight distance to the goal.
        waypointPQ.Enqueue(startWpt.TotalCost, startWpt);

        while (!waypointPQ.IsEmpty)
        {
            Waypoint wpt = waypointPQ.DequeueValue();

            if (wpt == preTargetWpt)
            {
                // Path obtained!!!
				endWpt.ParentWpt = preTargetWpt;
                // The actor receives preTargetWpt, whose ParentWpt chain leads back to the start
                // helper.
                actor.ConstructPathFromGoal(endWpt.ParentWpt);

                m_pathStartWaypoint.ClearConnections();
                m_pathEndWaypoint.ClearConnections();

                // If the end helper got no link, preTargetWpt is the end helper itself and the
                // result is -1. Otherwise the result is preTargetWpt's total: its path cost plus
                // its straight distance to the goal.
                return endWpt.ParentWpt == endWpt ? -1.0f : preTargetWpt.TotalCost;
            }
			
			//Go through all the connections of the other neighbors
			for (int i = -1; i < wpt.ConnectionList.Count; i++)
			{
            	Waypoint wpt1;
				
				// Index -1 checks for a direct link to preTargetWpt first, and follows it even if
				// that connection's m_allowConnection is false.
				if (i == -1)
                {
                    if (wpt.IsConnected(preTargetWpt.UniqueID))
                    {
                        wpt1 = preTargetWpt;
                    }
                    else
                        continue;
                }
				else
				{
                    WptConnection wptConnection = wpt.ConnectionList[i];
					//ignore connection for now
                    if (!wptConnection.m_allowConnection)
                        continue;
                    
                    Waypoint wpt1Temp = LookupWaypoint(wptConnection.m_id);
                    if (wpt1Temp == wpt)
                        continue;

                    wpt1 = wpt1Temp;
				}

                // Avoid hops off of the same waypoints we're going back towards
                if (wpt.ParentWpt == wpt1)
                    continue;

                // Compute new cost
                float cost = wpt.Cost + GetCost(wpt, wpt1) * GetEncouragedCost(actor, wpt1);
                // Example: a Cost of 10 plus a 4-unit step at factor 1 and no penalty gives 14,
                // and a heuristic of 6 makes the total 20.
                float newTotalCost = cost + GetHeuristicCost(wpt1, endWpt);

                // A neighbour is updated only when this route gives it a lower total, and closed
                // waypoints are reopened when that happens.
                if (wpt1.IsOnOpenList && newTotalCost >= wpt1.TotalCost)
                    continue;

                if (wpt1.IsOnClosedList && newTotalCost >= wpt1.TotalCost)
                    continue;

                float tmp = wpt1.TotalCost;
                wpt1.IsOnClosedList = false;

                // reinit and assign new cost
                wpt1.ParentWpt = wpt;
                wpt1.Cost = cost;
                wpt1.TotalCost = newTotalCost;

                // update PQ if object already in open pq
                if (wpt1.IsOnOpenList)
                {
                    // The queue entry is removed by its old total so the key matches what was
                    // enqueued; it is re-added with the new total below.
                    KeyValuePair<float, Waypoint> key = new KeyValuePair<float, Waypoint>(tmp, wpt1);
                    waypointPQ.Remove(key);
                }

                // add to the open pq
                wpt1.IsOnOpenList = true;
                waypointPQ.Enqueue(wpt1.TotalCost, wpt1);
            }

            // A waypoint is marked closed only after all of its links have been expanded.
            wpt.IsOnClosedList = true;
        }
        // The helpers' links are cleared on both exits, so the next use of the graph starts
        // without them.
        m_pathStartWaypoint.ClearConnections();
        m_pathEndWaypoint.ClearConnections();
        return -1.0f; // No path found
    }

    /// <summary>
    /// Calculate the closest waypoint to the  position passed
    /// </summary>
    /// <param name="pos">Position from which to compute closest waypoint</param>
    /// <returns>Returns the closest waypoint</returns>
    public Waypoint FindClosestWaypoint(Vector3 pos)
    {
        // Returns null for an empty list; on ties, the earlier waypoint in the list wins.
        if (m_waypoints.Count == 0) return null;

        float closestDist = MAX_COST; // start with max cost
        int closestIdx = -1;

        for (int i = 0; i < m_waypoints.Count; i++)
        {
            float dist = Vector3.Distance(pos, m_waypoints[i].transform.position);
            if (dist < closestDist)
            {
                closestDist = dist;
                closestIdx = i;
            }
        }

        return m_waypoints[closestIdx];
    }

    /// <summary>
    /// Calculate the closest waypoint to the transform passed
    /// </summary>
    /// <param name="obj">Transform from which to compute closest waypoint</param>
    /// <returns>Returns the closest waypoint</returns>
    public Waypoint FindClosestWaypoint(Transform obj)
    {
        return FindClosestWaypoint(obj.position);
    }

    public Waypoint SelectRandomWaypoint(Transform obj, bool adjacent = false, bool ignoreClosest = true, bool checkReachability = true)
    {
        Waypoint closest = FindClosestWaypoint(obj);

        if (adjacent)
        {
            // Adjacent mode picks uniformly among the closest waypoint's links and returns null
            // when it has none.
            if (closest.ConnectionList.Count == 0)
                return null;

            int idx = UnityEngine.Random.Range(0, closest.ConnectionList.Count);
            int id = closest.ConnectionList[idx].m_id;

            return GetWaypoint(id);
        }
        else
        {
            BaseAI aiActor = obj.GetComponent<BaseAI>();

            List<int> validIndices = new List<int>();
            for (int i = 0; i < m_waypoints.Count; i++)
            {
                if (ignoreClosest && m_waypoints[i] == closest)
                    continue;

                // Each reachability check is a full GetPath, which also calls
                // ConstructPathFromGoal on the actor when it succeeds, so every reachable
                // candidate tested hands a path to the actor.
                if (checkReachability && aiActor != null && GetPath(aiActor, m_waypoints[i].transform.position) < 0.0f)
                    continue;

                validIndices.Add(i);
            }

            // Random.Range(0, 0) returns 0, so the count check is what yields null when no
            // waypoint qualified.
            int idx = UnityEngine.Random.Range(0, validIndices.Count);
            return validIndices.Count > 0 ? m_waypoints[validIndices[idx]] : null;
        }
    }

    /// <summary>
    /// Appends waypoints whose GameObject tag matches, without clearing taggedPts first.
    /// </summary>
    public void FindTaggedWaypoints(string tagName, ref List<Waypoint> taggedPts)
    {
        for (int i = 0; i < m_waypoints.Count; ++i)
        {
            if (m_waypoints[i].tag == tagName)
            {
                taggedPts.Add(m_waypoints[i]);
            }
        }
    }
}
