/*
 * Drives up to two effects attached to this transform from how fast it moves and turns. Start
 * plays each configured Effect at zero intensity, fills a fixed-length speed history with zeros
 * and starts its timer. Update takes a sample for every elapsed sample interval, then sets the
 * effect's intensity to the history average divided by a speed hint. The linear and angular paths
 * are independent, and each runs only when its Effect is assigned. OnPreCache destroys the spawned
 * effects and OnPostCache plays them again, keeping the histories and timers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MIVIRO
{
	[RequireComponent(typeof(Transform))]
	public class MotionEffectsController : MonoBehaviour
	{
		[SerializeField]
		private Effect m_linearMotionEffect;
		[SerializeField]
		private Effect m_angularMotionEffect;

		[SerializeField]
		private float m_averageLinearSpeedSamplePeriod = 0.5f,
						m_averageLinearSpeedSampleFrequency = 20f;
		[SerializeField]
		private float m_averageAngularSpeedSamplePeriod = 0.5f,
						m_averageAngularSpeedSampleFrequency = 20f;
		[SerializeField]
		private float m_maxAverageLinearSpeedHint = 1f,
						m_maxAverageAngularSpeedHint = 360f;

		[SerializeField]
		private bool m_logLinearSpeed = false;
		[SerializeField]
		private bool m_logAngularSpeed = false;

		private Transform m_transform;
		private Vector3 m_previousPosition;
		private Quaternion m_previousRotation;
		private Queue<float> m_linearSpeedHistory;
		private Timer m_averageLinearSpeedTimer;
		private Queue<float> m_angularSpeedHistory;
		private Timer m_averageAngularSpeedTimer;
		private EffectController m_linearMotionEffectController;
		private EffectController m_angularMotionEffectController;
		/// <summary>
		/// Holds the highest average seen since start and is used only by the optional editor
		/// logging.
		/// </summary>
		private float m_maxAverageLinearSpeed;
		private float m_maxAverageAngularSpeed;

		private void Awake()
		{
			// Validate Effects.
			DebugTools.Assert(m_linearMotionEffect != null || m_angularMotionEffect != null,
				"Both linear and angular Effects are null! No EffectController GameObjects can be instantiated!");

			// Validate sampling configuration.
			DebugTools.Assert(m_averageLinearSpeedSamplePeriod > 0f,
				"m_averageLinearSpeedSamplePeriod must be greater than zero!");
			DebugTools.Assert(m_averageAngularSpeedSamplePeriod > 0f,
				"m_averageAngularSpeedSamplePeriod must be greater than zero!");
			DebugTools.Assert(m_averageLinearSpeedSampleFrequency > 0f,
				"m_averageLinearSpeedSampleFrequency must be greather than zero!");
			DebugTools.Assert(m_averageAngularSpeedSampleFrequency > 0f,
				"m_averageAngularSpeedSampleFrequency must be greather than zero!");
			// Requiring the period to exceed one sample interval makes period times frequency
			// greater than 1, so each history holds at least one slot for the Dequeue in the
			// update methods.
			DebugTools.Assert(m_averageLinearSpeedSamplePeriod > 1f / m_averageLinearSpeedSampleFrequency,
				"m_averageLinearSpeedSamplePeriod must be greater than m_averageLinearSpeedSampleFrequency!");
			DebugTools.Assert(m_averageAngularSpeedSamplePeriod > 1f / m_averageAngularSpeedSampleFrequency,
				"m_averageAngularSpeedSamplePeriod must be greater than m_averageAngularSpeedSampleFrequency!");
		}

		private void Start()
		{
			m_transform = gameObject.GetComponent<Transform>();
			m_previousPosition = m_transform.position;
			m_previousRotation = m_transform.rotation;

			if (m_linearMotionEffect != null)
			{
				m_linearMotionEffectController = m_linearMotionEffect.Play(m_transform,
					m_transform.position, m_transform.rotation);
				// The effect starts silent, and the first completed sample sets its real
				// intensity.
				m_linearMotionEffectController.Intensity = 0f;

				m_linearSpeedHistory = new Queue<float>();
				var historyLength = (int)(m_averageLinearSpeedSamplePeriod * m_averageLinearSpeedSampleFrequency);
				for (int i = 0; i < historyLength; ++i)
				{
					m_linearSpeedHistory.Enqueue(0f);
				}

				m_averageLinearSpeedTimer =  new Timer();
				m_averageLinearSpeedTimer.StartTiming();
			}

			if (m_angularMotionEffect != null)
			{
				m_angularMotionEffectController = m_angularMotionEffect.Play(m_transform,
					m_transform.position, m_transform.rotation);
				m_angularMotionEffectController.Intensity = 0f;

				m_angularSpeedHistory = new Queue<float>();
				var historyLength = (int)(m_averageAngularSpeedSamplePeriod * m_averageAngularSpeedSampleFrequency);
				for (int i = 0; i < historyLength; ++i)
				{
					m_angularSpeedHistory.Enqueue(0f);
				}

				m_averageAngularSpeedTimer =  new Timer();
				m_averageAngularSpeedTimer.StartTiming();
			}
		}

		private void Update()
		{
			if (m_linearMotionEffectController != null)
			{
				var gotUpdate = false;
				var sampleInterval = 1f / m_averageLinearSpeedSampleFrequency;
				// Takes one sample per pass and advances the timer by one interval each time, so a
				// frame that spans several intervals takes several samples. Samples taken in one
				// frame read the same position, so after the first one the displacement is zero.
				while (m_averageLinearSpeedTimer.HasElapsed(sampleInterval))
				{
					m_averageLinearSpeedTimer.AddPeriod(sampleInterval);
					UpdateLinearVelocityHistory(sampleInterval);
					gotUpdate = true;
				}
				// Intensity changes only on frames that took a sample.
				if (gotUpdate)
				{
					m_linearMotionEffectController.Intensity = AverageLinearSpeed / m_maxAverageLinearSpeedHint;
				}

				if (m_logLinearSpeed)
				{
					var averageLinearSpeed = AverageLinearSpeed;
					if (averageLinearSpeed > m_maxAverageLinearSpeed)
					{
						m_maxAverageLinearSpeed = averageLinearSpeed;
					}
					Logging.LogInEditor("AverageLinearSpeed[" + averageLinearSpeed.ToString("F4")
						+ "] MaxAverageLinearSpeed[" + m_maxAverageLinearSpeed.ToString("F4") + "]");
				}
			}

			if (m_angularMotionEffectController != null)
			{
				var gotUpdate = false;
				var sampleInterval = 1f / m_averageAngularSpeedSampleFrequency;
				while (m_averageAngularSpeedTimer.HasElapsed(sampleInterval))
				{
					m_averageAngularSpeedTimer.AddPeriod(sampleInterval);
					UpdateAngularVelocityHistory(sampleInterval);
					gotUpdate = true;
				}
				if (gotUpdate)
				{
					m_angularMotionEffectController.Intensity = AverageAngularSpeed / m_maxAverageAngularSpeedHint;
				}

				if (m_logAngularSpeed)
				{
					var averageAngularSpeed = AverageAngularSpeed;
					if (averageAngularSpeed > m_maxAverageAngularSpeed)
					{
						m_maxAverageAngularSpeed = averageAngularSpeed;
					}
					Logging.LogInEditor("AverageAngularSpeed[" + averageAngularSpeed.ToString("F4")
						+ "] MaxAverageAngularSpeed[" + m_maxAverageAngularSpeed.ToString("F4") + "]");
				}
			}
		}

		private void OnDestroy()
		{
			if (m_linearMotionEffectController != null)
			{
				// Destroys the spawned effect objects along with this component, and nulling the
				// fields keeps Update from touching them.
				Destroy(m_linearMotionEffectController.gameObject);
				m_linearMotionEffectController = null;
			}
			if (m_angularMotionEffectController != null)
			{
				Destroy(m_angularMotionEffectController.gameObject);
				m_angularMotionEffectController = null;
			}
		}

		private void OnPreCache()
		{
			if (m_linearMotionEffectController != null)
			{
				// Destroys the effects immediately rather than at the end of the frame. With the
				// fields null, Update skips both paths until OnPostCache plays the effects again.
				DestroyImmediate(m_linearMotionEffectController.gameObject);
				m_linearMotionEffectController = null;
			}
			if (m_angularMotionEffectController != null)
			{
				DestroyImmediate(m_angularMotionEffectController.gameObject);
				m_angularMotionEffectController = null;
			}
		}

		private void OnPostCache()
		{
			// Replays at zero intensity without resetting the histories, timers or previous pose,
			// so sampling carries on from before. This depends on m_transform having been set by
			// Start.
			if (m_linearMotionEffect != null)
			{
				m_linearMotionEffectController = m_linearMotionEffect.Play(m_transform,
					m_transform.position, m_transform.rotation);
				m_linearMotionEffectController.Intensity = 0f;
			}

			if (m_angularMotionEffect != null)
			{
				m_angularMotionEffectController = m_angularMotionEffect.Play(m_transform,
					m_transform.position, m_transform.rotation);
				m_angularMotionEffectController.Intensity = 0f;
			}
		}

		private void UpdateLinearVelocityHistory(float dt)
		{
			var currentPosition = m_transform.position;
			var displacement = currentPosition - m_previousPosition;
			// Divides by the nominal interval rather than the real time since the last sample: 0.1
			// units moved between samples at 20 per second gives 2 units per second.
			var velocity = displacement / dt;
			var speed = Vector3.Magnitude(velocity);

			// The oldest sample leaves as the newest enters, so the history length never changes.
			m_linearSpeedHistory.Dequeue();
			m_linearSpeedHistory.Enqueue(speed);

			m_previousPosition = currentPosition;
		}

		private void UpdateAngularVelocityHistory(float dt)
		{
			var currentRotation = m_transform.rotation;
			// The angle is in degrees: 9 degrees in a 0.05 second sample is 180 degrees per
			// second, which gives intensity 0.5 against the default hint of 360.
			var angleDisplacement = Quaternion.Angle(currentRotation, m_previousRotation);
			var angularSpeed = angleDisplacement / dt;

			m_angularSpeedHistory.Dequeue();
			m_angularSpeedHistory.Enqueue(Mathf.Abs(angularSpeed));

			m_previousRotation = currentRotation;
		}

		private float AverageLinearSpeed
		{
			get
			{
				var avg = 0f;
				// An empty history yields 0 instead of dividing by zero.
				if (m_linearSpeedHistory.Count > 0)
				{
					// Rotates the queue through one full cycle, dequeuing and re-enqueuing each
					// entry, so order and count are unchanged afterwards and the loop bound stays
					// fixed.
					for (int i = 0; i < m_linearSpeedHistory.Count; ++i)
					{
						var speed = m_linearSpeedHistory.Dequeue();
						avg += speed;
						m_linearSpeedHistory.Enqueue(speed);
					}
					avg /= m_linearSpeedHistory.Count;
				}
				return avg;
			}
		}

		private float AverageAngularSpeed
		{
			get
			{
				var avg = 0f;
				if (m_angularSpeedHistory.Count > 0)
				{
					for (int i = 0; i < m_angularSpeedHistory.Count; ++i)
					{
						var speed = m_angularSpeedHistory.Dequeue();
						avg += speed;
						m_angularSpeedHistory.Enqueue(speed);
					}
					avg /= m_angularSpeedHistory.Count;
				}
				return avg;
			}
		}
	}
}
