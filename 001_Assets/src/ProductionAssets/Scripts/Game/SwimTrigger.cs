using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The SwimTrigger is suclassed from TriggerBase and supplies the IsInside property 
/// and the OnTriggerEnter function signature.  To utilize this trigger, attach the SwimTrigger
/// script to the same GameObject that holds the BoxCollider.  Mark the BoxCollider IsTrigger parameter.
/// </summary>
public class SwimTrigger : TriggerBase
{
	public Transform m_waterSurface;
	public bool m_useGerstnerWater;
	public GameObject m_gerstnerWater;
	public bool m_disableFurOnSwim;
	public bool m_drowningOnly;
	public float m_waterWaveOffset = -0.45f;
	public List<Transform> m_egressPoints = new List<Transform>();
	public List<Transform> m_panicPoints = new List<Transform>();

	// Called from the editor script -- the GameObject param is an instance in the scene.  
	// We need to instantiate a new gameobject to represent the trigger volume we will have on the terrain.
	public override void SetupNewTrigger()
	{
		base.SetupNewTrigger();

		GameObject surface = new GameObject("WaterLevel");
		surface.transform.parent = transform;
		surface.transform.localPosition = Vector3.zero;
		m_waterSurface = surface.transform;
	}

	protected override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);

		// Runs before the skipped-actor return because it only acts when m_skippedActor is set, so
		// untracked bolas landing in water are still handled.
		ApplyTriggerToRigidBodies(other);

		if(m_skippedActor)
		{
			return;
		}

		ApplyTriggerToBuoyantObjects(m_currentTriggeringObj.gameObject);
		ApplyTriggerToCharacters(m_currentTriggeringObj.gameObject, true);
	}

	protected override void OnTriggerStay(Collider other)
	{
		base.OnTriggerStay(other);

		if(m_skippedActor)
		{
			return;
		}

		CharacterAnimBase targetAnim = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();

		if(targetAnim != null && m_waterSurface != null)
		{
			// Stay frames re-run the entry path only for characters not yet swimming, about to
			// swim or in ledge states, with onEnter false so velocities are kept.
			if (!targetAnim.WillSwim && !targetAnim.IsSwimming && !targetAnim.IsInLedgeStates()) {
                ApplyTriggerToCharacters(m_currentTriggeringObj.gameObject, false);
            }
			// Refreshed every stay frame so a Gerstner wave height follows the character's
			// position.
			targetAnim.WaterLevelElevation = GetWaterLevel();
		}
	}

	protected override void OnTriggerExit(Collider other)
	{
		base.OnTriggerExit(other);

		if(m_skippedActor)
		{
			return;
		}

		CharacterAnimBase targetAnim = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();

		if(targetAnim != null && targetAnim.m_usesGroundConditions)
		{
			targetAnim.SetAnimFloat("GroundCondition", 0.0f);
		}
	}

	// Move rigidbodies that flow into the swim trigger into it.
	private void ApplyTriggerToRigidBodies(Collider other)
	{
		Rigidbody maybeBola = other.GetComponent<Rigidbody>();
		if(maybeBola != null && m_skippedActor)
		{
			BolaProjectile bProj = other.GetComponent<BolaProjectile>();

			if(bProj != null)
			{
				bProj.OnCollisionEnter(null);
				maybeBola.useGravity = false;

				if(maybeBola.isKinematic)
				{
					maybeBola.isKinematic = false;
				}

				// Example: a bola moving at 9 m/s is slowed to 3 m/s.
				maybeBola.velocity = maybeBola.velocity/3.0f;

				Rigidbody[] componentRbModels = other.GetComponentsInChildren<Rigidbody>();

				foreach(Rigidbody rb in componentRbModels)
				{
					if(rb.isKinematic)
					{
						rb.isKinematic = false;
					}

					// This divides the already reduced velocity, so with the bola at 3 m/s each
					// child gets 1 m/s.
					rb.velocity = maybeBola.velocity/3.0f;
					rb.useGravity = false;
				}
			}
		}
	}

	// Apply the water level to the buoyant object.
	private void ApplyTriggerToBuoyantObjects(GameObject t)
	{
		BuoyantObject bo = t.GetComponent<BuoyantObject>();

		if(bo != null)
		{
			// Requires m_waterSurface to be assigned; it is not checked here.
			bo.WaterLevel = m_waterSurface.position.y;
		}
	}

	// Apply the water moving triggers to the character.
	private void ApplyTriggerToCharacters(GameObject t, bool onEnter)
	{
		CharacterAnimBase targetAnim = t.GetComponent<CharacterAnimBase>();

		if(targetAnim != null)
        {
            // Returns before registering this trigger, so characters in these states are left
            // untouched.
            if (targetAnim.IsLedgeLanding || targetAnim.IsDangling || targetAnim.IsOnABoat || targetAnim.InfluencedByBoat.InCenter) {
                return;
            }
			
			if(m_drowningOnly)
			{
				targetAnim.ActiveDrownTrigger = this;
			}
			else
			{
				targetAnim.ActiveSwimTrigger = this;
			}

			// Parented characters still register the trigger but get no knockback reset, velocity
			// clear or swim transition.
			if(targetAnim.CharController.IsParented)
			{
				return;
            }

            targetAnim.SetAnimFlag("KnockbackBkwd", false);
            targetAnim.SetAnimFlag("KnockbackFwd", false);

			if(onEnter)
			{
				// Only on entry, so velocity from before entering is dropped once rather than
				// every stay frame.
				targetAnim.CharController.DesiredVerticalVelocity = 0.0f;

				// clear out any external stuff.
				VelocityAggregate velocities = targetAnim.GetComponent<VelocityAggregate>();

				if(velocities != null)
				{
					velocities.ClearVelocity();
				}
			}

			if(m_waterSurface != null)
			{
				if(m_drowningOnly)
				{
					targetAnim.Drown(GetWaterLevel());
				}
				else
				{
					targetAnim.OnSwimTransition(true, GetWaterLevel(), m_disableFurOnSwim);
				}
			}
		}
	}

	// reset
	void Reset()
	{
		// Unity calls Reset when the component is added or reset in the editor.
		m_shape = TriggerBase.TriggerShape.Box;
		m_triggerColor = new Color(0.3f, 0.15f, 0.65f, 0.4f);
		m_trackActors = true;      // track actors by default
	}

	float GetWaterLevel()
	{
		if(m_useGerstnerWater && m_gerstnerWater != null)
		{
			// Samples the wave at the character's x and z but at the surface height. Example: wave
			// y of 2.0 with the default offset gives 1.55.
			Vector3 WaterReferencePoint = m_currentTriggeringObj.position;
			WaterReferencePoint.y = m_waterSurface.position.y;

			Vector3 WaveOffset = GerstnerWaveFloater.GetWaveAtPosition(WaterReferencePoint, m_gerstnerWater);

			return WaveOffset.y + m_waterWaveOffset;
		}

		// Flat water uses the surface height, which needs m_waterSurface assigned.
		return m_waterSurface.position.y;
	}
}
