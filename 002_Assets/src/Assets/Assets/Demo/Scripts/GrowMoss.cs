using UnityEngine;

/// <summary>
/// Grows moss down the splat texture's green channel. A texel with no green may start growing when
/// a texel in the row above is past the threshold. A growing texel gains green and loses red each
/// step until green reaches 1.
/// </summary>
public class GrowMoss : MonoBehaviour 
{
	public float m_likelihoodOfChange = 0.1f;	//the likelihood of a change
	public float m_increasePerFrame = 0.1f;		//the amount of change per frame when growing
	public float m_thresholdOfChange = 0.6f;	//the amount of moss that can be near us before we become moss
	
	public float m_updateInterval = 0.1f;		//the amount of time (in seconds) between updates
	float m_timeSinceLastChange;				//the time since the last update
	
	public Texture2D m_splatTexture;			//the waht-to-be-mossed texture
	public Texture2D m_splatTexturePrototype;	//the original texture to be reset
	
	Color[] m_colourMap;						//hold the texture colours in an array
	int m_width;								//the width of the texture
	int m_height;								//the height of the texture
                            
	void Start()
	{
		if(m_splatTexture != null && m_splatTexturePrototype != null)
		{
			//store the colour map
			m_colourMap = m_splatTexturePrototype.GetPixels();
			
			//reset the texture before we start to the unmossed type
			m_splatTexture.SetPixels(m_colourMap);
			
			// Apply uploads the reset pixels to the GPU. Without it the reset is not visible.
			m_splatTexture.Apply();
		}
	}
	
	void Update()
	{
		if(m_splatTexture == null)
			return;
		
		//only update at intervals to see the cool growth effect
		m_timeSinceLastChange += Time.deltaTime;
		
		// One step runs per interval, not per frame. With 0.1 s at 60 fps, a step runs about every
		// sixth or seventh frame.
		if(m_timeSinceLastChange > m_updateInterval)
		{
			//get the colour map from the texture (this approach kept to support older versions of Unity)
			m_colourMap = m_splatTexture.GetPixels();
			// The size is read here, and GetIndex relies on it being set.
			m_height = m_splatTexture.height;
			m_width = m_splatTexture.width;
			
			//for every level within the texture, find a moss template
			//not the bottom row so we don't compare with something that doesn't exist
			for(int i = 0; i < m_height - 1; ++i)
			{
				//for every item in the width of that level
				for(int j = 0; j < m_width; ++j)
				{
					//check it for any signs of lovely mossification
					CheckAndChange(j, i);
				}
			}
			
			//apply the changed texture
			m_splatTexture.SetPixels(m_colourMap);
			m_splatTexture.Apply();
			
			//reset counter
			m_timeSinceLastChange = 0.0f;
		}
	}
	
	//get the actual index for the array
	int GetIndex(int x, int y)
	{
		//wrap around the level
		if(x < 0)
			x = m_width - 1;
		else if (x >= m_width)
			x = 0;
		
		//find the actual point in the array using the coords supplied
		return ((m_height - y - 1) * m_width) + x;
	}
	
	//check the texel for the sign of moss
	void CheckAndChange(int x, int y)
	{
		float colour = m_colourMap[GetIndex(x, y)].g;
			
		// Fully grown texels stop changing.
		if(colour >= 1.0f)
			return;
		
		//if we're currently moss (in the process of rising)
		if(colour > 0.0f)
		{
			//continue our rise
			m_colourMap[GetIndex(x, y)].g += m_increasePerFrame;
			// The step size is applied once per update interval. Red drops by the same amount that
			// green rises.
			m_colourMap[GetIndex(x, y)].r -= m_increasePerFrame;
		}
		else	//we're not moss, decide our moss fate
		{
			// Random.value lies between 0 and 1, so 0.1 gives each bare texel a 10% chance per
			// step to check its neighbours.
			if(Random.value < m_likelihoodOfChange)
			{
				//get the texels above us
				float left = m_colourMap[GetIndex(x-1, y+1)].g;
				float centre = m_colourMap[GetIndex(x, y+1)].g;
				float right = m_colourMap[GetIndex(x+1, y+1)].g;
			
				//compare them (could use trigonometry but that's too complex for just this)
				if(left > m_thresholdOfChange || centre > m_thresholdOfChange || right > m_thresholdOfChange)
				{
					// Green becomes the step size, which must be above zero for the next step to
					// treat the texel as growing.
					m_colourMap[GetIndex(x, y)].g = m_increasePerFrame;
					m_colourMap[GetIndex(x, y)].r -= m_increasePerFrame;
				}
			}
		}
	}
	
	//a draw function
	void OnGUI()
	{
		if(GUILayout.Button("Restart"))
		{
			ResetTexture();
		}
	}
	
	//resets the texture to the non-moss template
	void ResetTexture()
	{
		// Requires both textures to be assigned.
		m_colourMap = m_splatTexturePrototype.GetPixels();
		
		m_splatTexture.SetPixels(m_colourMap);
		
		m_splatTexture.Apply();
	}
}
