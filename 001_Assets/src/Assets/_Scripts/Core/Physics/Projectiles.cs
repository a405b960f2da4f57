/*
 * Base projectile that faces along its velocity and dies once its lifespan ends or once it has
 * stayed attached for m_attachedTime. On collision it walks up from the hit transform to find a
 * Targetable; if one is found, it sends it OnProjectileHit, sticks to it and starts the delete
 * timer, and otherwise it destroys itself. Subclasses override Start, Update and OnCollisionEnter
 * and call into the base.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
    public float m_maxSpeed = 10.0f;
    public float m_maxAccuracyError = 2.0f;
    public float m_fireDelay = 3.0f;
    public float m_fireDelayVariance = 0.5f;
    public float m_attachedTime = 2.0f;
    /// <summary>
    /// Zero or less disables the lifespan limit.
    /// </summary>
    public float m_lifespan = 5.0f;

    protected Timer m_lifespanTimer;
    protected Timer m_deleteTimer;
    protected bool m_targetHit = false;

    public virtual void Start() {
        m_lifespanTimer = new Timer();
        m_deleteTimer = new Timer();
        m_lifespanTimer.StartTiming();
    }

    public virtual void Update() {
        // Stops turning once attached or after a hit.
        if (!m_deleteTimer.IsTiming() && rigidbody != null && !m_targetHit) {
            transform.LookAt(transform.position + rigidbody.velocity);
        }

        if ((m_lifespan > 0 && m_lifespanTimer.IsRunElapsed(m_lifespan)) || m_deleteTimer.IsRunElapsed(m_attachedTime)) {
            m_lifespanTimer.StopTiming();
            m_deleteTimer.StopTiming();
            Destroy(gameObject);
        }
    }

    public virtual void OnCollisionEnter(Collision collision) {
        Targetable target = null;
        // Checks the hit object first, then each parent in turn, up to the root.
        for(Transform checkable = collision.transform; target == null && checkable != null; checkable = checkable.parent) {
            target = checkable.GetComponent<Targetable>();
        }

        if (target) {
            target.gameObject.SendMessage("OnProjectileHit", this);
            rigidbody.useGravity = false;
            rigidbody.isKinematic = true;
            // Removing the rigidbody lets the projectile move with its new parent.
            Destroy(rigidbody);
            transform.parent = target.transform;

            m_deleteTimer.StartTiming();
        }
        else {
            Destroy(gameObject);
        }
    }
}
