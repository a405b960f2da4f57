/*
 * Decides whether a beacon's conditions hold between two reference transforms and exposes the
 * result as GreenLight for a PartnerAI. Start and ProcessBeaconEnter resolve the references from
 * their reference types: a scene point, the Girl or Companion player, or the AI's partner. Update
 * then runs the enabled checks in a fixed order, stops at the first failure, and asks for
 * GreenLight only if all of them pass. Trigger enter, stay and exit register the beacon with the
 * entering PartnerAI, push that AI into its beacon state and unregister it again. Reference points
 * keep UUIDs so RestoreSupport can find them again, and a proxy object draws a debug overlay while
 * beacon info is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeaconTrigger : DirectionalTrigger, IMonoBehaviourProxy
{
    /// <summary>
    /// Read as a bitmask, not a single value. Update casts it to int and DoesMaskApply tests the
    /// bit at each BeaconType's position, so several checks can be enabled at once.
    /// </summary>
    public BeaconType  m_beaconType       = BeaconType.Distance;
    /// <summary>
    /// Gates the continuous re-check in OnTriggerStay. Start forces it to true, so the inspector
    /// value is overwritten at runtime.
    /// </summary>
    public bool        m_alwaysCheckConditions;

    /// <summary>
    /// Chooses the axes ProcessDistance measures along; the result is then compared with m_distance
    /// using m_comparisonType.
    /// </summary>
    public BeaconDistanceType m_distanceType      = BeaconDistanceType.Total;
    public ComparisonType     m_comparisonType    = ComparisonType.LessThan;
    public float        m_distance              = 0.0f;

    /// <summary>
    /// Movement requirement for reference 1, with the same fields for reference 2 below. The
    /// matching bool picks the positive or negative direction for Horizontal and Vertical, and None
    /// leaves that reference out of ProcessMovement.
    /// </summary>
    public BeaconMovementType m_movementType1;
    public bool               m_movementPositive1;
    public BeaconMovementType m_movementType2;
    public bool               m_movementPositive2;
    public bool               m_playAnimation;
    /// <summary>
    /// Selects how m_theRef1 is resolved: Other uses m_referencePoint1, Girl and Companion look up
    /// the player, and Partner uses the AI's partner, which only ProcessBeaconEnter handles.
    /// </summary>
    public BeaconReferenceType    m_referenceType1;
    public Transform              m_referencePoint1 = null;

    /// <summary>
    /// Cached UUID of m_referencePoint1's UniqueObject; CheckUpdatedReference uses it to find the
    /// point again.
    /// </summary>
    private string                m_referencePoint1UUID = null;
    public BeaconReferenceType    m_referenceType2;
    public Transform              m_referencePoint2 = null;

    private string                m_referencePoint2UUID = null;
    /// <summary>
    /// Minimum speed for ProcessMovement. With 0.01, Horizontal positive passes at vel.x 0.02 but
    /// not at 0.005.
    /// </summary>
    public float        m_velocityThresh    = 0.01f;

    public PlayerWaitType       m_waitType      = PlayerWaitType.Confusion;

    /// <summary>
    /// Compared against WeatherManager.WindSpeed in ProcessWind; when m_windAbsolute is set, the
    /// wind's sign is dropped first.
    /// </summary>
    public ComparisonType       m_windComparisonType = ComparisonType.LessThan;
    public float                m_windSpeed = 0.0f;
    public bool                 m_windAbsolute = false;
    /// <summary>
    /// Delay the GreenLight setter waits before m_greenlight turns true; a value of 0 or less
    /// lights it immediately.
    /// </summary>
    public float                m_delayTime = 0.0f;

    /// <summary>
    /// ProcessPosition passes when "ref1 is strictly beyond ref2 on m_positionAxis" matches this
    /// flag.
    /// </summary>
    public bool                 m_positionGreaterThan = true;
    public BeaconPositionAxis   m_positionAxis = BeaconPositionAxis.Horizontal;

    public BeaconIntentDirection    m_intentDirection = BeaconIntentDirection.LeftToRightIntent;

    /// <summary>
    /// Each entry pairs an AI with a threat level. ProcessThreats fails while any listed AI is
    /// missing or currently sits at its listed level.
    /// </summary>
    public List<BeaconThreat>       m_threatList;
    
    /// <summary>
    /// Last PartnerAI that entered or stayed in the trigger; ProcessIntentDirection and Partner
    /// references read it.
    /// </summary>
    PartnerAI               m_ai;
       
    /// <summary>
    /// Resolved references that every Process check reads; if either is null, Update forces
    /// GreenLight off.
    /// </summary>
    Transform               m_theRef1;
    Transform               m_theRef2;

    /// <summary>
    /// Created in Start. The GreenLight setter and Update both use it for the delay, so both depend
    /// on Start having run.
    /// </summary>
    Timer                   m_delayTimer;
    /// <summary>
    /// Backing value of GreenLight. It is written directly only when there is no delay or the delay
    /// has run out.
    /// </summary>
    bool                    m_greenlight = false;

    /// <summary>
    /// Created while ShowBeaconInfo is on; its GameObject is destroyed together with this beacon.
    /// </summary>
    MonoBehaviourProxy      m_monoBehaviourProxy;

    /// <summary>
    /// Gizmo colours: Update picks SATISFIED_COLOR while GreenLight is on, and Reset starts the
    /// beacon with UNSATISFIED_COLOR.
    /// </summary>
    Color   UNSATISFIED_COLOR = new Color(0.9F, 0.4F, 0.0F, 0.6F);
    Color   SATISFIED_COLOR = new Color(0.0F, 0.7F, 0.3F, 0.6F);

    /// <summary>
    /// Editor setup for a new beacon. It creates two empty child objects at the trigger's origin
    /// that serve as the Other reference points and can then be moved to define what the checks
    /// compare.
    /// </summary>
    public override void SetupNewTrigger()
    {
        base.SetupNewTrigger();

        // spawn some references
        GameObject gameObject = new GameObject("ReferencePoint1");
        gameObject.transform.parent = transform;
        gameObject.transform.localPosition = Vector3.zero;

        m_referencePoint1 = gameObject.transform;

        gameObject = new GameObject("ReferencePoint2");
        gameObject.transform.parent = transform;
        gameObject.transform.localPosition = Vector3.zero;

        m_referencePoint2 = gameObject.transform;

    }
    // UUID - Start
    protected void InitUUIDMappingRefPoints()
    {
        // Makes sure each reference point carries a UniqueObject with a UUID, adding the component
        // or generating the id only when it is missing, then caches the id.
        if (m_referencePoint1 != null)
        {
            UniqueObject uo = m_referencePoint1.GetComponent<UniqueObject>();
            if (uo == null)
                uo = m_referencePoint1.gameObject.AddComponent<UniqueObject>();
            if (string.IsNullOrEmpty(uo.UUID))
                uo.GenerateUUID();
            m_referencePoint1UUID = uo.UUID;
        }

        if (m_referencePoint2 != null)
        {
            UniqueObject uo = m_referencePoint2.GetComponent<UniqueObject>();
            if (uo == null)
                uo = m_referencePoint2.gameObject.AddComponent<UniqueObject>();
            if (string.IsNullOrEmpty(uo.UUID))
                uo.GenerateUUID();
            m_referencePoint2UUID = uo.UUID;
        }
    }
    /// <summary>
    /// Runs the base refresh, fills in any missing UUID cache, then rebinds each reference point to
    /// the object RestoreSupport finds under its UUID. A failed lookup keeps the current Transform.
    /// </summary>
    public override void CheckUpdatedReference(bool force = false)
    {
        base.CheckUpdatedReference(force);

        // Initialises only when a point exists but its UUID was never cached, so ids that already
        // exist are kept.
        if ((m_referencePoint1 != null && string.IsNullOrEmpty(m_referencePoint1UUID)) || m_referencePoint2 != null && string.IsNullOrEmpty(m_referencePoint2UUID))
            InitUUIDMappingRefPoints();
    
        if (!string.IsNullOrEmpty(m_referencePoint1UUID))
        {
            GameObject go = RestoreSupport.GetUniqueGameObject(m_referencePoint1UUID);
            if (go != null)
                m_referencePoint1 = go.transform;
        }

        if (!string.IsNullOrEmpty(m_referencePoint2UUID))
        {
            GameObject go = RestoreSupport.GetUniqueGameObject(m_referencePoint2UUID);
            if (go != null)
                m_referencePoint2 = go.transform;
        }
    }
    // UUID - End
   
    void Reset()
    {
        // Unity calls Reset when the component is added or reset in the editor; a beacon starts as
        // a box drawn in the unsatisfied colour.
        m_shape = TriggerShape.Box;
        m_triggerColor = UNSATISFIED_COLOR;
    }

    protected void OnDestroy()
    {
        // The proxy lives on its own GameObject, so it has to be destroyed explicitly or it would
        // outlive the beacon.
        if (m_monoBehaviourProxy != null)
            Destroy(m_monoBehaviourProxy.gameObject);
    }

    /// <summary>
    /// Setting true does not light at once when m_delayTime &gt; 0. It starts the timer, leaving an
    /// already running timer alone so repeated true writes don't restart it, and Update sets
    /// m_greenlight once the timer passes m_delayTime. Setting false stops the timer and clears the
    /// light at once, so a single failing frame restarts the whole delay.
    /// </summary>
    public bool GreenLight
    {
        get
        {
            return m_greenlight;
        }
        set
        {
            if (value)
            {
                //Start the delay timer, if there is a delay time
                if (m_delayTime > 0.0f)
                {
                    //If the delay timer is not timing already, start it
                    if (!m_delayTimer.IsTiming())
                        m_delayTimer.StartTiming();
                }
                //Else there is no delay, so just set the light
                else
                {
                    m_greenlight = true;
                }
            }
            else
            {
                //Stop timing
                m_delayTimer.StopTiming();
                m_greenlight = false;
            }
        }
    }

    /// <summary>
    /// Set in Update only when the Wind check fails; cleared at the start of every Update and in
    /// Start.
    /// </summary>
    public bool ShouldHunker { get; set; }

    /// <summary>
    /// Tests the bit at position (int)type. For example, a type with value 3 tests 1 &lt;&lt; 3 =
    /// 8, so a mask of 9 (bits 0 and 3) enables it and a mask of 4 does not.
    /// </summary>
    public bool DoesMaskApply(int mask, BeaconType type)
    {
        return (mask & (1 << (int)type)) != 0;
    }

    /// <summary>
    /// Forces actor tracking and continuous checks on, creates the delay timer, and resolves the
    /// references that need no AI. Partner references stay null here, so Update keeps GreenLight
    /// off until ProcessBeaconEnter sets them.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        m_trackActors = true;
        m_alwaysCheckConditions = true;

        m_delayTimer = new Timer();

        switch (m_referenceType1)
        {
            case BeaconReferenceType.Other:
                m_theRef1 = m_referencePoint1;
                break;
            case BeaconReferenceType.Girl:
                GameObject playerG = PlayerManager.GetPlayer(ActorType.Girl);
                if (playerG != null)
                {
                    m_theRef1 = playerG.transform;
                }
                break;
            case BeaconReferenceType.Companion:
                GameObject playerC = PlayerManager.GetPlayer(ActorType.Companion);
                if (playerC != null)
                {
                    m_theRef1 = playerC.transform;
                }
                break;
        }

        switch (m_referenceType2)
        {
            case BeaconReferenceType.Other:
                m_theRef2 = m_referencePoint2;
                break;
            case BeaconReferenceType.Girl:
                GameObject playerG = PlayerManager.GetPlayer(ActorType.Girl);
                if (playerG != null)
                {
                    m_theRef2 = playerG.transform;
                }
                break;
            case BeaconReferenceType.Companion:
                GameObject playerC = PlayerManager.GetPlayer(ActorType.Companion);
                if (playerC != null)
                {
                    m_theRef2 = playerC.transform;
                }
                break;
        }

        ShouldHunker = false;
    }

    protected override void Update()
    {
        base.Update();

        // Keeps the debug proxy in step with the global ShowBeaconInfo flag, creating it on
        // demand.
        if (GamestateManager.Instance.ShowBeaconInfo)
        {
            if (m_monoBehaviourProxy == null)
            {
                m_monoBehaviourProxy = MonoBehaviourProxy.Create();
                m_monoBehaviourProxy.SetObject(this);
            }
        }
        else
        {
            if (m_monoBehaviourProxy != null)
                MonoBehaviourProxy.Destroy(m_monoBehaviourProxy);
        }

        //Check and see if the timer has elapsed, and we should set the greenlight on
        if (m_delayTimer.IsRunElapsed(m_delayTime))
        {
            // The delay started by the GreenLight setter has run out, so the light goes on.
            // Stopping the timer lets a later true write start a fresh delay.
            m_greenlight = true;
            m_delayTimer.StopTiming();
        }

        // Hunkering is decided again each frame; only a failed Wind check below sets it.
        ShouldHunker = false;
        // The colour shows the light as it stood before this frame's checks, because it is read
        // before they run.
        m_triggerColor = GreenLight ? SATISFIED_COLOR : UNSATISFIED_COLOR;

        // Without both references no check can pass, so the light is turned off and any pending
        // delay is stopped.
        if (m_theRef1 == null || m_theRef2 == null )
        {
            GreenLight = false;
            return;
        }

        // Enabled checks run in this fixed order, and the first failure turns the light off and
        // returns, skipping the later checks. Wind comes first, so ShouldHunker is set whenever
        // the wind fails, whatever the other conditions are.
        int mask = (int)m_beaconType;
        if (DoesMaskApply(mask, BeaconType.Wind))
        {
            if (!ProcessWind())
            {
                ShouldHunker = true;
                GreenLight = false;
                return;
            }

        }

        if (DoesMaskApply(mask, BeaconType.Active))
        {
            if (!ProcessActive())
            {
                GreenLight = false;
                return;
            }
        }

        if (DoesMaskApply(mask, BeaconType.Distance))
        {
            if (!ProcessDistance())
            {
                GreenLight = false;
                return;
            }
        }

        if(DoesMaskApply(mask, BeaconType.Position))
        {
            if(!ProcessPosition())
            {
                GreenLight = false;
                return;
            }
        }

        if (DoesMaskApply(mask, BeaconType.LineOfSight))
        {
            if (!ProcessLOS())
            {
                GreenLight = false;
                return;
            }
        }

        if (DoesMaskApply(mask, BeaconType.Movement))
        {
            if (!ProcessMovement())
            {
                GreenLight = false;
                return;
            }
        }

        if (DoesMaskApply(mask, BeaconType.IntentDirection))
        {
            if (!ProcessIntentDirection())
            {
                GreenLight = false;
                return;
            }
        }

        if (DoesMaskApply(mask, BeaconType.AIThreat))
        {
            if (!ProcessThreats())
            {
                GreenLight = false;
                return;
            }
        }

        // Every enabled check passed; with a delay, this only starts or continues the timer. With
        // no bits set in the mask, the light goes on straight away.
        GreenLight = true;
    }

    /// <summary>
    /// Registers the beacon with any PartnerAI that enters, even from the wrong direction, but
    /// starts the beacon state only when CheckDirection passes.
    /// </summary>
    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        if (m_skippedActor == true)
            return;

        PartnerAI compAI = m_currentTriggeringObj.GetComponent<PartnerAI>();
        if (compAI == null)
            return;
        
        //Add the beacon to the active list
        compAI.AddBeacon(this);
        
        if (CheckDirection() == false)
            return;
        
        //Go ahead and initialize the beacon at this point
        ProcessBeaconEnter(compAI);
    }

    /// <summary>
    /// Caches the AI, sends it into the beacon state with this beacon, then resolves both
    /// references again. Unlike Start, it also handles Partner by taking the AI's partner's
    /// transform. A null ai changes nothing, and a failed player lookup keeps the previous
    /// reference.
    /// </summary>
    public void ProcessBeaconEnter(PartnerAI ai)
    {
        m_ai = ai;
        
        if (m_ai != null)
        {
            m_ai.GotoBeaconState(this);
            
            switch (m_referenceType1)
            {
                case BeaconReferenceType.Other:
                    m_theRef1 = m_referencePoint1;
                    break;
                case BeaconReferenceType.Girl:
                    GameObject playerG = PlayerManager.GetPlayer(ActorType.Girl);
                    if (playerG != null)
                    {
                        m_theRef1 = playerG.transform;
                    }
                    break;
                case BeaconReferenceType.Companion:
                    GameObject playerC = PlayerManager.GetPlayer(ActorType.Companion);
                    if (playerC != null)
                    {
                        m_theRef1 = playerC.transform;
                    }
                    break;
                case BeaconReferenceType.Partner:
                    m_theRef1 = m_ai.Partner.transform;
                    break;
            }
            
            switch (m_referenceType2)
            {
                case BeaconReferenceType.Other:
                    m_theRef2 = m_referencePoint2;
                    break;
                case BeaconReferenceType.Girl:
                    GameObject playerG = PlayerManager.GetPlayer(ActorType.Girl);
                    if (playerG != null)
                    {
                        m_theRef2 = playerG.transform;
                    }
                    break;
                case BeaconReferenceType.Companion:
                    GameObject playerC = PlayerManager.GetPlayer(ActorType.Companion);
                    if (playerC != null)
                    {
                        m_theRef2 = playerC.transform;
                    }
                    break;
                case BeaconReferenceType.Partner:
                    m_theRef2 = m_ai.Partner.transform;
                    break; 
            }
        }
    }

    /// <summary>
    /// While conditions are checked continuously, sends an enabled PartnerAI back into the beacon
    /// state when it faces the required direction, has left the beacon state and the light is not
    /// yet on. Once the light is green, the AI is left alone.
    /// </summary>
    protected override void OnTriggerStay(Collider other)
    {
        base.OnTriggerStay(other);

        if (m_skippedActor == true)
            return;

        //If we always evaluate the beacon conditions, then we need to countinuously check. this is for better tracking with player/companion, or if conditions should be met later
        if (m_alwaysCheckConditions == false)
            return;

        //Not a partner so skip out
        PartnerAI compAI = (PartnerAI)m_currentTriggeringObj.GetComponent<PartnerAI>();
        if (compAI == null)
            return;
        
        if (compAI.AIEnabled == false)
            return;
        
        // Updated on every stay, so ProcessIntentDirection reads the AI that is currently inside.
        m_ai = compAI;
        
        if (CheckDirection(m_ai.AnimCtrl) == true && m_ai.IsInBeaconState() == false)
        {
            //Cache off the reference to the AI because we're obviously in a trigger with this beacon
            //Set the AI down the Beacon Path
            if (m_greenlight == false)
                m_ai.GotoBeaconState(this);
        }
    }

    /// <summary>
    /// Unregisters the beacon and sets the AI's ActiveBeacon to null, whichever beacon it held.
    /// </summary>
    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);

        if (m_skippedActor == true)
            return;

        //Not a partner so skip out
        PartnerAI compAI = (PartnerAI)m_currentTriggeringObj.GetComponent<PartnerAI>();
        if (compAI != null)
        {
            //Remove the beacon from the active list
            compAI.RemoveBeacon(this);

            compAI.ActiveBeacon = null;
        }
            
    }

    /// <summary>
    /// Passes only while both reference objects are active in the hierarchy, so disabling a parent
    /// also fails it.
    /// </summary>
    bool ProcessActive()
    {
        if (m_theRef1 == null || m_theRef2 == null)
            return false;

        return (m_theRef1.gameObject.activeInHierarchy && m_theRef2.gameObject.activeInHierarchy);
    }

    bool ProcessDistance()
    {
        if (m_theRef1 == null || m_theRef2 == null)
            return false;

        //Calculate distance (different types)
        float currentDistance = float.PositiveInfinity;
        // With ref1 at (0,0,5) and ref2 at (3,4,-2), Horizontal gives 3, Vertical 4, Planar (z
        // dropped) 5, and Total sqrt(74), about 8.6. An unhandled type leaves infinity, which
        // fails LessThan and passes GreaterThan.
        switch (m_distanceType)
        {
            case BeaconDistanceType.Horizontal:
                currentDistance = Mathf.Abs(m_theRef1.position.x - m_theRef2.position.x);
                break;
            case BeaconDistanceType.Vertical:
                currentDistance = Mathf.Abs(m_theRef1.position.y - m_theRef2.position.y);
                break;
            case BeaconDistanceType.Planar:
                Vector3 v1 = m_theRef1.position;
                Vector3 v2 = m_theRef2.position;
                v1.z = v2.z = 0.0f;
                currentDistance = Vector3.Distance(v1, v2);
                break;
            case BeaconDistanceType.Total:
                currentDistance = Vector3.Distance(m_theRef1.position, m_theRef2.position);
                break;
        }

        // Any comparison other than LessThan or GreaterThan is an exact float equality.
        switch (m_comparisonType)
        {
            case ComparisonType.LessThan:
                if (currentDistance < m_distance)
                {
                    return true;
                }
                break;
            case ComparisonType.GreaterThan:
                if (currentDistance > m_distance)
                {
                    return true;
                }
                break;
            default:
                if (currentDistance == m_distance)
                {
                    return true;
                }
                break;
        }

        return false;
    }

    bool ProcessPosition()
    {
        if(m_theRef1 == null || m_theRef2 == null)
            return false;

        // Uses a strict greater-than, so equal coordinates count as not greater. With both
        // references at x 2, the check passes only when m_positionGreaterThan is false. Any axis
        // other than Horizontal compares y.
        switch(m_positionAxis)
        {
            //X VALUES
            case BeaconPositionAxis.Horizontal:
                bool greaterXThan = m_theRef1.position.x > m_theRef2.position.x;
                return (m_positionGreaterThan == greaterXThan);
            //Y VALUES
            default://Otherwise y
                bool greaterYThan = m_theRef1.position.y > m_theRef2.position.y;
                return (m_positionGreaterThan == greaterYThan);
        }
    }

    bool ProcessLOS()
    {
        if (m_theRef1 == null || m_theRef2 == null)
            return false;

        // Casts from ref1 toward ref2 for exactly their distance using
        // PhysicsUtils.IgnoreCharactersMask. Line of sight holds when nothing on that mask is hit,
        // so colliders beyond ref2 don't count.
        Vector3 dirVec = m_theRef2.position - m_theRef1.position;
        Ray checkRay = new Ray(m_theRef1.position, dirVec.normalized);
        return !Physics.Raycast(checkRay, dirVec.magnitude, PhysicsUtils.IgnoreCharactersMask);
    }

    /// <summary>
    /// Combines the two references. If only one has a movement type, its result decides; if both
    /// do, both must pass, and reference 2 is checked only after reference 1 passes; with both None
    /// the check fails. A reference that has a type but no VelocityAggregate logs a warning and is
    /// passed over: missing on ref2 leaves reference 1's result alone, and missing on ref1 with
    /// reference 2 unset fails.
    /// </summary>
    bool ProcessMovement()
    {
        if (m_theRef1 == null || m_theRef2 == null)
            return false;

        VelocityAggregate velAgg1 = m_theRef1.GetComponent<VelocityAggregate>();
        VelocityAggregate velAgg2 = m_theRef2.GetComponent<VelocityAggregate>();

        if (m_movementType1 != BeaconMovementType.None && velAgg1 != null)
        {
            Vector3 vel = velAgg1.GetSmoothedVelocity();
            
            bool moved1;
            switch (m_movementType1)
            {
                case BeaconMovementType.None:
                    moved1 = (vel.sqrMagnitude < MathUtils.Square(m_velocityThresh));
                    break;
                case BeaconMovementType.Horizontal:
                    if (m_movementPositive1)
                        moved1 = (vel.x >= m_velocityThresh);
                    else
                        moved1 = (vel.x <= -m_velocityThresh);
                    break;
                case BeaconMovementType.Vertical:
                    if (m_movementPositive1)
                        moved1 = (vel.y >= m_velocityThresh);
                    else
                        moved1 = (vel.y <= -m_velocityThresh);
                    break;
                case BeaconMovementType.Any:
                    // Compares squared speed with the squared threshold, which avoids a square
                    // root. With a threshold of 0.01, velocity (0.03, 0.04) has squared speed
                    // 0.0025, which is at least 0.0001, so it passes.
                    moved1 = (vel.sqrMagnitude >= MathUtils.Square(m_velocityThresh));
                    break;
                default:
                    moved1 = false;
                    break;
            }

            // Returns now unless reference 2 also has to pass; a false result already fails the
            // whole check.
            if (!moved1 || m_movementType2 == BeaconMovementType.None || velAgg2 == null)
                return moved1;
        }  
        else if (m_movementType1 != BeaconMovementType.None && velAgg1 == null)
            Logging.LogWarning("Movement beacons require Velocity Aggregate scripts on its reference objects");

        if (m_movementType2 != BeaconMovementType.None && velAgg2 != null)
        {
            Vector3 vel = velAgg2.GetSmoothedVelocity();
            
            switch (m_movementType2)
            {
                case BeaconMovementType.None:
                    return (vel.sqrMagnitude < MathUtils.Square(m_velocityThresh));
                case BeaconMovementType.Horizontal:
                    if (m_movementPositive2)
                        return (vel.x >= m_velocityThresh);
                    else
                        return (vel.x <= -m_velocityThresh);
                case BeaconMovementType.Vertical:
                    if (m_movementPositive2)
                        return (vel.y >= m_velocityThresh);
                    else
                        return (vel.y <= -m_velocityThresh);
                case BeaconMovementType.Any:
                    return (vel.sqrMagnitude >= MathUtils.Square(m_velocityThresh));
                default:
                    return false;
            }
        }  
        else if (m_movementType2 != BeaconMovementType.None && velAgg2 == null)
            Logging.LogWarning("Movement beacons require Velocity Aggregate scripts on its reference objects");

        return false;
    }

    /// <summary>
    /// Uses only the global wind, not the references. Wind -3 with m_windAbsolute becomes 3, which
    /// passes LessThan 5 and fails GreaterThan 5.
    /// </summary>
    bool ProcessWind()
    {
        float speed = WeatherManager.WindSpeed;
        if (m_windAbsolute)
            speed = Mathf.Abs(speed);

        switch (m_windComparisonType)
        {
            case ComparisonType.LessThan:
                if (speed < m_windSpeed)
                {
                    return true;
                }
                break;
            case ComparisonType.GreaterThan:
                if (speed > m_windSpeed)
                {
                    return true;
                }
                break;
            default:
                if (speed == m_windSpeed)
                {
                    return true;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Needs an AI cached by enter or stay that has an intended partner direction and is following
    /// the partner. LeftToRightIntent matches a forward intended direction, and RightToLeftIntent a
    /// non-forward one.
    /// </summary>
    bool ProcessIntentDirection()
    {
        if (m_ai == null)
            return false;

        if (m_ai.PartnerHasIntendedDirection == false || m_ai.ShouldFollowPartner == false)
            return false;

        return (m_intentDirection == BeaconIntentDirection.LeftToRightIntent && m_ai.PartnerIntendedDirectionIsForward) || (m_intentDirection == BeaconIntentDirection.RightToLeftIntent && !m_ai.PartnerIntendedDirectionIsForward);
    }

    /// <summary>
    /// Fails as soon as any listed AI is missing or sits exactly at its listed threat level, so the
    /// entries name levels to avoid. An empty list passes.
    /// </summary>
    bool ProcessThreats()
    {
        for (int i = 0; i < m_threatList.Count; i++)
        {
            BaseAI ai = m_threatList[i].m_ai;
            int threatLevel = m_threatList[i].m_threatLevel;

            //generally the AIs are going to be found in the scene, but if not, let's just fail here
            if (ai == null || ai.ThreatLevel == threatLevel)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Draw our debug gui information if it is turned on.
    /// </summary>
    void DrawDebugGUI()
    {
        // Draws nothing unless beacon info is enabled, a camera is active and the beacon's origin
        // is on screen.
        if (!GamestateManager.Instance.ShowBeaconInfo)
            return;

        Camera cam = CameraManager.Instance.ActiveCamera;
        if (cam == null)
            return;

        Vector3 pos = transform.position;
        Vector3 screenPos = cam.WorldToScreenPoint(pos);

        // check if offscreen
        if (screenPos.x < 0.0f || screenPos.y < 0.0f || screenPos.x > Screen.width || screenPos.y > Screen.height)
            return;

        float boxWidth = 220.0f;
        float boxWidthHalf = boxWidth * 0.5f;
        float boxHeight = 340.0f;
        float boxHeightHalf = boxHeight * 0.5f;

        // WorldToScreenPoint measures y up from the bottom, while GUI rects measure y down from
        // the top, hence Screen.height minus. On a 1080-high screen with the beacon at y 500, the
        // 340-high box spans 410 to 750 from the top, centred on the beacon.
        Rect box = new Rect(screenPos.x - boxWidthHalf, Screen.height - (screenPos.y + boxHeightHalf), boxWidth, boxHeight);
        GUI.color = Color.white;
        GUI.Box(box, gameObject.name);


        // Rows start 30 below the box top, under the title, and each label moves y down by 20.
        // Type names are indented 10 and their settings 20.
        float x = box.x + 2.0f;
        float y = box.y + 30.0f;
        GUI.Label(new Rect(x, y, box.width - 4.0f, 20.0f), "Direction: " + m_requiredDirection.ToString());
        y += 20.0f;
        GUI.Label(new Rect(x, y, box.width - 4.0f, 20.0f), "Always Check: " + m_alwaysCheckConditions.ToString());

        if (m_theRef1 != null)
        {
            y += 20.0f;
            GUI.Label(new Rect(x, y, box.width - 4.0f, 20.0f), "Ref 1:" + (m_theRef1.gameObject).ToString());
        }

        if (m_theRef2 != null)
        {
            y += 20.0f;
            GUI.Label(new Rect(x, y, box.width - 4.0f, 20.0f), "Ref 2:" + (m_theRef2.gameObject).ToString());
        }

        y += 20.0f;
        GUI.Label(new Rect(x, y, box.width - 4.0f, 20.0f), "Beacon Types:");

        int mask = (int)m_beaconType;
        if (DoesMaskApply(mask, BeaconType.Wind))
        {
            y += 20.0f;
            GUI.Label(new Rect(x + 10.0f, y, box.width - 45.0f, 20.0f), BeaconType.Wind.ToString());
            y += 20.0f;
            GUI.Label(new Rect(x + 20.0f, y, box.width - 45.0f, 20.0f), "Wind Speed: " + WeatherManager.WindIntensity.ToString("N2"));
        }

        if (DoesMaskApply(mask, BeaconType.Active))
        {
            y += 20.0f;
            GUI.Label(new Rect(x + 10.0f, y, box.width - 45.0f, 20.0f), BeaconType.Active.ToString());
        }

        if(DoesMaskApply(mask, BeaconType.Distance))
        {
            y += 20.0f;
            GUI.Label(new Rect(x + 10.0f, y, box.width - 45.0f, 20.0f), BeaconType.Distance.ToString());
            y += 20.0f;
            GUI.Label(new Rect(x + 20.0f, y, box.width - 45.0f, 20.0f), "Distance Type: " + m_distanceType.ToString());
            y += 20.0f;
            GUI.Label(new Rect(x + 20.0f, y, box.width - 45.0f, 20.0f), "Distance: " + m_distance.ToString("N1"));
            y += 20.0f;
            GUI.Label(new Rect(x + 20.0f, y, box.width - 45.0f, 20.0f), "Compare Type: " + m_comparisonType.ToString());
        }

        if(DoesMaskApply(mask, BeaconType.Position))
        {
            y += 20.0f;
            GUI.Label(new Rect(x + 10.0f, y, box.width - 45.0f, 20.0f), BeaconType.Position.ToString());
            y += 20.0f;
            GUI.Label(new Rect(x + 20.0f, y, box.width - 45.0f, 20.0f), "Axis: " + m_positionAxis.ToString());
            y += 20.0f;
            GUI.Label(new Rect(x + 20.0f, y, box.width - 45.0f, 20.0f), "Greater Than: " + m_positionGreaterThan.ToString());
        }

        if (DoesMaskApply(mask, BeaconType.LineOfSight))
        {
            y += 20.0f;
            GUI.Label(new Rect(x + 10.0f, y, box.width - 45.0f, 20.0f), BeaconType.LineOfSight.ToString());
        }

        if (DoesMaskApply(mask, BeaconType.Movement))
        {
            y += 20.0f;
            GUI.Label(new Rect(x + 10.0f, y, box.width - 45.0f, 20.0f), BeaconType.Movement.ToString());
        }

        if (DoesMaskApply(mask, BeaconType.IntentDirection))
        {
            y += 20.0f;
            GUI.Label(new Rect(x + 10.0f, y, box.width - 45.0f, 20.0f), BeaconType.IntentDirection.ToString());
            y += 20.0f;
            GUI.Label(new Rect(x + 20.0f, y, box.width - 45.0f, 20.0f), "Direction: " + m_intentDirection.ToString());
        }
    }

    /// <summary>
    /// Implements IMonoBehaviourProxy by drawing the debug overlay.
    /// </summary>
    public void OnGUIProxy()
    {
        DrawDebugGUI();
    }
}
