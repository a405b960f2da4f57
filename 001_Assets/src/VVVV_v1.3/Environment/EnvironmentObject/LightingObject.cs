/*
 * Colors the attached Light by interpolating between a previous and a next keyframe color, and
 * each frame can also set its intensity from a curve sampled at the active zone's time of day.
 */
using UnityEngine;

[RequireComponent (typeof(Light))]
public class LightingTransitionObject: MultistepKeyframeCurve<Color> 
    , IMultistepKeyframeGameObject<Color>
{
    private Color m_prevColor;
    private Color m_nextColor;
    private Color m_currColor;

    private float m_currIntensity = 1.0f;
    public AnimationCurve m_lightIntensity;

    private Light m_light;

    public override void Start()
    {
        m_prevColor = Color.white;
        m_nextColor = Color.white;
        m_light = GetComponent<Light>();
        base.Start();
    }

    public override void Update()
    {
        // Uses the color from the last Blend call.
        m_light.color = m_currColor;

        // update light intensity
        if (m_lightIntensity != null)
        {
            // get current time of day
            Zone zone = ZoneManager.Instance.ActiveZoneObject;              // get zone object
            if (zone == null)
            {
                Logging.LogError("Zone not found");
                // Returning here also skips base.Update for this frame.
                return;
            }
            EnvironmentManager envManager = zone.EnvironmentManager;     // get envManager object
            if (envManager == null)
            {
                Logging.LogError("EnvironmentManager not found");
                return;
            }
            float currTime = envManager.GetTimeOfDay();                         // get time of day

            // update currIntensity
            m_currIntensity = m_lightIntensity.Evaluate(currTime);

            // update light intensity
            m_light.intensity = m_currIntensity;
        }

        base.Update();
    }

    public override void Blend(float amount)
    {
        // Color.Lerp clamps amount to 0..1, so 0 gives the previous color and 1 gives the next.
        m_currColor = Color.Lerp(m_prevColor, m_nextColor, amount);
    }

    public override void SetNextObject(Color c)
    {
        // With prev A and next B, SetNextObject(C) leaves prev B and next C.
        m_prevColor = m_nextColor;
        m_nextColor = c;
    }

    public override void SetPrevObject(Color c)
    {
        // With prev A and next B, SetPrevObject(C) leaves prev C and next A.
        m_nextColor = m_prevColor;
        m_prevColor = c;
    }
}
