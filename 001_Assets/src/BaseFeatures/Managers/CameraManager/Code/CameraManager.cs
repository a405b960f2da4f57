using System.Collections.Generic;
using UnityEngine;

// Keeps the zone cameras. The camera of the zone enabled last is the active
// one (it renders; the cameras of the other loaded zones are switched off);
// the master camera is the one whose MainCamera is marked master.
public class CameraManager : GameSystem
{
	private List<ZoneCamera> m_cameras = new List<ZoneCamera>();
	private ZoneCamera m_activeCamera = null;

	public static CameraManager Instance { get { return Game.Acquire<CameraManager>(); } }

	public ZoneCamera MasterCamera
	{
		get
		{
			for (int i = 0; i < m_cameras.Count; ++i)
			{
				MainCamera main = m_cameras[i].GetComponent<MainCamera>();
				if (main != null && main.IsMasterCamera)
				{
					return m_cameras[i];
				}
			}
			return m_activeCamera;
		}
	}

	public GameObject MasterCameraObject
	{
		get
		{
			ZoneCamera master = MasterCamera;
			return master != null ? master.gameObject : null;
		}
	}

	public GameObject ActiveCameraObject
	{
		get { return m_activeCamera != null ? m_activeCamera.gameObject : null; }
	}

	public Camera ActiveCamera
	{
		get { return m_activeCamera != null ? m_activeCamera.GetComponent<Camera>() : null; }
	}

	public void RegisterCamera(ZoneCamera zoneCamera)
	{
		if (!m_cameras.Contains(zoneCamera))
		{
			m_cameras.Add(zoneCamera);
		}
		m_activeCamera = zoneCamera;
	}

	public void UnregisterCamera(ZoneCamera zoneCamera)
	{
		m_cameras.Remove(zoneCamera);
		if (m_activeCamera == zoneCamera)
		{
			m_activeCamera = m_cameras.Count > 0 ? m_cameras[m_cameras.Count - 1] : null;
		}
	}

	// A zone was enabled and registered its camera: only that camera renders
	public void OnZoneEnable()
	{
		for (int i = 0; i < m_cameras.Count; ++i)
		{
			Camera cam = m_cameras[i].GetComponent<Camera>();
			if (cam != null)
			{
				cam.enabled = (m_cameras[i] == m_activeCamera);
			}
		}
	}

	// A player was spawned: the camera goes to the players
	public void OnPlayerAdded()
	{
		GameObject cameraObject = ActiveCameraObject;
		if (cameraObject == null)
		{
			return;
		}

		DynamicCamera dynamicCamera = cameraObject.GetComponent<DynamicCamera>();
		if (dynamicCamera != null)
		{
			dynamicCamera.MoveToPlayer();
		}
	}

	// Where the active camera looks (the audio listener follows it)
	public Vector3 GetLookatPosition()
	{
		GameObject cameraObject = ActiveCameraObject;
		if (cameraObject == null)
		{
			return Vector3.zero;
		}

		DynamicCamera dynamicCamera = cameraObject.GetComponent<DynamicCamera>();
		if (dynamicCamera != null)
		{
			return dynamicCamera.LookatDynamic;
		}
		return cameraObject.transform.position;
	}
}
