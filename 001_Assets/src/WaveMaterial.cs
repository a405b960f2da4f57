using UnityEngine;

/// Attach this component to an object that uses the material shaders/wave/Wave.
/// Compatible with shaders/wave/Bark.
[RequireComponent(typeof(Renderer))]
public class WaveMaterial : MonoBehaviour
{
	#region Fields
	// Material property name referenced in the shader.
	private const string s_materialPropertyWaveAndDistance = "_WaveAndDistance";

	// The renderer that owns the material, which will be updated.
	private Renderer m_observedRenderer;

	// Material to observe. Using a material instance so other objects aren't changed.
	private Material m_observedMaterial;

	// Wave and distance values packed into a 4-component vector.
	private Vector4 m_waveAndDistance;

	public float m_strengthX = 0.02f;
	public float m_strengthY = 0.3f;

	[SerializeField]
	[Range(0.0f, 1.0f)]
	private float m_updatePeriod = 0.033333335f;

	private Timer m_updateTimer;
	#endregion

	#region MonoBehaviour Functions
	// Initialize properties. Package initial wave and distance into a single vector for minimal overhead.
	private void Start() 
	{
		m_observedRenderer = gameObject.GetComponent<Renderer>();
		m_observedMaterial = m_observedRenderer.material;
		m_waveAndDistance = new Vector4();

		m_waveAndDistance.z = -1.22f;

		m_updateTimer = new Timer();
		m_updateTimer.StartTiming();
	}

	// Update the wave/distance offsets and pass along to the object's material.
	private void Update() 
	{
		// Offsets freeze while off-screen, so the wave resumes where it stopped.
		if(m_observedRenderer.isVisible == true)
		{
			// Offset by one so the waves keep moving when the wind speed is zero.
			float windIntensity = WeatherManager.WindSpeed + 1.0f;
			m_waveAndDistance.x += Time.deltaTime * m_strengthX * windIntensity;
			m_waveAndDistance.y += Time.deltaTime * m_strengthY * windIntensity;

			// Offsets accumulate every visible frame but reach the material at most once per
			// m_updatePeriod, which defaults to about 1/30 s.
			if(m_updateTimer.HasElapsed(m_updatePeriod) == true)
			{
				m_observedMaterial.SetVector(s_materialPropertyWaveAndDistance, m_waveAndDistance);
				m_updateTimer.StartTiming();
			}
		}
	}

	// Clear references.
	private void OnDestroy()
	{
		if(m_observedMaterial != null)
		{
			Destroy(m_observedMaterial);
			m_observedMaterial = null;
		}
		m_observedRenderer = null;
	}
	#endregion
}
