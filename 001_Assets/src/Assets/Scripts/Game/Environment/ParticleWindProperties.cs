/*
 * Scales a particle system's emission rate each frame from a curve driven by time of day, a
 * weather system value or wind intensity. It also registers with one or more WeatherManagers,
 * which push wind velocity into its particles and cloth. Start caches the components, but
 * registration and capture of the base rate wait for LateStart. Update retries LateStart each
 * frame until a zone with a weather manager exists, and only then starts changing the emission
 * rate.
 */
using UnityEngine;

/// <summary>
/// When a set time is up, grow or scale the particle system's strength or rate.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
[RequireComponent(typeof(Transform))]
public class ParticleWindProperties : MonoBehaviour
{
    /// <summary>
    /// Input is the source value; the output multiplies the base emission rate rather than
    /// replacing it.
    /// </summary>
    public AnimationCurve m_strengthToEmissionRateCurve;

    /// <summary>
    /// Read by WeatherManager.ApplyWind, which multiplies the wind's x velocity by it.
    /// </summary>
    public float m_forceMultiplier = 1.0f;
    /// <summary>
    /// With Parent, the owning WeatherManager registers this component in its Start, and LateStart
    /// does not.
    /// </summary>
    public ParticleRegisterType m_registerWithWeatherType = ParticleRegisterType.Zone;

    public TransitionSource m_transitionSource;
    public bool m_maintainDensity = false;
    public float m_densityMultiplier = 1.0f;
    /// <summary>
    /// Start falls back to this object's own transform when none is assigned.
    /// </summary>
    public Transform m_scaleTransform = null;
    /// <summary>
    /// Stays false while LateStart returns early, so Update keeps retrying registration instead of
    /// scaling emission.
    /// </summary>
    private bool m_initialized = false;
    /// <summary>
    /// Captured once, so each frame's rate comes from this fixed base and the changes are not
    /// compounded.
    /// </summary>
    private float m_baseEmissionRate;
    /// <summary>
    /// Reference scale whose magnitude, the square root of 3, is the divisor in the density
    /// coefficient.
    /// </summary>
    private Vector3 m_initialSize = new Vector3(1, 1, 1);

    private ParticleSystem m_particleSystem;

    public ParticleSystem ParticleSystem
    {
        get { return m_particleSystem; }
        private set { m_particleSystem = value; }
    }

    private InteractiveCloth m_interactiveCloth;

    public InteractiveCloth InteractiveCloth
    {
        get { return m_interactiveCloth; }
        private set { m_interactiveCloth = value; }
    }

    // Use this for initialization
    void Start()
    {
        m_scaleTransform = m_scaleTransform != null ? m_scaleTransform : gameObject.GetComponent<Transform>();
        m_particleSystem = gameObject.GetComponent<ParticleSystem>();

        m_interactiveCloth = gameObject.GetComponent<InteractiveCloth>();
    }

    /// <summary>
    /// Returns without setting m_initialized when there is no zone or weather manager, so the next
    /// Update calls it again.
    /// </summary>
    void LateStart()
    {
        Zone zone = ZoneManager.Instance.ActiveZoneObject;
        if (zone == null)
        {
            // do nothing until a Zone is registered.
            return;
        }

        if (zone.WeatherManager == null)
        {
            // if the zone passed here didn't have an environment manager
            return;
        }

        switch (m_registerWithWeatherType)
        {
            case ParticleRegisterType.All:
                // All registers with every loaded WeatherManager, not only the active zone's.
                WeatherManager[] weatherManagers = FindObjectsOfType(typeof(WeatherManager)) as WeatherManager[];
                foreach (WeatherManager weatherManager in weatherManagers)
                {
                    weatherManager.RegisterWindSystem(this);
                }
                break;
            case ParticleRegisterType.Zone:
                WeatherManager weatherManagerZone = zone.WeatherManager;
                if (weatherManagerZone == null)
                {
                    Logging.LogError("No WeatherManager found in zone " + zone.ZoneID + " for GameObject " + gameObject.name);
                    return;
                }
                weatherManagerZone.RegisterWindSystem(this);
                break;
            case ParticleRegisterType.Parent:
                // all configured when WeatherMananger registers
                break;
            default:
                break;
        }

        // Taken after registration, from the rate as authored, before Update starts rewriting it.
        m_baseEmissionRate = m_particleSystem.emissionRate;
        m_initialized = true;
    }

    // Update is called once per frame
    void Update()
    {
        // The frame that succeeds in initializing does not scale emission; scaling starts on the
        // following frame.
        if (!m_initialized)
        {
            LateStart();
            return;
        }

        // Without curve keys, the emission rate is left as it is.
        if (m_strengthToEmissionRateCurve == null || m_strengthToEmissionRateCurve.length == 0)
        {
            return;
        }

        // if curve is not defined, do nothing
        float time = 0;
        Zone zone = ZoneManager.Instance.ActiveZoneObject;
        if (zone == null)
        {
            // Do nothing until a Zone is registered.
            return;
        }

        switch (m_transitionSource)
        {
            case TransitionSource.EnvironmentTime:
                EnvironmentManager env = zone.EnvironmentManager;
                if (env == null)
                {
                    Logging.LogErrorInEditor("No EnvironmentManager found in zone");
                    return;
                }
                time = env.GetTimeOfDay();
                break;
            case TransitionSource.WeatherSystem: // each zone could have registered a weather manager for one or more environment managers
                if (zone.WeatherManager == null)
                {
                    return;
                }
                time = zone.WeatherManager.GetWeatherSystemValue(gameObject);
                break;
            case TransitionSource.WindStrength:
                time = Mathf.Abs(WeatherManager.WindIntensity);
                break;
            // RealTime has no case here, so it evaluates the curve at 0.
            default:
                break;
        }

        float emissionRate = m_strengthToEmissionRateCurve.Evaluate(time);
        // With scale (2,2,2) the magnitude ratio is 2, and with a multiplier of 1 emission
        // doubles. When m_maintainDensity is off the coefficient is 1.
        float densityCoefficient = m_maintainDensity ? (m_scaleTransform.localScale.magnitude / m_initialSize.magnitude) * m_densityMultiplier : 1.0f;

        // For example, a curve value of 0.5, coefficient 2 and base 10 give a rate of 10.
        m_particleSystem.emissionRate = emissionRate * densityCoefficient * m_baseEmissionRate;
    }
}
