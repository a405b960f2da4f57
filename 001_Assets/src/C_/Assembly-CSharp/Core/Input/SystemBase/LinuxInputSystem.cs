/*
 * Linux input: loads the input overrides after base setup and polls the keyboard after each
 * joystick poll.
 */
using UnityEngine;

public class LinuxInputSystem : InputSystemBase
{
	public LinuxInputSystem()
	{
	}

	public override string GetName()
	{
		return "Linux Input System";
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
