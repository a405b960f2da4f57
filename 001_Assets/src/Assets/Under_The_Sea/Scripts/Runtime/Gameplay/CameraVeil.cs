/*
 * Creates a child object holding a CameraVeilAggregate at start and gives it the dying curve, the
 * respawn curve and the dying texture. Each frame it switches that child on only while the game
 * state reports Dying or Respawning, so the child's drawing runs only in those states. The child
 * is destroyed together with this component.
 */
using UnityEngine;

public class CameraVeil : MonoBehaviour 
{
	[SerializeField] private float m_endingTextureScale = 0.9f;
	[SerializeField] private Texture m_titleBackgroundTexture;
	[SerializeField] private Texture m_titleTexture;
	[SerializeField] private AnimationCurve m_titleFadeinCurve;
	[SerializeField] private AnimationCurve m_titleFadeoutCurve;
	[SerializeField] private Texture m_fadeInTexture;
	[SerializeField] private AnimationCurve m_fadeInCurve;
	[SerializeField] private Texture m_fadeOutTexture;
	[SerializeField] private AnimationCurve m_fadeOutCurve;
	[SerializeField] private Texture m_endingBackgroundTexture;
	[SerializeField] private Texture m_endingTexture;

	[SerializeField] private AnimationCurve m_dyingCurve;
	[SerializeField] private AnimationCurve m_respawnCurve;
	[SerializeField] private Texture m_dyingTexture;
	[SerializeField] private Texture m_connectingTexture;
	[SerializeField] private Texture m_altConnectingTexture;
	[SerializeField] private AnimationCurve m_frostDyingCurve;
	[SerializeField] private AnimationCurve m_frostRespawnCurve;

	private CameraVeilAggregate m_aggregate;

	private void Start()
	{
		GameObject AggregateObj = new GameObject("CameraVeilAggregate");
		AggregateObj.transform.parent = transform;
		m_aggregate = AggregateObj.AddComponent<CameraVeilAggregate>();
		// Only these three values are passed on, and the aggregate draws nothing but the dying
		// texture.
		m_aggregate.Setup( m_dyingCurve, m_respawnCurve, m_dyingTexture );
	}

	private void OnDestroy()
	{
		if( m_aggregate != null )
		{
			Destroy( m_aggregate.gameObject );
			m_aggregate = null;
		}
	}

	private void Update()
	{
		var gamestate = GameObjectSingleton<GamestateManager>.Instance.GetGamestate();

		// Dying and Respawning share one case. The activeSelf checks stop SetActive from being
		// called again when the child is already in the wanted state.
		switch( gamestate )
		{
			case GamestateManager.Gamestate.Dying:
			case GamestateManager.Gamestate.Respawning:
				if( m_aggregate.gameObject.activeSelf == false )
				{
					m_aggregate.gameObject.SetActive(true);
				}
				break;
			default:
				if( m_aggregate.gameObject.activeSelf == true )
				{
					m_aggregate.gameObject.SetActive(false);
				}				
				break;
		}
	}
}
