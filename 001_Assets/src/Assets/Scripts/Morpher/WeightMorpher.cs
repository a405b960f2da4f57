/*
 * Drives a character's default animation weight from a 0–1 percentage, which a slider sets through
 * SetSliderValue and Update maps through m_weightCurve.
 */
using UnityEngine;
//------------------------------------------------------------------------
//	WeightMorpher.cs
//
//		Used to sync the Weight value of an animation to a UI Slider.
//------------------------------------------------------------------------
public class WeightMorpher : Morpher 
{
    public float m_Percentage;
		
	public AnimationCurve m_weightCurve;		
	public CharacterAnimBase m_character;
	
	public bool m_useCompanion;
	public float m_PrevPercentage = 1.0f;
	
	void Start () 
	{
	}
	
	void Awake () 
	{
	}
	
	void Setup () 
	{	
	}
	
	void Update () 
	{
		if(m_character == null)
		{
			return;
		}
		
		// Work is done only when the percentage has moved since the last applied value.
		if(Mathf.Approximately(m_Percentage, m_PrevPercentage))
		{
			return;
		}
		
		m_Percentage = Mathf.Clamp(m_Percentage, 0, 1);
		
        float weightChange = m_weightCurve.Evaluate(m_Percentage);
		m_character.m_defaultWeight = weightChange;
		m_PrevPercentage = m_Percentage;
	}

    public override void SetSliderValue(float _value)
    {
		m_Percentage = Mathf.Clamp(_value, 0.0f, 1.0f);
    }

    public CharacterAnimBase Character
    {
        get { return m_character; }
        // Resetting the previous value to 1 makes the next Update reapply the curve to the new
        // character, unless the percentage is already about 1.
        set { m_character = value; m_PrevPercentage = 1.0f; }
    }
}
