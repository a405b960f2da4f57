/*
 * Tracks which boat's influence trigger a character is inside and whether it is in the middle or
 * at the ends of that trigger. On each trigger stay, BoatInfluenceTrigger writes into the
 * character's InfluencedByBoat, using the capsule centre to pick the centre or side section, and
 * it clears the value on exit. BoatInfluence answers Active, InCenter and InSides from that stored
 * state, and the trigger's gizmo shades the side sections.
 */
using UnityEngine;


/// <summary>
/// A null boat means no influence, and then InCenter and InSides are both false; otherwise exactly
/// one of them is true.
/// </summary>
public class BoatInfluence
{
    Boat m_boat;
    bool m_inCenter = false;
    
    public void Set(Boat b, bool c)
    {
        m_boat = b;
        m_inCenter = c;
    }

    public void Clear()
    {
        m_boat = null;
        m_inCenter = false;
    }

    public bool InCenter { get { return (Active && m_inCenter == true); } }
    public bool InSides { get { return (Active && m_inCenter == false); } }

    public bool Active { get { return m_boat != null; } }
    public Boat TheBoat { get { return m_boat; } }
}

/// <summary>
/// Established a boat "influence" trigger, which basically sets the character controllers up to be able to 
/// handle certain environmental obstructions and issues surrounding boats.  The first main one is the boat
/// terrain steepness triggers.
/// </summary>
public class BoatInfluenceTrigger : TriggerBase
{
    [SerializeField]
    Color m_edgeColor;
    [SerializeField]
    Boat m_boat;
    /// <summary>
    /// Fraction of the trigger's traversal that counts as centre; the rest is split evenly between
    /// the two ends.
    /// </summary>
    [SerializeField]
    float m_centerRegion = 0.8f;

    void Reset()
    {
        m_shape = TriggerShape.Box;
        m_triggerColor = new Color(0.5f, 0.3f, 0.2f, 0.2f);
        m_edgeColor = new Color(0.3f, 0.2f, 0.05f, 0.2f);
    }

    protected override void OnTriggerStay(Collider other)
    {
        base.OnTriggerStay(other);

        if (m_skippedActor == true)
            return;

        CharacterAnimBase animator = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
        if (animator != null)
        {
            // Recomputed on every stay, so moving along the boat switches the character between
            // centre and sides.
            bool inCenter = IsObjectInCenterSection(animator.CharacterCapsuleCenterPoint);

            animator.InfluencedByBoat.Set(m_boat, inCenter);
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);

        if (m_skippedActor == true)
            return;

        CharacterAnimBase animator = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
        if (animator != null)
        {
            animator.InfluencedByBoat.Clear();
        }
    }

    public bool IsObjectInCenterSection(Vector3 point)
    {
        // Only the point's x is passed to GetTraversalPercentage. With the default 0.8, halfSides
        // is 0.1, so a point is central when its fraction lies strictly between 0.1 and 0.9.
        float halfSides = (1.0f - m_centerRegion) * 0.5f;
        float traversalPerc = GetTraversalPercentage(point.x);
        return (traversalPerc > halfSides) && (traversalPerc < (1.0f - halfSides));

    }

    /// <summary>
    /// Shades the two end sections in the trigger's local space. With 0.8, each cube is 0.1 wide
    /// and centred at ±0.45, covering the outer tenth at each end of a unit box. Nothing is drawn
    /// when the centre fills the trigger, and the matrix is reset afterwards so later gizmos draw
    /// in world space.
    /// </summary>
    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        if (m_centerRegion >= 1.0f)
            return;

        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = m_edgeColor;

        Collider[] colls = gameObject.GetComponents<Collider>();
        Collider triggerColl = colls.Length > 0 ? colls[0] : null;

        switch (m_shape)
        {
            case TriggerShape.Box:
                float halfSides = (1.0f - m_centerRegion) * 0.5f;

                BoxCollider boxColl = triggerColl as BoxCollider;
                if (boxColl != null)
                {
                    Vector3 boxSize = new Vector3(halfSides, 1.0f, 1.0f);
                    Vector3 startCenter = new Vector3(-(1.0f - halfSides) * 0.5f, 0.0f, 0.0f);
                    Vector3 endCenter = new Vector3((1.0f - halfSides) * 0.5f, 0.0f, 0.0f);

                    Gizmos.DrawCube(startCenter, boxSize);
                    Gizmos.DrawCube(endCenter, boxSize);
                }
                break;
            default:
                break;
        }

        Gizmos.matrix = Matrix4x4.identity;
    }
}
