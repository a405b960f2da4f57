using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives a group of morphers with one percentage: every morpher of the group (its children's, when none are set)
/// is given the percentage whenever it changes.
/// </summary>
public class MorphGroup : MonoBehaviour
{
	public float m_Percentage;

	public List<Morpher> m_morphers = new List<Morpher>();

	private float m_appliedPercentage = -1f;

	private void Start()
	{
		if (m_morphers.Count == 0)
		{
			m_morphers.AddRange(GetComponentsInChildren<Morpher>(true));
		}
		ApplyPercentage();
	}

	private void Update()
	{
		if (m_Percentage != m_appliedPercentage)
		{
			ApplyPercentage();
		}
	}

	public void SetValue(float value)
	{
		m_Percentage = Mathf.Clamp01(value);
		ApplyPercentage();
	}

	public float GetValue()
	{
		return m_Percentage;
	}

	private void ApplyPercentage()
	{
		m_Percentage = Mathf.Clamp01(m_Percentage);
		m_appliedPercentage = m_Percentage;
		foreach (Morpher morpher in m_morphers)
		{
			if (morpher != null)
			{
				morpher.SetSliderValue(m_Percentage);
			}
		}
	}
}
