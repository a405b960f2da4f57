/*
 * Drives scene fog from the active zone's clock. A color blended between two keyframe colors
 * becomes the fog color, and density and linear start and end distances are read from curves at
 * the current hour. Fog settings are left alone while the zone's manager suspends time-of-day
 * effects.
 */
using UnityEngine;

public class FogTransitions : MultistepKeyframeCurve<Color>, IMultistepKeyframeGameObject<Color>
{
    private Color m_prevColor;
    private Color m_nextColor;
    private Color m_currColor;
	
	public AnimationCurve m_fogDensity;
    public AnimationCurve m_linearFogStart;
    public AnimationCurve m_linearFogEnd;
    
    public override void Start()
    {
        m_prevColor = Color.white;
        m_nextColor = Color.white;
        base.Start();
    }
    
    public override void Update()
    {
        Zone currZone = ZoneManager.Instance.ActiveZoneObject;
        // Without an active zone or manager this returns before base.Update, so blending pauses
        // too.
        if (currZone == null)
        {
            return;
        }

        EnvironmentManager envManager = currZone.EnvironmentManager;
        if (envManager == null) 
        {
            Logging.LogError("EnvironmentManager not found");
            return;
        }

        if (!envManager.SuspendTimeOfDayEffects)
        {
            // modify fog gradient
            RenderSettings.fogColor = m_currColor;
        
            float timeOfDay = envManager.GetTimeOfDay();

            if (m_fogDensity != null)
            {
                RenderSettings.fogDensity = m_fogDensity.Evaluate(timeOfDay);
            }
            
            if (m_linearFogStart != null)
            {
                RenderSettings.fogStartDistance = m_linearFogStart.Evaluate(timeOfDay);
            }

            if (m_linearFogEnd != null)
            {
                RenderSettings.fogEndDistance = m_linearFogEnd.Evaluate(timeOfDay);
            }
        }

        base.Update();
    }

    public override void Blend(float amount)
    {
        // With white to black and an amount of 0.25, the result is 75% grey.
        m_currColor = Color.Lerp(m_prevColor, m_nextColor, amount);
    }

    public override void SetNextObject(Color c)
    {
        // The old target becomes the start color, so the next blend begins from it.
        m_prevColor = m_nextColor;
        m_nextColor = c;
    }

    public override void SetPrevObject(Color c)
    {
        // Stepping back moves the current color into the target and leaves m_prevColor unchanged.
        m_nextColor = m_currColor;
        m_currColor = c;
    }
}
