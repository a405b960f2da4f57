/*
 * Defines AmmoImpactArgs, the payload for AmmoImpact events, and HeatSeeker, a projectile that
 * moves at constant speed along a heading that bends toward Target while it is within acquire
 * range. Fire must run before the first Update because it creates the timers and sets the heading.
 * Each Update handles any delayed destroy, moves the projectile, steers it, raycasts ahead for an
 * impact and checks the lifespan. Hits and timeouts go out through GameEventManager and can lead
 * to CleanUp.
 */
using UnityEngine;

public class AmmoImpactArgs : GameEventArgs {
    /// <summary>
    /// Hit comes from the forward raycast; Timeout comes from lifespan expiry and carries a zero
    /// point and no hit object.
    /// </summary>
    public enum EventType {
        Hit,
        Timeout
    };

    public GameObject m_projectile;
    public Transform m_shooter;
    public Vector3 m_point;
    public Transform m_hitObj;
    public EventType m_type;

    public AmmoImpactArgs(GameObject projectile, Transform shooter, EventType t, Vector3 point, Transform hitObj = null) {
        m_projectile = projectile;
        m_shooter = shooter;
        m_type = t;
        m_point = point;
        m_hitObj = hitObj;
    }
}

public class HeatSeeker : MonoBehaviour {
    public float m_speed = 3.0f;
    public float m_acquireRange = 10.0f;
    /// <summary>
    /// With m_canLoseTarget, once the projectile has come closer than this, moving back out again
    /// drops the target.
    /// </summary>
    public float m_lossRange = 3.0f;
    /// <summary>
    /// Length of the forward raycast.
    /// </summary>
    public float m_hitDetectRange = 0.25f;
    /// <summary>
    /// Turn rate added to the heading per second.
    /// </summary>
    public float m_heatSeekStrength = 3.0f;

    // don't lose target once acquired
    public bool m_canLoseTarget = false;

    // expires after time given, -1 for never
    public float m_lifespan = -1;

    public bool m_destroyOnImpact = false;
    public bool m_destroyOnTimeout = false;
    /// <summary>
    /// Seconds CleanUp waits before destroying; zero or less destroys at once.
    /// </summary>
    public float m_destroyDelay = 0;
    /// <summary>
    /// Selects which layer mask the impact raycast uses.
    /// </summary>
    public bool m_canHitPlayers = true;

    public Transform Shooter { get; set; }
    public Transform Target { get; set; }

    private Vector3 m_currentHeading;
    private Timer m_lifespanTimer;
    private Timer m_destroyTimer;
    /// <summary>
    /// The loss check needs the projectile to enter loss range first and then leave it; once lost,
    /// steering stops for good.
    /// </summary>
    private bool m_enteredLossRange = false;
    private bool m_targetLost = false;
    /// <summary>
    /// Stops the same object firing an impact every frame while the ray stays on it.
    /// </summary>
    private Transform m_lastHit = null;

    /// <summary>
    /// Resets all per-shot state, so the object can be fired again; the lifespan timer starts only
    /// for positive lifespans.
    /// </summary>
    public void Fire(Vector3 direction) {
        m_lifespanTimer = new Timer();
        m_destroyTimer = new Timer();

        m_currentHeading = direction;
        m_enteredLossRange = false;
        m_targetLost = false;
        m_lastHit = null;

        if (m_lifespan > 0) {
            m_lifespanTimer.StartTiming();
        }
    }

    private void Update() {
        // Delayed destroy that CleanUp started.
        if(m_destroyTimer.IsRunElapsed(m_destroyDelay)) {
            m_destroyTimer.StopTiming();
            Destroy(gameObject);
        }
        transform.position += m_currentHeading * m_speed * Time.deltaTime;

        if(Target != null && !m_targetLost) {
            Targetable targetable = Target.GetComponent<Targetable>();

            // Aims at TargetPosition when the target is Targetable, otherwise at its transform.
            Vector3 hunterTarget = targetable == null ? Target.position : targetable.TargetPosition;
            Vector3 targetVector = hunterTarget - transform.position;
            // Steering happens only in the x-y plane.
            targetVector.z = 0;

            if (targetVector.sqrMagnitude < MathUtils.Square(m_acquireRange)) {
                Vector3 heatDir = targetVector.normalized;

                // Adds a unit vector toward the target, scaled by strength times deltaTime, then
                // renormalizes; at strength 3 and 60 fps that adds 0.05 per frame.
                m_currentHeading = m_currentHeading + heatDir * m_heatSeekStrength * Time.deltaTime;
                m_currentHeading.Normalize();

                if (m_canLoseTarget) {
                    if (m_enteredLossRange && targetVector.sqrMagnitude > MathUtils.Square(m_lossRange)) {
                        m_targetLost = true;
                    }
                    if (!m_enteredLossRange && targetVector.sqrMagnitude < MathUtils.Square(m_lossRange)) {
                        m_enteredLossRange = true;
                    }
                }
            }
        }

        RaycastHit hit = new RaycastHit();
        int mask = m_canHitPlayers ? PhysicsUtils.IgnoreEnemiesMask : PhysicsUtils.IgnoreCharactersMask;
        // Only a new object produces an impact; repeat hits on m_lastHit are ignored.
        if (Physics.Raycast(transform.position, m_currentHeading, out hit, m_hitDetectRange, mask) && hit.transform != m_lastHit) {
            m_lastHit = hit.transform;
            GameEventManager.Instance.FireEvent(GameEvent.AmmoImpact, gameObject,
                new AmmoImpactArgs(gameObject, Shooter, AmmoImpactArgs.EventType.Hit, hit.point, hit.transform));

            if (m_destroyOnImpact) {
                CleanUp();
            }
        }

        // Timeout fires once, then its timer stops.
        if (m_lifespanTimer.IsRunElapsed(m_lifespan)) {
            GameEventManager.Instance.FireEvent(GameEvent.AmmoImpact, gameObject,
                new AmmoImpactArgs(gameObject, Shooter, AmmoImpactArgs.EventType.Timeout, Vector3.zero));

            m_lifespanTimer.StopTiming();
            if (m_destroyOnTimeout) {
                CleanUp();
            }
        }
    }

    private void CleanUp() {
        if(m_destroyDelay > 0) {
            m_destroyTimer.StartTiming();
        } else {
            Destroy(gameObject);
        }
    }
}
