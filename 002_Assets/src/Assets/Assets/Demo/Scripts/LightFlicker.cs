using UnityEngine;

/// <summary>
/// Blends each light's intensity and colour from a last state to a new state over a randomised
/// interval. Sometimes it jumps to the new state instead, which gives a sharper flicker.
/// </summary>
public class LightFlicker : MonoBehaviour 
{
	public Light[] m_lights;		//so you can attach many lights to this script
	
	public float m_minLuminance = 0.5f;			//minimum luminance for a flicker
	public float m_maxLuminance = 1.5f;			//maximum luminance for a flicker
	
	public float m_updateFrequency = 0.2f;		//how often in seconds the flicker should change
	/// <summary>
	/// The interval is m_updateFrequency plus or minus this value. With 0.2 and 0.1 that gives 0.1
	/// to 0.3 s. Keep it below m_updateFrequency, since t divides by the interval length.
	/// </summary>
	public float m_updateFrequencyOffset = 0.1f;//adds a little randomness to the change - if we're right on the money, it often looks very dull
	
	/// <summary>
	/// Compared against Random.value once per interval. 0.2 makes about one interval in five a
	/// jump.
	/// </summary>
	public float m_flickerChance = 0.2f;		//the chance that a step up and then down in luminance will occur - and a nice full flicker will result
	
	public Color m_darkColour;					//the dark end of possible auto colours
	public Color m_brightColour;				//the bright end of possible auto colours
	
	float[] m_luminances;						//hold the default lum so we don't change it

	float[] m_lastIntensities;					//the last intensities
	float[] m_newIntensities;					//the intensities to hit at the end of the interval
	
	Color[] m_lastColours;						//the last colours
	Color[] m_newColours;						//the colours to hit at the end of the interval
	
	float m_lastTime;							//the last time
	float m_nextTime;							//the next time
	
	void Start () 
	{
		//setup the required variables
		ResetLights();
	}
	
	void Update () 
	{
		//exit out if we've no lights set
		if(m_lights.Length == 0)
			return;
		
		//oops, number of lights assigned does not equal the number of luminances calculated
        if (m_lights.Length != m_luminances.Length)
        {
			// Rebuilds every per-light array when the number of lights changes at runtime.
			ResetLights();
        }
		
		//get our current time
        float currentTime = Time.time;

		//get our elapsed time
        float elapsedTime = m_nextTime - m_lastTime;

		//get how much time has elapsed relative to the interval we're setting
        float t =  Mathf.Clamp01((currentTime - m_lastTime) / elapsedTime);
		
		//for each light
        for (int i = 0; i < m_lights.Length; ++i)
        {
			//set the current intensity
            m_lights[i].intensity = Mathf.Lerp(m_lastIntensities[i], m_newIntensities[i], t);
			
			//set the current colour
			m_lights[i].color = Color.Lerp(m_lastColours[i], m_newColours[i], t);
		}
		
		//if we've gone beyond our last time, update now
        if (currentTime >= m_nextTime)
        {
            // The new state is chosen after this frame has been applied, so the frame that passes
            // m_nextTime uses t = 1 and reaches the target exactly.
            GetNewState();
        }
	}
	
	//reset all the lights
	void ResetLights()
	{
		//get the array of luminances
        GetLuminances();
		
		//re-size the arrays storing our changes
		m_lastIntensities = new float[m_lights.Length];
		// Every per-light array is indexed by the same light index, so they must all keep
		// m_lights.Length entries.
		m_newIntensities = new float[m_lights.Length];
		
		m_lastColours = new Color[m_lights.Length];
        m_newColours = new Color[m_lights.Length];
        // The first target is each light's own starting intensity. If no jump occurs, GetNewState
        // shifts it into the last values, so the first blend starts from the original brightness.
        for (int i = 0; i < m_lights.Length; i++)
        {
			//start with the assumption of a normal state lum
            m_newIntensities[i] = m_luminances[i];
			
			//set the colour
			GetNewColour(ref m_newColours[i]);
		}
		
		//get our new state
		GetNewState();
	}
	
	//get the details for the next state
	void GetNewState()
	{
		//store the last time
        m_lastTime = Time.time;
		
		//get the update frequency
		float updateFrequency = m_updateFrequency;
		
		//add a little randomness to it to make the lights look more attractive
        updateFrequency += Random.Range(-m_updateFrequencyOffset, m_updateFrequencyOffset);
		
		//add it to the time
        m_nextTime = m_lastTime + updateFrequency;

		//exciting event time - fast one between dark and light - otherwise, we're done here kids
        if (Random.value < m_flickerChance)
        {
			//for every light
            for (int i = 0; i < m_lights.Length; i++)
            {
				//get the new luminance
                m_newIntensities[i] = Random.Range(m_minLuminance, m_maxLuminance);
				
				//get the new colour
				GetNewColour(ref m_newColours[i]);
				
				/*KEY to the best effects - make sure the last values are the same as the new values,
				so you get a smooth transition (and a weird result, but that's life)*/
				m_lastIntensities[i] = m_newIntensities[i];
				// With last equal to new, t has no effect. The light snaps to the new value and
				// holds it for the whole interval.
				m_lastColours[i] = m_newColours[i];
			}
        }
		else	//for all the other lights
		{
			//set the lum changes
			for(int i = 0; i < m_lights.Length; ++i)
			{
				//the last is what the new was before we get a new one
				m_lastIntensities[i] = m_newIntensities[i];
				
				//same here
				m_lastColours[i] = m_newColours[i];
				
				//now we update the new state to a new vale
				m_newIntensities[i] = Random.Range(m_minLuminance, m_maxLuminance);
				
				//and a new colour
				GetNewColour(ref m_newColours[i]);
			}
		}
	}
	
	/// <summary>
	/// Each channel is drawn on its own between the dark and bright colours, so the hue varies as
	/// well as the brightness. Alpha is left as it was.
	/// </summary>
	void GetNewColour(ref Color col)
	{
		col.r = Random.Range(m_darkColour.r, m_brightColour.r);
		col.g = Random.Range(m_darkColour.g, m_brightColour.g);
		col.b = Random.Range(m_darkColour.b, m_brightColour.b);
	}
	
	//little function to store the initial lum level of the lights
	void GetLuminances()
	{
		// With no lights, m_luminances stays unset. Update returns on an empty array before it
		// reads m_luminances.
		if(m_lights.Length == 0)
			return;
		
		m_luminances = new float[m_lights.Length];
		
		for(int i = 0; i < m_luminances.Length; ++i)
		{
			m_luminances[i] = m_lights[i].intensity;
		}
	}
}
