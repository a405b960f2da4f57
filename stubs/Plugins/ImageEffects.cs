// Stands in for Unity's image effects (Pro Standard Assets: PostEffectsBase, DepthOfField34, Bloom) and the camera
// effects the game adds from other packages (FrostEffect, OutlineGlowEffectScript, OutlineGlowRenderer). Nothing is
// rendered here: each effect keeps the settings the game sets and reads.
using UnityEngine;

/// <summary>The base of the image effects.</summary>
public class PostEffectsBase : MonoBehaviour
{
}

/// <summary>Depth of field: focuses on objectFocus (or at focalZDistance), blurring what is outside focalSize.</summary>
public class DepthOfField34 : PostEffectsBase
{
	/// <summary>The f-number that goes with a smoothness of 1: aperture = smoothness × this, both ways.</summary>
	public const float AperturePerSmoothness = 8f;

	public Transform objectFocus;
	public float focalZDistance;
	public float focalSize = 0.075f;
	/// <summary>How gradually sharpness falls off around the focal plane (0.1 .. 4).</summary>
	public float smoothness = 0.5f;
	public float maxBlurSpread = 1.75f;

	/// <summary>The aperture (an f-number) that gives this smoothness: a wider depth of field goes with a larger
	/// f-number, in proportion (smoothness 0.1 .. 4 is f/0.8 .. f/32).</summary>
	public static float SmoothnessToAperture(float smoothness)
	{
		return smoothness * AperturePerSmoothness;
	}

	/// <summary>The inverse of SmoothnessToAperture.</summary>
	public static float ApertureToSmoothness(float aperture)
	{
		return aperture / AperturePerSmoothness;
	}
}

/// <summary>Bloom and lens flares.</summary>
public class Bloom : PostEffectsBase
{
	public float lensflareIntensity;
	public float lensflareThreshhold = 0.3f;
	public float hollyStretchWidth = 2.5f;
}

/// <summary>Frost creeping in from the screen's edges: FrostAmount 0 (none) .. 1 (full). The frost texture is placed
/// at an offset; SaveOffset(true) keeps the offset, SaveOffset(false) lets the next frost take a new one.</summary>
public class FrostEffect : MonoBehaviour
{
	[SerializeField] float m_frostAmount;
	public Vector2 offset;

	bool m_offsetSaved;

	public float FrostAmount
	{
		get { return m_frostAmount; }
		set
		{
			bool starting = m_frostAmount <= 0f && value > 0f;
			m_frostAmount = Mathf.Clamp01(value);
			if (starting && !m_offsetSaved)
			{
				offset = new Vector2(Random.value, Random.value);
			}
		}
	}

	public void SaveOffset(bool save)
	{
		m_offsetSaved = save;
	}
}

/// <summary>The camera pass that draws the glowing outlines of the objects with an enabled OutlineGlowRenderer.</summary>
public class OutlineGlowEffectScript : MonoBehaviour
{
	/// <summary>How strong the glow is drawn, 0 (none) .. 1.</summary>
	public float OutlineStrength = 1f;
}

/// <summary>Marks the renderers below its object as outlined while it is enabled.</summary>
public class OutlineGlowRenderer : MonoBehaviour
{
}
