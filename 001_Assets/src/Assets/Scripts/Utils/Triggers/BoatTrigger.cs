/*
 * Fires boat entry and exit game events for actors crossing the trigger, and measures where a
 * position falls across its width. The middle m_centerRegion fraction counts as the center, and
 * the rest splits into two equal edge strips; the queries and the gizmo derive the strip width the
 * same way.
 */
using UnityEngine;

public class BoatTrigger : AutoparentCharacter
{
    [SerializeField] private Boat m_boat;
    [SerializeField] private float m_centerRegion = 0.6f;
    [SerializeField] private Color m_edgeColor = new Color(0.3f, 0.2f, 0.05f, 0.5f);


    private void Reset()
    {
        m_shape = TriggerShape.Box;
        m_triggerColor = new Color(0.5f, 0.3f, 0.2f, 0.4f);
    }

    /// <summary>
    /// Skipped actors raise no event; any other entering object is sent along with this trigger's
    /// boat.
    /// </summary>
    protected override void OnTriggerEnter (Collider other) {
        base.OnTriggerEnter( other );
        if (m_skippedActor)
        {
            return;
        }

        GameEventManager.Instance.FireEvent(GameEvent.BoatEntry, other.gameObject, new BoatEventArgs(m_boat));
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
        if (m_skippedActor)
        {
            return;
        }

        GameEventManager.Instance.FireEvent(GameEvent.BoatExit, other.gameObject, new BoatEventArgs(m_boat));
    }

    public bool IsObjectInCenterSection(Vector3 pos)
    {
        // With 0.6, remainingSpace is 0.2, so only percentages strictly between 0.2 and 0.8 count
        // as center.
        float remainingSpace = (1 - m_centerRegion) * 0.5f;
        float percent = GetTraversalPercentage(pos.x);
        return (percent > remainingSpace && percent < 1 - remainingSpace);
    }
    public bool IsObjectInCenterSection(Transform obj)
    {
        return IsObjectInCenterSection(obj.position);
    }

    /// <summary>
    /// Gives 1 at the exact middle, falls linearly to 0 at the center edges, and gives 0 outside.
    /// With 0.6 the radius is 0.3, so a percentage of 0.35 gives (0.3 - 0.15) / 0.3 = 0.5.
    /// </summary>
    public float GetCenterProximity(Transform obj)
    { 
        float remainingSpace = (1 - m_centerRegion) * 0.5f;
        float percent = GetTraversalPercentage(obj.position.x);
        if (percent > remainingSpace && percent < 1 - remainingSpace)
        {
            float centerRadius = m_centerRegion * 0.5f;
            float distanceToCenter = centerRadius - Mathf.Abs(percent - 0.5f);
            return distanceToCenter / centerRadius;
        }

        return 0f;
    }

    public override void OnDrawGizmos ()
    {
        base.OnDrawGizmos();
        if (m_centerRegion >= 1)
        {
            return;
        }

        Gizmos.matrix = this.transform.localToWorldMatrix;
        Gizmos.color = m_edgeColor;
        Collider[] colliders = gameObject.GetComponents<Collider>();
        Collider collider = colliders.Length > 0 ? colliders[0] : null;

        switch (m_shape)
        {
            case TriggerShape.Box:
            {
                float remainingSpace = (1 - m_centerRegion) * 0.5f;
                BoxCollider box = collider as BoxCollider;
                if (box != null)
                {
                    // In local space the box spans -0.5 to 0.5. With remainingSpace 0.2, each
                    // strip is 0.2 wide and centered at ±0.4, so it covers 0.3 to 0.5 on its side.
                    Vector3 newSize = new Vector3(remainingSpace, 1, 1);
                    Vector3 leftSide = new Vector3(-((1 - remainingSpace) * 0.5f), 0, 0);
                    Vector3 rightSide = new Vector3((1 - remainingSpace) * 0.5f, 0, 0);
                    Gizmos.DrawCube(leftSide, newSize);
                    Gizmos.DrawCube(rightSide, newSize);
                }
                break;
            }
        }

        // Reset so that later gizmos aren't drawn in this trigger's local space.
        Gizmos.matrix = Matrix4x4.identity;
        return;
    }
}
