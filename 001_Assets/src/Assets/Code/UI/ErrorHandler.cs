/*
 * Shows modal error dialogs as a stack and routes confirm and cancel input to the dialog on top.
 * PushError builds a dialog from the matching inspector definition, fades out the previous top,
 * pauses the game and sets MenuPanel's input block. LateUpdate polls input through HandleAction
 * into ProcessAction, which runs the side effects for the dialog's type and decides whether to
 * call PopMenu. PopMenu starts a fade-out and turns input off; the fade's onFinished callback,
 * DestroyMenu, destroys the dialog and turns input back on. Setting the "throwerror" console
 * variable pushes a definition by number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MIVIRO;
using UnityEngine;

public class ErrorHandler : MonoBehaviour
{
	/// <summary>
	/// One inspector-authored dialog. GetErrorDef returns the first entry with a matching m_type,
	/// so later entries with the same type are never used.
	/// </summary>
	[Serializable]
	public class ErrorDialogDef
	{
		public ErrorHandler.ErrorDialogType m_type;

		public string m_title;

		public string m_subtitle;

		public MenuPanel.MenuOptionAction m_confirmAction;

		public string m_confirm;

		public MenuPanel.MenuOptionAction m_cancelAction;

		public string m_cancel;

		/// <summary>
		/// Read only for InadequateFramerate: on Resume this prefab is pushed as a special menu.
		/// </summary>
		public GameObject m_pushMenuPrefab;

		/// <summary>
		/// When true, PushError localizes this dialog's confirm label with the result of
		/// InputSystem.IsGamepadConnected instead of false.
		/// </summary>
		public bool m_detectConnectedController;
	}

	[Serializable]
	public enum ErrorDialogType
	{
		ControllerDisconnect,
		SignInChange,
		CorruptSave,
		NoFreeSpace,
		NoProfile,
		CoopJoin,
		SignInforHelp,
		CoopJoinPS4,
		InadequateFramerate,
		PromptForPlayer1Control,
		PromptForPlayer2Control,
		PromptForKeyBinding,
		InadequateTitleFramerate
	}

	/// <summary>
	/// Parent of every dialog instance. PushError re-fonts and re-localizes all UILabels under it,
	/// including those of older dialogs.
	/// </summary>
	public UIWidget m_errorRootNode;

	public ErrorHandler.ErrorDialogDef[] m_errors;

	/// <summary>
	/// The dialog taken off the stack by PopMenu that is still fading out; DestroyMenu destroys it.
	/// </summary>
	private ErrorDialog m_poppedDialog;

	/// <summary>
	/// PopMenu clears this so that LateUpdate handles no further actions until DestroyMenu sets it
	/// again after the fade.
	/// </summary>
	private bool m_acceptInput = true;

	/// <summary>
	/// The top entry is the active, faded-in dialog; PushError fades out the others.
	/// </summary>
	private Stack<ErrorDialog> m_errorStack = new Stack<ErrorDialog>();

	/// <summary>
	/// Scene index passed to ZoneManager.LoadScene when a NoProfile dialog resumes outside preview
	/// builds.
	/// </summary>
	private int m_defaultLevelIndex = 12;

	protected ConsoleVariable m_throwError;

	/// <summary>
	/// Restarted by every PushError. LateUpdate does nothing while it runs and m_inputDelayTime
	/// (0.3) has not elapsed, not even the console check.
	/// </summary>
	private TimerReal m_inputDelayTimer = new TimerReal();

	private float m_inputDelayTime = 0.3f;

	/// <summary>
	/// Set from outside through TitleScreenFramerate and compared with
	/// FramerateMonitor.MIN_ACCEPTABLE_TITLE_FPS_2 when an InadequateTitleFramerate dialog is
	/// confirmed.
	/// </summary>
	private float m_titleFramerate;

	public GameObject m_errorDialogPrefab;

	/// <summary>
	/// Linear search; a null result makes PushError log and push nothing.
	/// </summary>
	private ErrorHandler.ErrorDialogDef GetErrorDef(ErrorHandler.ErrorDialogType type)
	{
		ErrorHandler.ErrorDialogDef[] errors = this.m_errors;
		for (int i = 0; i < errors.Length; i++)
		{
			ErrorHandler.ErrorDialogDef errorDialogDef = errors[i];
			if (errorDialogDef.m_type == type)
			{
				return errorDialogDef;
			}
		}
		return null;
	}

	/// <summary>
	/// Looks up UIManager on every access, so this component must sit on the same GameObject as
	/// UIManager.
	/// </summary>
	public static ErrorHandler Instance
	{
		get
		{
			UIManager uIManager = Game.AcquireComponent<UIManager>();
			return uIManager.GetComponent<ErrorHandler>();
		}
	}

	private void Start()
	{
		this.m_throwError = new ConsoleVariable("throwerror");
	}

	private void LateUpdate()
	{
		if (this.m_inputDelayTimer.IsRunNotElapsed(this.m_inputDelayTime))
		{
			return;
		}
		// The value is 1-based. For example, a value of 3 with five definitions pushes
		// m_errors[2].m_type. It is then reset to 0 so that it fires only once.
		if (this.m_throwError.Integer > 0)
		{
			if (this.m_throwError.Integer <= this.m_errors.Length)
			{
				this.PushError(this.m_errors[this.m_throwError.Integer - 1].m_type);
			}
			else
			{
				Logging.LogError(string.Concat(new object[]
				{
					"Error ",
					this.m_throwError.Integer - 1,
					" is out of range! (max=",
					this.m_errors.Length,
					")"
				}));
			}
			this.m_throwError.Set(0);
		}
		// Skipped while a popped dialog is still fading out.
		if (!this.m_acceptInput)
		{
			return;
		}
		// The block flag follows whether any dialog is on the stack. DestroyMenu clears it, and
		// the next frame sets it again if dialogs remain.
		if (this.m_errorStack.Count > 0)
		{
			MenuPanel.m_blockInputDueToError = true;
		}
		else
		{
			MenuPanel.m_blockInputDueToError = false;
		}
		if (this.m_errorStack.Count == 0)
		{
			return;
		}
		ErrorDialog errorDialog = this.m_errorStack.Peek();
		ErrorHandler.ErrorDialogDef dialogDef = errorDialog.m_dialogDef;
		// Stays -1 unless a second session user exists.
		int deviceId = -1;
		InputDevice masterInputDevice = InputSystem.MasterInputDevice;
		this.HandleAction(masterInputDevice, dialogDef);
		// If the first pass popped the dialog, m_acceptInput is now false. Returning here stops
		// the second pass from acting on the dialog that has just become the top.
		if (!this.m_acceptInput)
		{
			return;
		}
		// For these two types a second pass reads the device of the session user at index 1.
		if (dialogDef.m_type == ErrorHandler.ErrorDialogType.ControllerDisconnect || dialogDef.m_type == ErrorHandler.ErrorDialogType.PromptForPlayer2Control)
		{
			SessionManager sessionManager2 = Game.Acquire<SessionManager>();
			if (sessionManager2 == null)
			{
				Logging.LogError("[XBoxOne ErrorHandler] - No Session Manager");
				return;
			}
			if (sessionManager2.GetUserCount() > 1)
			{
				SessionUser userAtIndex = sessionManager2.GetUserAtIndex(1);
				if (userAtIndex != null)
				{
					deviceId = userAtIndex.DeviceID;
				}
			}
			InputDevice input = InputSystem.GetDevicebyId(deviceId);
			this.HandleAction(input, dialogDef);
		}
	}

	/// <summary>
	/// Keyboard buttons are read through InputSystem, and device actions only when input is
	/// non-null. ControllerDisconnect accepts a held Jump or Special, while the other types need
	/// the press in this frame.
	/// </summary>
	private void HandleAction(InputDevice input, ErrorHandler.ErrorDialogDef def)
	{
		if (def.m_type == ErrorHandler.ErrorDialogType.ControllerDisconnect)
		{
			if (InputSystem.GetButtonDown("UI_ENTER") || (input != null && input.GetActionHeld(InputAction.Action.Jump)))
			{
				MenuPanel.MenuOptionAction action = def.m_confirmAction;
				Logging.Log(action.ToString());
				this.ProcessAction(input, action);
			}
			if (InputSystem.GetButtonDown("CANCEL") || (input != null && input.GetActionHeld(InputAction.Action.Special)))
			{
				MenuPanel.MenuOptionAction action2 = def.m_cancelAction;
				Logging.Log(action2.ToString());
				this.ProcessAction(input, action2);
			}
		}
		else if (def.m_type == ErrorHandler.ErrorDialogType.PromptForKeyBinding)
		{
			if (input != null && input.GetActionDown(InputAction.Action.Pause))
			{
				MenuPanel.MenuOptionAction action3 = def.m_cancelAction;
				Logging.Log(action3.ToString());
				this.ProcessAction(input, action3);
			}
			else
			{
				this.OnKeyRebindChange();
			}
		}
		else
		{
			if (InputSystem.GetButtonDown("UI_ENTER") || (input != null && input.GetActionDown(InputAction.Action.Jump)))
			{
				MenuPanel.MenuOptionAction action4 = def.m_confirmAction;
				Logging.Log(action4.ToString());
				this.ProcessAction(input, action4);
			}
			if (InputSystem.GetButtonDown("CANCEL") || (input != null && input.GetActionDown(InputAction.Action.Special)))
			{
				MenuPanel.MenuOptionAction action5 = def.m_cancelAction;
				Logging.Log(action5.ToString());
				this.ProcessAction(input, action5);
			}
		}
	}

	/// <summary>
	/// Acts on the top of the stack, whatever def the caller saw. flag decides whether the dialog
	/// pops. For SignInChange, CorruptSave, NoFreeSpace and ControllerDisconnect, any action other
	/// than the expected one leaves the dialog up, so a NoFreeSpace cancel does nothing.
	/// </summary>
	private void ProcessAction(InputDevice input, MenuPanel.MenuOptionAction action)
	{
		if (this.m_errorStack.Count == 0)
		{
			return;
		}
		ErrorDialog errorDialog = this.m_errorStack.Peek();
		UIManager uIManager = Game.AcquireComponent<UIManager>();
		bool flag = false;
		switch (errorDialog.m_dialogDef.m_type)
		{
		case ErrorHandler.ErrorDialogType.SignInChange:
			// Drops all users and devices, unpauses and hides the pause menu. Level 1 loads only
			// when ForceUserToMainMenu returns true.
			if (action == MenuPanel.MenuOptionAction.QuitToMenu)
			{
				GameObjectSingleton<GamestateManager>.Instance.DumpAllUsersAndDevices();
				GameObjectSingleton<GamestateManager>.Instance.SetPaused(false, true);
				uIManager.HidePauseMenu();
				if (uIManager.ForceUserToMainMenu())
				{
					Application.LoadLevel(1);
				}
				flag = true;
			}
			break;
		case ErrorHandler.ErrorDialogType.CorruptSave:
			// Pops even when the service chain is incomplete; each missing link is only logged.
			if (action == MenuPanel.MenuOptionAction.DeleteCorruptedData)
			{
				flag = true;
				SystemServices systemServices = Game.Acquire<SystemServices>();
				if (systemServices == null)
				{
					Logging.LogError("systemServices == null");
				}
				else
				{
					IUserProfileService userProfileService = systemServices.UserProfileService;
					if (userProfileService == null)
					{
						Logging.LogError("userProfileService == null");
					}
					else
					{
						UserProfile profile = userProfileService.GetMasterProfile();
						if (profile == null)
						{
							Logging.LogError("profile == null");
						}
						else
						{
							profile.RequestDelete();
						}
					}
				}
			}
			break;
		case ErrorHandler.ErrorDialogType.NoFreeSpace:
			if (action == MenuPanel.MenuOptionAction.Resume)
			{
				flag = true;
			}
			break;
		case ErrorHandler.ErrorDialogType.ControllerDisconnect:
		{
			// Every Resume pops. When Resume comes from the master device and companion AI is off,
			// all session users except the master are removed first.
			if (action == MenuPanel.MenuOptionAction.Resume)
			{
				bool flag2 = false;
				InputDevice masterInputDevice = InputSystem.MasterInputDevice;
				if (masterInputDevice != null && input == masterInputDevice)
				{
					flag2 = true;
				}
				if (flag2)
				{
					if (!GameObjectSingleton<GamestateManager>.Instance.IsCompanionAI)
					{
						SessionManager sessionManager = Game.Acquire<SessionManager>();
						if (sessionManager != null)
						{
							sessionManager.RemoveAllUsersExceptMaster();
						}
					}
				}
				else if (masterInputDevice != null)
				{
					flag = true;
					break;
				}
				flag = true;
			}
			break;
		}
		case ErrorHandler.ErrorDialogType.NoProfile:
			// Pops on any action, but a level loads only on Resume. Preview builds load zone menu
			// index 1 instead of scene m_defaultLevelIndex.
			if (action == MenuPanel.MenuOptionAction.Resume)
			{
				GameObjectSingleton<GamestateManager>.Instance.SetPaused(false, true);
				uIManager.HidePauseMenu();
				if (Build.PreviewBuild)
				{
					MenuPanel.InitLevelLoad();
					ZoneManager.Instance.LoadZoneByMenuIndex(1);
				}
				else
				{
					MenuPanel.InitLevelLoad();
					ZoneManager.Instance.LoadScene(this.m_defaultLevelIndex);
				}
			}
			flag = true;
			break;
		case ErrorHandler.ErrorDialogType.SignInforHelp:
			// Pops on any action, as do the default case and the remaining prompt types below.
			flag = true;
			break;
		case ErrorHandler.ErrorDialogType.InadequateFramerate:
			if (action == MenuPanel.MenuOptionAction.Resume && errorDialog.m_dialogDef.m_pushMenuPrefab != null)
			{
				MenuPanel.PushSpecialMenu(errorDialog.m_dialogDef.m_pushMenuPrefab);
			}
			flag = true;
			break;
		case ErrorHandler.ErrorDialogType.InadequateTitleFramerate:
			// Resume applies the performance settings. Any other action only records that the test
			// ran.
			if (action == MenuPanel.MenuOptionAction.Resume)
			{
				this.OnPostInadequateFramerateConfirm();
			}
			else
			{
				this.OnPostInadequateFramerateCancel();
			}
			flag = true;
			break;
		case ErrorHandler.ErrorDialogType.PromptForPlayer1Control:
			if (action == MenuPanel.MenuOptionAction.Resume)
			{
				this.OnPostPlayerControlPromptConfirm(true);
			}
			else
			{
				this.OnPostPlayerControlPromptCancel(true);
			}
			flag = true;
			break;
		case ErrorHandler.ErrorDialogType.PromptForPlayer2Control:
			if (action == MenuPanel.MenuOptionAction.Resume)
			{
				this.OnPostPlayerControlPromptConfirm(false);
			}
			else
			{
				this.OnPostPlayerControlPromptCancel(false);
			}
			flag = true;
			break;
		default:
			flag = true;
			break;
		}
		if (flag)
		{
			this.PopMenu();
		}
	}

	/// <summary>
	/// Requires a non-empty stack, because Stack.Peek throws on empty. The fade-out is wired to
	/// DestroyMenu before it plays. The popped dialog is kept for DestroyMenu, and the new top,
	/// which PushError faded out, fades back in.
	/// </summary>
	private void PopMenu()
	{
		ErrorDialog errorDialog = this.m_errorStack.Peek();
		this.m_acceptInput = false;
		TweenAlpha component = errorDialog.GetComponent<TweenAlpha>();
		EventDelegate.Add(component.onFinished, new EventDelegate.Callback(this.DestroyMenu));
		component.PlayReverse();
		this.m_poppedDialog = this.m_errorStack.Pop();
		if (this.m_errorStack.Count > 0)
		{
			ErrorDialog errorDialog2 = this.m_errorStack.Peek();
			errorDialog2.GetComponent<TweenAlpha>().PlayForward();
		}
		if (MenuPanel.IsMenuStackInvalid())
		{
			MenuPanel.ClearMenuStack();
		}
	}

	/// <summary>
	/// Runs from the fade's onFinished. It unregisters itself from the tween before destroying the
	/// dialog.
	/// </summary>
	private void DestroyMenu()
	{
		if (this.m_poppedDialog == null)
		{
			Logging.LogError("Trying to destroy null error message");
			return;
		}
		TweenAlpha component = this.m_poppedDialog.GetComponent<TweenAlpha>();
		if (component != null)
		{
			EventDelegate.Remove(component.onFinished, new EventDelegate.Callback(this.DestroyMenu));
		}
		// Detaching first removes the dialog from m_errorRootNode's hierarchy at once, so later
		// child lookups such as ShowExtras and PushError's label pass no longer see it.
		this.m_poppedDialog.transform.parent = null;
		NGUITools.Destroy(this.m_poppedDialog.gameObject);
		MenuPanel.m_blockInputDueToError = false;
		this.m_acceptInput = true;
	}

	/// <summary>
	/// Same UIManager lookup as Instance; true while any dialog is stacked.
	/// </summary>
	public static bool IsShowing
	{
		get
		{
			UIManager uIManager = Game.AcquireComponent<UIManager>();
			ErrorHandler component = uIManager.GetComponent<ErrorHandler>();
			return component.m_errorStack.Count > 0;
		}
	}

	public float TitleScreenFramerate
	{
		get
		{
			return this.m_titleFramerate;
		}
		set
		{
			this.m_titleFramerate = value;
		}
	}

	/// <summary>
	/// Changes no settings; it only saves PERFORMANCE_TESTED as true and commits.
	/// </summary>
	private void OnPostInadequateFramerateCancel()
	{
		SaveLoadManager saveLoadManager = Game.AcquireComponent<SaveLoadManager>();
		if (saveLoadManager == null)
		{
			Logging.LogError("SaveLoadManager was null when loading video settings");
		}
		else
		{
			GamestateSerializer serializer = saveLoadManager.GetSerializer();
			if (serializer == null)
			{
				Logging.LogError("GameSerializer was null when loading video settings");
			}
			else
			{
				serializer.Save(FramerateMonitor.PERFORMANCE_TESTED, true);
				serializer.Commit();
			}
		}
	}

	/// <summary>
	/// Applies and saves the Performance preset. Below the second title threshold it also picks the
	/// valid resolution whose height is nearest 720, with ties kept by the earlier entry. For
	/// example, heights 600, 768 and 1080 give distances 120, 48 and 360, so 768 is chosen and
	/// applied only if it is below the current height. An empty list changes nothing.
	/// </summary>
	private void OnPostInadequateFramerateConfirm()
	{
		Logging.Log("Framerate at confirm is: " + this.m_titleFramerate.ToString("N2"));
		SaveLoadManager saveLoadManager = Game.AcquireComponent<SaveLoadManager>();
		if (saveLoadManager == null)
		{
			Logging.LogError("SaveLoadManager was null when loading video settings");
		}
		else
		{
			GamestateSerializer serializer = saveLoadManager.GetSerializer();
			if (serializer == null)
			{
				Logging.LogError("GameSerializer was null when loading video settings");
			}
			else
			{
				VideoAdvancedSettings.SetToPreset(VideoAdvancedSettings.ProfilePreset.Performance);
				VideoAdvancedSettings.PreSave(ref serializer);
				if (this.m_titleFramerate < FramerateMonitor.MIN_ACCEPTABLE_TITLE_FPS_2)
				{
					List<Resolution> list = new List<Resolution>();
					VideoSettings.GetValidScreenResolutions(ref list);
					int num = -1;
					int num2 = int.MaxValue;
					for (int i = 0; i < list.Count; i++)
					{
						int num3 = Mathf.Abs(list[i].height - 720);
						if (num3 < num2)
						{
							num = i;
							num2 = num3;
						}
					}
					if (num >= 0)
					{
						Resolution resolution = list[num];
						if (resolution.height < Screen.currentResolution.height)
						{
							Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
							serializer.Save(VideoSettings.VIDEO_RESOLUTION_HEIGHT, resolution.height);
							serializer.Save(VideoSettings.VIDEO_RESOLUTION_WIDTH, resolution.width);
						}
					}
				}
				serializer.Save(FramerateMonitor.PERFORMANCE_TESTED, true);
				serializer.Commit();
			}
		}
	}

	/// <summary>
	/// Writes into the first ErrorDialog that GetComponentInChildren finds under the root;
	/// PushError blanks these extras on every new dialog.
	/// </summary>
	public void ShowExtras(string title, string subtitle)
	{
		ErrorDialog componentInChildren = this.m_errorRootNode.GetComponentInChildren<ErrorDialog>();
		componentInChildren.m_extraTitle.Localize(title, string.Empty);
		componentInChildren.m_extraSubtitle.Localize(subtitle, string.Empty);
	}

	/// <summary>
	/// A type that is already anywhere on the stack is rejected, so each type appears at most once.
	/// </summary>
	public void PushError(ErrorHandler.ErrorDialogType type)
	{
		ErrorHandler.ErrorDialogDef errorDef = this.GetErrorDef(type);
		if (errorDef == null)
		{
			Logging.LogError("Could not find error definition for type: " + type.ToString());
			return;
		}
		if (this.m_errorStack.Count > 0)
		{
			foreach (ErrorDialog errorDialog in this.m_errorStack)
			{
				if (errorDialog.m_dialogDef.m_type == type)
				{
					Logging.LogError("Already received error: " + type.ToString() + ".  Ignoring.");
					return;
				}
			}
		}
		GameObject gameObject = NGUITools.AddChild(this.m_errorRootNode.gameObject, this.m_errorDialogPrefab);
		gameObject.name = "Error Dialog";
		ErrorDialog component = gameObject.GetComponent<ErrorDialog>();
		component.m_dialogDef = errorDef;
		component.m_extraTitle.Localize(string.Empty, string.Empty);
		component.m_extraSubtitle.Localize(string.Empty, string.Empty);
		component.m_title.Localize(errorDef.m_title, string.Empty);
		component.m_subtitle.Localize(errorDef.m_subtitle, string.Empty);
		// Always false here.
		bool forceGamepad = false;
		// A Nothing action gives an empty label. Outside the default zone, SignInforHelp's confirm
		// label is not localized at all.
		if (errorDef.m_confirmAction != MenuPanel.MenuOptionAction.Nothing)
		{
			if (!ZoneManager.Instance.InDefaultZone)
			{
				if (errorDef.m_type != ErrorHandler.ErrorDialogType.SignInforHelp)
				{
					component.m_confirm.Localize(errorDef.m_confirm, "xb1-A ", forceGamepad);
				}
			}
			else
			{
				component.m_confirm.Localize(errorDef.m_confirm, "xb1-A ", forceGamepad);
			}
		}
		else
		{
			component.m_confirm.Localize(string.Empty, string.Empty);
		}
		if (errorDef.m_cancelAction != MenuPanel.MenuOptionAction.Nothing)
		{
			// CancelRebind uses a different prefix string when a master device exists; every other
			// cancel uses the same prefix.
			if (errorDef.m_cancelAction == MenuPanel.MenuOptionAction.CancelRebind && InputSystem.MasterInputDevice != null)
			{
				component.m_cancel.Localize(errorDef.m_cancel, "pc-esc ", false);
			}
			else
			{
				component.m_cancel.Localize(errorDef.m_cancel, "xb1-B ", false);
			}
		}
		else
		{
			component.m_cancel.Localize(string.Empty, string.Empty);
		}
		// The new dialog fades in and the old top fades out, so only the top is visible.
		UIManager.AnchorToParent(gameObject.GetComponent<UIWidget>(), 1);
		gameObject.GetComponent<TweenAlpha>().PlayForward();
		if (this.m_errorStack.Count > 0)
		{
			ErrorDialog errorDialog = this.m_errorStack.Peek();
			errorDialog.GetComponent<TweenAlpha>().PlayReverse();
		}
		if (!GameObjectSingleton<GamestateManager>.Instance.IsGamePaused())
		{
			GameObjectSingleton<GamestateManager>.Instance.SetPaused(true, true);
		}
		// Only the new dialog's confirm label can use the gamepad-connected state; every other
		// label gets false.
		UILabel[] componentsInChildren = this.m_errorRootNode.GetComponentsInChildren<UILabel>();
		foreach (UILabel uilabel in componentsInChildren)
		{
			UIManager.SetFont(uilabel);
			LocalizeUpperCase component3 = uilabel.GetComponent<LocalizeUpperCase>();
			if (component.m_dialogDef.m_detectConnectedController && component3 == component.m_confirm)
			{
				PlatformUtils.PlatformLocalize(uilabel, InputSystem.IsGamepadConnected());
			}
			else
			{
				PlatformUtils.PlatformLocalize(uilabel, false);
			}
		}
		// Pushed only after setup. Input is re-enabled and the delay timer restarts, and the
		// player-control hooks run last.
		this.m_errorStack.Push(component);
		MenuPanel.m_blockInputDueToError = true;
		this.m_acceptInput = true;
		this.m_inputDelayTimer.StartTiming();
		if (errorDef.m_type == ErrorHandler.ErrorDialogType.PromptForPlayer1Control)
		{
			this.OnPrePlayerControlPrompt(true);
		}
		else if (errorDef.m_type == ErrorHandler.ErrorDialogType.PromptForPlayer2Control)
		{
			this.OnPrePlayerControlPrompt(false);
		}
	}

	/// <summary>
	/// For player 1 the master user's device is removed from the input interface, and nothing
	/// happens without a master user. For player 2 every session user except the master is dropped.
	/// </summary>
	private void OnPrePlayerControlPrompt(bool p1)
	{
		Logging.Log("Prompting for new controller..");
		if (p1)
		{
			SessionUser masterUser = SessionManager.Instance.GetMasterUser();
			if (masterUser == null)
			{
				return;
			}
			InputSystem inputSystem = Game.Acquire<InputSystem>();
			if (inputSystem != null)
			{
				inputSystem.InputInterface.RemoveDeviceByID(masterUser.DeviceID);
			}
		}
		else
		{
			SessionManager.Instance.RemoveAllUsersExceptMaster();
		}
	}

	/// <summary>
	/// The true argument includes inactive labels, so every UILabel under UIManager is
	/// re-localized.
	/// </summary>
	private void OnPostPlayerControlPromptConfirm(bool p1)
	{
		Logging.Log("New controller ready..");
		UIManager uIManager = Game.AcquireComponent<UIManager>();
		UILabel[] componentsInChildren = uIManager.GetComponentsInChildren<UILabel>(true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			PlatformUtils.PlatformLocalize(componentsInChildren[i], false);
		}
	}

	private void OnPostPlayerControlPromptCancel(bool p1)
	{
		Logging.Log("Controller prompt cancelled..");
	}

	/// <summary>
	/// Scans KeyCode values from None up to, but not including, Mouse0, skipping Escape, so mouse
	/// and joystick codes are never checked. The first pressed key in enum order is sent in the
	/// notification and closes the dialog.
	/// </summary>
	private void OnKeyRebindChange()
	{
		for (KeyCode keyCode = KeyCode.None; keyCode < KeyCode.Mouse0; keyCode++)
		{
			if (keyCode != KeyCode.Escape)
			{
				if (Input.GetKeyDown(keyCode))
				{
					SystemNotifier.Instance.Notify(92u, 0u, new KeyRebindingArgs(keyCode));
					Logging.Log("Key Rebinding to " + keyCode.ToString());
					this.PopMenu();
					break;
				}
			}
		}
	}
}
