/*
 * Drives two looping movement effects on a walker, one for above water and one for below, each
 * played as a child of this object and held at intensity zero until Update scales them. Each
 * frame, smoothed speed and water depth are normalized to 0..1 and combined so that the two
 * intensities always add up to the speed factor, shifting from the above-water effect to the
 * below-water one as depth grows. OnPreCache destroys both effect objects and OnPostCache replays
 * whichever are missing.
 */
using UnityEngine;


namespace MIVIRO
{
    [RequireComponent(typeof(WaterDetectionController))]
    [RequireComponent(typeof(VelocityAggregate))]
    public class SpiritWalkerAnimationEffectsController : AnimationEffectsController
    {
        [SerializeField]
        private Effect m_aboveWaterMovementEffect;
        [SerializeField]
        private Effect m_belowWaterMovementEffect;

        private WaterDetectionController m_waterDetector;
        private VelocityAggregate m_velocityDetector;
        
        private EffectController m_aboveWaterMovementEffectController;
        private EffectController m_belowWaterMovementEffectController;
       
        /// <summary>
        /// Speed at or above this value gives full movement intensity; at the default 1.5, a speed
        /// of 0.75 gives 0.5.
        /// </summary>
        [SerializeField]
        [Range(0.1f, 10f)]
        private float m_maxSpeedHint = 1.5f;
        /// <summary>
        /// Depth at or above this value sends all of the movement intensity to the below-water
        /// effect.
        /// </summary>
        [SerializeField]
        [Range(0.1f, 10.0f)]
        private float m_maxDepthHint = 5.0f;

        protected override void Awake()
        {
            DebugTools.Assert(m_aboveWaterMovementEffect != null, "SpiritWalkerAnimationEffectsController - m_aboveWaterMovementEffect is null!");
            DebugTools.Assert(m_belowWaterMovementEffect != null, "SpiritWalkerAnimationEffectsController - m_belowWaterMovementEffect is null!");

            base.Awake();
            // The RequireComponent attributes on the class keep both of these components on the
            // object, so these lookups are expected to find them.
            m_velocityDetector = gameObject.GetComponent<VelocityAggregate>();
            m_waterDetector = gameObject.GetComponent<WaterDetectionController>();
        }

        protected virtual void Start()
        {
            Transform myTransform = gameObject.GetComponent<Transform>();
            m_aboveWaterMovementEffectController = m_aboveWaterMovementEffect.Play(myTransform, myTransform.position, myTransform.rotation);
            m_belowWaterMovementEffectController = m_belowWaterMovementEffect.Play(myTransform, myTransform.position, myTransform.rotation);
            
            // Starting at zero keeps both effects silent until the first Update computes a speed.
            m_aboveWaterMovementEffectController.Intensity = 0.0f;
            m_belowWaterMovementEffectController.Intensity = 0.0f;
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if(m_aboveWaterMovementEffectController != null)
            {
                m_aboveWaterMovementEffectController.FadeAway(0f);
                m_aboveWaterMovementEffectController = null;
            }
            if(m_belowWaterMovementEffectController != null)
            {
                m_belowWaterMovementEffectController.FadeAway(0f);
                m_belowWaterMovementEffectController = null;
            }
        }

        /// <summary>
        /// With the default hints, a speed of 0.75 gives a moveFactor of 0.5 and a depth of 2.5
        /// gives a depthFactor of 0.5, so each effect gets 0.25; at a depth of 5 or more the
        /// above-water effect drops to 0 and the below-water one gets the full 0.5. Both
        /// controllers are read without a null check, so they must exist whenever Update runs.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            float speed = Vector3.Magnitude(m_velocityDetector.GetSmoothedVelocity());
            float depth = m_waterDetector.Depth;
            
            float moveFactor = Mathf.Clamp(speed / m_maxSpeedHint, 0.0f, 1.0f);
            float depthFactor = Mathf.Clamp(depth / m_maxDepthHint, 0.0f, 1.0f);

            m_aboveWaterMovementEffectController.Intensity = moveFactor * (1.0f -depthFactor);
            m_belowWaterMovementEffectController.Intensity = moveFactor * (0.0f + depthFactor);
        }

        private void OnPreCache()
        {
            // DestroyImmediate removes the effect objects at once, and the fields are set to null
            // so that OnPostCache knows to recreate them.
            if(m_aboveWaterMovementEffectController != null)
            {
                DestroyImmediate(m_aboveWaterMovementEffectController.gameObject);
                m_aboveWaterMovementEffectController = null;
            }
            if(m_belowWaterMovementEffectController != null)
            {
                DestroyImmediate(m_belowWaterMovementEffectController.gameObject);
                m_belowWaterMovementEffectController = null;
            }
        }

        private void OnPostCache()
        {
            Transform myTransform = gameObject.GetComponent<Transform>();
            if(m_aboveWaterMovementEffectController == null)
            {
                m_aboveWaterMovementEffectController = m_aboveWaterMovementEffect.Play(myTransform, myTransform.position, myTransform.rotation);
                m_aboveWaterMovementEffectController.Intensity = 0f;
            }
            if(m_belowWaterMovementEffectController == null)
            {
                m_belowWaterMovementEffectController = m_belowWaterMovementEffect.Play(myTransform, myTransform.position, myTransform.rotation);
                m_belowWaterMovementEffectController.Intensity = 0f;
            }
        }
    } // end class SpiritWalkerAnimationEffectsController
} // end namespace MIVIRO
