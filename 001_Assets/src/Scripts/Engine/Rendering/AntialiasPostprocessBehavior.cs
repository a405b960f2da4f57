using UnityEngine;

namespace Miviro.Engine
{
	/// <summary>
	/// Anti-aliasing pass of the game camera, on while the advanced video settings ask for anti-aliasing.
	/// </summary>
	public class AntialiasPostprocessBehavior : MonoBehaviour
	{
		/// <summary>
		/// The anti-aliasing shader's material.
		/// </summary>
		public Material m_material;

		void Awake()
		{
			GameEventManager.Instance.Subscribe(OnAdvancedVideoSettingsChanged, GameEvent.AdvancedVideoSettingsChanged);
		}

		void Start()
		{
			enabled = VideoAdvancedSettings.AntiAliasingEnabled;
		}

		void OnDestroy()
		{
			GameEventManager.Instance.Unsubscribe(OnAdvancedVideoSettingsChanged, GameEvent.AdvancedVideoSettingsChanged);
		}

		void OnAdvancedVideoSettingsChanged(GameEvent evt, GameObject instigator, GameEventArgs args)
		{
			enabled = VideoAdvancedSettings.AntiAliasingEnabled;
		}

		void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			if (m_material != null)
			{
				Graphics.Blit(source, destination, m_material);
			}
			else
			{
				Graphics.Blit(source, destination);
			}
		}
	}
}
