/*
 * Moves a lifted object along with the carrying character each frame and hands it back to physics
 * when it is put down or tossed. Begin decides whether the object is carried facing forward or
 * backward, picks the hand IK targets and starts the pickup animation. Update waits for the
 * animation controller to report IsCarrying before disabling colliders and enabling hand IK, then
 * pulls the object toward a point ahead of the carry node. End and Cancel only request the
 * put-down; the release itself happens in the first Update where IsCarrying is false.
 */
using UnityEngine;

public class LiftCarryBehavior : ManipulatingBehavior
{
    /// <summary>
    /// Order matters: Update treats every value at or above TossedForward as a toss, so toss kinds
    /// must stay after Lifted and Dropped. ReleasingP1 shares Dropped's value 1, making
    /// TossedForward 2 and TossedAside 3.
    /// </summary>
    public enum EventType
    {
        Lifted,
        Dropped,
        ReleasingP1 = Dropped,
        TossedForward,
        TossedAside
    }

    /// <summary>
    /// Anchor the carried object follows, pushed ahead along the character's forward by
    /// m_carryOffset plus the controller's CarryOffsetAdjust.
    /// </summary>
    public Transform m_carryNode;

    private GirlAnimController m_girlCtrl = null;
    /// <summary>
    /// Set by End and Cancel; cleared by Update once the release has been processed.
    /// </summary>
    private bool m_releasing = false;
    /// <summary>
    /// Guards the one-time setup on the first frame the controller reports carrying.
    /// </summary>
    private bool m_holding = false;

    /// <summary>
    /// True when the character and the object's alignment axis point the same way; chooses the IK
    /// hand children and which way the object is turned.
    /// </summary>
    private bool m_carryForward = true;

    private Transform m_rightHandIK = null;
    private Transform m_leftHandIK = null;

    public float m_carryOffset = 0.4f;

    public float m_maxCarrySpeed = 0.25f;
    /// <summary>
    /// Multiplied by deltaTime as the lerp factor: at 60 fps, 10 moves the object about a sixth of
    /// the remaining distance per frame. Lerp clamps, so once the product reaches 1 the object
    /// snaps.
    /// </summary>
    public float m_objectLerpTime = 10f;
    public float m_highPickupThreshold = 0.2f;
    /// <summary>
    /// Impulse sizes for a toss: outward along the chosen direction plus upward.
    /// </summary>
    public float m_tossForceOutward = 3f;
    public float m_tossForceUpward = 1f;

    public delegate void LiftCarryHandler(LiftCarryBehavior lifter, InteractionArgs args);
    public LiftCarryHandler ObjectLiftCarried = null;
    public float MaxCarrySpeed
    {
        get { return m_maxCarrySpeed; }
    }       

    protected override void Awake()
    {
        base.Awake();
        // Begin and Update use m_girlCtrl without a null check, so this behavior needs a
        // GirlAnimController beside it.
        m_girlCtrl = m_animCtrl as GirlAnimController;
    }

    protected override void Update()
    {
        base.Update();
        if (m_girlCtrl.IsCarrying)
        {
            if (!m_holding)
            {
                m_holding = true;

                // Colliders stay off for the whole carry and are switched back on at release.
                EnableColliders(false);
                m_girlCtrl.EnableHandIK(m_rightHandIK, m_leftHandIK);
            }

            // Example: 0.4 plus an adjust of 0.1 puts the object's target 0.5 units ahead of the
            // carry node.
            float offset = m_carryOffset + m_girlCtrl.CarryOffsetAdjust;

            Vector3 newObjPos = m_carryNode.position + transform.forward * offset;
            m_interactiveObject.transform.position = Vector3.Lerp(m_interactiveObject.transform.position, newObjPos, Time.deltaTime * m_objectLerpTime);
            // The look target sits at the object's own height so the object turns only around the
            // vertical axis, 5 units out along forward or right, flipped when carried backward.
            Vector3 dir = transform.position;
            dir.y = m_interactiveObject.transform.position.y;

            Vector3 forward = m_interactiveTrigger.m_liftCarryForwardAligned ? transform.forward : transform.right;
            dir += forward * (m_carryForward ? 1.0f : -1.0f) * 5f;
            m_interactiveObject.transform.LookAt(dir);
        }
        else if (m_releasing)
        {
            // The event kind comes from the animation controller, so the animation decides whether
            // this was a drop or a toss.
            GameEventManager.Instance.FireEvent(GameEvent.LiftCarryEvent, gameObject, new LiftCarryArgs(m_interactiveObject, m_girlCtrl.LiftCarryEventType));

            m_holding = false;
            m_releasing = false;

            EnableColliders(true);

            if (m_girlCtrl.LiftCarryEventType >= EventType.TossedForward)
            {
                if (m_interactiveObject.rigidbody != null)
                {                    
                    // TossedForward pushes along the character's forward; TossedAside uses world
                    // back. With defaults the impulse is direction times 3 plus up times 1.
                    Vector3 forceDir = m_girlCtrl.LiftCarryEventType == EventType.TossedForward ? transform.forward : Vector3.back;
                    const ForceMode forceMode = ForceMode.Impulse;
                    m_interactiveObject.rigidbody.AddForce(forceDir * m_tossForceOutward + Vector3.up * m_tossForceUpward, forceMode);
                }
            }

            m_girlCtrl.EnableHandIK(null, null);

            EndInteraction();
        }

        // The grant check runs before the request below, so a press is acted on in a later Update
        // at the earliest.
        if (m_animCtrl.InputProxy.IsInteractGranted(InteractUsage.LiftCarryEnd))
        {
            End();
        }
        // The usage request is cleared every frame and raised again only while interact is pressed
        // during a carry.
        m_animCtrl.SetInteractUsage(InteractUsage.LiftCarryEnd, false);

        if (m_interactiveObject && !m_releasing && m_girlCtrl.IsCarrying)
        {
            if (m_animCtrl.InputProxy.IsInteractRequested())
            {
                m_animCtrl.SetInteractUsage(InteractUsage.LiftCarryEnd, true);
            }
        }
    }

    public override bool Begin(GameObject obj, InteractionTrigger trigger)
    {
        if (!base.Begin(obj, trigger))
        {
            return false;
        }

        // Exact type match, so subclasses of CompanionInteractionTrigger take the ordinary path.
        if (trigger.GetType() == typeof(CompanionInteractionTrigger))
        {
            CompanionAI companionAI = PlayerManager.GetComponent<CompanionAI>(ActorType.Companion);
            if (companionAI != null && companionAI.CanCarry)
            {
                companionAI.Carry = true;
            }
            else
            {
                return false;
            }
        }

        Vector3 forward = m_interactiveTrigger.m_liftCarryForwardAligned ? m_interactiveObject.transform.forward : m_interactiveObject.transform.right;
        float result = Vector3.Dot(transform.forward, forward);
        // A dot product of exactly 0, with the two axes perpendicular, counts as carrying
        // backward.
        m_carryForward = result > 0f;

        // FindChild yields null when the object lacks the named child, which is then passed on to
        // EnableHandIK.
        m_leftHandIK = m_interactiveObject.transform.FindChild(GetLeftHandIKName(m_carryForward));
        m_rightHandIK = m_interactiveObject.transform.FindChild(GetRightHandIKName(m_carryForward));

        float height = 0.0f;

        // PickUpHeight is sent as 0 here.
        m_girlCtrl.SetAnimFloat("PickUpHeight", height);
        m_girlCtrl.SetAnimFlag("PickUp", true);
        // Lifted is announced at pickup start, before the controller reaches the carrying state.
        GameEventManager.Instance.FireEvent(GameEvent.LiftCarryEvent, gameObject, new LiftCarryArgs(m_interactiveObject, LiftCarryBehavior.EventType.Lifted));

        Logging.Log("Begin Lift/Carry");

        return true;
    }

    public override void End()
    {
        // The base unhooks the collision detector; dropping the object is left to Update once the
        // put-down animation clears IsCarrying.
        base.End();

        m_leftHandIK = null;
        m_rightHandIK = null;

        m_girlCtrl.SetAnimFlag("PutDown", true);
        m_releasing = true;

        CompanionAI companionAI = PlayerManager.GetComponent<CompanionAI>(ActorType.Companion);
        if (companionAI != null && companionAI.Carry)
        {
            companionAI.Carry = false;
        }

        Logging.Log("End Lift/Carry");
    }

    /// <summary>
    /// Same as End, but fires Dropped right away instead of leaving the announcement to the
    /// controller's event kind.
    /// </summary>
    public void Cancel()
    {
        base.End();

        m_leftHandIK = null;
        m_rightHandIK = null;

        m_girlCtrl.SetAnimFlag("PutDown", true);
        m_releasing = true;

        GameEventManager.Instance.FireEvent(GameEvent.LiftCarryEvent, gameObject, new LiftCarryArgs(m_interactiveObject, LiftCarryBehavior.EventType.Dropped));

        CompanionAI companionAI = PlayerManager.GetComponent<CompanionAI>(ActorType.Companion);
        if (companionAI != null && companionAI.Carry)
        {
            companionAI.Carry = false;
        }

        Logging.Log("Forced carry drop");
    }

    protected override Vector3 ManiupulateDirection()
    {
        return Vector3.right;
    }

    /// <summary>
    /// Places the collision detector m_collisionAdvance ahead along local z for forward-aligned
    /// objects, otherwise along local x; with 0.1 that gives (0, 0, 0.1) or (0.1, 0, 0).
    /// </summary>
    protected override Vector3 GetCollisionOffsetDir()
    {
        if (m_interactiveTrigger == null)
        {
            return Vector3.right;
        }
        else if (m_interactiveTrigger.m_liftCarryForwardAligned)
        {
            return new Vector3(0f, 0f, m_collisionAdvance);
        }

        return new Vector3(m_collisionAdvance, 0f, 0f);
    }
}
