/*
 * Adds three per-frame body effects, run from PreUpdate, to the spirit platform: travel along
 * m_movePoints, a tip while a player hangs from one of its ledges, and a dip when something lands
 * on it. Attaching starts forward travel toward the last point and detaching reverses toward the
 * first, one segment at a time. The tip and the dip each run on their own Timer and travel on the
 * current move direction. When m_animateMotion is set, the animator's Move, Return and Complete
 * flags and the matching events follow the travel.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpiritPlatform : SpiritPlatformBase
{
	public const string PARAM_MOVE = "Move";

	public const string PARAM_RETURN = "Return";

	public bool m_tipOnLedgeHang = true;

	public float m_ledgeTipDuration = 0.5f;

	/// <summary>
	/// Degrees about Z, scaled by the current tip curve value.
	/// </summary>
	public float m_ledgeTipMaxRotation = 3f;

	public LedgeTrigger m_leftLedge;

	public LedgeTrigger m_rightLedge;

	public AnimationCurve m_leftLedgeTipCurve;

	public AnimationCurve m_rightLedgeTipCurve;

	public bool m_depressOnLand = true;

	public float m_landDepressDuration = 0.5f;

	/// <summary>
	/// Multiplied by the land curve value and added to the starting local Y, so negative curve
	/// values lower the body.
	/// </summary>
	public float m_landDepressMaxDistance = 0.25f;

	public AnimationCurve m_landDepressCurve;

	/// <summary>
	/// Travel also needs at least two move points.
	/// </summary>
	public bool m_mover;

	/// <summary>
	/// Ordered path. m_movePointIndex is the start of the current segment, so forward travel
	/// targets index+1 and reverse travel targets index.
	/// </summary>
	public List<Transform> m_movePoints = new List<Transform>();

	public float m_motionSpeed = 1f;

	public float m_moveThreshold = 0.01f;

	public bool m_animateMotion;

	protected Timer m_tipTimer;

	protected AnimationCurve m_currentTipCurve;

	protected Timer m_landTimer;

	/// <summary>
	/// Local Y restored when the dip ends. UpdateMover shifts it by each step's Y, so a dip during
	/// travel returns to the moving height.
	/// </summary>
	protected float m_landInitialY;

	/// <summary>
	/// Start of the current segment, used for the overshoot test.
	/// </summary>
	protected Vector3 m_moveOrigin;

	protected Transform m_moveDestination;

	/// <summary>
	/// Zero means stopped, which is what IsInMotion reports.
	/// </summary>
	protected Vector3 m_moveDirection;

	protected bool m_movingForward = true;

	protected int m_movePointIndex;

	/// <summary>
	/// Full-path state hashes under which SpiritAnimState is registered for Move and Return.
	/// </summary>
	protected int m_moveState = Animator.StringToHash("Main.Move");

	protected int m_returnState = Animator.StringToHash("Main.Return");

	protected override void Awake()
	{
		base.Awake();
		m_tipTimer = new Timer();
		m_landTimer = new Timer();
	}

	protected override void Start()
	{
		base.Start();
		m_moveOrigin = Vector3.zero;
		m_moveDirection = Vector3.zero;
		m_movePointIndex = 0;
	}

	protected override void CreateAnimStates()
	{
		base.CreateAnimStates();
		// States are added only when an animation FSM exists.
		if (m_animFSMs.Count > 0)
		{
			AddAnimationState(AnimLayerType.Main, m_moveState, new SpiritAnimState(base.gameObject));
			AddAnimationState(AnimLayerType.Main, m_returnState, new SpiritAnimState(base.gameObject));
		}
	}

	protected override void PreUpdate()
	{
		base.PreUpdate();
		UpdateMover();
		UpdateLedgeTip();
		UpdateLandDepression();
	}

	protected void UpdateMover()
	{
		if (!IsInMotion || m_moveDestination == null)
		{
			return;
		}
		// Overshoot: if the body is no longer between origin and destination on XY, a step jumped
		// past. The test is skipped while the dip is moving the body.
		bool flag = !m_landTimer.IsTiming() && !MathUtils.VectorUtils.IsPointBetweenPointsOnXY(m_activatingObject.transform.position, m_moveOrigin, m_moveDestination.position);
		if (Vector3.SqrMagnitude(m_moveDestination.position - m_activatingObject.transform.position) < MathUtils.Square(m_moveThreshold) || flag)
		{
			if (flag)
			{
				m_activatingObject.transform.position = m_moveDestination.position;
			}
			// Computed before the index moves. With 3 points, forward from index 0 reaches point 1
			// and the index becomes 1 with point 2 as the next target. Arriving there with index 1
			// = Count-2 ends the path.
			bool flag2 = !m_movingForward && m_movePointIndex == 0;
			bool flag3 = m_movingForward && m_movePointIndex == m_movePoints.Count - 2;
			if (m_movingForward)
			{
				if (m_movePointIndex < m_movePoints.Count - 2)
				{
					m_movePointIndex++;
				}
			}
			else if (m_movePointIndex > 0)
			{
				m_movePointIndex--;
			}
			if (flag3 || flag2)
			{
				// Snapping to the final point and zeroing the direction makes IsInMotion false.
				m_moveDirection = Vector3.zero;
				m_activatingObject.transform.position = m_moveDestination.position;
				if (m_animateMotion)
				{
					if (SpiritPlatEventOccurred != null)
					{
						SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.StopMoving));
					}
					m_anim.SetBool(PARAM_MOVE, false);
					m_anim.SetBool(PARAM_RETURN, false);
					m_anim.SetBool(PARAM_COMPLETE, true);
				}
			}
			else
			{
				m_moveOrigin = m_activatingObject.transform.position;
				m_moveDestination = m_movePoints[m_movePointIndex + (m_movingForward ? 1 : 0)];
				m_moveDirection = m_moveDestination.position - m_activatingObject.transform.position;
			}
		}
		else
		{
			// At speed 1 and 60 fps, each frame moves about 0.017 units.
			Vector3 vector = m_moveDirection.normalized * m_motionSpeed * Time.deltaTime;
			m_activatingObject.transform.position += vector;
			m_landInitialY += vector.y;
		}
	}

	public override bool IsInMotion
	{
		get
		{
			return !m_moveDirection.Equals(Vector3.zero);
		}
	}

	protected override void OnAttachment()
	{
		base.OnAttachment();
		StartForwardMotion();
	}

	protected override void OnDetachment()
	{
		base.OnDetachment();
		StartReverseMotion();
	}

	public override void StartForwardMotion()
	{
		// The index guard keeps index+1 a valid point. Travel resumes from the current position,
		// so switching direction mid-segment works.
		if (m_mover && m_movePoints.Count > 1 && m_movePointIndex < m_movePoints.Count - 1)
		{
			m_movingForward = true;
			m_moveOrigin = m_activatingObject.transform.position;
			m_moveDestination = m_movePoints[m_movePointIndex + 1];
			m_moveDirection = m_moveDestination.position - m_activatingObject.transform.position;
			if (m_animateMotion)
			{
				if (SpiritPlatEventOccurred != null)
				{
					SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.StartMovingForward));
				}
				m_anim.SetBool(PARAM_RETURN, false);
				m_anim.SetBool(PARAM_MOVE, true);
			}
		}
	}

	public override void StartReverseMotion()
	{
		// Heads back to the start of the current segment; UpdateMover then steps down to point 0.
		if (m_mover && m_movePoints.Count > 1 && m_movePointIndex < m_movePoints.Count)
		{
			m_movingForward = false;
			m_moveOrigin = m_activatingObject.transform.position;
			m_moveDestination = m_movePoints[m_movePointIndex];
			m_moveDirection = m_moveDestination.position - m_activatingObject.transform.position;
			if (m_animateMotion)
			{
				if (SpiritPlatEventOccurred != null)
				{
					SpiritPlatEventOccurred(this, new SpiritObjectEventArgs(SpiritObjectEventType.StartMovingReverse));
				}
				m_anim.SetBool(PARAM_MOVE, false);
				m_anim.SetBool(PARAM_RETURN, true);
			}
		}
	}

	public override void StopMotion()
	{
		// Stops without snapping. A later Start call recomputes the segment from the current
		// position.
		m_moveDirection = Vector3.zero;
		m_moveDestination = null;
	}

	protected override void OnGameEventHang(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
		// Only the start of a dangle on one of this platform's two ledges tips it, and the base
		// handler still runs for every event.
		if (evt == GameEvent.HangOnLedge && args is LedgeDangleArgs)
		{
			LedgeDangleArgs ledgeDangleArgs = args as LedgeDangleArgs;
			if (ledgeDangleArgs.m_dangleType == LedgeDangleEventType.Initiate)
			{
				if (m_leftLedge != null && ledgeDangleArgs.m_ledge == m_leftLedge.gameObject)
				{
					StartLedgeTipLeft();
				}
				else if (m_rightLedge != null && ledgeDangleArgs.m_ledge == m_rightLedge.gameObject)
				{
					StartLedgeTipRight();
				}
			}
		}
		base.OnGameEventHang(evt, instigator, args);
	}

	protected override void OnGameEventLand(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
		// Dips only when the lander is a child of this platform.
		if (evt == GameEvent.Land && instigator.transform.IsChildOf(base.transform))
		{
			StartJumpDepression();
		}
		base.OnGameEventLand(evt, instigator, args);
	}

	protected void UpdateLedgeTip()
	{
		if (m_activatingObject == null || !m_tipOnLedgeHang || !m_tipTimer.IsTiming())
		{
			return;
		}
		// Once the duration has passed, rotation returns to identity. Before that, Z follows the
		// curve: at 0.25 s of 0.5 with a curve value of 0.8 and max 3, the tip is 2.4 degrees.
		if (m_tipTimer.IsRunElapsed(m_ledgeTipDuration))
		{
			m_activatingObject.transform.rotation = Quaternion.identity;
			m_tipTimer.StopTiming();
			return;
		}
		float percent = m_tipTimer.GetElapsed() / m_ledgeTipDuration;
		Vector3 euler = new Vector3(0f, 0f, m_currentTipCurve.Evaluate(percent) * m_ledgeTipMaxRotation);
		m_activatingObject.transform.eulerAngles = euler;
	}

	protected void UpdateLandDepression()
	{
		if (!(m_activatingObject == null) && m_depressOnLand && m_landTimer.IsTiming())
		{
			Vector3 localPosition = m_activatingObject.transform.localPosition;
			// At the end the starting height is restored exactly, whatever the curve's last value.
			if (m_landTimer.IsRunElapsed(m_landDepressDuration))
			{
				localPosition.y = m_landInitialY;
				m_activatingObject.transform.localPosition = localPosition;
				m_landTimer.StopTiming();
				return;
			}
			float percent = m_landTimer.GetElapsed() / m_landDepressDuration;
			localPosition.y = m_landInitialY + m_landDepressCurve.Evaluate(percent) * m_landDepressMaxDistance;
			m_activatingObject.transform.localPosition = localPosition;
		}
	}

	public override void StartLedgeTipLeft()
	{
		// Ignored while a tip runs, so a second hang neither restarts it nor switches the curve.
		if (m_tipOnLedgeHang && !m_tipTimer.IsTiming())
		{
			m_currentTipCurve = m_leftLedgeTipCurve;
			m_tipTimer.StartTiming();
		}
	}

	public override void StartLedgeTipRight()
	{
		if (m_tipOnLedgeHang && !m_tipTimer.IsTiming())
		{
			m_currentTipCurve = m_rightLedgeTipCurve;
			m_tipTimer.StartTiming();
		}
	}

	public override void StartJumpDepression()
	{
		// The starting height is captured once per dip, and landings during a dip are ignored.
		if (m_depressOnLand && !m_landTimer.IsTiming())
		{
			m_landTimer.StartTiming();
			if (m_activatingObject != null)
			{
				m_landInitialY = m_activatingObject.transform.localPosition.y;
			}
		}
	}
}
