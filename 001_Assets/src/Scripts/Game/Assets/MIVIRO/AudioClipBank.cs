/*
 * Bank of audio clips that also holds inspector ranges for volume, pitch and Doppler level, and
 * builds a configured AudioSource from one selected clip plus values drawn at random from those
 * ranges. OnEnable checks each range against its fixed bounds and throws if one is reversed or out
 * of bounds. InstantiateAndConfigureAudioSource clones the template AudioSource's GameObject, or
 * creates a bare one when no template is set, then assigns the clip and drawn values.
 */
using System;

using UnityEngine;

namespace MIVIRO
{
    public class AudioClipBank : AssetBank<AudioClip>
    {
        /// <summary>
        /// Fixed bounds shared by the inspector sliders and the OnEnable check.
        /// </summary>
        private const float s_volumeMinBound = 0.0f;
        private const float s_volumeMaxBound = 1.0f;

        private const float s_pitchMinBound = -3.0f;
        private const float s_pitchMaxBound = 3.0f;

        private const float s_dopplerMinBound = 0.0f;
        private const float s_dopplerMaxBound = 5.0f;

        [SerializeField]
		private AudioSource m_audioSource;

		[SerializeField]
        [Range(s_dopplerMinBound, s_dopplerMaxBound)]
        private float m_dopplerMin = 0.0f;

        [SerializeField]
        [Range(s_dopplerMinBound, s_dopplerMaxBound)]
        private float m_dopplerMax = 0.0f;

        [SerializeField]
        [Range(s_volumeMinBound, s_volumeMaxBound)]
        private float m_volumeMin = 1.0f;
        
        [SerializeField]
        [Range(s_volumeMinBound, s_volumeMaxBound)]
        private float m_volumeMax = 1.0f;
        
        [SerializeField]
        [Range(s_pitchMinBound, s_pitchMaxBound)]
        private float m_pitchMin = 1.0f;
        
        [SerializeField]
        [Range(s_pitchMinBound, s_pitchMaxBound)]
        private float m_pitchMax = 1.0f;

		public AudioClipBank() : base() {}

        public float SelectVolume()
        {
            // Float Random.Range includes both ends, so equal min and max, as in the defaults,
            // always give exactly that value.
            return UnityEngine.Random.Range(m_volumeMin, m_volumeMax);
        }

        public float SelectPitch()
        {
            return UnityEngine.Random.Range(m_pitchMin, m_pitchMax);
        }

        public float SelectDoppler()
        {
            return UnityEngine.Random.Range(m_dopplerMin, m_dopplerMax);
        }

        public AudioSource InstantiateAndConfigureAudioSource()
        {
            AudioClip clip = base.SelectNext();
            float volume = this.SelectVolume();
            float pitch = this.SelectPitch();
            float doppler = this.SelectDoppler();

            GameObject newAudioSourceGameObject = null;
            AudioSource newAudioSource = null;
            // Without a template, a new GameObject named after the clip gets a default
            // AudioSource. The caller owns the returned object, and the source is not started
            // here.
            if (m_audioSource == null)
            {
                newAudioSourceGameObject = new GameObject(clip.name);
                newAudioSource = newAudioSourceGameObject.AddComponent<AudioSource>();
            }
            else
            {
                // The whole template GameObject is cloned, so its other components and AudioSource
                // settings carry over. Only clip, volume, pitch and Doppler level are then
                // overwritten.
                newAudioSourceGameObject = (GameObject)UnityEngine.Object.Instantiate(m_audioSource.gameObject);
                newAudioSource = newAudioSourceGameObject.GetComponent<AudioSource>();
            }

            newAudioSource.clip = clip;
            newAudioSource.volume = volume;
            newAudioSource.pitch = pitch;
            newAudioSource.dopplerLevel = doppler;

            return newAudioSource;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (m_audioSource == null)
            {
                Logging.LogWarning("AudioClipBank.OnEnable - [" + this.name + "]'s m_audioSource is null! [" + this.name + "] will use a default AudioSource instead...");
            }

            // Runs on every enable, so a badly configured bank throws as soon as it loads rather
            // than when a sound is played.
            AssertInOrderAndInBounds(m_volumeMin, m_volumeMax, s_volumeMinBound, s_volumeMaxBound, "volume");
            AssertInOrderAndInBounds(m_pitchMin, m_pitchMax, s_pitchMinBound, s_pitchMaxBound, "pitch");
            AssertInOrderAndInBounds(m_dopplerMin, m_dopplerMax, s_dopplerMinBound, s_dopplerMaxBound, "doppler");
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException carrying the range name when min exceeds max or
        /// either end leaves the bounds. For example, volume 0.8 to 0.5 fails the order check, and
        /// pitch -4 to 1 fails the bounds check.
        /// </summary>
        private static void AssertInOrderAndInBounds(float minValue, float maxValue, float minBound, float maxBound, string name)
        {
            if (minValue > maxValue)
            {
                throw new ArgumentOutOfRangeException(name);
            }

            if (minValue < minBound || maxBound < minValue)
            {
                throw new ArgumentOutOfRangeException(name);
            }

            if (maxValue < minBound || maxBound < maxValue)
            {
                throw new ArgumentOutOfRangeException(name);
            }
        }
    }
}
