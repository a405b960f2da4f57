/*
 * Keeps a fixed-size ring buffer of float samples and draws them as one-pixel-wide bars, oldest on
 * the left, inside a box as wide as the buffer is long. AddData writes samples, and Update
 * recomputes max and average over the filled slots. DrawData, called from OnGUI, draws the box, a
 * statistics label and the bars at the position and scale set beforehand.
 */
using UnityEngine;

public static partial class DebugTools
{
	/// <summary>
	/// Scrolling bar graph of the last samples, drawn with the immediate mode GUI.
	/// </summary>
	public class DebugGraph
	{
		private const float HEIGHT = 50.0f;
		private const float PIXELS_PER_UNIT = 10.0f;

		private float[] m_samples;
		private int m_next;
		private int m_count;

		private Color m_graphColor;
		private Color m_frameColor;

		private float m_x;
		private float m_y;
		private float m_scale = 1.0f;

		private float m_max;
		private float m_average;

		public DebugGraph()
			: this(100, Color.green, Color.white)
		{
		}

		public DebugGraph(int sampleCount, Color graphColor, Color frameColor)
		{
			m_samples = new float[sampleCount];
			m_graphColor = graphColor;
			m_frameColor = frameColor;
		}

		public float Max { get { return m_max; } }
		public float Average { get { return m_average; } }

		public void SetPosition(float x, float y)
		{
			m_x = x;
			m_y = y;
		}

		public void SetScale(float scale)
		{
			m_scale = scale;
		}

		public void AddData(float value)
		{
			m_samples[m_next] = value;
			// Wraps past the last slot and overwrites the oldest sample: with 100 slots, the 101st
			// sample lands in slot 0.
			m_next = (m_next + 1) % m_samples.Length;
			if (m_count < m_samples.Length)
				m_count++;
		}

		/// <summary>
		/// Refreshes the statistics shown with the graph.
		/// </summary>
		public void Update()
		{
			m_max = 0.0f;
			float sum = 0.0f;
			for (int i = 0; i < m_count; ++i)
			{
				float value = m_samples[i];
				// Seeding with the first sample lets the max come out negative when every sample
				// is negative.
				if (i == 0 || value > m_max)
					m_max = value;
				sum += value;
			}
			m_average = m_count > 0 ? sum / m_count : 0.0f;
		}

		/// <summary>
		/// Draws the graph; call from OnGUI.
		/// </summary>
		public void DrawData()
		{
			Color oldColor = GUI.color;
			float width = m_samples.Length;

			GUI.color = m_frameColor;
			GUI.Box(new Rect(m_x, m_y, width, HEIGHT), string.Empty);
			GUI.Label(new Rect(m_x, m_y + HEIGHT, width, 20), "max " + m_max.ToString("F2") + " avg " + m_average.ToString("F2"));

			GUI.color = m_graphColor;
			// oldest sample on the left
			int first = (m_next - m_count + m_samples.Length) % m_samples.Length;
			for (int i = 0; i < m_count; ++i)
			{
				float value = m_samples[(first + i) % m_samples.Length];
				// A value of 2 at scale 1 gives a 20 pixel bar, and no bar is taller than the 50
				// pixel box.
				float h = Mathf.Clamp(value * m_scale * PIXELS_PER_UNIT, 0.0f, HEIGHT);
				GUI.DrawTexture(new Rect(m_x + width - m_count + i, m_y + HEIGHT - h, 1.0f, h), Texture2D.whiteTexture);
			}

			GUI.color = oldColor;
		}
	}
}
