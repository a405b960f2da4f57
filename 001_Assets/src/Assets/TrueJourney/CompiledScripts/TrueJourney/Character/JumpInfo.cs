using UnityEngine;

/// <summary>
/// The measures of one jump of a character (highest rise and longest horizontal distance from the take-off, how long
/// the jump button was held), logged when the jump lands.
/// </summary>
public class JumpInfo
{
	private CharacterAnimBase m_animCtrl;
	private float m_startTime;
	private Vector3 m_startPosition;
	private float m_maxHeight;
	private float m_maxDistance;
	private float m_duration;

	public JumpInfo(CharacterAnimBase animCtrl, float startTime)
	{
		m_animCtrl = animCtrl;
		m_startTime = startTime;
		m_startPosition = animCtrl.transform.position;
		JumpSizeDuration = 0f;
		GracePeriod = false;
		IsComplete = false;
	}

	/// <summary>
	/// How long the jump button was held (the tap-jump time).
	/// </summary>
	public float JumpSizeDuration { get; set; }

	/// <summary>
	/// True when the jump was made in the grace window after leaving the ground.
	/// </summary>
	public bool GracePeriod { get; set; }

	/// <summary>
	/// True once the jump has landed.
	/// </summary>
	public bool IsComplete { get; set; }

	public void UpdatePosition(Vector3 position)
	{
		if (IsComplete)
		{
			return;
		}

		m_maxHeight = Mathf.Max(m_maxHeight, position.y - m_startPosition.y);
		m_maxDistance = Mathf.Max(m_maxDistance, Mathf.Abs(position.x - m_startPosition.x));
		m_duration = Time.time - m_startTime;
	}

	public string InfoString
	{
		get
		{
			return m_animCtrl.name + " jump: height " + m_maxHeight.ToString("F2") + ", distance " + m_maxDistance.ToString("F2")
				+ ", air time " + m_duration.ToString("F2") + ", button held " + JumpSizeDuration.ToString("F2")
				+ (GracePeriod ? ", grace jump" : "");
		}
	}
}
