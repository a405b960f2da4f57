/*
 * Keeps an object on its PathGuide's spline in each LateUpdate, either by moving it toward the
 * closest point on the spline or by placing it at a stored percentage along it. The target is
 * offset, can have chosen axes held at the current position, and is approached by a lerp scaled by
 * frame time. The move goes through an enabled ActorController when one is set, otherwise it is
 * written to the transform directly. Orientation modes choose which tangent turns the object, and
 * Orienting toggles rotation while remembering the last real mode.
 */
using System;
using UnityEngine;

public class PathController : MonoBehaviour, IDebugInfoPublisher
{
	public enum Direction
	{
		Left,
		Right
	}

	public enum MoveMode
	{
		ClosestPoint,
		Follow,
		FollowContinuous
	}

	public enum OrientationMode
	{
		IgnoreOrientation,
		HorizontalOnly,
		YawOnly,
		FullOrientation
	}

	public PathGuide pathGuide;
	public float speed = 1;
	public float rotationSpeed = 2;
	public bool ignoreCurveX = false;
	public bool ignoreCurveY = false;
	public bool ignoreCurveZ = false;

	[SerializeField]
	protected MoveMode m_moveMode = MoveMode.ClosestPoint;

	[SerializeField]
	protected OrientationMode orientationMode = OrientationMode.FullOrientation;

	public Vector3 offsetFromSpline = new Vector3();

	public ActorController controller;

	public Direction m_direction = Direction.Right;

	private OrientationMode m_prevOrientMode;

	/// <summary>
	/// Position along the spline from 0 to 1, read only by the Follow modes.
	/// </summary>
	private float m_pathPercentage = 0f;

	private bool 		m_following = true;

	protected void Awake()
	{
		m_prevOrientMode = orientationMode;
	}

	public void ReportDebugInfo(DebugInfo dbg)
	{
		dbg.AddField("Following", Following);
		dbg.AddField("Orienting", Orienting);
		dbg.AddField("Current Pct", m_pathPercentage, 2);
		if (pathGuide != null && pathGuide.GetSpline() != null)
		{
			dbg.AddField("Current Pos", pathGuide.GetSpline().CalculatePositionFromPercentage(m_pathPercentage, m_direction == Direction.Right), 2);
		}
	}

	/// <summary>
	/// Spawners hand their path guide to the first controller that reports true here.
	/// </summary>
	public virtual bool IsBasic
	{
		get { return true; }
	}

	public float PathPercentage
	{
		get { return m_pathPercentage; }
		set { m_pathPercentage = value; }
	}

	public void ResetPathPercentage(bool reversed = false)
	{
		// A reversed start is at the far end, 1.
		m_pathPercentage = reversed == false ? 0f : 1f;
	}

	/*
	 * Techs automatically stop following if guide is removed.
	 * Externally controlled objects should do the same.
	 */
	public bool Following {
		// Without a guide this reads as not following, whatever m_following holds.
		get{ return m_following && pathGuide != null; }
		set{ m_following = value; }
	}

	public bool Orienting {
		get { return orientationMode != OrientationMode.IgnoreOrientation; }
		set
		{
			if (value)
			{
				// Restores the mode saved at the last switch-off, or the inspector value seeded in
				// Awake.
				orientationMode = m_prevOrientMode;
			}
			else
			{
				if (orientationMode != OrientationMode.IgnoreOrientation)
				{
					// Saved only when it is a real mode, so switching off twice keeps the
					// original.
					m_prevOrientMode = orientationMode;
				}

				orientationMode = OrientationMode.IgnoreOrientation;
			}
		}
	}

	public void MoveOnSpline(float amount)
	{
		m_pathPercentage += amount;
		// Clamped, so in FollowContinuous a move past the end lands on 1, and the Repeat in
		// LateUpdate wraps that back to 0.
		m_pathPercentage = Mathf.Clamp01(m_pathPercentage);
	}

    public MoveMode MovementMode
    {
        get { return m_moveMode; }
        set { m_moveMode = value; }
    }

	public Vector3 GetNormalVector(Vector3 targetPosition)
	{
		MathUtils.BasisVectors basis = new MathUtils.BasisVectors();
		// Needs a guide that has a spline.
		pathGuide.GetSpline().CalculateBasisVectorsFromPosition(targetPosition, ref basis);

		return basis.Normal;
	}

	public Vector3 GetBinormalVector(Vector3 targetPosition)
	{
		MathUtils.BasisVectors basis = new MathUtils.BasisVectors();
		pathGuide.GetSpline().CalculateBasisVectorsFromPosition(targetPosition, ref basis);

		return basis.Binormal;
	}

	/// <summary>
	/// Subtracted from the lerped position; zero here.
	/// </summary>
	public virtual Vector3 GetPositionOffset()
	{
		return Vector3.zero;
	}

	/// <summary>
	/// Start point of the per-frame lerp.
	/// </summary>
	public virtual Vector3 FollowPosition()
	{
		return transform.position;
	}

	void LateUpdate()
	{
		if (!Following)
		{
			return;
		}

		if (pathGuide != null && pathGuide.GetSpline() != null)
		{
			// Get Direction
			Vector3 dir = (pathGuide.GetSpline().endPoint - pathGuide.GetSpline().startPoint);
			dir.Normalize();

			// If the object faces against the spline's start-to-end direction, the tangent is
			// flipped so it keeps looking the way it travels.
			float dot = Vector3.Dot(transform.forward, dir);
			float directionChanger = 1f;
			if (dot < 0f)
			{
				directionChanger = -1f;
			}

			Vector3 tangent = new Vector3();
			Vector3 pos = new Vector3();
			if (m_moveMode == MoveMode.ClosestPoint)
			{
				switch (orientationMode)
				{
				case OrientationMode.HorizontalOnly:
					pos = pathGuide.GetSpline().CalculateClosestPointAndHorizontalTangentFromPosition(transform.position, ref tangent);
					break;
				case OrientationMode.YawOnly:
					pos = pathGuide.GetSpline().CalculateClosestPointAndYawOnlyTangentFromPosition(transform.position, transform.up, ref tangent);
					break;
				case OrientationMode.FullOrientation:
					pos = pathGuide.GetSpline().CalculateClosestPointAndTangentFromPosition(transform.position, ref tangent);
					break;
				default:
					pos = pathGuide.GetSpline().CalculateClosestPointFromPosition(transform.position);
					break;
				}
			}
			else
			{
				if (m_moveMode == MoveMode.Follow)
				{
					// Follow stops at the ends; FollowContinuous wraps, so 1.25 becomes 0.25 and
					// exactly 1 becomes 0.
					m_pathPercentage = Mathf.Clamp01(m_pathPercentage);
				}
				else
				{
					m_pathPercentage = Mathf.Clamp01(Mathf.Repeat(m_pathPercentage, 1f));
				}

				// The Follow modes leave the tangent at zero, so they never rotate the object.
				pos = pathGuide.GetSpline().CalculatePositionFromPercentage(m_pathPercentage, m_direction == Direction.Right);
			}

			tangent *= directionChanger;
			pos = pos + offsetFromSpline;

			// A held axis keeps the current coordinate, so the spline steers only the other axes.
			if (ignoreCurveX)
			{
				pos.x = transform.position.x;
			}

			if (ignoreCurveY)
			{
				pos.y = transform.position.y;
			}

			if (ignoreCurveZ)
			{
				pos.z = transform.position.z;
			}

			if (orientationMode != OrientationMode.IgnoreOrientation && tangent != Vector3.zero)
			{
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(tangent, Vector3.up), Time.deltaTime * rotationSpeed);
			}

			// The lerp factor is deltaTime × speed: speed 1 at 60 fps closes about 1/60 of the gap
			// per frame, and a factor of 1 or more snaps straight to the target.
			Vector3 newPos = Vector3.Lerp(FollowPosition(), pos, Time.deltaTime * speed) - GetPositionOffset();

			// A NaN position is dropped for this frame.
			if (!float.IsNaN(newPos.x) && !float.IsNaN(newPos.y) && !float.IsNaN(newPos.z))
			{
				if (controller != null && controller.enabled && !controller.Bypass)
				{
					Vector3 dPos = newPos - transform.position;
					controller.Move(dPos);
				}
				else
				{
					transform.position = newPos;
				}
			}
		}
	}
}
