using System;                   // ArgumentNullException
using UnityEngine;

/* Centralized effects system for the Ecolibrium game.
 * The Effect Source script tells an effect to start playing from this
 * GameObject.  If a GameObject should be continuously making a certain
 * effect, use this component.  If an effect should be activated once
 * and then abandoned (such as particles spawning where a GameObject
 * just left), do not use this component.  Other scripts can stop the
 * effect.  A GameObject can have any number of Effect Source
 * scripts, each with its own effect.
 * It is assumed that this component will be used to keep a particular
 * Effect playing during the full lifecycle of this GameObject. It can 
 * also be used to stop playing on certain events.
 */

namespace MIVIRO
{
    /// <summary>
    /// Tells an effect to start playing from this GameObject
    /// If a GameObject should be continuously making a certain
    /// effect, use this component. If an effect should be activated once
    /// and then abandoned (such as particles spawning where a GameObject
    /// just left), do not use this component. Other scripts can stop the
    /// effect. A GameObject can have any number of Effect Source
    /// scripts, each with its own effect.
    /// </summary>
    public class EffectSource : MonoBehaviour
    {
        /// <summary>
        /// True only while a controller reference is held. That reference is cleared by Stop and by
        /// OnPreCache.
        /// </summary>
        public bool IsPlaying
        {
            get { return m_effectController != null; }
        }

        /// <summary>
        /// Reference to the Base Effect.
        /// The Effect that will be played at game start.
        /// </summary>
        [SerializeField]
        private Effect m_effect;

        /// <summary>
        /// Set to true by default in inspector,
        /// the effect will play on GameObject spawn
        /// by default
        /// </summary>
        [SerializeField]
        private bool m_playOnEnable = true;
        /// <summary>
        /// Set to true by default in inspector,
        /// the effect will stop on GameObject hide
        /// by default
        /// </summary>
        [SerializeField]
        private bool m_stopOnDisable = true;

        /// <summary>
        /// Cache Transform of owning GameObject.
        /// Used to position and orient the Effect
        /// </summary>
        private Transform m_observedTransform;
        /// <summary>
        /// Cache reference to the currently playing effect
        /// </summary>
        private EffectController m_effectController;
        /// <summary>
        /// True if Start() has been called
        /// </summary>
        private bool m_hasStarted;
        /// <summary>
        /// Set to true during "CacheUp" if this object
        /// was playing an effect. Used to restart
        /// the Effect in "CacheDown"
        /// </summary>
        private bool m_wasPlaying;

        /// <summary>
        /// Play the effect immediately if desired
        /// </summary>
        public void Play()
        {
            // Fails loudly if no effect is assigned, rather than returning without playing.
            if(m_effect == null)
                throw new ArgumentNullException("m_effect");

            // Stops any earlier instance, so that repeated Play calls never leave more than one
            // effect alive.
            Stop();
            // The cached transform is only set between OnEnable and OnDisable, so Play needs this
            // component enabled.
            m_effectController = m_effect.Play(m_observedTransform, m_observedTransform.position, m_observedTransform.rotation);
        }

        /// <summary>
        /// Stops the currently running effect
        /// </summary>
        public void Stop()
        {
            if(IsPlaying)
            {
                // Stopping returns the effect to the pool immediately, without a fade.
                ObjectPoolController.Destroy(m_effectController.gameObject);
                m_effectController = null;
            }
        }

        /// <summary>
        /// Called when the Game Object is enabled. Caches the
        /// Transform and plays the effect once started
        /// </summary>
        private void OnEnable()
        {
            m_observedTransform = gameObject.GetComponent<Transform>();
            // On the first enable Start has not run yet, so playing is left to Start. Later
            // enables play at once.
            if(m_playOnEnable && m_hasStarted)
            {
                Play();
            }
        }

        /// <summary>
        /// Sets the value of m_hasStarted
        /// to true and calls OnEnable if
        /// m_playOnEnable is true
        /// </summary>
        private void Start()
        {
            if(m_playOnEnable)
            {
                // m_hasStarted is only set when m_playOnEnable is true. With it false, the effect
                // never auto-plays and only an explicit Play starts it.
                m_hasStarted = true;
                OnEnable();
            }
        }

        /// <summary>
        /// Called when the GameObject is hidden, stops
        /// the Effect based upon settings
        /// </summary>
        private void OnDisable()
        {
            if(m_stopOnDisable)
            {
                Stop();
            }
            // Cleared even when the effect keeps running, because the transform is cached again on
            // the next enable.
            m_observedTransform = null;
        }

        /// <summary>
        /// Destroy the currently running effect
        /// and set the m_wasPlaying flag if
        /// IsPlaying is true
        /// </summary>
        private void OnPreCache()
        {
            if(IsPlaying)
            {
                // Destroyed immediately rather than through the pool. The flag records that
                // OnPostCache must restart the effect.
                DestroyImmediate(m_effectController.gameObject);
                m_effectController = null;
                m_wasPlaying = true;
            }
        }

        /// <summary>
        /// Restart the saved effect, if the Game Object
        /// was playing an effect the frame before
        /// cache up
        /// </summary>
        private void OnPostCache()
        {
            // Restarts only if an effect was playing at OnPreCache. The flag is reset so the
            // restart happens once.
            if(m_wasPlaying)
            {
                Play();
                m_wasPlaying = false;
            }
        }
    } // end class EffectSource
} // end namespace MIVIRO
