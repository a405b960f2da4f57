/*
 * Registers this camera with the CameraManager when it is enabled or its zone enables it. It
 * unregisters only on destroy, so disabling keeps the registration.
 */
using UnityEngine;

public class ZoneCamera : MonoBehaviour 
{
	void OnEnable()
	{
		CameraManager cameraMngr = Game.Acquire<CameraManager>();
		if(cameraMngr != null)
			cameraMngr.RegisterCamera(this);
	}

	public void OnZoneEnable()
	{
		CameraManager cameraMngr = Game.Acquire<CameraManager>();
		if(cameraMngr != null)
			cameraMngr.RegisterCamera(this);
	}

	void OnDisable()
	{
	}
	
	void OnDestroy()
	{
		CameraManager cameraMngr = Game.Acquire<CameraManager>();
		if(cameraMngr != null)
			cameraMngr.UnregisterCamera(this);
	}
}
