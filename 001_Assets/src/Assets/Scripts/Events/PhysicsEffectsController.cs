/*
 * Plays surface effects for this object's physics contacts. On each new collision it plays a
 * one-shot effect from the collision table and starts a friction effect from the friction table.
 * It keeps at most one friction EffectController per touching collider in m_frictionEffects. While
 * contact lasts, OnCollisionStay moves that effect to the averaged contact, and FixedUpdate sets
 * every friction effect's intensity from VelocityAggregate's smoothed speed. On exit the effect is
 * removed and faded. The physics callbacks read the Transform and VelocityAggregate that OnEnable
 * caches and OnDisable clears.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MIVIRO
{
	[RequireComponent(typeof(Transform))]
	[RequireComponent(typeof(VelocityAggregate))]
	public class PhysicsEffectsController : EventEffectsController
	{
		/// <summary>
		/// This class is mutable so that GetAverageContact can accumulate positions and normals
		/// into the first contact in place.
		/// </summary>
		private class Contact
		{
			public Collider ThisCollider { get; set; }
			public Collider ThatCollider { get; set; }
			public Vector3 Position { get; set; }
			public Vector3 Normal { get; set; }

			public Contact() : this(null, null, Vector3.zero, Vector3.zero) { /* Intentionally Left Blank */ }
			public Contact(Collider thisCollider, Collider thatCollider, Vector3 position, Vector3 normal)
			{
				ThisCollider = thisCollider;
				ThatCollider = thatCollider;
				Position = position;
				Normal = normal;
			}

			public static Contact FromContactPoint(ContactPoint contactPoint)
			{
				return new Contact(contactPoint.thisCollider, contactPoint.otherCollider,
					contactPoint.point, contactPoint.normal);
			}
		}

		[SerializeField]
		private SurfaceEffectTable m_collisionSurfaceEffectTable;
		[SerializeField]
		private SurfaceEffectTable m_frictionSurfaceEffectTable;
		/// <summary>
		/// This is the speed at which friction intensity reaches 1. At the default of 1, a smoothed
		/// speed of 0.5 gives intensity 0.5, and any speed above 1 gives 1.
		/// </summary>
		[SerializeField, Range(0.1f, 50f)]
		private float m_frictionMaxSpeedHint = 1f;

		private Transform m_observedTransform;
		private VelocityAggregate m_observedVelocityAggregate;
		private Dictionary<Collider, EffectController> m_frictionEffects;

		/// <summary>
		/// These properties give subclasses read-only access to the state, while the setters stay
		/// private.
		/// </summary>
		protected Transform ObservedTransform
		{
			get { return m_observedTransform; }
			private set { m_observedTransform = value; }
		}

		protected VelocityAggregate ObservedVelocityAggregate
		{
			get { return m_observedVelocityAggregate; }
			private set { m_observedVelocityAggregate = value; }
		}

		protected SurfaceEffectTable CollisionSurfaceEffectTable
		{
			get { return m_collisionSurfaceEffectTable; }
			private set { m_collisionSurfaceEffectTable = value; }
		}

		protected SurfaceEffectTable FrictionSurfaceEffectTable
		{
			get { return m_frictionSurfaceEffectTable; }
			private set { m_frictionSurfaceEffectTable = value; }
		}

		protected Dictionary<Collider, EffectController> FrictionEffects
		{
			get { return m_frictionEffects; }
			private set { m_frictionEffects = value; }
		}

		#region MonoBehaviour Messages

		protected void Awake()
		{
			DebugTools.Assert(m_collisionSurfaceEffectTable != null, "PhysicsEffectsController.m_collisionSurfaceEffectTable is null!");
			DebugTools.Assert(m_frictionSurfaceEffectTable != null, "PhysicsEffectsController.m_frictionSurfaceEffectTable is null!");

			m_frictionEffects = new Dictionary<Collider, EffectController>();
		}

		protected virtual void OnEnable()
		{
			m_observedTransform = gameObject.GetComponent<Transform>();
			m_observedVelocityAggregate = gameObject.GetComponent<VelocityAggregate>();
		}

		protected virtual void OnDisable()
		{
			m_observedVelocityAggregate = null;
			m_observedTransform = null;
		}

		protected virtual void OnDestroy()
		{
			RemoveNullPairs(m_frictionEffects);

			foreach (var kvp in m_frictionEffects)
			{
				// Each remaining effect is faded rather than destroyed, so already emitted
				// particles can finish after this object is gone.
				kvp.Value.FadeAway(0f);
			}
			m_frictionEffects.Clear();
			m_frictionEffects = null;
		}

		protected virtual void FixedUpdate()
		{
			// Remove null Pairs to avoid attempting intensity changes on destroyed objects.
			RemoveNullPairs(m_frictionEffects);

			var observedVelocity = m_observedVelocityAggregate.GetSmoothedVelocity().magnitude;
			var intensity = Mathf.Clamp(observedVelocity / m_frictionMaxSpeedHint, 0f, 1f);
			// All friction effects share one intensity, taken from this object's speed rather than
			// from each contact.
			foreach (var kvp in m_frictionEffects)
			{
				kvp.Value.Intensity = intensity;
			}
		}

		protected virtual void OnCollisionEnter(Collision collision)
		{			
			var contact = GetAverageContact(collision.contacts);
			var normal = -contact.Normal;
			// Uses transform.up when transform.forward equals the ray direction, so the up passed
			// to TrySurfaceEffect is never that direction itself.
			var up = (m_observedTransform.forward == normal) ? m_observedTransform.up : m_observedTransform.forward;
			// The ray starts 0.5 units along the averaged normal and is cast against it. With
			// TrySurfaceEffect's 1 unit reach, the contact point lies at the ray's midpoint.
			var position = contact.Position + 0.5f * contact.Normal;

			// Play traditional collision sound
			TrySurfaceEffect(position, normal, up, m_collisionSurfaceEffectTable);

			// Play friction effect, and store appropriately.
			if (m_frictionEffects.ContainsKey(collision.collider))
			{
				// A friction effect is already registered for this Collider.
				return;
			}
			else
			{
				// One friction Effect is stored per Collider.
				var frictionEffect = TrySurfaceEffect(position, normal, up, m_frictionSurfaceEffectTable);
				if (frictionEffect != null)
				{
					// Nothing is stored when no effect could be played, so the next collision
					// enter tries again.
					m_frictionEffects[contact.ThatCollider] = frictionEffect;
				}
			}
		}

		protected virtual void OnCollisionStay(Collision collision)
		{
			// Update the friction sound position (intensity is updated during FixedUpdate()).
			if (m_frictionEffects.ContainsKey(collision.collider))
			{
				// An effect destroyed elsewhere leaves its key behind, so the stale record is
				// dropped here.
				if (m_frictionEffects[collision.collider] == null)
				{
					Logging.LogWarningInEditor("PhysicsEffectsController.OnCollisionStay - the friction effect shared between GameObject["
						+ gameObject.name + "] and GameObject[" + collision.collider.gameObject.name +
						"] has gone null! Clearing the record...");
					m_frictionEffects.Remove(collision.collider);
				}
				else if (collision.contacts.Length > 0)
				{
					var contact = GetAverageContact(collision.contacts);
					var frictionEffect = m_frictionEffects[collision.collider];
					frictionEffect.gameObject.transform.position = contact.Position;
					// Keeps the effect's current forward and turns its up toward the contact
					// normal.
					frictionEffect.gameObject.transform.rotation = Quaternion.LookRotation(
						frictionEffect.gameObject.transform.forward,
						contact.Normal);
				}
				else
				{
					Logging.LogWarningInEditor("PhysicsEffectsController.OnCollisionStay - collision.contacts.Length is 0! Cannot update friction effect position.");
				}
			}
		}

		protected virtual void OnCollisionExit(Collision collision)
		{
			// Remove and destroy the friction sound.
			if (m_frictionEffects.ContainsKey(collision.collider))
			{
				if (m_frictionEffects[collision.collider] == null)
				{
					Logging.LogWarningInEditor("PhysicsEffectsController.OnCollisionExit - the friction effect shared between GameObject["
						+ gameObject.name + "] and GameObject[" + collision.collider.gameObject.name +
						"] has gone null! Clearing the record...");
					m_frictionEffects.Remove(collision.collider);
				}
				else
				{
					var frictionEffect = m_frictionEffects[collision.collider];
					// The entry is removed before FadeAway, which zeroes intensity and lets
					// emitted particles finish, so that FixedUpdate cannot raise the intensity
					// again.
					m_frictionEffects.Remove(collision.collider);
					frictionEffect.FadeAway(0f);
				}
			}
		}
		#endregion

		private static Contact GetAverageContact(ContactPoint[] contactPoints)
		{
			// Requires at least one contact point, and the colliders come from the first point
			// only. Positions are averaged and normals are summed then normalized: points at
			// (0,0,0) and (2,0,0) with upward normals give (1,0,0) facing up.
			var result = Contact.FromContactPoint(contactPoints[0]);
			for (int i = 1; i < contactPoints.Length; i++)
			{
				var contactPoint = contactPoints[i];
				result.Position += contactPoint.point;
				result.Normal += contactPoint.normal;
			}
			result.Position /= contactPoints.Length;
			result.Normal = Vector3.Normalize(result.Normal);
			return result;
		}

		private static void RemoveNullPairs(Dictionary<Collider, EffectController> dictionary)
		{
			// Keys are collected first because the dictionary cannot change during foreach. An
			// entry whose collider is gone but whose effect still exists has that effect faded
			// before removal.
			var nullPairs = new List<Collider>();
			foreach (var kvp in dictionary)
			{
				if (kvp.Key == null || kvp.Value == null)
				{
					nullPairs.Add(kvp.Key);
				}
			}

			for (int i = 0; i < nullPairs.Count; ++i)
			{
				var key = nullPairs[i];
				if (dictionary[key] != null)
				{
					dictionary[key].FadeAway(0f);
					dictionary[key] = null;
				}
				dictionary.Remove(key);
			}
		}

		protected virtual void OnPreCache()
		{
			RemoveNullPairs(m_frictionEffects);
			foreach (var kvp in m_frictionEffects)
			{
				// Destroys every friction effect at once. OnPostCache recreates nothing, so
				// friction effects return only on later collision enters.
				DestroyImmediate(kvp.Value.gameObject);
			}
			m_frictionEffects.Clear();
		}

		protected virtual void OnPostCache()
		{
			/* Intentionally Left Blank */
		}
	}
}
