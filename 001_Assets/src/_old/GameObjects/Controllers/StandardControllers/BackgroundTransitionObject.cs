/*
 * Cross-fades textures on this object's own material, or on each child's material, through the
 * shader's _MainTex, _SecondTex and _Percentage properties.
 */
using UnityEngine;

public class BackgroundTransitionObject : MultistepKeyframeCurve<Texture2D>, IMultistepKeyframeGameObject<Texture2D>
{

	public bool m_useChildren = false;
	public bool m_debug = false;

	public override void Blend(float amount)
	{
		// Amounts outside 0..1 are clamped before they reach the shader.
		amount = Mathf.Clamp(amount, 0f, 1f);
		
		if (m_useChildren)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).renderer.material.SetFloat("_Percentage", amount);
			}
		}
		else
		{
			renderer.material.SetFloat("_Percentage", amount);
		}
	}
	
	/// <summary>
	/// Moves the old second texture into _MainTex, puts the new texture in _SecondTex and sets
	/// _Percentage to 1 minus its old value; for example, 0.8 becomes 0.2.
	/// </summary>
	public override void SetNextObject(Texture2D tex)
	{
		Texture tempTex = null;
		
		if (m_useChildren)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				tempTex = transform.GetChild(i).renderer.material.GetTexture("_SecondTex");
				float percent = transform.GetChild(i).renderer.material.GetFloat("_Percentage");
				transform.GetChild(i).renderer.material.SetTexture ("_SecondTex", tex);
				transform.GetChild(i).renderer.material.SetTexture ("_MainTex", tempTex);
				transform.GetChild(i).renderer.material.SetFloat("_Percentage", 1.0f-percent);
				Logging.Log(gameObject.name + " reset to " + (1.0f- percent) + " with texture " + tex.name, false);
			}
		}
		else
		{
			tempTex = renderer.material.GetTexture ("_SecondTex");
			float percent = renderer.material.GetFloat("_Percentage");
			
			renderer.material.SetTexture ("_SecondTex", tex);
			renderer.material.SetTexture ("_MainTex", tempTex);
			renderer.material.SetFloat("_Percentage", 1.0f-percent);

		}

	}
	/// <summary>
	/// Left empty, so stepping backward leaves the textures as they are.
	/// </summary>
	public override void SetPrevObject(Texture2D tex)
	{
	}
}
