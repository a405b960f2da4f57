using UnityEngine;

/// <summary>
/// Detects a character that has sunk below the ground under it by comparing its height with
/// downward raycasts.
/// </summary>
public class SafetyNet : MonoBehaviour
{
    ActorController m_charCtrl;
    VelocityAggregate m_velocity;

    float m_belowGroundThreshold;

    public float m_rayCastHeight = 100.0f;

    // distance between collision points that should be considered as separate surfaces
    public float m_groupingThreshold = 1.0f;
	
	// Use this for initialization
	void Start()
	{
        m_charCtrl = GetComponent<ActorController>();
        m_velocity = GetComponent<VelocityAggregate>();

        if (m_charCtrl == null)
		{
			return;
		}
		
        if( m_charCtrl.AxisDirection == MathUtils.AxisDirection.Y_Axis )
		{
            // Example: a collider 2 units high gives 1 here, and 3 after the tripling below.
            m_belowGroundThreshold = m_charCtrl.GetActualColliderHeight() * 0.5f;
		}
		else
		{
            // Example: a height of 2 with a 30 degree slope limit gives 1, then 3 after tripling.
            m_belowGroundThreshold = m_charCtrl.height * Mathf.Sin(m_charCtrl.m_slopeLimit * Mathf.Deg2Rad);
		}

        m_belowGroundThreshold *= 3.0f;
	}

    bool LookForMinTerrainViolations(ref float bestElev)
    {
        // align the ray origin to the center-top of our collider, and send it upwards by RayHeight    
        Vector3 rayOrigin = m_charCtrl.CapsuleCenterPoint + Vector3.up * m_rayCastHeight;
        // The ray starts m_rayCastHeight above the capsule centre and runs twice that length, so
        // it reaches as far below the centre as above it.
        RaycastHit[] hits = Physics.RaycastAll(rayOrigin, Vector3.down, m_rayCastHeight * 2, m_charCtrl.CollisionMask);
            
        // no hit is fine, since the ray begin way high up, so there will be some earthy-terrain above and below
        if( hits.Length == 0 ) 
        {
            return false;
        }
        // okay so we've got a pool of surfaces we're intersecting, we take the lowest of them as the "ground truth"
        float lowestHit = GetLowestHit(hits);

        // character has dropped to or below the ground surface, because whatever
        if (transform.position.y < lowestHit - m_belowGroundThreshold)
        {
            // raycast the same distance away from the LEADING edge of our body as that of the trailing
            // (the element under the centre is too accurate, because it doesn't take into account the character's deeper point)
            rayOrigin = m_charCtrl.LeadingCapsuleRay.origin + Vector3.up * m_rayCastHeight;
            RaycastHit[] leadingHits = Physics.RaycastAll(rayOrigin, Vector3.down, m_rayCastHeight * 2, m_charCtrl.CollisionMask);

            rayOrigin = m_charCtrl.TrailingCapsuleRay.origin + Vector3.up * m_rayCastHeight;
           RaycastHit[] trailingHits = Physics.RaycastAll(rayOrigin, Vector3.down, m_rayCastHeight * 2, m_charCtrl.CollisionMask);
           
            // If either edge ray hits nothing, no violation is reported.
            if (leadingHits.Length == 0 || trailingHits.Length == 0 )
            {
                return false;
            }

            // pick out the minimum dist (furthest away below us) of the axis-points
            float lowestLeading = GetLowestHit(leadingHits);
            float lowestTrailing = GetLowestHit(trailingHits);

            // if we're not meaningfully below the leading or trailing axis points, the collision test with the player's collider probably failed for some other reason, pass test
            if (transform.position.y > lowestLeading - m_belowGroundThreshold ||
                transform.position.y > lowestTrailing - m_belowGroundThreshold )
            {
                // Both edge rays must show the character sunk past the threshold, or no violation
                // is reported.
                return false;
            }

            // Example: with lowestHit 0, leading 2, trailing 0.5 and m_groupingThreshold 1, only
            // the leading difference counts, so bestElev becomes 0.5.
            bestElev = 0;
            // are the axes close enough to be considered on the same surface?
            bool downhilDifference = (lowestLeading - lowestHit) > m_groupingThreshold;
            bool uphillDifference = (lowestTrailing - lowestHit) > m_groupingThreshold;

            if (downhilDifference && uphillDifference)
            {
                // we're between two different surfaces, just use the true surface elevation
                bestElev = lowestHit;
            }
            else if (downhilDifference)
            {
                // there's something below us and to the left, but the centroid is on the same side as the right-most ray, use the decal elevation
                bestElev = Mathf.Max(lowestTrailing, lowestHit);
            }
            else if (uphillDifference)
            {
                // join left with centroid
                bestElev = Mathf.Max(lowestLeading, lowestHit);
            }
            else
            {
                // all same elevationally
                bestElev = Mathf.Max( lowestHit, Mathf.Max( lowestLeading, lowestTrailing ) );
            }

            return true;

        }
        return false;
    }

    float GetLowestHit(RaycastHit[] hits)
    {
		// Starting at float.MaxValue means an empty array returns MaxValue. Callers check for no
		// hits first.
		float lowestHit = float.MaxValue;
		for(int i = 0; i < hits.Length; i++)
		{
			if(hits[i].point.y < lowestHit)
			{
				lowestHit = hits[i].point.y;
			}
		}
		
		return lowestHit;
    }

    void FixByTeleporting(float teleportElev)
    {
        // snap our position to the found elevation
        Vector3 newPos = transform.position;
        // Places the character two skin radii above the found surface, e.g. an elevation of 5 with
        // a radius of 0.1 gives 5.2.
        newPos.y = teleportElev + m_charCtrl.SkinRadius * 2.0f;
        transform.position = newPos;

        // zero our verticals
        m_charCtrl.DesiredVerticalVelocity = 0.0f;
        if (m_velocity != null)
        {
            m_velocity.ClearVelocity();
        }
    }

	// Update is called once per frame
	void Update () 
	{
		if(m_charCtrl == null)
		{
			return;
		}
		
		if(GamestateManager.HasInstance() == false)
		{
			return;
		}
		
		// Checks run only while the character uses gravity and is not bypassed, and only once
		// GamestateManager exists.
		if( m_charCtrl.UseGravity && !m_charCtrl.Bypass ) 
		{
            float teleportTargetElevation = 0f;
            if (LookForMinTerrainViolations(ref teleportTargetElevation))
            {
            }
		}
	}
}
