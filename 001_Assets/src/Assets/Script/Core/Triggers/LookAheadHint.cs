/*
 * Feeds a LookAheadPoint from a box region. Whenever the exclusive actor's position lies inside
 * the box, it calls ApplyMods with this hint's look-ahead distance, height and lerp. Update runs a
 * geometric test every frame. It first checks colliders found by an overlap sphere, then tests the
 * actor's position directly, so a collider on the actor is not needed. OnTriggerStay applies the
 * same mods on physics contact. OnDrawGizmos repeats the box arithmetic to show the sphere and its
 * radius.
 */
using UnityEngine;

/// <summary>
/// Similar to Precision Hint, this trigger will automatically find the target LookAheadPoint if exclusiveToActor's location
/// is within defined bounds.
/// </summary>
public class LookAheadHint : TriggerBase
{
    [SerializeField]
    private Transform m_targetLookAheadPoint;
    [SerializeField]
    private float m_lookAhead;
    [SerializeField]
    private float m_lookHeight;
    [SerializeField]
    private float m_Lerp = 1.0f;

    private void Reset()
    {
        m_shape = TriggerShape.Box;
        m_triggerColor = new Color(0.6f, 0.3f, 0.9f, 0.2f);
    }

    protected override void Update()
    {
        base.Update();

        if (m_exclusiveToActor == null)
        {
            return;
        }

        if (m_targetLookAheadPoint == null)
        {
            return;
        }

        Collider col = this.gameObject.GetComponent<Collider>();
        BoxCollider bc = col as BoxCollider;

        if (!bc)
        {
            return;
        }

        // The half extents are the box size scaled by localScale: size (4,2,2) at scale (2,1,1)
        // gives half extents (4,1,1). bc.center is added without scale or rotation.
        Vector3 center = this.transform.position + bc.center;

        Vector3 size = bc.size;
        size.x *= this.transform.localScale.x;
        size.y *= this.transform.localScale.y;
        size.z *= this.transform.localScale.z;

        Vector3 halfVec = new Vector3(0, 0, 0);
        halfVec.x = size.x * 0.5f;
        halfVec.y = size.y * 0.5f;
        halfVec.z = size.z * 0.5f;

        Vector3 min = center;
        min.x -= halfVec.x;
        min.y -= halfVec.y;
        min.z -= halfVec.z;

        // The radius is the distance from the trigger origin to the box's min corner. When
        // bc.center is zero that is half the diagonal, so the sphere encloses the box; half
        // extents (4,1,1) give a radius of about 4.24.
        float distance = Vector3.Distance(min, this.transform.position);

        Collider[] hitColliders = Physics.OverlapSphere(this.transform.position, distance);

        foreach (Collider hitCollider in hitColliders)
        {
            if (hitCollider.transform != m_exclusiveToActor)
            {
                continue;
            }

            // Containment is tested around the trigger's position, not the collider's offset
            // center, using the scaled half extents.
            bool pointInBox = MathUtils.IntersectionTest.CheckPointInBoundingBox(hitCollider.transform.position, this.transform.position, halfVec);

            if (pointInBox)
            {
                LookAheadPoint lookAheadPoint = m_targetLookAheadPoint.GetComponent<LookAheadPoint>();

                if (lookAheadPoint)
                {
                    lookAheadPoint.ApplyMods(m_lookAhead, m_lookHeight, m_Lerp);
                    // Returning stops after the first application, so the mods are applied at most
                    // once per frame from the loop.
                    return;
                }
            }
        }

        // This covers an actor with no collider inside the sphere. If the loop already matched the
        // actor but the component lookup failed, the same test simply runs again.
        bool inBox = MathUtils.IntersectionTest.CheckPointInBoundingBox(m_exclusiveToActor.position, this.transform.position, halfVec);

        if (inBox)
        {
            LookAheadPoint lookAheadPoint = m_targetLookAheadPoint.GetComponent<LookAheadPoint>();

            if (lookAheadPoint)
            {
                lookAheadPoint.ApplyMods(m_lookAhead, m_lookHeight, m_Lerp);
                return;
            }
        }
    }

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        Collider col = this.gameObject.GetComponent<Collider>();
        BoxCollider bc = col as BoxCollider;

        if (!bc)
        {
            return;
        }

        Vector3 center = this.transform.position + bc.center;

        Vector3 size = bc.size;
        size.x *= this.transform.localScale.x;
        size.y *= this.transform.localScale.y;
        size.z *= this.transform.localScale.z;

        Vector3 halfVec = new Vector3(0, 0, 0);
        halfVec.x = size.x * 0.5f;
        halfVec.y = size.y * 0.5f;
        halfVec.z = size.z * 0.5f;

        Vector3 min = center;
        min.x -= halfVec.x;
        min.y -= halfVec.y;
        min.z -= halfVec.z;

        Gizmos.color = Color.green;
        Gizmos.DrawLine(this.transform.position, min);

        float distance = Vector3.Distance(min, this.transform.position);

        Color color = Color.red;
        color.a = 0.1f;

        Gizmos.color = color;
        Gizmos.DrawWireSphere(this.transform.position, distance);

        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(this.transform.position, 0.1f);
    }

    /// <summary>
    /// base.OnTriggerStay is not called, so the base skip logic does not run here; the exclusive
    /// actor is compared directly with the touching collider's transform.
    /// </summary>
    protected override void OnTriggerStay(Collider other)
    {
        if (m_exclusiveToActor == null)
        {
            return;
        }

        if (m_targetLookAheadPoint == null)
        {
            return;
        }

        if (m_exclusiveToActor != other.transform)
        {
            return;
        }

        LookAheadPoint lookAheadPoint = m_targetLookAheadPoint.GetComponent<LookAheadPoint>();

        if (lookAheadPoint)
        {
            lookAheadPoint.ApplyMods(m_lookAhead, m_lookHeight, m_Lerp);
        }
    }
}
