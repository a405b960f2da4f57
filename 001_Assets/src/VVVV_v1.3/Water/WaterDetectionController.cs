using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps track of the bodies of water (swim volumes and ripple surfaces) the object is in, tells its listeners
/// when it enters or leaves one, and how deep under the surface it is.
/// </summary>
public class WaterDetectionController : MonoBehaviour
{
	public class WaterDetectionEventArgs : EventArgs
	{
		public WaterDetectionEventArgs(Collider waterCollider)
		{
			WaterCollider = waterCollider;
		}

		public Collider WaterCollider { get; private set; }
	}

	public Action<object, WaterDetectionEventArgs> WaterEnterHandlers;
	public Action<object, WaterDetectionEventArgs> WaterLeaveHandlers;

	private List<Collider> m_occupiedWaterColliders = new List<Collider>();

	public List<Collider> OccupiedWaterColliders
	{
		get { return m_occupiedWaterColliders; }
	}

	// How far below the highest water surface the object is, 0 when out of the water
	public float Depth
	{
		get
		{
			float depth = 0.0f;

			for (int i = 0; i < m_occupiedWaterColliders.Count; i++)
			{
				if (m_occupiedWaterColliders[i] != null)
				{
					depth = Mathf.Max(depth, GetWaterLevel(m_occupiedWaterColliders[i]) - transform.position.y);
				}
			}

			return depth;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (!IsWater(other) || m_occupiedWaterColliders.Contains(other))
		{
			return;
		}

		m_occupiedWaterColliders.Add(other);

		if (WaterEnterHandlers != null)
		{
			WaterEnterHandlers(this, new WaterDetectionEventArgs(other));
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (!m_occupiedWaterColliders.Remove(other))
		{
			return;
		}

		if (WaterLeaveHandlers != null)
		{
			WaterLeaveHandlers(this, new WaterDetectionEventArgs(other));
		}
	}

	private static bool IsWater(Collider other)
	{
		return other != null
			&& (other.GetComponent<SwimTrigger>() != null || other.GetComponent<MIVIRO.WaterRippleSurface>() != null);
	}

	private static float GetWaterLevel(Collider water)
	{
		SwimTrigger swim = water.GetComponent<SwimTrigger>();
		if (swim != null && swim.m_waterSurface != null)
		{
			return swim.m_waterSurface.position.y;
		}

		return water.bounds.max.y;
	}
}
