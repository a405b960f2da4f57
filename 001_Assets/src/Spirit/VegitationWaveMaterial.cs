/*
 * Each frame sets the material's _WaveIntensity to |WeatherManager.WindIntensity + 1| ×
 * m_windMultiplier; for example, an intensity of 0.5 and a multiplier of 100 give 150.
 */
using UnityEngine;

[System.Obsolete("Use WaveMaterial instead!")]
public class VegitationWaveMaterial : MonoBehaviour {

	public float m_windMultiplier = 100.0f;

	void Update () {
	
		float windIntensity = WeatherManager.WindIntensity;

		// wind blows in the +x direction
		windIntensity += 1.0f;
		windIntensity = Mathf.Abs(windIntensity);

		windIntensity *= m_windMultiplier;

		renderer.material.SetFloat("_WaveIntensity", windIntensity);
	}
}
