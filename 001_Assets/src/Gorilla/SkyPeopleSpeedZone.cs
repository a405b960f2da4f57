/*
 * Serializable data holding a start value, an end value and a speed modifier, with no behaviour of
 * its own.
 */
using System;
using UnityEngine;

[Serializable]
//--------------------------------------------------
// Serializable data class
//--------------------------------------------------
public class SkyPeopleSpeedZone
{
	public float m_startPct;
	public float m_endPct;
	
	public float m_speedModifier;
}
