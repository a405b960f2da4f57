using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The velocity of a character, with the velocity of its animation's root motion alongside, both smoothed over the
/// same history.
/// </summary>
public class CharacterVelocity : VelocityAggregate
{
	private Animator m_anim;
	private Queue<Vector3> m_rootMotionHistory = new Queue<Vector3>();
	private Vector3 m_smoothedRootMotionVelocity;

	protected override void DoUpdateLoop()
	{
		base.DoUpdateLoop();

		if (m_anim == null)
		{
			m_anim = GetComponent<Animator>();
			if (m_anim == null)
			{
				return;
			}
		}

		if (m_deltaTime <= 0f)
		{
			return;
		}

		m_rootMotionHistory.Enqueue(m_anim.deltaPosition / m_deltaTime);
		while (m_rootMotionHistory.Count > Mathf.Max(1, m_historySize))
		{
			m_rootMotionHistory.Dequeue();
		}

		m_smoothedRootMotionVelocity = Vector3.zero;
		foreach (Vector3 sample in m_rootMotionHistory)
		{
			m_smoothedRootMotionVelocity += sample;
		}
		m_smoothedRootMotionVelocity /= m_rootMotionHistory.Count;
	}

	public Vector3 GetSmoothedRootMotionVelocity()
	{
		return m_smoothedRootMotionVelocity;
	}
}
