/*
 * Turns a 0–1 slider value into on/off visibility. The value goes through an animation curve, and
 * the GameObject is active only when the clamped result reaches m_activationThreshold. Start
 * applies the serialized value once, and SetSliderValue clamps each new value and applies it
 * again. Example: with an identity curve and a threshold of 0.5, a value of 0.5 activates the
 * object and 0.49 deactivates it.
 */
using UnityEngine;

public class ActivationMorpher : Morpher
{
    public float m_Percentage;
    public AnimationCurve m_activationCurve;
    public float m_activationThreshold = 0.5f;

    void Start()
    {
        UpdateActivation();
    }

    void Awake() 
    { }

    public virtual void Update() 
    { }

    void UpdateActivation()
    {
        m_Percentage = Mathf.Clamp(m_Percentage, 0.0f, 1.0f);
        float curveValue = m_activationCurve.Evaluate(m_Percentage);
        curveValue = Mathf.Clamp(curveValue, 0.0f, 1.0f);

        if(curveValue >= m_activationThreshold)
        {
            // Calls SetActive only when the state actually changes.
            if(!gameObject.activeSelf)
                gameObject.SetActive(true);
        }
        else
        {
            if(gameObject.activeSelf)
                gameObject.SetActive(false);
        }
    }
    
    public override void SetSliderValue(float _value)
    {
        m_Percentage = Mathf.Clamp(_value, 0.0f, 1.0f);
        UpdateActivation();
    } 

}
