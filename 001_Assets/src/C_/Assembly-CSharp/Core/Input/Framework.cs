/*
 * Maps a joystick button KeyCode to joystick 1–4, twenty buttons each (Joystick2Button3: 23/20+1 =
 * 2), else -1.
 */
using UnityEngine;

public class Framework
{
	public Framework()
	{
	}

	public static int GetJoystickFromKeyCode(UnityEngine.KeyCode key)
	{
		int result;
		if (key < KeyCode.Joystick1Button0 || key > KeyCode.Joystick4Button19)
		{
			result = -1;
		}
		else
		{
			int num = 20;
			int num2 = (int)(key - KeyCode.Joystick1Button0);
			result = num2 / num + 1;
		}
		return result;
	}
}
