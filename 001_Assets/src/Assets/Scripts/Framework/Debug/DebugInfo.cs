/*
 * Collects labelled, colored lines for a debug GUI to show. Every AddField overload turns its
 * value into text and passes it to Add, which appends a new Field in call order. Overloads without
 * a color use white, and those without a verbosity use NORMAL. Adding the same label twice gives
 * two lines, and Clear empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Labelled lines that an object reports (IDebugInfoPublisher.ReportDebugInfo) for a debug GUI to show.
/// </summary>
public class DebugInfo
{
	public enum Verbosity
	{
		NORMAL,
		VERBOSE,
	}

	public class Field
	{
		public string m_label;
		public string m_value;
		public Color m_color;
		public Verbosity m_verbosity;

		/// <summary>
		/// Joins label and value, for example "Speed: 3.5".
		/// </summary>
		public override string ToString()
		{
			return m_label + ": " + m_value;
		}
	}

	private List<Field> m_fields = new List<Field>();

	public List<Field> Fields
	{
		get { return m_fields; }
	}

	public void Clear()
	{
		m_fields.Clear();
	}

	public void AddField(string label, string value)
	{
		Add(label, value, Color.white, Verbosity.NORMAL);
	}

	public void AddField(string label, bool value)
	{
		Add(label, value.ToString(), Color.white, Verbosity.NORMAL);
	}

	public void AddField(string label, float value)
	{
		// Uses the current culture's default float text, with no fixed number of decimals.
		Add(label, value.ToString(), Color.white, Verbosity.NORMAL);
	}

	public void AddField(string label, float value, int decimals)
	{
		// With decimals 2, a value of 3.14159 becomes "3.14".
		Add(label, value.ToString("F" + decimals), Color.white, Verbosity.NORMAL);
	}

	public void AddField(string label, Vector3 value, int decimals)
	{
		Add(label, FormatVector(value, decimals), Color.white, Verbosity.NORMAL);
	}

	public void AddField(string label, Vector3 value, Verbosity verbosity)
	{
		Add(label, FormatVector(value, 2), Color.white, verbosity);
	}

	public void AddField(string label, string value, Color color, bool verbose)
	{
		Add(label, value, color, verbose ? Verbosity.VERBOSE : Verbosity.NORMAL);
	}

	public void AddField(string label, bool value, Color color, bool verbose)
	{
		Add(label, value.ToString(), color, verbose ? Verbosity.VERBOSE : Verbosity.NORMAL);
	}

	public void AddField(string label, int value, Color color, bool verbose)
	{
		Add(label, value.ToString(), color, verbose ? Verbosity.VERBOSE : Verbosity.NORMAL);
	}

	private void Add(string label, string value, Color color, Verbosity verbosity)
	{
		Field field = new Field();
		field.m_label = label;
		field.m_value = value;
		field.m_color = color;
		field.m_verbosity = verbosity;
		m_fields.Add(field);
	}

	/// <summary>
	/// With decimals 1, the vector (1, 2.26, -3) becomes "(1.0, 2.3, -3.0)".
	/// </summary>
	private static string FormatVector(Vector3 v, int decimals)
	{
		string format = "F" + decimals;
		return "(" + v.x.ToString(format) + ", " + v.y.ToString(format) + ", " + v.z.ToString(format) + ")";
	}
}
