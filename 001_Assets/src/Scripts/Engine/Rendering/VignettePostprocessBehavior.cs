using UnityEngine;

namespace Miviro.Engine
{
	/// <summary>
	/// Vignette and blur pass of the game camera, on while the advanced video settings ask for the vignette.
	/// </summary>
	public class VignettePostprocessBehavior : MonoBehaviour
	{
		/// <summary>
		/// The vignette shader's material.
		/// </summary>
		public Material m_material;

		void Awake()
		{
			GameEventManager.Instance.Subscribe(OnAdvancedVideoSettingsChanged, GameEvent.AdvancedVideoSettingsChanged);
		}

		void Start()
		{
			enabled = VideoAdvancedSettings.VignetteBlurEnabled;
		}

		void OnDestroy()
		{
			GameEventManager.Instance.Unsubscribe(OnAdvancedVideoSettingsChanged, GameEvent.AdvancedVideoSettingsChanged);
		}

		void OnAdvancedVideoSettingsChanged(GameEvent evt, GameObject instigator, GameEventArgs args)
		{
			enabled = VideoAdvancedSettings.VignetteBlurEnabled;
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
