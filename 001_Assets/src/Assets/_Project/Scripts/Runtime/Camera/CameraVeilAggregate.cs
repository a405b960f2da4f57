/*
 * Draws the dying texture over the whole screen with the immediate-mode GUI while the game state
 * is Dying or Respawning. Its alpha comes from the matching stored curve, evaluated at the game
 * state's progress.
 */
using UnityEngine;

public class CameraVeilAggregate : MonoBehaviour
{
	private AnimationCurve m_dyingCurve;
	private AnimationCurve m_respawnCurve;
	private Texture m_dyingTexture;
	
	public void Setup( AnimationCurve dCurve, AnimationCurve rCurve, Texture tex )
	{
		m_dyingCurve = dCurve;
		m_respawnCurve = rCurve;
		m_dyingTexture = tex;		
	}

	private void OnGUI()
	{
		var gamestate = GameObjectSingleton<GamestateManager>.Instance.GetGamestate();
		var gamestateProgress = GameObjectSingleton<GamestateManager>.Instance.GamestateProgress;
		
		switch( gamestate )
		{
		case GamestateManager.Gamestate.Dying:
			if (m_dyingTexture != null)
			{
				// Example: a curve value of 0.9 becomes 1.08 after scaling and is clamped to fully
				// opaque.
				float fade = m_dyingCurve.Evaluate(gamestateProgress);
				
				//bit faster for fullscreen
				fade *= 1.2f;
				
				// GUI.color tints the following DrawTexture call, so only its alpha is replaced.
				Color color = GUI.color;
				color.a = Mathf.Clamp(fade, 0, 1);
				GUI.color = color;
				
				Rect rect = new Rect(0, 0, Screen.width, Screen.height);
				GUI.DrawTexture(rect, m_dyingTexture);
			}
			break;
		case GamestateManager.Gamestate.Respawning:
			if (m_dyingTexture != null)
			{
				// Example: a curve value of 0.5 gives (0.5 - 0.1) * 1.2 = 0.48 alpha, and any
				// value of 0.1 or less clamps to fully transparent.
				float fade = m_respawnCurve.Evaluate(gamestateProgress);				
				//delay it a bit, bit faster on curve
				fade = (fade - 0.1f) * 1.2f;
				
				Color color = GUI.color;
				color.a = Mathf.Clamp(fade, 0, 1);
				GUI.color = color;
				
				Rect rect = new Rect(0, 0, Screen.width, Screen.height);
				GUI.DrawTexture(rect, m_dyingTexture);
			}
			break;
		}

	}
}
