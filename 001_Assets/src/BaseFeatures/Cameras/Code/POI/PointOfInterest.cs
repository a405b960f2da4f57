/*
 * Marks a focus point for the camera point-of-interest system. The component registers itself with
 * the acquired PointOfInterestSystem in Start and unregisters in OnDestroy. The public fields hold
 * its per-point settings, and the gizmo marks its focus position with a small yellow sphere.
 */
using UnityEngine;

public class PointOfInterest : PointOfInterestBase
{
	public float m_zoomExtentUnits = 8.0f;

	public float m_smoothingFactor = 1.0f;

	public bool m_affectX = true;
	
	public bool m_affectY = true;

	public bool m_mustBeSliding = false;

	public bool m_mustBeNotSliding = false;
	
	public bool m_mustBeFalling = false;
	
	public bool m_mustBeNotFalling = false;

	public bool m_mustBeHangingFromTop = false;

	public bool m_mustBeHangingFromBottom = false;

	public bool m_mustBeCovering = false;

	public bool m_mustBeWindGrabbing = false;

	public bool m_ignorePlayerExtents = false;

	private PointOfInterestSystem m_poiSystem = null;

	protected override void Start()
	{
		m_poiSystem = Game.Acquire<PointOfInterestSystem>();
		if(m_poiSystem == null)
		{
			return;
		}
		
		m_poiSystem.RegisterPoint(this);
	}

	private void OnDestroy()
	{
		// This is skipped when Start found no system, so a point is never unregistered without
		// first having been registered.
		if (m_poiSystem == null)
		{
			return;
		}

		m_poiSystem.UnregisterPoint(this);
	}

	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		DebugTools.DrawWireSphere(GetFocusPosition(), 0.1f, 16, Color.yellow);
	}
}
