/*
 * Base for interactions that move an object, tracking through the trigger's optional collision
 * detector whether the object is touching something. Begin activates the detector and subscribes
 * CollisionDetected, Update repositions it every frame at the offset from GetCollisionOffsetDir,
 * and End unsubscribes, deactivates it and clears the flag before calling the base. Begin and End
 * must be paired so the handler is not left subscribed.
 */
using UnityEngine;

/*! \class ManipulatingBehavior
    \brief Parent of push, pull, lift, and carry interactions
*/

public class ManipulatingBehavior : PositionedInteractiveBehavior
{
    /// <summary>
    /// Holds only the latest enter or leave from the detector; with two overlapping objects, one
    /// leaving clears it while the other still touches.
    /// </summary>
    private bool m_isColliding = false;
    public float m_collisionAdvance = 0.1f;

    public override bool Begin(GameObject obj, InteractionTrigger trigger)
    {
        if (!base.Begin(obj, trigger))
        {
            return false;
        }

        // We need an object to know when we are done
        if (m_interactiveObject == null)
        {
            return false;
        }

        // The detector is optional; without it the object is never reported colliding.
        if (m_interactiveTrigger.CollisionDetectorTrigger != null)
        {
            m_interactiveTrigger.CollisionDetectorTrigger.gameObject.SetActive(true);
            m_interactiveTrigger.CollisionDetectorTrigger.TriggerChanged += CollisionDetected;
        }

        return true;
    }

    public override void End()
    {
        if (m_interactiveTrigger.CollisionDetectorTrigger != null)
        {
            m_interactiveTrigger.CollisionDetectorTrigger.TriggerChanged -= CollisionDetected;
            m_interactiveTrigger.CollisionDetectorTrigger.gameObject.SetActive(false);
        }

        // Reset so the next Begin does not start out colliding.
        m_isColliding = false;

        base.End();
    }

    // Callback for when the collision detector detects something
    private void CollisionDetected(TriggerBase theTrigger, TriggerArgs args)
    {
        // If it's not from our detector, then we don't care
        if ((theTrigger != m_interactiveTrigger.CollisionDetectorTrigger) ||
            (args.m_triggeringObj == transform) || (args.m_triggeringObj == m_interactiveObject.transform))
        {
            return;
        }

        // Ignore ammo
        if (args.m_triggeringObj.gameObject.layer == LayerMask.NameToLayer("SpentAmmo"))
        {
            return;
        }

        // Entering sets the flag and leaving clears it.
        m_isColliding = args.m_entering;
    }

    protected virtual Vector3 ManiupulateDirection()
    {
        return transform.forward;
    }

    protected override void Update()
    {
        base.Update();

        if (m_interactiveObject == null || m_interactiveTrigger.CollisionDetectorTrigger == null)
        {
            return;
        }

        Vector3 dir = GetCollisionOffsetDir();

        // Set as a local position, so the offset is relative to the detector's parent.
        m_interactiveTrigger.CollisionDetectorTrigger.transform.localPosition = dir;
    }

    protected virtual Vector3 GetCollisionOffsetDir()
    {
        return Vector3.right;
    }

    public bool ManipulatedObjectIsColliding()
    {
        if (m_interactiveObject == null)
        {
            // No manipulated object means no collision, whatever the stale flag says.
            return false;
        }

        return m_isColliding;
    }
}
