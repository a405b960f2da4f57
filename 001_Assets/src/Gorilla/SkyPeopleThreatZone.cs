/*
 * Serializable data holding only a start value and an end value, with no behaviour of its own.
 */
using System;
using UnityEngine;

[Serializable]
//--------------------------------------------------
// Serializable data class
//--------------------------------------------------
public class SkyPeopleThreatZone
{
	public float m_startPct;
	public float m_endPct;
}
