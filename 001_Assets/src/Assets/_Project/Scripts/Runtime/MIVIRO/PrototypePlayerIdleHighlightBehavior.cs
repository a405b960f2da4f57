using UnityEngine;

namespace Miviro
{
	/// <summary>
	/// Highlights the active player with the outline glow when the controls have been left idle for a while,
	/// so the player can find the character again. Cutscenes turn it off (CES action SetIdleHighlightEnabled).
	/// </summary>
	public class PrototypePlayerIdleHighlightBehavior : MonoBehaviour
	{
		/// <summary>
		/// Seconds of idle controls before the highlight shows.
		/// </summary>
		public float m_idleTime = 5.0f;

		private Timer m_idleTimer = new Timer();
		private GameObject m_highlighted;

		void OnDisable()
		{
			m_idleTimer.StopTiming();
			SetHighlight(null);
		}

		void Update()
		{
			if (!GameObjectSingleton<GamestateManager>.HasInstance() ||
				GameObjectSingleton<GamestateManager>.Instance.GetGamestate() != GamestateManager.Gamestate.Playing)
			{
				m_idleTimer.StopTiming();
				SetHighlight(null);
				return;
			}

			InputDevice device = InputSystem.MasterInputDevice;
			if (device == null || !device.IsIdle())
			{
				m_idleTimer.StopTiming();
				SetHighlight(null);
				return;
			}

			if (!m_idleTimer.IsTiming())
			{
				m_idleTimer.StartTiming();
			}

			if (m_idleTimer.HasElapsed(m_idleTime))
			{
				SetHighlight(GameObjectSingleton<GamestateManager>.Instance.GetActivePlayer());
			}
		}

		private void SetHighlight(GameObject player)
		{
			if (player == m_highlighted)
			{
				return;
			}

			EnableOutline(m_highlighted, false);
			EnableOutline(player, true);
			m_highlighted = player;
		}

		private static void EnableOutline(GameObject player, bool enable)
		{
			if (player == null)
			{
				return;
			}

			OutlineGlowRenderer outline = player.GetComponentInChildren<OutlineGlowRenderer>();
			if (outline != null)
			{
				outline.enabled = enable;
			}
		}
	}
}
