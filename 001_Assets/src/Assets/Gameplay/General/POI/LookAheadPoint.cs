/*
 * Moves this object toward a point ahead of and above a player actor. Update finds the target from
 * PlayerManager, builds the point from the forward and height offsets, optionally pulls it back to
 * a sphere-cast hit, then lerps toward it. ApplyMods overrides the offsets and the lerp speed, but
 * only while it keeps being called.
 */
using UnityEngine;

public class LookAheadPoint : MonoBehaviour
{
    [SerializeField]
    private ActorType m_targetActorType;
    [SerializeField]
    private float m_forwardOffset;
    [SerializeField]
    private float m_lerpSpeed = 1f;
    [SerializeField]
    private float m_heightOffset;
    [SerializeField]
    private bool m_usePhysicsTests;

    /// <summary>
    /// These are override values set by ApplyMods. They stop applying 0.1 seconds after the last
    /// call.
    /// </summary>
    private float m_mod_lookAhead;
    private float m_mod_lookHeight;
    private float m_mod_lerp = 1f;

    private float m_lastTimeMod;
    private bool m_modsActive;

    private Transform m_target;

    private void SetTarget()
    {
        if (m_target != null)
        {
            return;
        }

        // ActorType.Other has no player to look up, so such a point only gets a target through
        // LookTarget.
        if (m_targetActorType != ActorType.Other)
        {
            GameObject obj = PlayerManager.GetPlayer(m_targetActorType);

            if (obj)
            {
                m_target = obj.transform;
            }
        }
    }

    void Update()
    {
        SetTarget();

        if (m_target == null)
        {
            return;
        }

        float fOffset = m_forwardOffset;
        float hOffset = m_heightOffset;
        float lSpeed = m_lerpSpeed;

        if (m_modsActive)
        {
            // The mods are still used on the frame they lapse; the serialized values return from
            // the next frame.
            if (Time.time > m_lastTimeMod + 0.1f)
            {
                m_modsActive = false;
            }

            fOffset = m_mod_lookAhead;
            hOffset = m_mod_lookHeight;
            lSpeed = m_mod_lerp;
        }

        Vector3 newPos = m_target.position + (m_target.forward * fOffset) + (Vector3.up * hOffset);

        if (m_usePhysicsTests)
        {
            float definedDist = Vector3.Distance(newPos, m_target.position);

            RaycastHit hitInfo;
            // The mask 1024 is bit 10, so only colliders on layer 10 shorten the point. For
            // example, a 3 unit offset with a hit at 1.2 puts the point 1.2 ahead, keeping the
            // height offset.
            if (Physics.SphereCast(m_target.position, 0.1f, m_target.forward, out hitInfo, definedDist, 1024))
            {
                if (hitInfo.distance <= definedDist)
                {
                    newPos = m_target.position + (m_target.forward * hitInfo.distance) + (Vector3.up * hOffset);
                }
            }
        }

        // The lerp fraction is deltaTime times speed, so each frame closes a share of the gap. At
        // 60 fps with speed 1, that is about 1.7 percent per frame.
        transform.position = Vector3.Lerp(transform.position, newPos, (Time.deltaTime * lSpeed));
    }

    public Transform LookTarget
    {
        get
        {
            return m_target;
        }
        set
        {
            m_target = value;
        }
    }

    public void ApplyMods(float forwardOffset, float heightOffset, float lerp)
    {
        m_lastTimeMod = Time.time;

        m_mod_lookAhead = forwardOffset;
        m_mod_lookHeight = heightOffset;
        m_mod_lerp = lerp;

        m_modsActive = true;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.position, 0.15f);
    }
}
