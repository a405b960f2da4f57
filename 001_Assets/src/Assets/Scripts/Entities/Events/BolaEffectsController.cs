/*
 * Plays a water-entry effect at this object's position whenever the required
 * WaterDetectionController reports water entry. Awake rejects a missing effect and caches the
 * detector, Start subscribes, and OnDestroy unsubscribes. The effect is spawned with identity
 * rotation and the dynamic-objects container as its parent transform.
 */
using UnityEngine;
using System;

namespace MIVIRO {
    [RequireComponent(typeof(WaterDetectionController))]
    public class BolaEffectsController : MonoBehaviour {
        [SerializeField]
        private Effect m_waterEnterEffect;

        [NonSerialized]
        private WaterDetectionController m_observedDetector;

        #region MonobehaviourMessages
        void Awake() {
            if (null == m_waterEnterEffect ) {
                throw new ArgumentNullException("m_waterEnterEffect");
            }

            this.m_observedDetector = this.gameObject.GetComponent<WaterDetectionController>();
        }

        void Start() {
            // Subscribes in Start, after this component's Awake has cached the detector.
            this.m_observedDetector.WaterEnterHandlers += this.OnWaterEnter;
        }

        void OnDestroy() {
            if (null != this.m_observedDetector) {
                this.m_observedDetector.WaterEnterHandlers -= this.OnWaterEnter;
                this.m_observedDetector = null;
            }
        }
        #endregion // MonobehaviourMessages

        private void OnWaterEnter(object sender, WaterDetectionController.WaterDetectionEventArgs args) {
            m_waterEnterEffect.Play(GameObjectSingleton<GamestateManager>.Instance.DynamicObjectsContainer.transform, this.gameObject.transform.position, Quaternion.identity);
        }
    }
}
