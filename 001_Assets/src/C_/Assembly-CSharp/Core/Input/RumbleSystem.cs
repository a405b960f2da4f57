/*
 * A game system that gates controller rumble behind one on/off setting. Each Rumble request goes
 * out to every device index the input system reports, and empty slots are skipped. Switching the
 * setting off stops rumble on all devices at once. The setting is saved with the other settings
 * and read back on load.
 */
using System;
using UnityEngine;

public class RumbleSystem : GameSystem
{
	private bool m_enabled = true;

	public RumbleSystem()
	{
	}

	public bool Enabled
	{
		get
		{
			return this.m_enabled;
		}
		set
		{
			this.m_enabled = value;
			// Only switching off touches the devices; switching on leaves them still until the
			// next Rumble call.
			if (!this.m_enabled)
			{
				this.ResetAll();
			}
		}
	}

	public void Rumble(RumbleConstants.RumbleSize size, RumbleConstants.RumbleAttack attack, RumbleConstants.RumbleDuration duration)
	{
		if (!this.m_enabled)
		{
			return;
		}
		int deviceCount = InputSystem.GetDeviceCount();
		for (int i = 0; i < deviceCount; i++)
		{
			InputDevice deviceByIndex = InputSystem.GetDeviceByIndex(i);
			if (deviceByIndex != null)
			{
				deviceByIndex.Rumble(size, attack, duration);
			}
		}
	}

	public void Rumble(float left, float right, float duration, AnimationCurve fallOffCurve)
	{
		if (!this.m_enabled)
		{
			return;
		}
		int deviceCount = InputSystem.GetDeviceCount();
		for (int i = 0; i < deviceCount; i++)
		{
			InputDevice deviceByIndex = InputSystem.GetDeviceByIndex(i);
			if (deviceByIndex != null)
			{
				deviceByIndex.Rumble(left, right, duration, fallOffCurve);
			}
		}
	}

	private void ResetAll()
	{
		int deviceCount = InputSystem.GetDeviceCount();
		for (int i = 0; i < deviceCount; i++)
		{
			InputDevice deviceByIndex = InputSystem.GetDeviceByIndex(i);
			if (deviceByIndex != null)
			{
				deviceByIndex.ResetRumble();
			}
		}
	}

	public override void OnSaveSettings(GamestateSerializer ser)
	{
		if (ser == null)
		{
			return;
		}
		ser.Save(InputSettings.INPUT_RUMBLE, this.m_enabled);
		ser.Commit();
	}

	public override void OnLoadSettings(GamestateSerializer ser)
	{
		if (ser == null)
		{
			return;
		}
		// With no saved key the current value stays, which is true on a new instance. The field is
		// set directly, not through Enabled, so loading false does not call ResetAll.
		if (ser.HasKey(InputSettings.INPUT_RUMBLE))
		{
			this.m_enabled = ser.LoadBool(InputSettings.INPUT_RUMBLE);
		}
	}
}
