/*
 * Input backend that reports itself disabled under a stub name, otherwise base behavior.
 */
using UnityEngine;

public class StubInputSystem : InputSystemBase
{
	public StubInputSystem()
	{
	}

	public override bool IsEnabled()
	{
		return false;
	}

	public override string GetName()
	{
		return "Stub Input System";
	}
}
