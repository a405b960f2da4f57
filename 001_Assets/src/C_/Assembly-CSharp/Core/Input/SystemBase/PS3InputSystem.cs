/*
 * PS3 input: changes only the name and keeps all base setup and polling.
 */
using UnityEngine;

public class PS3InputSystem : InputSystemBase
{
	public PS3InputSystem()
	{
	}

	public override string GetName()
	{
		return "PS3 Input System";
	}
}
