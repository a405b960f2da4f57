using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Comparer that will sort waypoints from a reference point.
public class CloseWaypointSorter : IComparer<Waypoint>
{
	Vector3 m_refPoint;

	public CloseWaypointSorter(Vector3 refPoint) {
		m_refPoint = refPoint;
	}

	#region IComparer implementation

	/// <summary>
	/// Sorts in ascending order of squared distance, so the nearest waypoint comes first. Squaring
	/// keeps the same order as true distance. Ties return 0, so their relative order under
	/// List.Sort is not preserved.
	/// </summary>
	public int Compare (Waypoint a, Waypoint b)
	{
		float distA = Vector3.SqrMagnitude(a.transform.position - m_refPoint);
		float distB = Vector3.SqrMagnitude(b.transform.position - m_refPoint);
		
		// Sort by squared distance
		if (distA > distB) {
			return 1;
		}
		else if (distA < distB) {
			return -1;
		}
		else { 
			return 0;
		}
	}

	#endregion
}
