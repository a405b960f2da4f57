using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// AI of the ambient owl: sleeps on its perch, wakes up when a target comes near, goes back to sleep when it leaves,
/// and flies off to its next perch when a target comes too close.
/// </summary>
public class OwlAI : NonPlayerAI
{
	public Transform m_nextPerch = null;		// where the owl flies to when disturbed
	public float m_flightSpeed = 3.0f;
	public float m_landingDistance = 0.5f;

	private OwlAnimController m_owlAnimCtrl;

	public override List<string> GetAIStateNames()
	{
		List<string> names = new List<string>();
		for (OwlAIStateID state = OwlAIStateID.IDLE; state <= OwlAIStateID.FLIGHT; state++)
		{
			names.Add(state.ToString());
		}
		return names;
	}

	protected override void Start()
	{
		base.Start();

		m_owlAnimCtrl = GetComponent<OwlAnimController>();

		AddState((int)OwlAIStateID.IDLE, new OwlAIIdleState((int)OwlAIStateID.IDLE, gameObject));
		AddState((int)OwlAIStateID.FLIGHT, new OwlAIFlightState((int)OwlAIStateID.FLIGHT, gameObject));
		GotoState((int)OwlAIStateID.IDLE);
	}

	/// <summary>
	/// On the perch: wake up when a target is within the detection distance, sleep again when none is,
	/// take off when one comes within the peril distance.
	/// </summary>
	public void UpdatePerched()
	{
		float closestDistSq = float.MaxValue;
		if (HasValidTargets)
		{
			foreach (GameObject target in m_targetList)
			{
				if (target != null && target.activeInHierarchy)
				{
					closestDistSq = Mathf.Min(closestDistSq, (target.transform.position - transform.position).sqrMagnitude);
				}
			}
		}

		if (closestDistSq < MathUtils.Square(m_perilDistance) && m_owlAnimCtrl.IsAwake && HasPerchToFlyTo)
		{
			m_owlAnimCtrl.SetAnimFlag(OwlAnimController.PARAM_TAKE_OFF, true);
			GotoState((int)OwlAIStateID.FLIGHT);
		}
		else if (closestDistSq < MathUtils.Square(m_detectionDistance))
		{
			if (!m_owlAnimCtrl.IsAwake)
			{
				m_owlAnimCtrl.SetAnimFlag(OwlAnimController.PARAM_WAKE_UP, true);
			}
		}
		else if (m_owlAnimCtrl.IsAlert)
		{
			m_owlAnimCtrl.SetAnimFlag(OwlAnimController.PARAM_SLEEP, true);
		}
	}

	private bool HasPerchToFlyTo
	{
		get { return m_nextPerch != null && (m_nextPerch.position - transform.position).sqrMagnitude > MathUtils.Square(m_landingDistance); }
	}

	/// <summary>
	/// In the air (once the take-off is done): fly to the next perch, gliding on the way down, and land there.
	/// </summary>
	public void UpdateFlight()
	{
		if (!m_owlAnimCtrl.CanFly)
		{
			return;
		}

		Vector3 toPerch = m_nextPerch.position - transform.position;
		if (toPerch.sqrMagnitude < MathUtils.Square(m_landingDistance))
		{
			m_owlAnimCtrl.SetAnimFlag(OwlAnimController.PARAM_GLIDE, false);
			m_owlAnimCtrl.SetAnimFlag(OwlAnimController.PARAM_LAND, true);
			GotoState((int)OwlAIStateID.IDLE);
			return;
		}

		m_owlAnimCtrl.SetAnimFlag(OwlAnimController.PARAM_GLIDE, toPerch.y < 0.0f);
		transform.position = Vector3.MoveTowards(transform.position, m_nextPerch.position, m_flightSpeed * Time.deltaTime);
	}
}
