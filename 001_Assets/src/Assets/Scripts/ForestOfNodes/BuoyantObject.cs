using UnityEngine;

/// <summary>
/// A rigidbody that floats. The swim volume it falls into gives it its water level; below that level it is
/// pushed up in proportion to its depth and slowed by the water, until it bobs at the surface.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class BuoyantObject : MonoBehaviour
{
	[SerializeField] protected float m_buoyancy = 20.0f;		// upward acceleration per unit of depth
	[SerializeField] protected float m_maxBuoyantDepth = 1.0f;	// deeper than this pushes no harder
	[SerializeField] protected float m_waterDrag = 3.0f;		// drag of the rigidbody in the water
	[SerializeField] protected float m_submergedDepth = 0.5f;	// depth under the surface past which the object is submerged

	private float m_waterLevel;
	private bool m_inWater = false;
	private float m_airDrag;

	protected virtual void Start()
	{
		m_airDrag = rigidbody.drag;
	}

	protected virtual void FixedUpdate()
	{
		if (!m_inWater || rigidbody.isKinematic)
		{
			return;
		}

		float depth = m_waterLevel - transform.position.y;
		UpdateSubmerged();

		if (depth > 0.0f)
		{
			rigidbody.drag = m_waterDrag;
			rigidbody.AddForce(Vector3.up * Mathf.Min(depth, m_maxBuoyantDepth) * m_buoyancy, ForceMode.Acceleration);
		}
		else
		{
			rigidbody.drag = m_airDrag;
		}
	}

	protected virtual void OnCollisionEnter(Collision collision)
	{
		// the hit may have pushed the object under or out of the water
		UpdateSubmerged();
	}

	protected virtual void OnTriggerExit(Collider other)
	{
		if (other.GetComponent<SwimTrigger>() == null)
		{
			return;
		}

		// out of the water: fall as any other object
		m_inWater = false;
		IsSubmerged = false;
		rigidbody.drag = m_airDrag;
	}

	private void UpdateSubmerged()
	{
		IsSubmerged = m_inWater && (m_waterLevel - transform.position.y) > m_submergedDepth;
	}

	public float WaterLevel
	{
		get { return m_waterLevel; }
		set
		{
			m_waterLevel = value;
			m_inWater = true;
		}
	}

	public bool IsSubmerged { get; private set; }
}
