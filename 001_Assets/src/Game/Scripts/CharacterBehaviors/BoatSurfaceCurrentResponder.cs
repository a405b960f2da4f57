using UnityEngine;

/// <summary>
/// Carries a boat along the surface current it floats in. The boat takes on the speed of the water little by
/// little, stops against what its bow or stern runs into, and tells its passengers when it is in the rapids.
/// </summary>
public class BoatSurfaceCurrentResponder : MonoBehaviour, ISurfaceCurrentResponder
{
	[SerializeField] private float m_acceleration = 1.0f; // mag / s / s to reach the speed of the water

	private SurfaceCurrentTrigger m_current;
	private Boat m_boat;
	private bool m_inRapids = false;

	void Start()
	{
		m_boat = GetComponent<Boat>();
	}

	public void OnCurrentEntered(SurfaceCurrentTrigger trigger)
	{
		m_current = trigger;
	}

	public void OnCurrentExited(SurfaceCurrentTrigger trigger)
	{
		if (m_current == trigger)
		{
			m_current = null;
		}
	}

	void Update()
	{
		float waterSpeed = (m_current != null) ? m_current.GetWaterSpeed(transform.position) : 0.0f;

		CurrentSpeed = Mathf.MoveTowards(CurrentSpeed, waterSpeed, m_acceleration * Time.deltaTime);

		if (m_boat != null && ((CurrentSpeed > 0.0f && m_boat.ForwardMotionRestricted) || (CurrentSpeed < 0.0f && m_boat.ReverseMotionRestricted)))
		{
			CurrentSpeed = 0.0f;
		}

		transform.position += new Vector3(CurrentSpeed * Time.deltaTime, 0, 0);

		UpdateRapids(waterSpeed);
	}

	// The water runs as fast as the rapids
	void UpdateRapids(float waterSpeed)
	{
		if (m_boat == null || !GamestateManager.HasInstance())
		{
			return;
		}

		float rapidsSpeed = GamestateManager.Instance.m_waterSurfaceSpeeds[(int)SurfaceWaterType.Rapids];
		bool inRapids = rapidsSpeed > 0.0f && Mathf.Abs(waterSpeed) >= rapidsSpeed;

		if (inRapids != m_inRapids)
		{
			m_inRapids = inRapids;

			if (m_inRapids)
			{
				m_boat.OnRapidsEnterDetected();
			}
			else
			{
				m_boat.OnRapidsExitDetected();
			}
		}
	}

	public float CurrentSpeed { get; private set; }
}
