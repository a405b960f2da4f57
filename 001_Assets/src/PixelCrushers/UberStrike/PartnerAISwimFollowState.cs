using UnityEngine;

public class PartnerAISwimFollowState : PartnerAIState
{
	public PartnerAISwimFollowState( int stateId, GameObject obj ) : base( stateId, obj )
	{
	}
	
	public override void OnEnter( int previousStateID = -1 )
	{
		base.OnEnter( previousStateID );

		// Start as stationary so that we can accelerate before reaching any destination.
		m_partnerAI.StopMoving();
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

        m_partnerAI.CheckTreadLineOfSight();

        // SubmergeIfNeeded does an overlap sphere test so we're trying to avoid it. If line of sight worked, our destination
        // is not in the water, so we don't need to submerge.
		if ( !m_partnerAI.PartnerLeftWater )
		{
			m_partnerAI.SubmergeIfNeeded();
		}

		float targetDist = m_partnerAI.PartnerTrailDistance;
		
		if ( m_partnerAI.ShouldFollowPartner )
		{
			// Moves when the AI must surface or the swim distance exceeds the trail distance.
			// Otherwise it holds still.
			if ( m_partnerAI.NeedToEmergeFromWater || m_partnerAI.SwimDistanceToPartner > targetDist )
			{
				Vector3 targetLocation;

				// Try once to follow the player out of the water.
				if ( m_partnerAI.PartnerLeftWater && m_partnerAI.PartnerWaterEgressPoint != null )
				{
					targetLocation = m_partnerAI.PartnerWaterEgressPoint.position;
				}
				else
				{
					// Aim for player's center
					targetLocation = m_partnerAI.PartnerAnimCtrl.CharacterCapsuleCenterPoint + m_partnerAI.PartnerSwimTrailDirection * targetDist;

					// Move towards surface, if that direction is requested and the target is still submerged.
					if ( m_partnerAI.NeedToEmergeFromWater )
					{
						// Borrows the partner's water level when this AI's own level is NaN or
						// infinite.
						if ( !MathUtils.IsValidAndFiniteFloat( m_animCtrl.WaterLevelElevation ) )
						{
							m_animCtrl.WaterLevelElevation = m_partnerAI.PartnerAnimCtrl.WaterLevelElevation;
						}

						targetLocation.y = m_animCtrl.WaterLevelElevation;
					}

					// Since we're no longer synced with where the player is, as the player tries to escape water,
					// we need to check to see if we're locked up and cannot get to the other side.
					// Don't check the Push point behind us, as this will cause the AI to always go behind us when there
					// isn't a nearby path.								
					if ( Physics.OverlapSphere( targetLocation, m_animCtrl.CharController.radius, PhysicsUtils.IgnoreCharactersMask).Length > 0 )
					{
						// Try switching to the other side of the player.
						targetLocation.x = (m_partnerAI.PartnerAnimCtrl.CharacterCapsuleCenterPoint + m_partnerAI.PartnerSwimTrailDirection * (-targetDist)).x;
					}
				}

				// Nearby waypoints are cached once per request. The flag is cleared so later
				// updates reuse them.
				if (m_partnerAI.ShouldCachePathPoints)
                {
					m_partnerAI.CacheNearbyWaypoints( targetLocation );
					m_partnerAI.ShouldCachePathPoints = false;
                }
                
				// SwimPanic is reset on every update and set again only when a panic point is
				// used.
				m_partnerAI.SwimPanic = false;
				m_partnerAI.MoveToSwimPoint( targetLocation );

				if ( m_partnerAI.NoSwimWaypointPath )
				{
					// We share the WaypointGraph across scene... Find a node we can reach to panic (instaswim) to.

					m_partnerAI.FindClosestReachableWaterPanicPoint();

					// If no panic point is found, the swim target set above stays in place.
					if ( m_partnerAI.WaterPanicPoint != null )
					{
						m_partnerAI.ShouldUpdatePath = true;
						m_partnerAI.MoveToSwimPoint( m_partnerAI.WaterPanicPoint.position );
						m_partnerAI.SwimPanic = true;
					}
                }
			}
			else
			{
				m_partnerAI.StopMoving();
			}
		}
		else
		{
			m_partnerAI.StopMoving();
		}

		// Runs in every branch, including after StopMoving.
		m_partnerAI.UpdateSwimDestination();
	}
}
