/*
 * Plays a splash sequence while the gamestate is Loading. OnGUI fades the background with m_curve
 * over the main timer and shows each logo screen in turn with its own curve and timer. A screen
 * advances once its timer passes its curve's last key time, which starts the next screen's timer,
 * so advancing happens only through OnGUI. Update stops the main timer after m_curve's last key
 * and allows skipping by key or confirm. When all screens are shown and the main timer has
 * stopped, it sets the Starting gamestate and deactivates the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LogoScreens : MonoBehaviour
{
	[Serializable]
	public class LogoScreen
	{
		public Texture m_background;

		public Texture m_logo;

		public AnimationCurve m_curve;

		public Timer m_timer = new Timer();
	}

	[SerializeField]
	private Texture m_backgroundTexture;

	[SerializeField]
	private List<LogoScreen> m_logoScreens = new List<LogoScreen>();

	public AnimationCurve m_curve;

	private Timer m_timer = new Timer();

	private int m_currentLogoScreenIndex;

	/// <summary>
	/// Both conditions must hold; with no logo screens, only the main timer matters.
	/// </summary>
	private bool IsDone()
	{
		return this.m_currentLogoScreenIndex >= this.m_logoScreens.Count && !this.m_timer.IsTiming();
	}

	private void Start()
	{
		this.m_timer.StartTiming();
		if (this.m_logoScreens.Count > 0)
		{
			LogoScreens.LogoScreen logoScreen = this.m_logoScreens[0];
			logoScreen.m_timer.StartTiming();
		}
	}

	private void Update()
	{
		if (!GameObjectSingleton<GamestateManager>.HasInstance())
		{
			return;
		}
		if (GameObjectSingleton<GamestateManager>.Instance.GetGamestate() != GamestateManager.Gamestate.Loading)
		{
			return;
		}
		// On Steam builds the first screen cannot be skipped.
		if (this.m_currentLogoScreenIndex > 0 || !MIVIRO.Build.SteamPowered)
		{
			InputDevice masterInputDevice = InputSystem.MasterInputDevice;
			if (InputSystem.GetButtonDown("UI_ENTER") || (masterInputDevice != null && masterInputDevice.GetActionDown(InputAction.Action.Jump)))
			{
				this.m_timer.StopTiming();
				this.StartGame();
				return;
			}
			// Any key code below Joystick4Button19 skips, including mouse buttons and lower
			// joystick buttons.
			for (KeyCode keyCode = KeyCode.None; keyCode < KeyCode.Joystick4Button19; keyCode++)
			{
				if (Input.GetKeyDown(keyCode))
				{
					this.m_timer.StopTiming();
					this.StartGame();
					return;
				}
			}
		}
		// m_curve needs at least one key; its last key time is the total duration, so a last key
		// at 4 stops the timer after 4 seconds.
		float time = this.m_curve.keys[this.m_curve.keys.Length - 1].time;
		if (this.m_timer.HasElapsed(time))
		{
			this.m_timer.StopTiming();
		}
		if (!this.IsDone())
		{
			return;
		}
		this.StartGame();
	}

	private void StartGame()
	{
		GameObjectSingleton<GamestateManager>.Instance.SetGamestate(GamestateManager.Gamestate.Starting);
		base.gameObject.SetActive(false);
	}

	private void DrawFullscreenQuad(Texture tex)
	{
		if (tex)
		{
			Rect position = new Rect(0f, 0f, (float)Screen.width, (float)Screen.height);
			GUI.DrawTexture(position, tex);
		}
	}

	/// <summary>
	/// Shrinks the texture only if it exceeds maxRatio of the screen. For example, 1600x900 on
	/// 1920x1080 with 0.5 gives a ratio of 0.833, a scale of 0.6, and a 960x540 rect at (480,270).
	/// </summary>
	private void DrawCenterScreenQuad(Texture tex, float maxRatio = 1f)
	{
		if (tex)
		{
			float num = 1f;
			float num2 = (float)tex.width / (float)Screen.width;
			float num3 = (float)tex.height / (float)Screen.height;
			float num4 = Mathf.Max(num2, num3);
			if (num4 > maxRatio)
			{
				num = maxRatio / num4;
			}
			float num5 = (float)tex.width * num;
			float num6 = (float)tex.height * num;
			float num7 = (float)Screen.width * 0.5f - num5 * 0.5f;
			float num8 = (float)Screen.height * 0.5f - num6 * 0.5f;
			Rect position = new Rect(num7, num8, num5, num6);
			GUI.DrawTexture(position, tex);
		}
	}

	private void OnGUI()
	{
		if (!GameObjectSingleton<GamestateManager>.HasInstance())
		{
			return;
		}
		if (GameObjectSingleton<GamestateManager>.Instance.GetGamestate() != GamestateManager.Gamestate.Loading)
		{
			return;
		}
		if (this.IsDone())
		{
			return;
		}
		Color color = GUI.color;
		Color color2 = color;
		// The curve value is clamped to 0..1 for alpha.
		color2.a = Mathf.Clamp01(this.m_curve.Evaluate(this.m_timer.GetElapsed()));
		GUI.color = color2;
		this.DrawFullscreenQuad(this.m_backgroundTexture);
		this.DrawFullscreenQuad(this.m_backgroundTexture);
		if (this.m_currentLogoScreenIndex >= this.m_logoScreens.Count)
		{
			return;
		}
		color2.a = 1f;
		GUI.color = color2;
		LogoScreens.LogoScreen logoScreen = this.m_logoScreens[this.m_currentLogoScreenIndex];
		float time = logoScreen.m_curve.keys[logoScreen.m_curve.keys.Length - 1].time;
		// The frame that advances draws no logo; the next screen starts timing here.
		if (logoScreen.m_timer.HasElapsed(time))
		{
			this.m_currentLogoScreenIndex++;
			if (this.m_currentLogoScreenIndex < this.m_logoScreens.Count)
			{
				LogoScreens.LogoScreen logoScreen2 = this.m_logoScreens[this.m_currentLogoScreenIndex];
				logoScreen2.m_timer.StartTiming();
			}
		}
		else
		{
			color2 = GUI.color;
			color2.a = Mathf.Clamp01(logoScreen.m_curve.Evaluate(logoScreen.m_timer.GetElapsed()));
			GUI.color = color2;
			this.DrawFullscreenQuad(logoScreen.m_background);
			this.DrawCenterScreenQuad(logoScreen.m_logo, 0.5f);
		}
	}
}
