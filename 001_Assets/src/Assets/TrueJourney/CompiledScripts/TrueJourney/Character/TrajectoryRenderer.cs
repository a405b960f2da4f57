using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The path of one jump of a character, drawn with the character's line renderer while it is the latest jump,
/// and as gizmos until it expires.
/// </summary>
public class TrajectoryRenderer
{
	private GameObject m_owner;
	private Color m_color;
	private float m_startTime;
	private List<Vector3> m_positions = new List<Vector3>();

	public TrajectoryRenderer(GameObject owner, Color color)
	{
		m_owner = owner;
		m_color = color;
		m_startTime = Time.time;
		IsComplete = false;
	}

	/// <summary>
	/// True once the jump has landed: no more positions are added.
	/// </summary>
	public bool IsComplete { get; set; }

	public bool IsExpired(float lifetime)
	{
		return Time.time - m_startTime > lifetime;
	}

	public void AddPosition(Vector3 position)
	{
		if (IsComplete)
		{
			return;
		}

		m_positions.Add(position);

		LineRenderer line = m_owner.GetComponent<LineRenderer>();
		if (line == null)
		{
			line = m_owner.AddComponent<LineRenderer>();
			line.useWorldSpace = true;
			line.SetWidth(0.05f, 0.05f);
		}
		line.SetColors(m_color, m_color);
		line.SetVertexCount(m_positions.Count);
		for (int i = 0; i < m_positions.Count; i++)
		{
			line.SetPosition(i, m_positions[i]);
		}
	}

	public void DrawGizmos()
	{
		Gizmos.color = m_color;
		for (int i = 1; i < m_positions.Count; i++)
		{
			Gizmos.DrawLine(m_positions[i - 1], m_positions[i]);
		}
	}
}
