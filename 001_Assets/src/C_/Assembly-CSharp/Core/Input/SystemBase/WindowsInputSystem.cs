/*
 * Windows input: loads the input overrides after base setup and polls the keyboard after each
 * joystick poll.
 */
using UnityEngine;

public class WindowsInputSystem : InputSystemBase
{
	public WindowsInputSystem()
	{
	}

	public override string GetName()
	{
		return "Windows Input System";
	}

	public override void Init()
	{
		base.Init();
		this.LoadInputOverrides();
	}

	protected override void PollForJoystickEvents()
	{
		base.PollForJoystickEvents();
		this.PollForKeyboardEvents();
	}
}
