/*
 * Flies as a physics projectile until a registered target comes within acquisition range, then
 * turns kinematic and steers itself toward that target each frame. Within collision range it wraps
 * the target and blends both toward a meeting point over m_hitAdjustTime, then parents the target
 * to itself. SearchForTargets runs at the start of every Update and decides between acquiring,
 * hitting or handing control back to physics through ResumeDynamicFlight. Update then moves the
 * bola for the seek, wrap and ground-slide phases. Collisions, water hits and Ragdoll end the
 * bola, swapping in a ragdoll prefab when one is set, and hits and destruction are reported as
 * BolaAttack events.
 */
using System.Collections.Generic;
using UnityEngine;

public class BolaProjectile : Projectile {
    /// <summary>
    /// Distance at which the nearest target is locked; SearchForTargets compares it squared against
    /// squared distances.
    /// </summary>
    public float m_acquisitionRange = 2.0f;
    /// <summary>
    /// Per-second rate of the blend from the ballistic step toward the target direction; at 60 fps
    /// a value of 5 moves each step about 8% (5/60) of the way.
    /// </summary>
    public float m_acquisitionStrength = 5.0f;
    /// <summary>
    /// Distance to TargetPosition that counts as a hit, also compared squared.
    /// </summary>
    public float m_collisionRange = 0.75f;

    /// <summary>
    /// Seconds the wrap blend lasts after a hit.
    /// </summary>
    public float m_hitAdjustTime = 0.25f;

    /// <summary>
    /// Optional; when set, the hit position is read from it and the bola's offset from it is kept
    /// while blending.
    /// </summary>
    public Transform m_wrapUpPoint;

    /// <summary>
    /// Clamp range for the squared size of the target's bounds, mapped to the 0..1 CloseSize
    /// parameter; for example a size of 1.875 gives (1.875 - 0.75) / 2.25 = 0.5.
    /// </summary>
    public float m_minWrapSize = 0.75f;
    public float m_maxWrapSize = 3.0f;

    /// <summary>
    /// Starting sideways speed after wrapping a FixedObstacle; it eases toward zero at
    /// m_groundSlideDecay per second.
    /// </summary>
    public float m_groundSlideSpeed = 5.0f;
    public float m_groundSlideDecay = 2.0f;

    public GameObject m_bolaRagdollPrefab;
    public GameObject m_bolaRagdollWaterPrefab;

    /// <summary>
    /// Wind adds only a horizontal force, and only while physics is driving the bola.
    /// </summary>
    public bool m_windAdjusted = true;
    public float m_windEffectFactor = 1.0f;
    public float m_windMinToAffect = 1.5f;

    /// <summary>
    /// True while a target sits within acquisition range; falling out of range after that resumes
    /// physics flight.
    /// </summary>
    private bool m_targetLock = false;
    private Targetable m_currentTarget;
    private List<GameObject> m_ignoreList;
    /// <summary>
    /// Horizontal speed, vertical speed and flat unit direction split from the rigidbody velocity
    /// at acquisition, used for kinematic flight and to rebuild velocity on release.
    /// </summary>
    private float m_speedAtAcquireH = 0.0f;
    private float m_speedAtAcquireV = 0.0f;
    private Vector3 m_directionAtAquire = Vector3.zero;
    /// <summary>
    /// Vertical speed integrated with gravity during kinematic seeking.
    /// </summary>
    private float m_curSpeedV = 0.0f;
    /// <summary>
    /// Time since acquisition, used by ResumeDynamicFlight to work out how far gravity has acted.
    /// </summary>
    private Timer m_seekTimer;
    private Timer m_hitTimer;
    /// <summary>
    /// Start and end points of the wrap blend, the target's pivot offset from its TargetPosition,
    /// and the midpoint used for flying targets.
    /// </summary>
    private Vector3 m_hitPosition;
    private Vector3 m_targetHitPosition;
    private Vector3 m_hitDestination;
    private Vector3 m_targetPosOffset;
    /// <summary>
    /// Current ground-slide speed; above zero only after wrapping a FixedObstacle.
    /// </summary>
    private float m_curGroundSlideSpeed = 0.0f;
    /// <summary>
    /// First non-zero rigidbody velocity; its x sign defines the direction of travel for
    /// IsPastTarget and for collision facing.
    /// </summary>
    private Vector3 m_initialVelocity = Vector3.zero;
    private Vector3 m_wrapUpOffset = Vector3.zero;

    private GameObject m_bolaRagdoll;
    /// <summary>
    /// Set by Ragdoll and OnCollisionEnter so the object is destroyed only once when both run.
    /// </summary>
    private bool m_isDestroyed = false;

    private Animator m_anim;

    /// <summary>
    /// Passed into Hit events; the Destroy event sent from OnDestroy passes null instead.
    /// </summary>
    public BolaAttack Hunter {
        get; set;
    }

    /// <summary>
    /// Chooses which prefab Ragdoll spawns.
    /// </summary>
    public bool UseWaterBola {
        get; set;
    }

    /// <summary>
    /// Both player characters go on the ignore list, but only when a GamestateManager exists.
    /// </summary>
    public override void Start() {
        base.Start();
        m_anim = GetComponent<Animator>();
        m_ignoreList = new List<GameObject>();
        m_seekTimer = new Timer();
        m_hitTimer = new Timer();
        if (GameObjectSingleton<GamestateManager>.Instance) {
            m_ignoreList.Add(PlayerManager.GetPlayer(ActorType.Girl));
            m_ignoreList.Add(PlayerManager.GetPlayer(ActorType.Companion));
        }
    }

    /// <summary>
    /// Every destruction path reports a Destroy event at the bola's last position.
    /// </summary>
    private void OnDestroy() {
        GameEventManager.Instance.FireEvent(GameEvent.BolaAttack, gameObject,
                new BolaEventArgs(null, BolaEventType.Destroy, transform.position));
    }

    public override void Update() {
        base.Update();

        // Captured once; after the rigidbody first moves, later velocity changes don't overwrite
        // it.
        if (rigidbody != null && m_initialVelocity == Vector3.zero) {
            m_initialVelocity = rigidbody.velocity;
        }

        // Only the x part of the wind velocity is applied, and only while the bola is
        // non-kinematic and the wind is above the threshold.
        if (m_windAdjusted && rigidbody != null && !rigidbody.isKinematic && WeatherManager.WindSpeed > m_windMinToAffect) {
            rigidbody.AddForce(new Vector3(WeatherManager.WindVelocity.x * m_windEffectFactor, 0, 0), ForceMode.Force);
        }

        // Run before the motion code so this frame's hit or acquisition is already reflected in
        // m_targetHit and m_currentTarget.
        SearchForTargets();

        if (m_targetHit) {
            // Wrap phase, lasting m_hitAdjustTime.
            if (m_hitTimer.IsTiming()) {
                // Keeping this offset places the wrap point, rather than the pivot, on the blended
                // hit point.
                if (m_wrapUpPoint) { 
                    m_wrapUpOffset = transform.position - m_wrapUpPoint.position; 
                }

                // Flying targets meet the bola halfway; for other targets the bola alone moves
                // onto the target's hit position.
                Vector3 hitPoint = (m_currentTarget.m_motionType == TargetMotionType.Flying) ? m_hitDestination : m_targetHitPosition;
                // For example, 0.125 s elapsed of 0.25 s puts the bola halfway along the blend.
                Vector3 newPos = Vector3.Lerp(m_hitPosition, hitPoint, (m_hitTimer.GetElapsed() / m_hitAdjustTime));
                transform.position = newPos + m_wrapUpOffset;

                // Flying targets are also moved toward the midpoint, keeping their pivot offset
                // from TargetPosition.
                if (m_currentTarget.m_motionType == TargetMotionType.Flying) {
                    newPos = Vector3.Lerp(m_targetHitPosition, m_hitDestination, (m_hitTimer.GetElapsed() / m_hitAdjustTime));
                    m_currentTarget.transform.position = newPos + m_targetPosOffset;
                }

                // At the end of the blend the target is parented and loses its rigidbody, so it
                // moves with the bola from then on.
                if (m_hitTimer.IsRunElapsed(m_hitAdjustTime)) {
                    m_hitTimer.StopTiming();
                    m_currentTarget.transform.parent = transform;

                    if (m_currentTarget.rigidbody) {
                        m_currentTarget.RemoveRigidBody();
                    }

                    // A flying target falls with the bola: physics resumes with a push at 20% of
                    // the acquisition horizontal speed and a random spin of 0..200 per axis.
                    if (m_currentTarget.m_motionType == TargetMotionType.Flying) {
                        rigidbody.isKinematic = false;
                        Vector3 randomAngular = new Vector3(Random.value, Random.value, Random.value) * 200;
                        rigidbody.AddForce(m_directionAtAquire * m_speedAtAcquireH * 0.2f, ForceMode.Impulse);
                        rigidbody.AddTorque(randomAngular, ForceMode.Impulse);
                    }
                    else if (m_currentTarget.m_motionType == TargetMotionType.FixedObstacle) {
                        m_curGroundSlideSpeed = m_groundSlideSpeed;
                    }
                }
            }
            else if(m_curGroundSlideSpeed > 0.0f) {
                m_curGroundSlideSpeed = Mathf.Lerp(m_curGroundSlideSpeed, 0.0f, Time.deltaTime * m_groundSlideDecay);
                Vector3 pos = transform.position;
                pos.x += Mathf.Sign(m_directionAtAquire.x) * m_curGroundSlideSpeed * Time.deltaTime;
                transform.position = pos;

                // Once the slide has slowed below 0.1, the parenting is reversed so the bola hangs
                // on the obstacle instead of carrying it.
                if(m_currentTarget.m_motionType == TargetMotionType.FixedObstacle && m_curGroundSlideSpeed < 0.1f
                        && m_currentTarget != null && m_currentTarget.transform.parent == transform) {
                    m_currentTarget.transform.parent = transform.parent;
                    transform.parent = m_currentTarget.transform;
                }
            }
        }
        else if (m_currentTarget != null) {
            m_curSpeedV += Physics.gravity.y * Time.deltaTime;
            Vector3 nextLoc = new Vector3(0, m_curSpeedV, 0) * Time.deltaTime;
            nextLoc += m_directionAtAquire * m_speedAtAcquireH * Time.deltaTime;

            // The ideal step has the same length as the ballistic step, so steering mainly changes
            // the direction of the step and not its size.
            Vector3 idealDir = (m_currentTarget.TargetPosition - transform.position);
            idealDir.Normalize();
            idealDir *= nextLoc.magnitude;
            nextLoc = Vector3.Lerp(nextLoc, idealDir, Time.deltaTime * m_acquisitionStrength);

            Vector3 newPos = transform.position;
            newPos += nextLoc;
            transform.position = newPos;

            // Faces the direction of the step just taken.
            transform.LookAt(transform.position + nextLoc);
        }
    }

    /// <summary>
    /// Either checks the locked target for a hit or for having been passed, or, with no target,
    /// finds the nearest eligible one; it then locks or releases based on the resulting squared
    /// distance.
    /// </summary>
    private void SearchForTargets() {
        TargetManager manager = Game.Acquire<TargetManager>();
        // Without a TargetManager, nothing can be tracked.
        if (manager == null) {
            m_currentTarget = null;
            return;
        }

        // Squared-distance cap for the nearest search, about 31.6 units.
        float shortestSqDist = 1000.0f;
        int shortestIndex = -1;
        if (m_currentTarget != null) {
            if (!m_targetHit) {
                Vector3 dif = (m_currentTarget.TargetPosition - transform.position);
                shortestSqDist = dif.sqrMagnitude;
                // Inside collision range: this frame becomes the hit.
                if (shortestSqDist < MathUtils.Square(m_collisionRange)) {
                    // Kinematic, so physics doesn't disturb the wrap.
                    rigidbody.isKinematic = true;

                    // hit detect
                    if (m_anim != null && m_currentTarget.m_motionType != TargetMotionType.Immovable) {
                        Bounds bounds = m_currentTarget.collider.bounds;
                        float size = bounds.size.sqrMagnitude;
                        size = Mathf.Clamp(size, m_minWrapSize, m_maxWrapSize);
                        float lerpVal = (size - m_minWrapSize) / (m_maxWrapSize - m_minWrapSize);

                        m_anim.SetBool("Close", true);
                        m_anim.SetFloat("CloseSize", lerpVal);
                        manager.UnregisterTarget(m_currentTarget);
                            
                    } else if (m_bolaRagdollPrefab != null) {
                        transform.position = m_currentTarget.TargetPosition;
                        Ragdoll();
                    
                    }

                    m_targetHit = true;
                    // Start point of the wrap blend.
                    m_hitPosition = m_wrapUpPoint == null ? transform.position : m_wrapUpPoint.position;
                    m_targetHitPosition = m_currentTarget.TargetPosition;
                    // Keeps the target's pivot in the same relation to its moved TargetPosition.
                    m_targetPosOffset = m_currentTarget.transform.position - m_targetHitPosition;
                    // Midpoint used as the meeting point for flying targets.
                    m_hitDestination = (m_hitPosition + m_targetHitPosition) / 2.0f;

                    GameEventManager.Instance.FireEvent(GameEvent.BolaAttack, gameObject,
                        new BolaEventArgs(Hunter, BolaEventType.Hit, transform.position, m_currentTarget.gameObject));

                    m_hitTimer.StartTiming();
                }
                else if (IsPastTarget(m_currentTarget)) {
                    ResumeDynamicFlight();
                    return;
                }
            }
        }
        else {
            // Nearest eligible candidate, skipping null, inactive, ignored and already-passed
            // targets.
            for (int i = 0; i < manager.TargetList.Count; ++i) {
                Targetable targetObj = manager.TargetList[i];
                if (targetObj == null || !targetObj.gameObject.activeInHierarchy || m_ignoreList.Contains(targetObj.gameObject) || IsPastTarget(targetObj)) {
                    continue;
                }
                Vector3 dif = (targetObj.TargetPosition - transform.position);
                float sqDist = dif.sqrMagnitude;
                if (sqDist < shortestSqDist) {
                    shortestSqDist = sqDist;
                    shortestIndex = i;
                }
            }
        }

        // With a kept target this is its distance; otherwise it is the nearest candidate's
        // distance, or the 1000 cap.
        if (!m_targetHit) {
            if (shortestSqDist < MathUtils.Square(m_acquisitionRange)) {
                if (m_currentTarget == null) {
                    // Splits the velocity at acquisition; for example (6, 2, 0) gives vertical 2,
                    // horizontal 6 and direction (1, 0, 0).
                    m_currentTarget = manager.TargetList[shortestIndex];
                    m_directionAtAquire = rigidbody.velocity;
                    m_speedAtAcquireV = m_directionAtAquire.y;
                    m_directionAtAquire.y = 0;
                    m_speedAtAcquireH = m_directionAtAquire.magnitude;
                    m_curSpeedV = m_speedAtAcquireV;
                    m_directionAtAquire.Normalize();
                    m_seekTimer.StartTiming();
                    rigidbody.isKinematic = true;
                }

                m_targetLock = true;

            }
            else if (m_targetLock) {
                ResumeDynamicFlight();
            }
        }
    }

    /// <summary>
    /// Compares the target's x with the bola's x against the initial horizontal direction; with an
    /// initial x velocity of zero, no target ever counts as passed.
    /// </summary>
    private bool IsPastTarget(Targetable target) {
        var isBolaMovingRight = target.TargetPosition.x < transform.position.x;
        return (m_initialVelocity.x > 0 && isBolaMovingRight) || (m_initialVelocity.x < 0 && !isBolaMovingRight);
    }

    /// <summary>
    /// Rebuilds the velocity that physics would have produced since acquisition; for example
    /// vertical 2 after 0.5 s at gravity -9.81 gives 2 - 4.905 = -2.905.
    /// </summary>
    private void ResumeDynamicFlight() {
        m_curSpeedV = m_speedAtAcquireV + Physics.gravity.y * m_seekTimer.GetElapsed();
        Vector3 newVelocity = m_directionAtAquire * m_speedAtAcquireH + Vector3.up * m_curSpeedV;
        if (rigidbody) { 
            rigidbody.isKinematic = false;
            rigidbody.velocity = newVelocity;
        }
        m_seekTimer.StopTiming();
        m_currentTarget = null;
        m_targetLock = false;
    }

    /// <summary>
    /// Lifts the bola slightly and ragdolls only when a water prefab is set, though Ragdoll still
    /// picks its prefab by UseWaterBola; the bola is then deactivated and destroyed.
    /// </summary>
    public void OnWaterHit() {
        Vector3 pos = transform.position;
        pos.y += 0.02f;
        transform.position = pos;

        m_deleteTimer.StartTiming();

        if (m_bolaRagdollWaterPrefab != null) {
            Ragdoll();
        }

        Destroy(rigidbody);
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    /// <summary>
    /// Replaces the base sticking behaviour and stops physics on any collision.
    /// </summary>
    public override void OnCollisionEnter(Collision collision) {
        rigidbody.isKinematic = true;

        // prevent girl from pulling entire level
        if (m_targetHit && m_currentTarget != null && m_currentTarget.transform.parent == transform) {
            m_currentTarget.transform.parent = transform.parent;
            transform.parent = m_currentTarget.transform;
            return;
        }

        // Reports the first contact and turns the bola to lie along the surface, with the side
        // chosen by the initial x direction.
        if (collision != null) {
            GameEventManager.Instance.FireEvent(GameEvent.BolaAttack, gameObject,
                new BolaEventArgs(Hunter, BolaEventType.Hit, collision.contacts[0].point, collision.gameObject));

            Vector3 crossDir = Vector3.Cross(m_initialVelocity.x > 0 ? Vector3.back : Vector3.forward, collision.contacts[0].normal);
            transform.LookAt(collision.contacts[0].point + crossDir);
        }

        // Lifts the bola 0.02 so it rests just above the surface.
        Vector3 pos = transform.position;
        pos.y += 0.02f;
        transform.position = pos;
        m_deleteTimer.StartTiming();
        // Ragdolls when either prefab is set; otherwise it plays the Land animation.
        if (m_bolaRagdollPrefab != null || m_bolaRagdollWaterPrefab != null) {
            Ragdoll();
        }
        else if (m_anim) {
            m_anim.SetBool("Land", true);
        }

        // Skips a second Destroy if Ragdoll already issued one.
        if (!m_isDestroyed) {
            Destroy(rigidbody);
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
        m_isDestroyed = true;
    }

    /// <summary>
    /// Spawns the chosen ragdoll at this object's pose, gives each of its rigidbodies this bola's
    /// velocity and destroys the bola; it needs a GamestateManager instance.
    /// </summary>
    public void Ragdoll() {
        GameObject prefab = UseWaterBola ? m_bolaRagdollWaterPrefab : m_bolaRagdollPrefab;
        if (prefab == null) {
            return;
        }
        m_bolaRagdoll = GameObjectSingleton<GamestateManager>.Instance.InstantiateObject(prefab, false);
        SceneObject.CopyPositionsAndRotations(this.gameObject, m_bolaRagdoll);

        Rigidbody[] rigidbodies = m_bolaRagdoll.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody r in rigidbodies) {
            r.velocity = rigidbody.velocity;
        }

        if (!m_isDestroyed) {
            Destroy(gameObject);
        }
        m_isDestroyed = true;
    }
};
