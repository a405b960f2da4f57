using UnityEngine;

/// <summary>
/// Follows the Gerstner waves of the water shader on the CPU, so that things can float on the animated surface.
/// </summary>
public static class GerstnerWaveFloater
{
	/// <summary>
	/// The point of the wave surface that lies over position: the four waves of the water's material
	/// (_GAmplitude, _GFrequency, _GSteepness, _GSpeed, _GDirectionAB, _GDirectionCD) displace it as the shader does.
	/// </summary>
	public static Vector3 GetWaveAtPosition(Vector3 position, GameObject water)
	{
		Renderer waterRenderer = (water != null) ? water.GetComponentInChildren<Renderer>() : null;
		if (waterRenderer == null || waterRenderer.sharedMaterial == null)
		{
			return position;
		}

		Material mat = waterRenderer.sharedMaterial;
		Vector4 amplitude = mat.GetVector("_GAmplitude");
		Vector4 frequency = mat.GetVector("_GFrequency");
		Vector4 steepness = mat.GetVector("_GSteepness");
		Vector4 speed = mat.GetVector("_GSpeed");
		Vector4 dirAB = mat.GetVector("_GDirectionAB");
		Vector4 dirCD = mat.GetVector("_GDirectionCD");

		float[] amp = { amplitude.x, amplitude.y, amplitude.z, amplitude.w };
		float[] freq = { frequency.x, frequency.y, frequency.z, frequency.w };
		float[] steep = { steepness.x, steepness.y, steepness.z, steepness.w };
		float[] spd = { speed.x, speed.y, speed.z, speed.w };
		Vector2[] dir = { new Vector2(dirAB.x, dirAB.y), new Vector2(dirAB.z, dirAB.w), new Vector2(dirCD.x, dirCD.y), new Vector2(dirCD.z, dirCD.w) };

		float time = Time.timeSinceLevelLoad;
		Vector3 offset = Vector3.zero;

		for (int i = 0; i < 4; i++)
		{
			float phase = freq[i] * (dir[i].x * position.x + dir[i].y * position.z) + time * spd[i];
			float cos = Mathf.Cos(phase);

			offset.x += steep[i] * amp[i] * dir[i].x * cos;
			offset.z += steep[i] * amp[i] * dir[i].y * cos;
			offset.y += amp[i] * Mathf.Sin(phase);
		}

		return position + offset;
	}
}
