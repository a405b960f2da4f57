/**************************************************************************************
 * 
 * SpiritBranchEffectsController.cs
 * 
 * The Spirit Branch Effects Controller expands upon the behavior
 * of the Spirit Effects Controller.  This class will dynamically
 * choose a creak effect to play for the Spirit Branch status,
 * adjusting the intensity of the effect based on the speed of the
 * object
 * 
 * CLASSES:
 *  SpiritBranchEffectsController : SpiritEffectsController
 * 
 **************************************************************************************/

using UnityEngine;

namespace MIVIRO
{
    /// <summary>
    /// The Spirit Branch Effects Controller extends the standard Spirit Effects
    /// Controller functionality with creak mapping, making this
    /// controller specific to the Spirit Branch Spirit Status
    /// 
    /// [RESPONSIBILITIES]
    /// + Dynamically choose a creak effect to follow the Spirit Branch
    /// + Adjust the intensity of the creak effect by the object's velocity
    /// 
    /// [PREREQUISITES]
    /// + Transform of the object
    /// 
    /// [PEER DEPENDENCIES]
    /// + None
    /// </summary>
    public class SpiritBranchEffectsController : SpiritEffectsController
    {
        /// <summary>
        /// Effect that will be played when the branch is moving
        /// to create a creaking effect
        /// </summary>
        [SerializeField]
        private Effect m_creakEffect;
        /// <summary>
        /// The previous position of the Spirit Branch
        /// for velocity calculation
        /// </summary>
        private Vector3 m_prevPosition;
        /// <summary>
        /// Effect Controller of the Creak Effect
        /// </summary>
        private EffectController m_creakEffectController;
        /// <summary>
        /// Expected maximum speed of the Spirit Branch Creak Effect
        /// </summary>
        [SerializeField]
        [Range(0.1f, 5f)]
        private float m_creakMaxSpeedHint = 3f;

        #region Controller Methods
        /// <summary>
        /// Behavior specific to the Spirit Branch
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // Runs after base.Awake, so the base class checks its own effects first.
            DebugTools.Assert(m_creakEffect != null, "SpiritBranchEffectsController - m_creakEffect is null!");
        }

        /// <summary>
        /// Cleanup the Creak Effect when the status is
        /// destroyed
        /// </summary>
        protected override void OnDestroy()
        {
            // The base class stops its event effect first, then the creak controller is released.
            base.OnDestroy();
            StopCreakEffect();
        }

        /// <summary>
        /// Destroys the creak object immediately and clears the reference, so that PlayCreakEffect
        /// in OnPostCache builds a fresh controller.
        /// </summary>
        private void OnPreCache()
        {
            if(m_creakEffectController != null)
            {
                DestroyImmediate(m_creakEffectController.gameObject);
                m_creakEffectController = null;
            }
        }

        private void OnPostCache()
        {
            PlayCreakEffect();
        }

        /// <summary>
        /// Start the effect above and initialize the effect
        /// </summary>
        private void Start()
        {
            // Seeds the previous position from the source bone, so the first Update measures only
            // that frame's movement. SourceBone must be assigned for this class, because nothing
            // here falls back to the own transform.
            m_prevPosition = SourceBone.position;
            PlayCreakEffect();
        }

        /// <summary>
        /// Calculate and apply the creak effect based upon the
        /// velocity of the Source Bone
        /// </summary>
        private void Update()
        {
            Vector3 frameDelta = SourceBone.position - m_prevPosition;
            float frameRate = Time.deltaTime;
            // Bone speed in units per second. For example, 0.05 units in a 0.025 s frame is 2.0,
            // which gives an intensity of about 0.67 with the default hint of 3.
            float velocity = Vector3.Magnitude(frameDelta) / frameRate;

            m_creakEffectController.Intensity = velocity / m_creakMaxSpeedHint;

            // Adding the delta leaves the stored value equal to the current bone position.
            m_prevPosition += frameDelta;
        }
        #endregion

        #region Utility Methods
        /// <summary>
        /// Play the Creak Effect
        /// </summary>
        private void PlayCreakEffect()
        {
            // Start and OnPostCache both call this. The guard keeps at most one creak controller
            // alive.
            if(m_creakEffectController == null)
            {
                m_creakEffectController = m_creakEffect.Play(SourceBone, SourceBone.position, SourceBone.rotation);
                // Starts silent until Update sets the speed-based intensity.
                m_creakEffectController.Intensity = 0.0f;
            }
        }

        /// <summary>
        /// Stop the Creak Effect
        /// </summary>
        private void StopCreakEffect()
        {
            if(m_creakEffectController != null)
            {
                m_creakEffectController.FadeAway(0f);
                // Cleared so that a later PlayCreakEffect creates a new controller.
                m_creakEffectController = null;
            }
        }
        #endregion
    } // end class SpiritBranchEffectsController
} // end namespace MIVIRO
