using UnityEngine;

namespace MIVIRO
{
    /// <summary>
    /// The Spirit Effects Controller manages the effect bank for any
    /// given spirit object.  Seeking events from the Spirit Object
    /// Script, this class dynamically loads the Effect Controller,
    /// shows, idles, and destroys the effect on command of the Spirit
    /// Object.
    /// 
    /// [RESPONSIBILITIES]
    /// + Dynamically choose, play, and destroy spirit effect based on
    ///   the Spirit Object's state of visibility
    /// 
    /// [REQUIREMENTS]
    /// + Reference to Spirit Object
    /// </summary>
    [RequireComponent(typeof(SpiritObject))]
    public class SpiritEffectsController : MonoBehaviour
    {
        /// <summary>
        /// Effect that will be played when the spirit object is appearing
        /// </summary>
        [SerializeField]
        private Effect m_showEffect;
        /// <summary>
        /// Effect that will be played when the spirit object is visible
        /// </summary>
        [SerializeField]
        private Effect m_idleEffect;
        /// <summary>
        /// Effect that will be played when the spirit object is
        /// disappearing
        /// </summary>
        [SerializeField]
        private Effect m_hideEffect;
        /// <summary>
        /// Transform of the Source Bone (subclass usage only)
        /// </summary>
        [SerializeField]
        private Transform m_sourceBone;

        /// <summary>
        /// Observed Spirit Object, cached
        /// </summary>
        private SpiritObject m_observedSpirit;
        /// <summary>
        /// Currently reference to the Effect Controller
        /// </summary>
        private EffectController m_effectController;
        /// <summary>
        /// Retrieves the transform of the Source Bone.
        /// </summary>
        protected Transform SourceBone
        {
            get
            {
                return m_sourceBone;
            }
        }

        /// <summary>
        /// Find and cache the parent Spirit Object script
        /// </summary>
        protected virtual void Awake()
        {
            // RequireComponent guarantees the SpiritObject exists, and OnEnable and OnDisable rely
            // on this cached reference.
            m_observedSpirit = gameObject.GetComponent<SpiritObject>();
            DebugTools.Assert(m_showEffect != null, "SpiritEffectsController.Awake - m_showEffect is null!");
            DebugTools.Assert(m_idleEffect != null, "SpiritEffectsController.Awake - m_idleEffect is null!");
            DebugTools.Assert(m_hideEffect != null, "SpiritEffectsController.Awake - m_hideEffect is null!");
        }

        /// <summary>
        /// Connects the OnSpiritEvent method to the Spirit Object
        /// </summary>
        protected virtual void OnEnable()
        {
            // Overrides must call the base, so that this subscription stays paired with the
            // removal in OnDisable.
            m_observedSpirit.SpiritPlatEventOccurred += OnSpiritEvent;
        }
        
        /// <summary>
        /// Disconnect the OnSpiritEvent method from the
        /// Spirit Object
        /// </summary>
        protected virtual void OnDisable()
        {
            m_observedSpirit.SpiritPlatEventOccurred -= OnSpiritEvent;
        }

        /// <summary>
        /// Cleanup the observed effect when the status is destroyed
        /// </summary>
        protected virtual void OnDestroy()
        {
            // Only one event effect is tracked at a time. It is faded here when the status is
            // destroyed.
            m_observedSpirit = null;
            StopEffect(ref m_effectController);
        }
        #region Utility Methods
        /// <summary>
        /// Adds a Pseudo Child Transform to the given Game Object
        /// so that it follows the provided parent Transform
        /// </summary>
        /// <param name="childGo">Game Object to attach to</param>
        /// <param name="parent">Transform to follow</param>
        private static void PseudoChildToParent(GameObject childGo, Transform parent)
        {
            // A null child or parent is skipped silently. The effect is parented to the shared
            // dynamic objects container, so a PseudoChildTransform makes it follow the bone
            // instead of reparenting it.
            if(childGo != null && parent != null)
            {
                PseudoChildTransform pseudoTransform = childGo.AddComponent<PseudoChildTransform>();
                pseudoTransform.Parent = parent;
            }
        }

        /// <summary>
        /// Fade and stop the currently playing effect and set the
        /// reference to null
        /// </summary>
        /// <param name="effect">Effect Reference</param>
        private static void StopEffect(ref EffectController effect)
        {
            if(effect != null)
            {
                // A fade time of 1 is passed. The reference is cleared through ref, so the
                // caller's field is nulled.
                effect.FadeAway(1f);
                effect = null;
            }
        }
        #endregion
        
        #region Event Handlers
        /// <summary>
        /// Plays the designated effect depending on
        /// the visibility state of the Spirit Object
        /// </summary>
        /// <param name="sender">Caller Object Reference (usused)</param>
        /// <param name="args">Specifies the Event Type of the Spirit Object</param>
        private void OnSpiritEvent(SpiritObject sender, SpiritObjectEventArgs args)
        {
            // Falls back to this object's transform when no source bone is assigned.
            Transform sbTransform = m_sourceBone != null ? m_sourceBone : gameObject.transform;

            switch(args.m_eventType)
            {
                case SpiritObjectEventType.StartAppearing:
                    // The effect from the previous state is stopped first, so only the newest
                    // show, idle or hide effect is held.
                    StopEffect(ref m_effectController);
                    // GamestateManager and its DynamicObjectsContainer must exist whenever a
                    // spirit event arrives.
                    m_effectController = m_showEffect.Play(GameObjectSingleton<GamestateManager>.Instance.DynamicObjectsContainer.transform, sbTransform.position, sbTransform.rotation);
                    PseudoChildToParent(m_effectController.gameObject, sbTransform);
                    break;
                case SpiritObjectEventType.FinishAppearing:
                    StopEffect(ref m_effectController);
                    m_effectController = m_idleEffect.Play(GameObjectSingleton<GamestateManager>.Instance.DynamicObjectsContainer.transform, sbTransform.position, sbTransform.rotation);
                    PseudoChildToParent(m_effectController.gameObject, sbTransform);
                    break;
                case SpiritObjectEventType.StartDisappearing:
                    StopEffect(ref m_effectController);
                    m_effectController = m_hideEffect.Play(GameObjectSingleton<GamestateManager>.Instance.DynamicObjectsContainer.transform, sbTransform.position, sbTransform.rotation);
                    PseudoChildToParent(m_effectController.gameObject, sbTransform);
                    break;
                // Other event types leave the current effect playing.
                default:
                    break;
            }
        }
        #endregion
    } // end class SpiritEffectsController
} // end namespace MIVIRO
