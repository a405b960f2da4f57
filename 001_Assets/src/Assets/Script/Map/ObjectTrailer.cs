/*
 * Makes an object trail behind a master transform, which is either a player looked up by type or
 * an assigned transform. Every sample interval, the master's offset position, rotation and time
 * are appended to a bounded history. Each LateUpdate, while the master's SpiritActivator can
 * influence this object, it smooth-damps toward the history point that lies a set time or distance
 * behind the master. When the object sits under a SpiritObject, only the SpiritObject nearest the
 * activator's position is moved.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One recorded sample of the master; the list keeps samples oldest first.
/// </summary>
public class ObjectTrailInfo
{
	public Vector3 pos;
	public Quaternion rot;
	public float time;

	public ObjectTrailInfo(Vector3 p, Quaternion r, float t)
	{
		pos = p;
		rot = r;
		time = t;
	}
}

public class ObjectTrailer : MonoBehaviour
{
	public enum TrailType
	{
		Distance,
		Time
	}

	public CESSubjectType	m_masterType; 
	public Transform		m_otherMaster;

	public Vector3 		m_masterOffset = Vector3.zero;
	public TrailType	m_trailType = TrailType.Distance;
	public float 		m_sampleRate = 0.1f;
	/// <summary>
	/// Seconds of history kept; with a 0.1 s sample rate, 2 s holds ceil(20) = 20 samples.
	/// </summary>
	public float 		m_maxTrailDuration = 2f;
	public float 		m_trailTime = 0.25f;
	public float		m_trailDistance = 1f;
	public float 		m_smoothingSpeed = 0.25f;
	public float 		m_maxSpeed = 3f;
	public bool			m_includeRotation = true;
	public float		m_influenceRange = 4f;
	/// <summary>
	/// Greatest XY distance from the start position the object will chase; 0 or less means no
	/// limit.
	/// </summary>
	public float		m_maxTravelDistance = -1f;

	private Transform			m_master;
	private List<ObjectTrailInfo> m_trailInfo;
	private Vector3				m_trailDampVel = Vector3.zero;
	private Timer				m_sampleTimer;
	private Vector3				m_originalLocation = Vector3.zero;
	private SpiritActivator		m_masterSpiritActivator;
	private SpiritObject		m_spiritObject;

	void Start()
	{
		m_trailInfo = new List<ObjectTrailInfo>();
		m_sampleTimer = new Timer();
		if (m_trailTime > m_maxTrailDuration)
			Logging.LogWarning("Object trailing time must be less than maximum");

		if (m_sampleRate > 0)
			m_sampleTimer.StartTiming();

		m_originalLocation = transform.position;

		// See if we have a SpiritObject on our hierarchy
		Transform t = transform.parent;
		// The search starts at the parent, so a SpiritObject on this object itself is not found.
		while (t != null)
		{

			SpiritObject spiritObject = t.GetComponent<SpiritObject>();
			if (spiritObject != null)
			{
				m_spiritObject = spiritObject;
				break;
			}

			t = t.parent;
		}
	}

	public Vector3 MasterPosition
	{
		get { return m_master.position + m_masterOffset; }
	}

	public bool UnderInfluence(Vector3 toMaster)
	{
		// The caller zeroes z, so this range test covers XY only.
		if (toMaster.sqrMagnitude > MathUtils.Square(m_influenceRange))
		{
			return false;
		}

		if (m_masterSpiritActivator == null || m_masterSpiritActivator.CanInfluence == false)
		{
			return false;
		}

		// If the activator last claimed a different SpiritObject, this one yields when it lies
		// farther from the activator position than that one.
		if (m_spiritObject != null && (m_masterSpiritActivator.LastInfluencedObject != null && m_masterSpiritActivator.LastInfluencedObject != m_spiritObject))
		{
			float lastObject = Vector3.SqrMagnitude(m_masterSpiritActivator.ActivationPosition - m_masterSpiritActivator.LastInfluencedObject.ActivationPosition);
			float thisObject = Vector3.SqrMagnitude(m_masterSpiritActivator.ActivationPosition - m_spiritObject.ActivationPosition);

			// We have another SpiritObject under our influence which is closer, so that one will take precedence
			if (thisObject > lastObject)
			{
				return false;
			}
		}

		if (m_spiritObject != null)
		{
			// Claims the activator, so trailers under other SpiritObjects compare themselves
			// against this one.
			m_masterSpiritActivator.LastInfluencedObject = m_spiritObject;
		}

		return true;
	}

	void LateUpdate()
	{
		// Figure out who we're trailing
		if (m_master == null)
		{
			// The master is looked up until one is found and then kept, so a player that appears
			// later is picked up.
			if (m_masterType == CESSubjectType.Other)
			{
				m_master = m_otherMaster;
			}
			else
			{
				GameObject player = PlayerManager.GetPlayer(m_masterType);
				if (player)
				{
					m_master = player.transform;
				}
			}
		}

		if (m_master == null)
		{
			return;
		}

		if (m_masterSpiritActivator == null)
		{
			m_masterSpiritActivator = m_master.GetComponent<SpiritActivator>();
		}


		// Setup sampling timer
		// This isn't entirely safe...will only set one sample at a time
		// If our sample rate causes the timer to hit 3x the necessary trail duration, we'll have to record multiple times per frame
		int count = Mathf.CeilToInt(m_maxTrailDuration / m_sampleRate);
		if (m_master != null && m_sampleTimer.IsRunElapsed(m_sampleRate))
		{
			m_trailInfo.Add(new ObjectTrailInfo(MasterPosition, m_master.rotation, Time.time));
			// Samples beyond the cap are trimmed from the front, dropping the oldest.
			if (m_trailInfo.Count > count)
			{
				int removeCount = m_trailInfo.Count - count;
				m_trailInfo.RemoveRange(0, removeCount);
			}

			m_sampleTimer.StartTiming();
		}

		// If we're too close, we don't have to follow anything
		Vector3 toMaster = MasterPosition - transform.position;
		// Flattened so the follow and influence checks ignore depth.
		toMaster.z = 0f;

		float sqrDistance = toMaster.sqrMagnitude;
		if (UnderInfluence(toMaster) == false)
		{
			return;
		}

		// Look for a good position to lerp towards
		for (int i = 0; i < m_trailInfo.Count; ++i)
		{
			ObjectTrailInfo info = m_trailInfo[i];

			// Each candidate is paired with the sample before it; the first has none and is
			// skipped.
			if (i == 0)
				continue;

			ObjectTrailInfo prevInfo = m_trailInfo[i - 1];

			float lerpVal = 0f;

			if (m_trailType == TrailType.Time)
			{
				float elapsed = Time.time - info.time;
				if (elapsed > m_trailTime)
					continue;

				float prevElapsed = Time.time - prevInfo.time;
				float diff = Mathf.Abs(prevElapsed - elapsed);
				// The factor places the target on the segment: a trailTime of 0.25 with samples
				// 0.3 s and 0.2 s old gives |0.25 - 0.3| / 0.1 = 0.5, roughly where the master was
				// 0.25 s ago.
				lerpVal = diff > 0f ? Mathf.Abs(m_trailTime - prevElapsed) / diff : 1f;
			}
			else
			{
				float infoSquared = Vector3.SqrMagnitude(info.pos - MasterPosition);
				if (infoSquared > MathUtils.Square(m_trailDistance))
					continue;

				float previnfo = Vector3.Magnitude(prevInfo.pos - MasterPosition);
				float square = Mathf.Sqrt(infoSquared);
				float diff = Mathf.Abs(previnfo - square);
				// The same by distance: a trailDistance of 1 with samples 1.2 and 0.8 away gives
				// 0.2 / 0.4 = 0.5.
				lerpVal = diff > 0f ? Mathf.Abs(m_trailDistance - previnfo) / Mathf.Abs(previnfo - square) : 1f;
			}

			// Interpolate between this and the previous info to get a decent lerp position
			Vector3 targetPos = Vector3.Lerp(prevInfo.pos, info.pos, lerpVal);
			Vector3 relativePos = targetPos - m_originalLocation;
			relativePos.z = 0f;

			if (m_maxTravelDistance > 0 && relativePos.sqrMagnitude > MathUtils.Square(m_maxTravelDistance))
			{
				// Returns instead of trying later samples, so the object holds still this frame.
				return;
			}

			// In Distance mode the object moves only while it is farther than m_trailDistance from
			// the master; Time mode always moves.
			if (m_trailType == TrailType.Time || sqrDistance > MathUtils.Square(m_trailDistance))
			{
				transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref m_trailDampVel, m_smoothingSpeed, m_maxSpeed);
				if (m_includeRotation)
				{
					transform.rotation = Quaternion.Lerp(prevInfo.rot, info.rot, lerpVal);
				}
			}

			// Only the oldest qualifying sample is used.
			break;
		}
	}

	protected virtual void OnDrawGizmosSelected()
	{
		DebugTools.DrawCircleOnZ(transform.position, m_influenceRange, 24, Color.cyan);
	}
}
