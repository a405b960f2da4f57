using UnityEngine;

/* RollingHeadEffectsController.cs
 * 
 * The Rolling Head Effects Controller handles the effect bank
 * for the Rolling Head of the Ogre Status.  This script
 * also manages the rolling animation of the head based on
 * movement velocity.
 * 
 * CLASSES
 *  RollingHeadEffectsController : EventEffectsController
 */

namespace MIVIRO
{
    /// <summary>
    /// Rolling Head Effects Controller, an extension of the Event
    /// Effects Controller, is used for the rolling head status effect
    /// of the Ogre.
    /// </summary>
    public class RollingHeadEffectsController : EventEffectsController
    {
        /// <summary>
        /// Effect that will be played when the head is revealed
        /// </summary>
        [SerializeField]
        private Effect m_awakeEffect;
        /// <summary>
        /// Effect that will be played when the head is rolling
        /// </summary>
        [SerializeField]
        private Effect m_rollEffect;
        /// <summary>
        /// Effect that will be played when the head is hidden
        /// </summary>
        [SerializeField]
        private Effect m_sleepEffect;
 
        /// <summary>
        /// Watched Transform, cached
        /// </summary>
        private Transform m_observedTransform;
        /// <summary>
        /// Watched Spirit Object, cached
        /// </summary>
        private SpiritObject m_observedSpirit;
        /// <summary>
        /// Effect Controller of the Roll Effect, cached
        /// </summary>
        private EffectController m_rollEffectController;
        /// <summary>
        /// Position of the Rolling Head on the previous frame
        /// 
        /// [Rationale] The head's Transform position will
        /// change every frame, this stores the position on the
        /// previous frame, needed to calculate head velocity
        /// </summary>
        private Vector3 m_prevPosition;
        /// <summary>
        /// Expected upper limit for the velocity of the
        /// Rolling Head
        /// </summary>
        [Range(0.1f, 50.0f)]
        [SerializeField]
        private float m_rollMaxSpeedHint = 1.0f;

        /// <summary>
        /// Registers to the OnSpiritEvent callback
        /// </summary>
        protected void OnEnable()
        {
            // Both lookups run on every enable because OnDisable clears these references.
            m_observedTransform = gameObject.GetComponent<Transform>();
            m_observedSpirit = gameObject.GetComponent<SpiritObject>();
            
            // Subscribed here and removed in OnDisable, so the awake and sleep effects only fire
            // while this component is enabled.
            m_observedSpirit.SpiritPlatEventOccurred += OnSpiritEvent;

            // Seeds the previous position so that the first FixedUpdate measures movement since
            // enabling, not movement from the zero vector left by OnDisable.
            m_prevPosition = m_observedTransform.position;
        }
	
        /// <summary>
        /// Plays the Roll effect
        /// </summary>
        protected void Start()
        {
            // The roll controller is created once in Start, not in OnEnable, so one controller is
            // kept across enable and disable cycles. It is parented to the head so it follows it.
            // FixedUpdate relies on this field being set.
            m_rollEffectController = m_rollEffect.Play(gameObject.transform, gameObject.transform.position, gameObject.transform.rotation);
        }

        /// <summary>
        /// If the Head has moved over the last frame,
        /// Calculate and apply the velocity of the head
        /// as the Roll Effect's intensity
        /// </summary>
        protected void FixedUpdate()
        {
            // Intensity is only updated when the transform reports a change. Otherwise the last
            // intensity is kept.
            if(m_observedTransform.hasChanged)
            {
                Vector3 prevPosition = m_prevPosition;
                Vector3 currPosition = m_observedTransform.position;
                
                Vector3 diff = currPosition - prevPosition;
                // Distance over the fixed step gives units per second. For example, 0.02 units
                // moved in a 0.02 s step is a speed of 1.0.
                float velocity = Vector3.Magnitude(diff)/Time.fixedDeltaTime;
                // Normalised against the hint and clamped to 0..1. With a hint of 1.0, a speed of
                // 0.4 gives 0.4 and a speed of 2.5 gives 1. The Range attribute keeps the hint at
                // 0.1 or above in the inspector.
                float normalVelocity = Mathf.Clamp(velocity / m_rollMaxSpeedHint, 0.0f, 1.0f);

                m_rollEffectController.Intensity = normalVelocity;
                m_prevPosition = currPosition;
            }
        }

        /// <summary>
        /// Disconnects from the OnSpiritEvent callback
        /// </summary>
        protected void OnDisable()
        {
            m_prevPosition = Vector3.zero;
            m_observedSpirit.SpiritPlatEventOccurred -= OnSpiritEvent;
            m_observedSpirit = null;
            m_observedTransform = null;
        }

        /// <summary>
        /// Fades out the Rolling Effect as the OnDestroy message
        /// </summary>
        protected void OnDestroy()
        {
            // The controller made in Start is faded with a time of zero.
            m_rollEffectController.FadeAway(0.0f);
        }

        /// <summary>
        /// Determines the needed behavior when a Spirit Object triggers
        /// a Plat Event.  For the Rolling Head, play the Wake Effect or
        /// the Sleep Effect depending on the Spirit Object's state of
        /// visibilty
        /// </summary>
        /// <param name="spiritObj">Caller reference (unused)</param>
        /// <param name="args">Event Arguments specifying the Spirit Object
        /// Event Type.  Needed to determine appropriate effect</param>
        private void OnSpiritEvent(SpiritObject spiritObj, SpiritObjectEventArgs args)
        {
            // Only FinishAppearing and StartDisappearing play anything; other event types are
            // ignored. The awake and sleep controllers are not kept, so they are never stopped
            // from here.
            switch(args.m_eventType)
            {
                case SpiritObjectEventType.FinishAppearing:
                    m_awakeEffect.Play(gameObject.transform, gameObject.transform.position, gameObject.transform.rotation);
                    break;
                case SpiritObjectEventType.StartDisappearing:
                    m_sleepEffect.Play(gameObject.transform, gameObject.transform.position, gameObject.transform.rotation);
                    break;
            }
        }
    } // end class RollingHeadEffectsController
} // end namespace MIVIRO
