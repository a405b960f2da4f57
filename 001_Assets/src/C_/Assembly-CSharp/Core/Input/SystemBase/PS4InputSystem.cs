/*
 * Input backend with unchanged base behavior, only reporting a PS4 name from GetName.
 */
using UnityEngine;

public class PS4InputSystem : InputSystemBase
{
	public PS4InputSystem()
	{
	}

	public override string GetName()
	{
		return "PS4 Input System";
	}
}
