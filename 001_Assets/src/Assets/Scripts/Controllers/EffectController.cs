/*
 * Scales the volume of each child AudioObject and the emission rate of each child ParticleSystem
 * by one intensity value, and hands the object to ObjectPoolController.Destroy when a countdown
 * runs out. Awake captures each child's starting value. Start derives the countdown from the
 * children's lengths and applies the intensity. Update counts down and, during a fade, sets
 * intensity from the time left. FadeAway either turns the countdown into a fade or cuts emission
 * at once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MIVIRO
{
	public class EffectController : MonoBehaviour
	{
		public const float s_intensityMin = 0f;
		public const float s_intensityMax = 1f;

		/// <summary>
		/// Marks that no fade is running; Update only recomputes intensity when m_fadePeriod
		/// differs from this value.
		/// </summary>
		private const float s_invalidFadePeriod = -1f;
		/// <summary>
		/// Pairs a component with its value captured in Awake, so intensity always scales from that
		/// baseline and does not compound: at 0.5, a volume recorded as 0.8 becomes 0.4 however
		/// often it is set.
		/// </summary>
		private class Record<T> where T : Component
		{
			public T Object { get; private set; }
			public float InitialValue { get; private set; }

			public Record(T obj, float value)
			{
				Object =obj;
				InitialValue = value;
			}
		}
		private List<Record<AudioObject>> m_audioObjectRecords;
		private List<Record<ParticleSystem>> m_particleSystemRecords;

		[SerializeField, Range(s_intensityMin, s_intensityMax)]
		private float m_intensity = s_intensityMax;
		private float m_lifetimeRemaining;
		private float m_fadePeriod;

		public float Intensity
		{
			get { return m_intensity; }
			set
			{
				m_intensity = Mathf.Clamp(value, s_intensityMin, s_intensityMax);
				ApplyIntensity();
			}
		}
			
		public void FadeAway(float seconds)
		{
			if (seconds <= 0f)
			{
				// Zero intensity stops emission and silences audio, and the countdown is then cut
				// to the longest particle start lifetime so particles already emitted can finish.
				Intensity = 0f;
				DestroyWhenLastParticleDies();
			}
			else
			{
				// Both fields take the smaller of the current countdown and the request, so a fade
				// never extends a deadline and Update's ratio runs from 1 down to 0. With an
				// infinite countdown and 3 seconds requested, intensity is 0.5 after 1.5 seconds.
				m_fadePeriod = m_lifetimeRemaining = Mathf.Min(m_lifetimeRemaining, seconds);
			}
		}

		private void Awake()
		{
			m_lifetimeRemaining = float.PositiveInfinity;
			m_fadePeriod = s_invalidFadePeriod;
			m_audioObjectRecords = new List<Record<AudioObject>>();
			m_particleSystemRecords = new List<Record<ParticleSystem>>();

			var audioObjects = gameObject.GetComponentsInChildren<AudioObject>(includeInactive: true);
			for (int i = 0; i < audioObjects.Length; ++i)
			{
				m_audioObjectRecords.Add(new Record<AudioObject>(audioObjects[i], audioObjects[i].volume));
			}
			var particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>(includeInactive: true);
			for (int i = 0; i < particleSystems.Length; ++i)
			{
				m_particleSystemRecords.Add(new Record<ParticleSystem>(particleSystems[i], particleSystems[i].emissionRate));
			}
		}

		private void Start()
		{
			ConfigureSelfDestruction();
			ApplyIntensity();
		}
			
		private void Update()
		{
			m_lifetimeRemaining -= Time.deltaTime;
			if (m_lifetimeRemaining <= 0f)
			{
				ObjectPoolController.Destroy(gameObject);
				return;
			}

			if (m_fadePeriod != s_invalidFadePeriod)
			{
				Intensity = m_lifetimeRemaining / m_fadePeriod;
			}
		}

		private void OnDestroy()
		{
			m_fadePeriod = s_invalidFadePeriod;
			m_lifetimeRemaining = float.PositiveInfinity;
			m_audioObjectRecords.Clear();
			m_particleSystemRecords.Clear();
		}

		private void ConfigureSelfDestruction()
		{
			// Any looping particle system or audio item keeps the object alive; otherwise the
			// delay is the longest one-shot length. A duration of 2 plus a start lifetime of 1.5
			// gives 3.5, and a 4 second clip raises the delay to 4. With no children the delay
			// stays 0.
			bool canDestroySelfWhenDone = true;
			float selfDestructionDelay = 0f;

			for (int i = 0; i < m_particleSystemRecords.Count; i++)
			{
				var particleSystem = m_particleSystemRecords[i].Object;
				if (particleSystem.loop)
				{
					canDestroySelfWhenDone = false;
					break;
				}
				else if (particleSystem.duration + particleSystem.startLifetime > selfDestructionDelay)
				{
					selfDestructionDelay = particleSystem.duration + particleSystem.startLifetime;
				}
			}

			for (int i = 0; i < m_audioObjectRecords.Count; i++)
			{
				var audioObject = m_audioObjectRecords[i].Object;
				if (audioObject.audioItem != null)
				{
					switch (audioObject.audioItem.Loop)
					{
						case AudioItem.LoopMode.DoNotLoop:
							if (audioObject.primaryAudioSource.clip.length > selfDestructionDelay)
							{
								selfDestructionDelay = audioObject.primaryAudioSource.clip.length;
							}
							break;

							// Includes cases LoopMode.LoopSubitem, LoopMode.LoopSequence,
							// LoopMode.PlaySequenceAndLoopLast, and LoopMode.IntroLoopOutroSequence
						default:
							canDestroySelfWhenDone = false;
							break;
					}
				}
			}

			if (canDestroySelfWhenDone)
			{
				m_lifetimeRemaining = Mathf.Min(m_lifetimeRemaining, selfDestructionDelay);
			}
		}

		private void ApplyIntensity()
		{
			// The lists are null before Awake, so a set made earlier only stores the value, and
			// Start applies it.
			if (m_audioObjectRecords != null)
			{
				// Runs backwards so RemoveAt does not shift entries not yet visited. A record
				// whose component is destroyed or whose object is inactive is dropped for good, so
				// that child is not scaled again even if it is reactivated.
				for (int i = m_audioObjectRecords.Count - 1; i > -1; i--)
				{
					var record = m_audioObjectRecords[i];
					if (record.Object == null ||
						record.Object.gameObject == null ||
						!record.Object.gameObject.activeSelf)
					{
						m_audioObjectRecords.RemoveAt(i);
					}
					else
					{
						record.Object.volume = record.InitialValue * Intensity;
					}
				}
			}
			if (m_particleSystemRecords != null)
			{
				for (int i = m_particleSystemRecords.Count - 1; i > -1; i--)
				{
					var record = m_particleSystemRecords[i];
					if (record.Object == null ||
						record.Object.gameObject == null ||
						!record.Object.gameObject.activeSelf)
					{
						m_particleSystemRecords.RemoveAt(i);
					}
					else
					{
						record.Object.emissionRate = record.InitialValue * Intensity;
					}
				}
			}
		}

		private void DestroyWhenLastParticleDies()
		{
			if (gameObject != null)
			{
				float lastParticleDeathTime = 0f;
				for (int i = 0; i < m_particleSystemRecords.Count; i++)
				{
					if (m_particleSystemRecords[i].Object.startLifetime > lastParticleDeathTime)
					{
						lastParticleDeathTime = m_particleSystemRecords[i].Object.startLifetime;
					}
				}
				m_lifetimeRemaining = Mathf.Min(m_lifetimeRemaining, lastParticleDeathTime);
			}
		}
	}
}
