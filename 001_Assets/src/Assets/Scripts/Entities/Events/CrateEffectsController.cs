/*
 * Keeps a friction surface effect under a crate while its rigidbody is kinematic. The effect is
 * created through TrySurfaceEffect aimed straight down, and each FixedUpdate moves it to the
 * crate's position and sets its intensity from the smoothed speed. When the kinematic flag
 * changes, the effect is destroyed and recreated only if the body is kinematic again. OnPreCache
 * and OnPostCache destroy it before a caching step and recreate it afterwards under the same
 * condition.
 */
using UnityEngine;
using System;

namespace MIVIRO {
    [RequireComponent(typeof(Transform))]
    [RequireComponent(typeof(VelocityAggregate))]
    [RequireComponent(typeof(Rigidbody))]
    public class CrateEffectsController : EventEffectsController {
        [SerializeField]
        private SurfaceEffectTable m_frictionSurfaceEffectTable;

        /// <summary>
        /// Speed that maps to full friction intensity; the Range attribute keeps inspector values
        /// at or above 0.1, so the division in FixedUpdate has a nonzero divisor.
        /// </summary>
        [SerializeField]
        [Range(0.1f, 50.0f)]
        private float m_frictionMaxSpeedHint = 1.0f;

        [NonSerialized]
        private Transform m_observedTransform;
        [NonSerialized]
        private Rigidbody m_observedRigidbody;
        [NonSerialized]
        private VelocityAggregate m_observedVelocityAggregate;
        /// <summary>
        /// Last kinematic state seen; FixedUpdate compares the live flag against it to detect a
        /// change.
        /// </summary>
        [NonSerialized]
        private bool m_observedRigidbodyWasKinematic;

        [NonSerialized]
        private EffectController m_effectController;

        #region MonobehaviourMessages
        void Awake() {
            if (null == m_frictionSurfaceEffectTable) {
                throw new ArgumentNullException("m_frictionSurfaceEffectTable");
            }

            this.m_observedTransform = this.gameObject.GetComponent<Transform>();
            this.m_observedRigidbody = this.gameObject.GetComponent<Rigidbody>();
            this.m_observedVelocityAggregate = this.gameObject.GetComponent<VelocityAggregate>();
            this.m_observedRigidbodyWasKinematic = m_observedRigidbody.isKinematic;
        }

        void Start() {
            if (this.m_observedRigidbodyWasKinematic) {
                this.CreateKinematicFrictionEffect();
            }
        }

        void FixedUpdate() {
            // For the mobile crates, when is gets torn away from the "parent" (usually the floor)
            //  after it had been pushed e.g. off a ledge, or swung by the hook into a void
            //  it's a Physics Body that goes from kinematic to dynamic state.
            // At that point we need to update our observed rigidbody state, and adjust our effects
            //  appropriately (!was Kinematic: Remove effect; was Kinematic: Only update the position&motion)
            if (this.m_observedRigidbodyWasKinematic != this.m_observedRigidbody.isKinematic) {
                this.m_observedRigidbodyWasKinematic = this.m_observedRigidbody.isKinematic;
                // Effect Friction
                {
                    this.DestroyKinematicFrictionEffect();
                    if (this.m_observedRigidbodyWasKinematic) {
                        this.CreateKinematicFrictionEffect();
                    }
                }
            }

            // Example with hint 1.0: a smoothed speed of 0.4 gives intensity 0.4, and a speed of 3
            // is clamped to 1.
            if (this.m_observedRigidbodyWasKinematic && null != this.m_effectController) {
                this.m_effectController.gameObject.transform.position = this.m_observedTransform.position;
                Vector3 observedSpeed = this.m_observedVelocityAggregate.GetSmoothedVelocity();
                float speed = observedSpeed.magnitude;
                float frictionIntensity = Mathf.Clamp(speed / this.m_frictionMaxSpeedHint, 0.0f, 1.0f);
                this.m_effectController.Intensity = frictionIntensity;
            }
        }

        void OnPreCache() {
            this.DestroyKinematicFrictionEffect();
        }

        void OnPostCache() {
            if (this.m_observedRigidbodyWasKinematic) {
                this.CreateKinematicFrictionEffect();
            }
        }
        #endregion // MonobehaviourMessages

        private void CreateKinematicFrictionEffect() {
            // Down is the surface probe direction and right the up hint; a null result leaves the
            // crate without friction until the next recreation.
            this.m_effectController = this.TrySurfaceEffect(this.m_observedTransform.position, Vector3.down, Vector3.right, m_frictionSurfaceEffectTable);
            if (null != this.m_effectController) {
                // Starts silent, so friction shows only once FixedUpdate measures movement.
                this.m_effectController.Intensity = 0.0f;
            }
        }

        private void DestroyKinematicFrictionEffect() {
            if (null != this.m_effectController) {
                // Destroys the effect's game object at once rather than fading it.
                GameObject.Destroy(this.m_effectController.gameObject);
                this.m_effectController = null;
            }
        }
    }
}
