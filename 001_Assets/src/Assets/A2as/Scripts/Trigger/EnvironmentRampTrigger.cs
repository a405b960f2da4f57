/*
 * Ramp trigger that blends scene atmosphere between two end states from a single 0 to 1 value
 * passed to SetRamp. That value linearly interpolates fog density and colour, optional ambient
 * light, and the light's intensity, colour and rotation. It also fades the initial objects out and
 * the final objects in, and can optionally apply Health damage through a curve. Start captures the
 * two light rotations that SetRamp later blends between.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnvironmentRampTrigger : RampTrigger
{
    [SerializeField]
    private List<GameObject> m_initialObjects = new List<GameObject>();
    [SerializeField]
    private List<GameObject> m_finalObjects = new List<GameObject>();

    public Light m_light;
    public Transform m_lightTransform1;
    public Transform m_lightTransform2;
    public Color m_lightColor1;
    public Color m_lightColor2;
    public float m_lightIntensity1;
    public float m_lightIntensity2;

    public Color m_fogColor1;
    public float m_fogDensity1;
    public Color m_fogColor2;
    public float m_fogDensity2;

    public AnimationCurve m_frostCurve;
    public AnimationCurve m_enduranceEffect;

    public bool m_affectEndurance;

    public bool m_useAmbientLight;
    public Color m_ambientLightColor1;
    public Color m_ambientLightColor2;

    private Quaternion m_initialLightRotation;
    private Quaternion m_finalLightRotation;


    /// <summary>
    /// The rotations are read once here, so moving the two light transforms later has no effect on
    /// the blend.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        if (m_lightTransform1 != null)
        {
            m_initialLightRotation = m_lightTransform1.transform.rotation;
            m_finalLightRotation = m_lightTransform2.transform.rotation;
        }
    }

    public override void SetRamp(float lerp)
    {
        RenderSettings.fogDensity = Mathf.Lerp(m_fogDensity1,m_fogDensity2, lerp);
        RenderSettings.fogColor = Color.Lerp(m_fogColor1, m_fogColor2, lerp);

        if (m_useAmbientLight)
        {
            RenderSettings.ambientLight = Color.Lerp(m_ambientLightColor1, m_ambientLightColor2, lerp);
        }

        //Update light
        if (m_light != null)
        {
            m_light.intensity = Mathf.Lerp(m_lightIntensity1, m_lightIntensity2, lerp);
            m_light.color = Color.Lerp(m_lightColor1, m_lightColor2, lerp);
            m_light.transform.rotation = Quaternion.Lerp(m_initialLightRotation, m_finalLightRotation, lerp);
        }

        foreach (GameObject go in m_initialObjects)
        {
            if (go == null)
                continue;

            // An AlphaLimiter's curve values at 0 and 1 set the span of alpha; without a limiter
            // the span is 0 to 1.
            float limitLow = 0.0f;
            float limitUp = 1.0f;
            if (go.GetComponent<AlphaLimiter>() != null)
                limitLow = go.GetComponent<AlphaLimiter>().m_strengthToAlphaCurve.Evaluate(0.0f);
            if (go.GetComponent<AlphaLimiter>() != null)
                limitUp = go.GetComponent<AlphaLimiter>().m_strengthToAlphaCurve.Evaluate(1.0f);

            // Initial objects fade out as lerp rises. With a curve giving 0.2 and 0.8 and a lerp
            // of 0.25, alpha is 0.75 × 0.6 = 0.45. The span acts as a scale and is not offset by
            // limitLow.
            SetAlpha(go, (1.0f-lerp)* (limitUp-limitLow));
        }
        foreach (GameObject go in m_finalObjects)
        {
            if (go != null)
            {
                float limitLow = 0.0f;
                float limitUp = 1.0f;
                if (go.GetComponent<AlphaLimiter>() != null)
                    limitLow = go.GetComponent<AlphaLimiter>().m_strengthToAlphaCurve.Evaluate(0.0f);
                if (go.GetComponent<AlphaLimiter>() != null)
                    limitUp = go.GetComponent<AlphaLimiter>().m_strengthToAlphaCurve.Evaluate(1.0f);

                // Final objects fade in over the same span, so the example above gives 0.25 × 0.6
                // = 0.15.
                SetAlpha(go, lerp * (limitUp-limitLow));
            }   
        }

        if(m_affectEndurance && m_enduranceEffect != null)
        {
            // The curve value is treated as a per-second amount and scaled by Time.deltaTime, so
            // calling SetRamp every frame deals that value per second to the triggering object.
            float effectValue = m_enduranceEffect.Evaluate(lerp);
            Health health = m_currentTriggeringObj.GetComponent<Health>();
            if(health)
            {
                DamageDef def = new DamageDef("Regen");
                def.Damagetype = DamageType.Water;
                def.DamagePerSecond = effectValue;
                health.GiveDamage(gameObject, def, effectValue*Time.deltaTime);
            }
        }
    }

    private void SetAlpha(GameObject obj, float f)
    {
        if (obj == null)
            return;

        // Inactive objects are activated once alpha exceeds 0.01, but nothing here deactivates
        // them when they fade out.
        if (!obj.activeSelf && f > 0.01f)
        {
            obj.SetActive(true);
        }

        var renderers = obj.transform.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            // The alpha of both _Color and _TintColor is set when present, which covers materials
            // that expose either property.
            foreach (Material m in r.materials)
            {
                if (m.HasProperty("_Color"))
                {
                    var c = m.color;
                    c.a = f;
                    m.color = c;
                }

                if (m.HasProperty("_TintColor"))
                {
                    var c = m.GetColor("_TintColor");
                    c.a = f;
                    m.SetColor("_TintColor", c);
                }
            }
        }
    }
}
