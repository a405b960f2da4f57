using UnityEngine;

/// <summary>
/// Lets an object be carried by an UnderwaterCurrent: while attracted it follows the current's path at the
/// current's speed, its rigidbody held still; once released it is left where the current brought it.
/// </summary>
public class UnderwaterCurrentFollower : PathController
{
	private UnderwaterCurrent m_current;
	private bool m_wasKinematic;

	// Spawners give their path to the basic path controller, not to this one
	public override bool IsBasic
	{
		get { return false; }
	}

	public UnderwaterCurrent Current
	{
		get { return m_current; }
	}

	void Update()
	{
		if (m_current == null || !Following)
		{
			return;
		}

		float length = pathGuide.GetSpline().CurveLength;
		if (length > 0.0f)
		{
			MoveOnSpline(m_current.Speed * Time.deltaTime / length);
		}
	}

	public void FollowCurrent(UnderwaterCurrent current)
	{
		m_current = current;
		pathGuide = current.m_path;
		MovementMode = MoveMode.Follow;
		m_direction = current.m_reverse ? Direction.Left : Direction.Right;

		// start from the point of the path closest to the object
		float pct = pathGuide.GetSpline().CalculatePercentageFromPosition(transform.position, true);
		PathPercentage = current.m_reverse ? 1.0f - pct : pct;
		Following = true;

		if (rigidbody != null)
		{
			m_wasKinematic = rigidbody.isKinematic;
			rigidbody.isKinematic = true;
		}
	}

	public void LeaveCurrent()
	{
		m_current = null;
		Following = false;
		pathGuide = null;

		if (rigidbody != null)
		{
			rigidbody.isKinematic = m_wasKinematic;
		}
	}
}
