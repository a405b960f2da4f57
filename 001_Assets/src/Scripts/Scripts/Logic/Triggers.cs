/*
 * Turns Unity trigger colliders into volumes that filter which actors may fire them, optionally
 * keep a list of who is inside, and raise a TriggerChanged callback on enter and exit. Each
 * physics callback in TriggerBase runs ShouldTrigger first. ShouldTrigger checks the "CanTrigger"
 * tag, records the object in m_currentTriggeringObj and then tests it against the
 * m_exclusiveToActorType bitmask. A failed check sets m_skippedActor, which subclasses read right
 * after calling the base handler to decide whether to add their own effect. The file also has
 * geometry helpers over the collider bounds, editor gizmos, and a UUID scheme so the serialized
 * "other" actor reference can be found again after a restore.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Base Trigger - should not receive attempts to insantiate
/// </summary>
public abstract class TriggerBase : MonoBehaviour
{
    /// <summary>
    /// Trigger messages
    /// </summary>
    public enum TriggerEvent
    {
        /// <summary>
        /// Enter is pinned to 0, so Stay and Exit follow as 1 and 2.
        /// </summary>
        Enter = 0,
        Stay,
        Exit
    }

    /// <summary>
    /// Signature of the TriggerChanged callback; TriggerArgs carries the actor, an entered or
    /// exited flag and the actor's facing direction.
    /// </summary>
    public delegate void TriggerHandler(TriggerBase trigger, TriggerArgs args);

    /// <summary>
    /// Selects the collider that Start creates when none exists, and how IsPointInside and the
    /// gizmos read the collider; None gets no collider at all.
    /// </summary>
    public enum TriggerShape
    {
        None,    //Misuse
        Box,
        Sphere,
        Capsule,
    }

    public enum Axis { X, Y, Z }

    [HideInInspector]
    public TriggerBase.TriggerShape m_shape;

    [HideInInspector]
    public bool m_trackActors;              //Should the trigger track actors within it?

    [HideInInspector]
    public ActorType m_exclusiveToActorType;     //The trigger will only engage if the player triggers this event

    [HideInInspector]
    public Transform m_otherExclusiveToActor;     //Only the otherplayer will cause the trigger to engage

    [HideInInspector]
    [SerializeField]
    private string m_otherExclusiveToActorUuid;

    /// <summary>
    /// ActorsInsideCount and IsTrackedActorShared fold in these triggers' occupants.
    /// </summary>
    public List<TriggerBase> m_sharedTriggers;       //Triggers that share the occupant list with this trigger

    [HideInInspector]
    public Color m_triggerColor = new Color(1.0f, 0.9f, 0.1f, 0.4f);

    /// <summary>
    /// Created in Start, so it is null before Start has run; every reader checks for null first.
    /// </summary>
    protected List<GameObject> m_actorsInside;      //This trigger's guests
    /// <summary>
    /// Set by each base physics handler to tell an overriding subclass, after the base call,
    /// whether the actor passed ShouldTrigger.
    /// </summary>
    protected bool m_skippedActor;
    protected Transform m_exclusiveToActor;
    /// <summary>
    /// Written by IsValidTriggeringObject during a ShouldTrigger check and read by the code that
    /// follows, including GetTraversalPercentage.
    /// </summary>
    protected Transform m_currentTriggeringObj;

    protected Collider m_collider;
    public Collider TriggerCollider { get { return m_collider; } }

    /// <summary>
    /// A single static scratch array, shared by every trigger and sized to the number of ActorType
    /// names; DoesObjectSatisfyMask clears and refills it on each call.
    /// </summary>
    private static bool[] m_arTypeChecks;

    /// <summary>
    /// Fired from OnTriggerEnter and OnTriggerExit only; stay events never raise it.
    /// </summary>
    public TriggerHandler TriggerChanged;
 
    /// <summary>
    /// TriggerBase Constructor - not to be instantiated
    /// </summary>
    protected TriggerBase() {}

    /// <summary>
    /// Editor-time setup: puts the object on the "Triggers" layer and gives it a trigger
    /// BoxCollider to match m_shape = Box.
    /// </summary>
    public virtual void SetupNewTrigger()
    {
        gameObject.layer = LayerMask.NameToLayer("Triggers");

        m_shape = TriggerShape.Box;

        BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
        boxCollider.isTrigger = true;
    }

    /// <summary>
    /// Uses an existing collider if one is present, and otherwise creates one that matches m_shape;
    /// for None, m_collider stays null and the size and traversal helpers return zero.
    /// </summary>
    protected virtual void Start()
    {
        //Cache the collider
        if (m_collider == null)
            m_collider = gameObject.collider;

        // The new collider must be set as a trigger, or Unity would treat it as solid and send
        // collision messages in place of trigger messages.
        if (m_collider == null)
        {
            switch (m_shape)
            {
                case (TriggerShape.Box):
                    BoxCollider boxCol = gameObject.AddComponent<BoxCollider>();
                    boxCol.isTrigger = true;
                    m_collider = boxCol;
                    break;
                case TriggerShape.Sphere:
                    SphereCollider sphereCol = gameObject.AddComponent<SphereCollider>();
                    sphereCol.isTrigger = true;
                    m_collider = sphereCol;
                    break;
                case TriggerShape.Capsule:
                    CapsuleCollider capsuleCol = gameObject.AddComponent<CapsuleCollider>();
                    capsuleCol.isTrigger = true;
                    m_collider = capsuleCol;
                    break;
            }
        }        

        // The occupant list is built here, so callbacks that come before Start find it null.
        m_actorsInside = new List<GameObject>();

        // Allocated only by the first trigger to start; every later trigger reuses the same array.
        if (m_arTypeChecks == null)
            m_arTypeChecks = new bool[(int)Enum.GetNames(typeof(ActorType)).Length];
    }

    /// <summary>
    /// Keeps checking each frame while playing until m_exclusiveToActor is set; after that it does
    /// nothing, even if the mask or the other actor changes.
    /// </summary>
    protected virtual void Update()
    {
        // The mask check is not repeated once an actor has been resolved, because the null test on
        // m_exclusiveToActor gates the whole block.
        if (Application.isPlaying && m_exclusiveToActor == null)
        {
           int mask            = GetExclusiveActorTypeFromMask();
            
            //The local player isn't the sole arbitror for this trigger, there's another player tied to it.
            if (DoesMaskApply(mask, ActorType.Other))
            {
                m_exclusiveToActor = m_otherExclusiveToActor;
            }
        }
    }

    protected virtual void OnEnable()
    {        
    }

    /// <summary>
    /// Disable any registered occupants.
    /// </summary>
    protected virtual void OnDisable()
    {
        // Fired on every disable, whether or not actors are tracked.
        GameEventManager.Instance.FireEvent(GameEvent.ObjectDisabled, gameObject);

        //Fire a trigger off for each occupant
        if ((m_actorsInside != null) && (m_trackActors))
        {
            // Walks backward because OnTriggerExit removes entries from m_actorsInside; forward
            // iteration would skip the element that slides into the removed slot.
            for (int i = (m_actorsInside.Count - 1); i >= 0; --i) 
            {
                GameObject actor = m_actorsInside[i];

                // Each exit passes through ShouldTrigger again, so an occupant that now fails the
                // filter gets no TriggerChanged exit and is dropped only by the Clear below.
                if ((actor != null) && (actor.collider != null))
                    OnTriggerExit(actor.collider);
            }

            //Depopulate the guestlist if the trigger stays active        
            m_actorsInside.Clear();
        }
    }

    /// <summary>
    /// Runs the whole disable path, so it also fires GameEvent.ObjectDisabled and sends exit
    /// callbacks for the current occupants.
    /// </summary>
    public void ResetTrigger()
    {
        OnDisable();
    }

    /// <summary>
    /// Remove all the occupants that have become null
    /// </summary>
    public void RemoveNullOccupants()
    {
        if (m_actorsInside != null)
        {
            // Goes from the end backward so that RemoveAt does not shift entries that have not
            // been checked yet.
            for (int i = m_actorsInside.Count - 1; i > -1; --i)
                if (m_actorsInside[i] == null)
                    m_actorsInside.RemoveAt(i);
        }
    }

    /// <summary>
    /// Counts only this trigger's list and ignores m_trackActors; it is 0 before Start.
    /// </summary>
    public int LocalActorsInsideCount
    {
        get { return m_actorsInside == null ? 0 : m_actorsInside.Count; }
    }

    public int ActorsInsideCount
    {
        get
        {
            // Example: 2 actors here plus shared triggers holding 1 and 3 gives 6. An actor inside
            // two overlapping shared triggers is counted once for each.
            int count = LocalActorsInsideCount;

            if (m_trackActors)
            {
                foreach (TriggerBase trigger in m_sharedTriggers)
                    count += trigger.LocalActorsInsideCount;
            }

            return count;
        }
    }

    /// <summary>
    /// Removes from tracked actors
    /// </summary>
    public virtual void RemoveTrackedActor(GameObject obj)
    {
        // Has no effect when tracking is off, even if the list holds entries.
        if (m_actorsInside == null || !m_trackActors)
            return;

        m_actorsInside.Remove(obj);
    }

    public bool IsTrackedActor(GameObject objToCheck)
    {
        if (m_actorsInside == null || !m_trackActors)
            return false;

        // Compares by reference; the bound is re-read each pass through LocalActorsInsideCount.
        for (int i = 0; i < LocalActorsInsideCount; ++i)
        {
            GameObject obj = m_actorsInside[i];

            if (obj == objToCheck)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true if any linked trigger is also tracking this particular actor or vice versa
    /// </summary>
    public bool IsTrackedActorShared(GameObject objToCheck)
    {
        // With tracking off on this trigger the answer is false, even if a shared trigger tracks
        // the object.
        if (!m_trackActors)
            return false;

        bool foundShare = IsTrackedActor(objToCheck);

        if (foundShare)
            return true;

        // A shared trigger answers only if it tracks actors itself, because IsTrackedActor on it
        // checks its own m_trackActors.
        foreach (TriggerBase otherTrigger in m_sharedTriggers)
            if ((otherTrigger != null) && otherTrigger.IsTrackedActor(objToCheck))
            {
                foundShare = true;
                break;
            }

        return foundShare;
    }

    /// <summary>
    /// Returns the enum value as an int, ready for the bit tests in DoesMaskApply.
    /// </summary>
    private int GetExclusiveActorTypeFromMask()
    {
        return (int)m_exclusiveToActorType;
    }

    private bool DoesMaskApply(int mask, ActorType type)
    {
        // Example: a type whose integer value is 3 tests bit 8, so a mask of 9 (bits 1 and 8)
        // accepts it.
        return ((mask & (1 << (int)type)) != 0);
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        // Cleared first so a result left over from an earlier callback can't leak into a subclass
        // that reads it after this call.
        m_skippedActor = false;

        if (!ShouldTrigger(other, false))
        {
            m_skippedActor = true;
            return;
        }            

        // Adds each object once, even if Unity reports a second enter for it.
        if ((m_currentTriggeringObj != null) && m_trackActors && (m_actorsInside != null) && m_actorsInside.IndexOf(m_currentTriggeringObj.gameObject) < 0)
            m_actorsInside.Add(m_currentTriggeringObj.gameObject);
        
        if (TriggerChanged != null)
        {
            // Falls back to DirForward when the actor has no BasicAnimation.
            CurrentDirection dir = CurrentDirection.DirForward;

            BasicAnimation anim = m_currentTriggeringObj.GetComponent<BasicAnimation>();
            if (anim != null)
                dir = anim.CurDirection;

            TriggerChanged(this, new TriggerArgs(m_currentTriggeringObj, true, dir));
        }
    }

    /// <summary>
    /// Stay triggers are only triggered for actors known to the trigger
    /// </summary>
    protected virtual void OnTriggerStay(Collider other)
    {
        // Here ShouldTrigger is called with checkTracking set, so an occupant already in the list
        // stays accepted without a new mask test.
        m_skippedActor = false;

        //Check against knowns only
        if (!ShouldTrigger(other, true))
        {
            m_skippedActor = true;
            return;
        }            

        //Add to occupants the actors that haven't entered first
        if ((m_currentTriggeringObj != null) && m_trackActors && (m_actorsInside.IndexOf(m_currentTriggeringObj.gameObject) < 0))
            m_actorsInside.Add(m_currentTriggeringObj.gameObject);
    }

    /// <summary>
    /// Also called directly from OnDisable with an occupant's collider, not only by the physics
    /// engine.
    /// </summary>
    protected virtual void OnTriggerExit(Collider other)
    {
        m_skippedActor = false;

        if (!ShouldTrigger(other, false))
        {
            m_skippedActor = true;
            return;
        }            

        //Remove the actor from occupancy
       if ((m_currentTriggeringObj != null) && m_trackActors)
        {
            // An actor that was never tracked is left alone, but the exit event below still fires
            // for it.
            int index = m_actorsInside.IndexOf(m_currentTriggeringObj.gameObject);

            if (index >= 0)
                m_actorsInside.RemoveAt(index);
        }

                
        //Fire off the events upon exit
        if (TriggerChanged != null)
        {
            CurrentDirection dir = CurrentDirection.DirForward;

            BasicAnimation anim = m_currentTriggeringObj.GetComponent<BasicAnimation>();
            if (anim != null)
                dir = anim.CurDirection;

            TriggerChanged(this, new TriggerArgs(m_currentTriggeringObj, false, dir));
        }
    }

    /// <summary>
    /// Side effect: on success m_currentTriggeringObj is set to the collider's transform. A null
    /// collider clears it. An untagged collider leaves the previous value in place.
    /// </summary>
    private bool IsValidTriggeringObject(Collider other)
    {
        if (other == null)
        {
            m_currentTriggeringObj = null;
            return false;
        }
            
        //If the object is taggged with the triggering
        if (other.CompareTag("CanTrigger"))
        {
            m_currentTriggeringObj = other.transform;
            return true;
        }

        return false;
    }    

    /// <summary>
    /// Public check for an arbitrary object: tag plus mask, with no tracking shortcut, and
    /// m_currentTriggeringObj is not changed.
    /// </summary>
    public bool ShouldTrigger(GameObject obj)
    {
        if (!obj.CompareTag("CanTrigger"))
            return false;

        return DoesObjectSatisfyMask(obj.transform);
    }

    /// <summary>
    /// Will return true if the active player is defined as the exclusive actor in m_exlcusiveActorTypeSetting; otherwise returns false
    /// </summary>
    protected bool ShouldTrigger(Collider other, bool checkTracking)
    {
        // Must run first, because it assigns m_currentTriggeringObj, which the mask test below
        // uses.
        if (!IsValidTriggeringObject(other))
            return false;

        // The tracking shortcut means an actor let in earlier keeps counting as inside, even after
        // the mask has changed.
        if (checkTracking && IsTrackedActor(other.gameObject))
            return true;

        return DoesObjectSatisfyMask(m_currentTriggeringObj);
    }

    protected bool DoesObjectSatisfyMask(Transform triggeringObj)
    {
        // Every selected bit is tested and the results are ORed, so the object passes if it
        // matches any one of the selected types.
        int mask = GetExclusiveActorTypeFromMask();

        //Also inefficient to check everything. Stop when the first one is found.
        //Check each in order of likely occurance to improve iteration lookup
        if (DoesMaskApply(mask, ActorType.Anything))       //True unless the object is an audiolistener
        {
            // The Anything bit returns at once and ignores every other bit in the mask.
            return triggeringObj.gameObject.layer != LayerMask.NameToLayer("AudioListener");
        }
                
        //Since there's likely multiple exclusions or different ones, don't terminate the iteration and just cache them all per frame
        for (int i = 0; i < m_arTypeChecks.Length; ++i)
            m_arTypeChecks[i] = false;

        /// <summary>
        /// Check each one separately and cache the boolean until we've exhauseted the possibility that it has any of these object types
        /// </summary>
        if (DoesMaskApply(mask, ActorType.Other))
            m_arTypeChecks[(int)ActorType.Other] = triggeringObj == m_exclusiveToActor;

        if (DoesMaskApply(mask, ActorType.Girl))
        {
            // If PlayerManager has no player of this type, the slot stays false.
            GameObject player = PlayerManager.GetPlayer(ActorType.Girl);

            if (player)
                m_arTypeChecks[(int)ActorType.Girl] = triggeringObj == player.transform;
        }

        if (DoesMaskApply(mask, ActorType.Companion))
        {
            GameObject player = PlayerManager.GetPlayer(ActorType.Companion);

            if (player)
                m_arTypeChecks[(int)ActorType.Companion] = triggeringObj == player.transform;
        }

        // The checks from here on match by component type on the triggering transform, not by
        // identity.
        if (DoesMaskApply(mask, ActorType.LittlePeople))
        {
            LittlePeopleAI litteperson = triggeringObj.GetComponent<LittlePeopleAI>();

            m_arTypeChecks[(int)ActorType.LittlePeople] = litteperson != null;
        }

        if (DoesMaskApply(mask, ActorType.Owl))
        {
            OwlAI owl = triggeringObj.GetComponent<OwlAI>();

            m_arTypeChecks[(int)ActorType.Owl] = owl != null;
        }

        if (DoesMaskApply(mask, ActorType.Rabbit))
        {
            RabbitAI rabbit = triggeringObj.GetComponent<RabbitAI>();

            m_arTypeChecks[(int)ActorType.Rabbit] = rabbit != null;
        }

        if (DoesMaskApply(mask, ActorType.PolarBear))
        {
            BearAI bear = triggeringObj.GetComponent<BearAI>();

            m_arTypeChecks[(int)ActorType.PolarBear] = bear != null;
        }

        if (DoesMaskApply(mask, ActorType.Manslayer))
        {
            ManslayerAI manslayer = triggeringObj.GetComponent<ManslayerAI>();

            m_arTypeChecks[(int)ActorType.Manslayer] = manslayer != null;
        }

        // Matches any PartnerAI component, not only the two player characters tested above.
        if (DoesMaskApply(mask, ActorType.AllPlayers))
        {
            PartnerAI ally = triggeringObj.GetComponent<PartnerAI>();

            m_arTypeChecks[(int)ActorType.AllPlayers] = ally != null; 
        }

        if (DoesMaskApply(mask, ActorType.AllPrey))
        {
            PreyAI prey  = triggeringObj.GetComponent<PreyAI>();

            m_arTypeChecks[(int)ActorType.AllPrey] = prey != null; 
        }

        if (DoesMaskApply(mask, ActorType.AllPredators))
        {
            PredatorAI predator = triggeringObj.GetComponent<PredatorAI>();

            m_arTypeChecks[(int)ActorType.AllPredators] = predator != null;
        }

        if (DoesMaskApply(mask, ActorType.AnyAI))
        {
            BaseAI ai = triggeringObj.GetComponent<BaseAI>();

            m_arTypeChecks[(int)ActorType.AnyAI] = ai != null;
        }

        if (DoesMaskApply(mask, ActorType.AudioListener))
        {
            AudioListener listener = triggeringObj.gameObject.GetComponent<AudioListener>();

            m_arTypeChecks[(int)ActorType.AudioListener] = listener != null;
        }

        // Either a component that implements ISurfaceCurrentResponder or an
        // UnderwaterCurrentFollower is enough.
        if (DoesMaskApply(mask, ActorType.CurrentResponders))
        {
            ISurfaceCurrentResponder surface    = triggeringObj.gameObject.GetComponent(typeof(ISurfaceCurrentResponder)) as ISurfaceCurrentResponder;
            UnderwaterCurrentFollower current   = triggeringObj.gameObject.GetComponent<UnderwaterCurrentFollower>();

            m_arTypeChecks[(int)ActorType.CurrentResponders] = (surface != null) || (current != null);
        }

        if (DoesMaskApply(mask, ActorType.BuoyantObjects))
        {
            BuoyantObject buoyant = triggeringObj.gameObject.GetComponent<BuoyantObject>();

            m_arTypeChecks[(int)ActorType.BuoyantObjects] = buoyant != null;
        }

        // Slots whose bit is not in the mask stay false from the clearing loop above, so only the
        // selected checks can make this return true.
        for (int i = 0; i < m_arTypeChecks.Length; ++i)
            if (m_arTypeChecks[i] == true)
                return true;

        return false;
    }

    public bool IsObjectInside(GameObject obj)
    {
        // Unlike IsTrackedActor, this uses an IndexOf lookup, but it applies the same tracking and
        // null conditions.
        if (m_trackActors && (m_actorsInside != null) && (m_actorsInside.IndexOf(obj) >= 0))
            return true;
        
        return false;
    }

    /// <summary>
    /// Get some value proportional to how far we are into the trigger. Virtual to override by shape type
    /// </summary>
    public virtual float GetTraversalPercentage()
    {
        // Depends on m_currentTriggeringObj, so the result follows whichever object passed a
        // ShouldTrigger check last.
        if ((m_currentTriggeringObj != null) && (m_collider != null))
        {
            Bounds bounds = m_collider.bounds;

            // Example: bounds from x = 2 with width 4 and an actor at x = 3 gives 0.25. Positions
            // outside the bounds give values below 0 or above 1, since nothing clamps them.
            return (m_currentTriggeringObj.position.x - bounds.min.x) / bounds.size.x;
        }

        return 0.0f;
    }

    public float GetTraversalPercentage(float xPos)
    {
        if (m_collider != null)
        {
            Bounds bounds = m_collider.bounds;

            // Same mapping as above, for a given x in world space.
            return (xPos - bounds.min.x) / bounds.size.x;
        }

        return 0.0f;
    }

    public float GetVerticalTraversalPercentage(float yPos)
    {
        if (m_collider != null)
        {
            Bounds bounds = m_collider.bounds;

            // Vertical version: (y - min.y) / size.y over the world bounds.
            return (yPos - bounds.min.y) / bounds.size.y;
        }

        return 0.0f;
    }

    public float GetPercentagePosition(float xPct)
    {
        if (m_collider != null)
        {
            Bounds bounds = m_collider.bounds;

            // Inverse of the x mapping, taken from the centre: with centre 4 and width 4, 0.25
            // gives 4 + (-0.25 * 4) = 3, and 0.5 gives the centre.
            return bounds.center.x + ((xPct-0.5f) * bounds.size.x);
        }

        return 0.0f;
    }

    /// <summary>
    /// Returns the width of the area of effect of the trigger
    /// </summary>
    public Vector2 GetSize()
    {
        if (m_collider != null)
        {
            Bounds bounds = m_collider.bounds;

            // The Vector3 size converts to Vector2, which drops the z depth.
            return bounds.size;
        }

        return Vector2.zero;
    }

    public Vector3 GetMinBound()
    {
        if (m_collider != null)
        {
            Bounds bounds = m_collider.bounds;

            // World-space corners of the collider's axis-aligned bounds, or zero when there is no
            // collider.
            return bounds.min;
        }

        return Vector3.zero;
    }

    public Vector3 GetMaxBound()
    {
        if (m_collider != null)
        {
            Bounds bounds = m_collider.bounds;

            return bounds.max;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Performs a semi-hackish bounding check.
    /// </summary>
    public bool IsPointInside(Vector3 point)
    {
        if (m_collider == null)
            return false;

        switch (m_shape)
        {
            case (TriggerShape.Box):
                {
                    // The cast relies on m_shape matching the collider type; box and sphere
                    // offsets are added to the world position without applying the transform's
                    // rotation or scale.
                    BoxCollider box = m_collider as BoxCollider;

                    return MathUtils.IntersectionTest.CheckPointInBoundingBox(point, transform.position + box.center, (box.size * 0.5f));
                }

            case (TriggerShape.Sphere):
                {
                    SphereCollider sphere = m_collider as SphereCollider;

                    return MathUtils.IntersectionTest.CheckPointInBoundingSphere(point, transform.position + sphere.center, sphere.radius);
                }
            
            case (TriggerShape.Capsule):
                {
                    CapsuleCollider capsule = m_collider as CapsuleCollider;

                    Vector3 end1 = Vector3.zero;
                    Vector3 end2 = Vector3.zero;
                    Vector3 center = transform.position + capsule.center;
                    // Distance from the capsule centre to each hemisphere centre. Example: height
                    // 3, radius 0.5 gives 1.
                    float halfLen = (capsule.height * 0.5f) - capsule.radius;

                    // Unity's CapsuleCollider.direction uses 0, 1 and 2 for the local X, Y and Z
                    // axes; TransformDirection turns that axis into world space.
                    switch (capsule.direction)
                    {
                        case (0):   //x is uppermost
                            end1 = center + (capsule.transform.TransformDirection(Vector3.right) * halfLen);
                            end2 = center + (capsule.transform.TransformDirection(-Vector3.right) * halfLen);
                            break;
                        case (1):   //y is uppermost
                            end1 = center + (capsule.transform.TransformDirection(Vector3.up) * halfLen);
                            end2 = center + (capsule.transform.TransformDirection(Vector3.down) * halfLen);
                            break;
                        case (2):   //z is uppermost
                            end1 = center + (capsule.transform.TransformDirection(Vector3.forward) * halfLen);
                            end2 = center + (capsule.transform.TransformDirection(-Vector3.forward) * halfLen);
                            break;
                    }

                    return MathUtils.IntersectionTest.CheckPointInBoundingCapsule(point, end1, end2, capsule.radius);
                }

            default:
                return false;
        }
    }

    /// <summary>
    /// Draws in local space through the transform matrix, so the shapes follow the object's
    /// rotation and scale.
    /// </summary>
    public virtual void OnDrawGizmos()
    {
        if (gameObject.collider == null)
            return;

        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = m_triggerColor;
        switch (m_shape)
        {
            case (TriggerShape.Box):
                {
                    BoxCollider box = gameObject.collider as BoxCollider;

                    if (box)
                        Gizmos.DrawCube(box.center, box.size);

                    break;
                }

            case (TriggerShape.Sphere):
                {
                    SphereCollider sphere = gameObject.collider as SphereCollider;

                    if (sphere)
                        Gizmos.DrawSphere(sphere.center, sphere.radius);

                    break;
                }

            case (TriggerShape.Capsule):
                {
                    CapsuleCollider capsule = gameObject.collider as CapsuleCollider;

                    if (capsule)
                    {
                        // The capsule is drawn as two end spheres plus a box between them.
                        // Example: height 3, radius 0.5 gives diameter 1, spheres at plus and
                        // minus 1, and a box 2 long.
                        float diameter = capsule.radius * 2.0f;
                        float halfLen = (capsule.height * 0.5f) - capsule.radius;
                        float newLen = capsule.height - diameter;

                        switch (capsule.direction)
                        {
                            case (0):   //x is uppermost
                                Gizmos.DrawSphere(capsule.center - new Vector3(halfLen, 0.0f, 0.0f), capsule.radius);
                                Gizmos.DrawSphere(capsule.center - new Vector3(-halfLen, 0.0f, 0.0f), capsule.radius);
                                Gizmos.DrawCube(capsule.center, new Vector3(newLen, diameter, diameter));
                                break;
                            case (1):   //y is uppermost
                                Gizmos.DrawSphere(capsule.center - new Vector3(0.0f, halfLen, 0.0f), capsule.radius);
                                Gizmos.DrawSphere(capsule.center - new Vector3(0.0f, -halfLen, 0.0f), capsule.radius);
                                Gizmos.DrawCube(capsule.center, new Vector3(diameter, newLen, diameter));
                                break;
                            case (2):   //z is uppermost
                                Gizmos.DrawSphere(capsule.center - new Vector3(0.0f, 0.0f, halfLen), capsule.radius);
                                Gizmos.DrawSphere(capsule.center - new Vector3(0.0f, 0.0f, -halfLen), capsule.radius);
                                Gizmos.DrawCube(capsule.center, new Vector3(diameter, diameter, newLen));
                                break;
                        }                        
                    }                

                    break;
                }
        }

        // Puts the matrix back so gizmos drawn later are not placed in this object's local space.
        Gizmos.matrix = Matrix4x4.identity;
    }

    /// <summary>
    /// Same drawing as OnDrawGizmos, but in translucent white so the selected trigger stands out
    /// from the others.
    /// </summary>
    public virtual void OnDrawGizmosSelected()
    {
        if (gameObject.collider == null)
            return;

        Gizmos.matrix = transform.localToWorldMatrix;
        Color clr = Color.white;
        clr.a = 0.6f;
        Gizmos.color = clr;

        switch (m_shape)
        {
            case (TriggerShape.Box):
                {
                    BoxCollider box = gameObject.collider as BoxCollider;

                    if (box)
                        Gizmos.DrawCube(box.center, box.size);

                    break;
                }

            case (TriggerShape.Sphere):
                {
                    SphereCollider sphere = gameObject.collider as SphereCollider;

                    if (sphere)
                        Gizmos.DrawSphere(sphere.center, sphere.radius);

                    break;
                }

            case (TriggerShape.Capsule):
                {
                    CapsuleCollider capsule = gameObject.collider as CapsuleCollider;

                    if (capsule)
                    {
                        float diameter = capsule.radius * 2.0f;
                        float halfLen = (capsule.height * 0.5f) - capsule.radius;
                        float newLen = capsule.height - diameter;

                        switch (capsule.direction)
                        {
                            case (0):   //x is uppermost
                                Gizmos.DrawSphere(capsule.center - new Vector3(halfLen, 0.0f, 0.0f), capsule.radius);
                                Gizmos.DrawSphere(capsule.center - new Vector3(-halfLen, 0.0f, 0.0f), capsule.radius);
                                Gizmos.DrawCube(capsule.center, new Vector3(newLen, diameter, diameter));
                                break;
                            case (1):   //y is uppermost
                                Gizmos.DrawSphere(capsule.center - new Vector3(0.0f, halfLen, 0.0f), capsule.radius);
                                Gizmos.DrawSphere(capsule.center - new Vector3(0.0f, -halfLen, 0.0f), capsule.radius);
                                Gizmos.DrawCube(capsule.center, new Vector3(diameter, newLen, diameter));
                                break;
                            case (2):   //z is uppermost
                                Gizmos.DrawSphere(capsule.center - new Vector3(0.0f, 0.0f, halfLen), capsule.radius);
                                Gizmos.DrawSphere(capsule.center - new Vector3(0.0f, 0.0f, -halfLen), capsule.radius);
                                Gizmos.DrawCube(capsule.center, new Vector3(diameter, diameter, newLen));
                                break;
                        }
                    }

                    break;
                }
        }

        Gizmos.matrix = Matrix4x4.identity;
    }

    /// <summary>
    /// Makes sure the referenced actor carries a UniqueObject with a UUID, adding the component or
    /// generating the UUID when needed, then stores that UUID for later lookup.
    /// </summary>
    protected void InitUUIDMapping()
    {
        //Setup the UUID mappings
        if (m_otherExclusiveToActor != null)
        {
            UniqueObject unique = m_otherExclusiveToActor.GetComponent<UniqueObject>();
            if (unique == null)
                unique = m_otherExclusiveToActor.gameObject.AddComponent<UniqueObject>();

            if (string.IsNullOrEmpty(unique.UUID))
                unique.GenerateUUID();

            m_otherExclusiveToActorUuid = unique.UUID;
        }
    }

    /// <summary>
    /// First fills in the UUID if a reference exists without one, then, if the reference is gone or
    /// force is set, looks the object up by UUID again.
    /// </summary>
    public virtual void CheckUpdatedReference(bool force = false)
    {
        //Only if complete
        if ((m_otherExclusiveToActor != null) && string.IsNullOrEmpty(m_otherExclusiveToActorUuid))
            InitUUIDMapping();

        if ((m_otherExclusiveToActor == null) || force)
        {
            if (!string.IsNullOrEmpty(m_otherExclusiveToActorUuid))
            {
                GameObject go = RestoreSupport.GetUniqueGameObject(m_otherExclusiveToActorUuid);
                if (go != null)
                {
                    UniqueObject unique = go.GetComponent<UniqueObject>();

                    // A deleting object or one marked IsOriginalReference is refused with a logged
                    // error, and the current reference is kept.
                    if (unique.IsDeleting)
                    {
                        Logging.LogError("Trigger " + gameObject.name + " is attempting to map the otherExclusingActor to a deleting object!");
                        return;
                    }

                    if (unique.IsOriginalReference)
                    {
                        Logging.LogError("Trigger " + gameObject.name + " is attempting to map the otherExclusingActor to the backup of the restored object!");
                        return;
                    }

                    m_otherExclusiveToActor = go.transform;
                }
                else
                    Logging.LogError("Could not remap " + m_otherExclusiveToActorUuid + " in trigger " + gameObject.name);
            }
        }
    }


};

/// <summary>
/// Mainly a debugging object. Keep track of an entity outside the bounds of a trigger
/// </summary>
public class TriggeringObject : MonoBehaviour
{
    /// <summary>
    /// The object that this debug helper follows.
    /// </summary>
    [SerializeField]
    private Transform m_triggeringProxy;

    /// <summary>
    /// Zero until CacheProxyOffset runs, so before that call the object sits exactly on the proxy.
    /// </summary>
    private Vector3 m_proxyOffset;

    private void Start()
    {
        if (m_triggeringProxy == null)
            Logging.Log(transform.name + " does not have a handle to its Proxy.");
    }

    /// <summary>
    /// Each frame, places this object at the proxy position plus the cached offset.
    /// </summary>
    private void Update()
    {
        if (m_triggeringProxy == null)
            return;

        Vector3 pos = m_triggeringProxy.position;
        pos += m_proxyOffset;

        transform.position = pos;
    }

    public void CacheProxyOffset()
    {
        // Needs a proxy assigned; call it while both objects are in their intended relative
        // placement.
        m_proxyOffset = transform.position - m_triggeringProxy.position;
    }

    public Transform Proxy { get { return m_triggeringProxy; } set { m_triggeringProxy = value; } }
}

/// <summary>
/// Difference of this class is that it also triggers if the object is known, but not directly overlapping the trigger.
/// </summary>
public class UnderwaterCurrentTrigger : TriggerBase
{
    [SerializeField]
    private UnderwaterCurrent m_current;

    [SerializeField]
    private bool m_exit;

    /// <summary>
    /// The base call adds a BoxCollider, which is destroyed right away and replaced by a trigger
    /// capsule of height 2.
    /// </summary>
    public override void SetupNewTrigger()
    {
        base.SetupNewTrigger();

        BoxCollider boxCollider = gameObject.collider as BoxCollider;

        if (boxCollider != null)
            DestroyImmediate(boxCollider);

        m_shape = TriggerShape.Capsule;

        CapsuleCollider capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
        capsuleCollider.height          = 2.0f;
        capsuleCollider.isTrigger       = true;
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor; here it sets the
    /// capsule shape and this trigger's purple gizmo colour.
    /// </summary>
    private void Reset()
    {
        m_shape         = TriggerShape.Capsule;
        m_triggerColor  = new Color(0.6f, 0.0f, 0.8f, 0.4f);
    }

    public UnderwaterCurrent Current { get { return m_current; } set { m_current = value; } }
    public bool IsExit { get { return m_exit; } set { m_exit = value; } }

    /// <summary>
    /// Runs on every physics step while a follower stays inside, so AttractObject is called again
    /// and again, not just once on entry.
    /// </summary>
    protected override void OnTriggerStay(Collider other)
    {
        base.OnTriggerStay(other);

        // Also stops at this point for actors that failed the base filter.
        if (m_skippedActor)
            return;

        if (m_current == null)
            return;

        UnderwaterCurrentFollower follower = other.GetComponent<UnderwaterCurrentFollower>();

        //Skip this check against concrete references 
        if (follower == null)
            return;

        m_current.AttractObject(follower);
    }

    /// <summary>
    /// Releases the follower only on triggers with the exit flag set; other triggers leave it
    /// attached to the current.
    /// </summary>
    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);

        if (m_skippedActor)
            return;

        UnderwaterCurrentFollower follower = other.GetComponent<UnderwaterCurrentFollower>();

        //Skip this check against concrete references 
        if (follower == null)
            return;

        if (m_exit)
            m_current.ReleaseObject(follower);
    }
}

/// <summary>
/// Ramps some event/timeout/floating point variable based on how far through the trigger volume you are.
/// </summary>
public class VariableRampTrigger : RampTrigger
{
    /// <summary>
    /// Key under which the value is written in the VariableDatabase.
    /// </summary>
    public string m_varName;

    /// <summary>
    /// Writes the value handed in by RampTrigger as a float under m_varName. A missing name or
    /// database logs an error and writes nothing.
    /// </summary>
    public override void SetRamp(float lerp)
    {
        if (string.IsNullOrEmpty(m_varName))
        {
            Logging.LogError("Variable name missing in Variable Ramp Trigger: " + transform.name);
            return;
        }

        VariableDatabase varDB = Game.Acquire<VariableDatabase>();
        if (varDB == null)
        {
            Logging.LogError("Error aquiring VariableDatabase: " + transform.name);
            return;
        }

        varDB.SetFloat(m_varName, lerp, false);
    }
}

/// <summary>
/// Allow some change of direction
/// </summary>
public class WaypointTrigger : DirectionalTrigger
{
    /// <summary>
    /// The path handed to each BaseAI that enters.
    /// </summary>
    public WaypointSystem m_waypoints;

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Editor defaults: box shape and a blue-violet gizmo colour.
    /// </summary>
    private void Reset()
    {
        m_shape             = TriggerShape.Box;
        m_triggerColor      = new Color(0.25f, 0.1f, 0.75f, 0.4f);
    }

    /// <summary>
    /// The base handler runs first so m_skippedActor and m_currentTriggeringObj are set before they
    /// are read here.
    /// </summary>
    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        if (m_skippedActor)
            return;

        BaseAI actor = m_currentTriggeringObj.GetComponent<BaseAI>();
            
        if (actor)
        {
            // Assigns the new path, then resets the AI's destinations, and only for objects that
            // have a BaseAI component.
            actor.SetWaypoints(m_waypoints);
            actor.ResetDestinations();
        }
    }
}
