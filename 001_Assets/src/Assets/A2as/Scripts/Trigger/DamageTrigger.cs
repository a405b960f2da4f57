/*
 * Trigger that applies a DamageDef's initial damage on entry and its per-second damage while a
 * collider stays inside. It can optionally stick non-kinematic rigidbodies to itself. Sticking
 * joins each entering body with a FixedJoint to a kinematic helper rigidbody parented under the
 * trigger and records the body in m_stuck. Update then shifts every recorded body by the trigger's
 * own movement since the last frame. On exit the joint and helper are removed, the body is freed
 * and pushed out along the reverse of m_stickyVector. Subclasses extend the damage through the two
 * virtual damage methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DamageTrigger : TriggerBase
{
    [SerializeField]
    [HideInInspector]
    public int m_damageDefID = Def.DefaultValue;

    protected DamageDef m_damageDef = null;

    [SerializeField]
    private bool m_isSticky = false;

    [SerializeField]
    private Transform m_stickyVector = null;

    /// <summary>
    /// Trigger position at the previous Update, used to work out how far stuck bodies must be
    /// carried this frame.
    /// </summary>
    private Vector3 m_prevPosition;

    private List<Rigidbody> m_stuck = new List<Rigidbody>();

    protected override void Start()
    {
        base.Start();

        if (m_damageDefID != Def.DefaultValue)
        {
            var db = Game.AcquireDatabase<DamageDefDB>();
            if (db != null)
            {
                m_damageDef = db.Defs.FindByID(m_damageDefID) as DamageDef;
            }
        }

        m_prevPosition = transform.position;
    }

    protected override void Update()
    {
        base.Update();

        Vector3 delta = transform.position - m_prevPosition;

        // Iterates backwards so that destroyed bodies can be removed in place without skipping
        // entries. For example, if the trigger moved from (0,0,0) to (0,0.1,0), every live stuck
        // body is moved 0.1 up.
        for (int i = m_stuck.Count - 1; i >= 0; i--)
        {
            Rigidbody r = m_stuck[i];
            if (r == null)
            {
                m_stuck.RemoveAt(i);
                continue;
            }
            r.transform.position += delta;
        }

        m_prevPosition = transform.position;
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        // Sticking runs before the skipped-actor check, so even actors that are skipped for damage
        // still stick. Without m_stickyVector the error is logged but the joint is still created;
        // only the small nudge into the surface and the gravity change are left out.
        if (m_isSticky)
        {
            if (other.rigidbody != null && !other.rigidbody.isKinematic)
            {
                if (m_stickyVector == null)
                {
                    Logging.LogError("A transform pointing 'into' the sticky surface " + gameObject.name + " needs to be defined");
                }
                else
                {
                    Vector3 force = (m_stickyVector.TransformDirection(Vector3.forward) * 0.01f);
                    other.rigidbody.velocity = force;
                    other.rigidbody.useGravity = false;
                    other.transform.position = other.transform.position + force;
                }

                // The helper body is kinematic and a child of this trigger, so the joint holds the
                // entering body relative to the trigger.
                GameObject tempRB = new GameObject();
                tempRB.transform.parent = transform;
                tempRB.transform.position = other.transform.position;
                tempRB.transform.localScale = Vector3.one;
                tempRB.transform.localRotation = Quaternion.identity;
                tempRB.name = "SpikeConnectionRB";
                Rigidbody connectionRB = tempRB.AddComponent<Rigidbody>();
                connectionRB.isKinematic = true;
                connectionRB.useGravity = false;

                FixedJoint joint = other.gameObject.AddComponent<FixedJoint>();
                joint.connectedBody = connectionRB;

                m_stuck.Add(other.rigidbody);
            }
        }


        if (m_skippedActor)
            return;

        DamageOnEnter(other);
    }

    protected override void OnTriggerStay(Collider other)
    {
        base.OnTriggerStay(other);

        if (m_skippedActor)
            return;

        DamageOnStay(other);
    }

    protected override void OnTriggerExit(Collider c)
    {
        if (m_isSticky)
        {
            if (c.rigidbody != null && m_stuck.Contains(c.rigidbody))
            {
                m_stuck.Remove(c.rigidbody);
                foreach (FixedJoint j in c.gameObject.GetComponents<FixedJoint>())
                {
                    // Only joints whose helper body is parented to this trigger are removed, so
                    // joints made by other sticky triggers stay in place.
                    if (j.connectedBody != null && j.connectedBody.transform.parent == transform)
                    {
                        Destroy(j.connectedBody.gameObject);
                        Destroy(j);
                    }
                }
                c.rigidbody.isKinematic = false;

                if (m_stickyVector == null)
                {
                    Logging.LogError("A transform pointing 'into' the sticky surface " + gameObject.name + " needs to be defined");
                }
                else
                {
                    Vector3 force = (m_stickyVector.TransformDirection(-Vector3.forward) * 0.6f);
                    c.rigidbody.velocity = force;
                    c.rigidbody.useGravity = true;
                }
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        m_stuck.Clear();
    }

    protected virtual void DamageOnEnter(Collider other)
    {
        Health health = other.gameObject.GetComponent<Health>();
        if (health != null && m_damageDef != null)
        {
            health.GiveDamage(gameObject, m_damageDef, m_damageDef.InitialDamage);
        }
    }

    /// <summary>
    /// Called once per physics step while inside, so scaling DamagePerSecond by fixedDeltaTime
    /// gives the per-second rate. For example, 10 per second at a 0.02 step is 0.2 per call, over
    /// 50 calls a second.
    /// </summary>
    protected virtual void DamageOnStay(Collider other)
    {
        Health health = other.gameObject.GetComponent<Health>();
        if (health != null && m_damageDef != null)
        {
            health.GiveDamage(gameObject, m_damageDef, m_damageDef.DamagePerSecond * Time.fixedDeltaTime);
        }
    }

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        if (m_isSticky && m_stickyVector != null)
        {
            Gizmos.color = Color.red;
            Vector3 dir = m_stickyVector.TransformDirection(Vector3.forward) * 5.0f;
            Gizmos.DrawRay(m_stickyVector.position, dir);
        }
    }
}
