using System.Collections.Generic;    // Dictionary
using UnityEngine;

/* Centralized effects system for the Ecolibrium game.
 * Defines an Effect, which is just a collection of particle systems and decals.
 * Others scripts cause effects to play, and they define how to alter them.
 * Audition the effect to choose different particle systems for variation.
 */

namespace MIVIRO
{
    /// <summary>
    /// Effect asset. Each Play builds a new instance, and the caller receives its controller.
    /// </summary>
    public class Effect : ScriptableObject
    {
        /// <summary>
        /// Identifier of the Audio Item to play if any
        /// </summary>
        [SerializeField]
        private string m_audioItemId;
        /// <summary>
        /// Effect Particle System Bank
        /// </summary>
        [SerializeField]
        private ParticleSystemBank m_particleSystemBank;
        /// <summary>
        /// Effect Decal Bank
        /// </summary>
        [SerializeField]
        private DecalBank m_decalBank;
        /// <summary>
        /// Effect Controller Prefab.  NOTE that when this is in use,
        /// the fields m_particleSystemBank and m_decalBank
        /// are ignored
        /// </summary>
        [SerializeField]
        private EffectController m_effectControllerPf;
		
        /// <summary>
        /// Plays the effect at a neutral orientation
        /// </summary>
        public EffectController Play()
        {
            // A null parent leaves the container at the scene root, at the world origin.
            return Play(null, Vector3.zero, Quaternion.identity);
        }
		
        /// <summary>
        /// Plays the effect with specified Transform parent,
        /// position, and rotation
        /// </summary>
        /// <param name="parent">Transform parent of the effect controller</param>
        /// <param name="position">World coordinates of the effect</param>
        /// <param name="rotation">Orientation of the effect</param>
        public EffectController Play(Transform parent, Vector3 position, Quaternion rotation)
        {
            // When a controller prefab is set it takes precedence, and the banks and the rest of
            // this method are skipped.
            if(m_effectControllerPf != null)
            {
                return PlayExperimental(parent, position, rotation);
            }
            
            // prefered default implementation

            EffectController result = null;
            
            // create a container effect object parented to the given transform
            GameObject goContainer = new GameObject("Effect (" + name + ")");
            goContainer.transform.position = position;
            goContainer.transform.rotation = rotation;
            // Assigning parent keeps the world pose, so the container stays at the given world
            // position and rotation.
            goContainer.transform.parent = parent;

            // play a particle system and intantiate it as a child of the effect controller
            ParticleSystem particleSystem = m_particleSystemBank != null ? m_particleSystemBank.SelectNext() : null;
            GameObject decal = m_decalBank != null ? m_decalBank.SelectNext() : null;

            // Either bank may be missing or return null. The container and its controller are
            // still created and returned.
            if (particleSystem != null)
            {
                GameObject particleSystemGo = ((ParticleSystem)Instantiate(particleSystem)).gameObject;
                // The prefab's local offsets are read before reparenting and written back
                // afterwards, so they become offsets from the container rather than from the
                // world.
                Vector3 localPosition = particleSystemGo.transform.localPosition;
                Quaternion localRotation = particleSystemGo.transform.localRotation;

                particleSystemGo.transform.parent = goContainer.transform;
                particleSystemGo.transform.localPosition = localPosition;
                particleSystemGo.transform.localRotation = localRotation;
            }

            if (decal != null)
            {
                GameObject decalGo = (GameObject)Instantiate(decal);
                Vector3 localPosition2 = decalGo.transform.localPosition;
                Quaternion localRotation2 = decalGo.transform.localRotation;

                decalGo.transform.parent = goContainer.transform;
                decalGo.transform.localPosition = localPosition2;
                decalGo.transform.localRotation = localRotation2;
            }

            // Audio is attached to the container so it follows the effect.
            if(m_audioItemId != string.Empty)
            {
                AudioController.Play(m_audioItemId, goContainer.transform);
            }

            // The EffectController is added last, after the children and audio are in place.
            result = goContainer.AddComponent<EffectController>();
            return result;
        } // Play

        /// <summary>
        /// Plays the configured effect
        /// </summary>
        /// <returns>Effect Controller Component of the Instantiated Effect</returns>
        public EffectController PlayExperimental(Transform parent, Vector3 position, Quaternion rotation)
        {
            EffectController result = null;
            // The prefab path takes an instance from the pool. Parent is set afterwards and keeps
            // the given world pose. The prefab must carry an EffectController, or the result is
            // null.
            GameObject go = ObjectPoolController.Instantiate(m_effectControllerPf.gameObject, position, rotation);
            go.transform.parent = parent;

            if(m_audioItemId != string.Empty)
            {
                AudioController.Play(m_audioItemId, go.transform);
            }

            result = go.GetComponent<EffectController>();
            return result;
        } // PlayExperimental
    } // end class Effect

} // end namespace MIVIRO
