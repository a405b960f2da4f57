/*
 * Input backend with unchanged base behavior, only reporting an Xbox360 name from GetName.
 */
using UnityEngine;

public class Xbox360InputSystem : InputSystemBase
{
	public Xbox360InputSystem()
	{
	}

	public override string GetName()
	{
		return "Xbox360 Input System";
	}
}
