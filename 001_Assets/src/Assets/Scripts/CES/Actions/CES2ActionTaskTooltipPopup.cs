using UnityEngine;

/// <summary>
/// Shows or hides the UI tooltip. When showing, key names for up to three input actions are
/// resolved on mouse and keyboard devices.
/// </summary>
public class CES2ActionTaskTooltipPopup : CESActionTask
{
	public string m_tooltipText;										// Text to be displayed in the tooltip
	public InputAction.Action m_tooltipActionL;		// Input action associated with the tooltip (multiple can be attached)
	public InputAction.Action m_tooltipActionR;		// Input action associated with the tooltip (multiple can be attached)
	public InputAction.Action m_tooltipActionC;		// Input action associated with the tooltip (multiple can be attached)
	public float m_tooltipActionValL = 1.0f;							// We want the up direction for action, so we specify a value that is valid for the axis.
	public float m_tooltipActionValR = 1.0f;							// We want the up direction for action, so we specify a value that is valid for the axis.
	public float m_tooltipActionValC = 1.0f;							// We want the up direction for action, so we specify a value that is valid for the axis.
	public bool m_show;													// Whether we're displaying the tooltip or taking it down
	public bool m_showOnce;												// whether we only display the tooltip once
	public bool m_dualCmdBoth = true;									// For dual command states, are we just showing the merged icon, or both separately?
	public bool m_useSecondaryInputDeviceIfAvailable;                   // Use the input commands of the secondary input device if it is avaialbe

	/// <summary>
	/// Kept across runs, so m_showOnce suppresses every display after the first.
	/// </summary>
	private bool m_didShow;		// tooltip has displayed

	#region task type

	public override ActionTaskType GetTaskType() { return ActionTaskType.TooltipPopup; }
	public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_tutorial.png"; }

	static public string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.TooltipPopup); }

	#endregion

	public override void DoWork()
	{
		// Marked complete before anything else, so the action finishes even when the UIManager is
		// missing or the tooltip is skipped.
		m_parent.ActionCompleted = true;

		UIManager mgr = Game.AcquireComponent<UIManager>();
		if(mgr == null)
		{
			Logging.LogError("UIManager was null in Tooltip Popup CESAction");
			return;
		}

		DebugTools.BeginProfile("CES2ActionTaskTooltipPopup.DoWork");

		if(m_show)
		{
			if(!m_showOnce || !m_didShow)
			{
				string prePlatformString = PlatformUtils.PrePlatformizeString(m_tooltipText, m_useSecondaryInputDeviceIfAvailable);
				// Falls back to the pre-platformized text when no localization is available.
				string localizedString = prePlatformString;
				MIVIRO.Localization loc = Game.Acquire<MIVIRO.Localization>();
				if(loc != null)
					localizedString = loc.GetString(prePlatformString);

				// set the tooltip, first search for the key code associated
				InputDevice inputDevice = InputSystem.MasterInputDevice;
				InputDevice inputDeviceSecondary = InputSystem.SecondaryInputDevice;
                // Uses the secondary device only when it is requested and present, and otherwise
                // the master device.
                InputDevice inputDeviceAssets = (m_useSecondaryInputDeviceIfAvailable ? inputDeviceSecondary : null) ?? inputDevice;

				if(inputDeviceAssets != null && inputDeviceAssets is MouseAndKeyboardInputDevice)
				{
					UnityEngine.KeyCode key = inputDeviceAssets.FindPrimaryKeyCode(m_tooltipActionL, m_tooltipActionValL);
					// An action with no bound key gives an empty name rather than a name for
					// KeyCode.None.
					string keyNameL = (key == UnityEngine.KeyCode.None) ? string.Empty : KeyCodeUtils.GetKeyFriendlyName(key, true);
					key = inputDeviceAssets.FindPrimaryKeyCode(m_tooltipActionR, m_tooltipActionValR);
					string keyNameR = (key == UnityEngine.KeyCode.None) ? string.Empty : KeyCodeUtils.GetKeyFriendlyName(key, true);
					key = inputDeviceAssets.FindPrimaryKeyCode(m_tooltipActionC, m_tooltipActionValC);
					string keyNameC = (key == UnityEngine.KeyCode.None) ? string.Empty : KeyCodeUtils.GetKeyFriendlyName(key, true);

					mgr.ShowTooltip(localizedString, inputDeviceAssets, keyNameC, keyNameL, keyNameR, m_dualCmdBoth);
				}
				else
					mgr.ShowTooltip(localizedString, inputDeviceAssets, string.Empty, string.Empty, string.Empty, true);

				m_didShow = true;
			}
		}
		else
			mgr.HideTooltip();

		DebugTools.EndProfile();
	}

	/// <summary>
	/// Hides the tooltip on teardown when this task was a show task.
	/// </summary>
	public override void Term()
	{
		base.Term();

		Dispose();
	}

	private void Dispose()
	{
		// Skips cleanup when the Game singleton no longer exists, for example during shutdown.
		if(GameObjectUniqueSingleton<Game>.HasInstance())
		{
			UIManager mgr = Game.AcquireComponent<UIManager>();
			if(mgr == null)
				return;

			if(m_show)
				mgr.HideTooltip();
		}
	}
}
