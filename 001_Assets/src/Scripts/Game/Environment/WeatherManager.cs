/*
 * Per-zone component that keeps numeric states for its weather systems and drives wind audio and
 * controller rumble. It also pushes wind velocity into the particle systems and cloth that
 * register with it. Wind and audio intensity are static and shared by every instance. Controllers
 * call the Accumulate methods during a frame to build running averages. LateUpdate commits those
 * averages to the live values and clears them for the next frame. Start registers with the active
 * zone, sizes the state array and registers Parent-type children. It also starts the silent wind
 * loops, whose volumes UpdateWindAudio sets by intensity band.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeatherManager : MonoBehaviour
{
    // The GO can contain as many weather systems as necessary, declared here.
    [SerializeField]
    private GameObject[] m_weatherSystems;

    /// <summary>
    /// Top of the intensity range that is split across the wind audio loops.
    /// </summary>
    [SerializeField]
    [Range(0.1f, 2.0f)]
    private float m_maxWindIntensityMagnitudeHint = 1.0f;

    /// <summary>
    /// Matched to m_weatherSystems by index.
    /// </summary>
    private float[] m_weatherStates;

    /// <summary>
    /// Filled by RegisterWindSystem with no duplicate check, so a component registered twice gets
    /// wind applied twice per frame.
    /// </summary>
    private List<ParticleWindProperties> m_affectedByWeather;

    /// <summary>
    /// One scratch buffer of 10000 entries, shared by every registered particle system in
    /// ApplyWind.
    /// </summary>
    ParticleSystem.Particle[] m_particleBuffer;

    /// <summary>
    /// Converts intensity to speed; 0.5 becomes 5.
    /// </summary>
    public const float s_windIntensityToSpeedScalar = 10.0f;

    public float[] WeatherStates
    {
        get { return m_weatherStates; }
        set { m_weatherStates = value; }
    }

    public GameObject[] WeatherSystems
    {
        get { return m_weatherSystems; }
    }

    /// <summary>
    /// Gets or sets the blizzard particle limit. This will clamping the value to always >= 0, use like this:
    /// int intensity = ...;
    /// BlizzardParticleLimit = intensity;
    /// </summary>
    /// <value>The blizzard particle limit.</value>
    public int BlizzardParticleLimit
    {
        // Write-only, and applies to every registered component that has a particle system;
        // negative values become 0.
        set
        {
            for (int i = 0; i < m_affectedByWeather.Count; ++i)
            {
                if (m_affectedByWeather[i].ParticleSystem != null)
                {
                    m_affectedByWeather[i].ParticleSystem.maxParticles = Mathf.Clamp(value, 0, int.MaxValue);
                }
            }
        }
    }

    private static float s_windIntensity = 0.0f;

    /// <summary>
    /// The direction and strength of the wind.
    /// </summary>
    public static float WindIntensity
    {
        get
        {
            return s_windIntensity;
        }

		// Also seeds the running average, but with no controller counted, the first accumulate of
		// a frame replaces it. Set to 1, then accumulating 0.5 gives (1 * 0 + 0.5) / 1 = 0.5.
		set
		{
			s_windIntensity = value;
			s_averageWindIntensity = value;
		}
    }

	/// <summary>
	/// Running mean: the count is used as the number of earlier samples and then incremented.
	/// Accumulating 0.4 gives 0.4; accumulating 0.8 next gives (0.4 * 1 + 0.8) / 2 = 0.6.
	/// </summary>
	public static void AccumulateWindIntensity(float intensityValue)
	{
		s_averageWindIntensity = (s_averageWindIntensity * s_numWindControllers++ + intensityValue) / s_numWindControllers;
	}

    private static bool s_showWindVelocity = false;

    public static float WindSpeed
    {
        get
        {
            return Mathf.Abs(s_windIntensity * s_windIntensityToSpeedScalar);
        }
    }

    /// <summary>
    /// Wind blows only along world x, with the sign giving direction; intensity -0.3 gives velocity
    /// (-3, 0, 0).
    /// </summary>
    public static Vector3 WindVelocity
    {
        get
        {
            return Vector3.right * s_windIntensity * s_windIntensityToSpeedScalar;
        }
    }

    /// <summary>
    /// Zero intensity counts as forward.
    /// </summary>
    public static bool WindIsInForwardDirection
    {
        get
        {
            return s_windIntensity >= 0;
        }
    }

    public static bool ShowWindVelocity
    {
        get
        {
            return s_showWindVelocity;
        }
        set
        {
            s_showWindVelocity = value;
        }
    }

    private static float s_averageWindIntensity = 0;
    private static int s_numWindControllers = 0;

    private static float s_audioIntensity = 0;
    private static float s_audioIntensityAverage = 0;
    /// <summary>
    /// The setter clamps the absolute value to [0, 1], so -1.5 becomes 1, and it seeds the running
    /// average.
    /// </summary>
    public static float AudioIntensity
    {
        get
        {
            return s_audioIntensity;
        }

        set
        {
            s_audioIntensity = Mathf.Clamp(Mathf.Abs(value), 0, 1);
            s_audioIntensityAverage = s_audioIntensity;
        }
    }

    /// <summary>
    /// Uses the wind controller counter, so call it after that frame's AccumulateWindIntensity.
    /// With count 2, an earlier average of 0.3 and an input of 0.7, it gives (0.3 * 1 + 0.7) / 2 =
    /// 0.5.
    /// </summary>
    public static void AccumulateAudioIntensity(float intensity)
    {
        DebugTools.Assert(s_numWindControllers > 0, "WeatherManager.AccumulateAudioIntensity - s_numWindControllers is 0!");

        intensity = Mathf.Clamp(Mathf.Abs(intensity), 0, 1);

        s_audioIntensityAverage = (s_audioIntensityAverage * (s_numWindControllers - 1) + intensity) / s_numWindControllers;
    }

    public void RegisterWindSystem(ParticleWindProperties p)
    {
        m_affectedByWeather.Add(p);
    }

    /// <summary>
    /// Returns the absolute state minus 0.0001, so a state of 1 gives 0.9999 and 0 gives -0.0001;
    /// an unknown object gives 0.
    /// </summary>
    public float GetWeatherSystemValue(GameObject obj)
    {
        for (int i = 0; i < m_weatherSystems.Length; ++i)
        {
            if (m_weatherSystems[i] == obj)
            {
                // used to work around a timing bug in animation transitions.
                // Alternatively, there could be a delay of small time periods
                // sent to the transition curves
                return Mathf.Abs(m_weatherStates[i]) - .0001f;
            }
        }
        return 0;
    }

    /// <summary>
    /// Does nothing when no states exist, and only logs a warning for an object that is not listed.
    /// </summary>
    public void SetWeatherSystemValue(GameObject obj, float val)
    {
        if (m_weatherStates == null || m_weatherStates.Length == 0)
        {
            return;
        }
        
        for (int i = 0; i < m_weatherSystems.Length; ++i)
        {
            if (m_weatherSystems[i] == obj)
            {
                m_weatherStates[i] = val;
                return;
            }
        }
        Logging.LogWarning("Could not find weather system: " + obj.name);
    }

    /// <summary>
    /// Its input is wind speed normalised to [0, 1], and its output is pulse strength.
    /// </summary>
    [SerializeField]
    private AnimationCurve m_rumbleCurve = null;

    /// <summary>
    /// Seconds between rumble pulses.
    /// </summary>
    private const float s_rumblePollTime = 0.1f;
    private Timer m_rumblePollTimer = null;

    /// <summary>
    /// The list, buffer and timer exist before Start, and before any component registers from its
    /// own LateStart.
    /// </summary>
    private void Awake()
    {
        // Pre-allocate structures for speed reasons.
        m_affectedByWeather = new List<ParticleWindProperties>();
        m_particleBuffer = new UnityEngine.ParticleSystem.Particle[10000];
        m_rumblePollTimer = new Timer();
        m_audioObjectsWind = new List<AudioObject>(s_audioItemIdsWind.Length);
    }

    private static readonly string[] s_audioItemIdsWind = { "SFX_GLO_Blizzard_Light", "SFX_GLO_Blizzard_Medium", "SFX_GLO_Blizzard_Heavy" };

    private List<AudioObject> m_audioObjectsWind;

    // Use this for initialization
    void Start()
    {
        // Without a zone it returns before anything else is set up; the audio list then stays
        // empty, and UpdateWindAudio returns early.
        Zone activeZone = ZoneManager.Instance.ActiveZoneObject;
        if (activeZone == null)
        {
            Logging.Log("Zone was null even though we got a good zone event :(", false);
            return;
        }

        activeZone.RegisterWeatherManager(this);

        if (m_weatherSystems != null)
        {
            // make sure weather state is initialized
            if (WeatherStates == null || m_weatherSystems.Length != WeatherStates.Length)
            {
                WeatherStates = new float[m_weatherSystems.Length];
            }
        }

        // find all the wind affecting particle systems and register them
        // those that want to self-register are by definition children of the weather manager
        var windPropsList = this.GetComponentsInChildren<ParticleWindProperties>();
        if (windPropsList != null)
        {
            foreach (var windProps in windPropsList)
            {
                if (windProps.m_registerWithWeatherType == ParticleRegisterType.Parent)
                {
                    this.RegisterWindSystem(windProps);
                }
            }
        }

        // Each loop starts at volume 0, and only those that start are kept, so fewer loops make
        // each intensity band wider.
        for (int i = 0; i < s_audioItemIdsWind.Length; i++)
        {
            AudioObject audioObject = AudioController.Play(s_audioItemIdsWind[i], gameObject.transform);
            if (audioObject != null)
            {
                audioObject.volume = 0;
                m_audioObjectsWind.Add(audioObject);
            }
        }
    }

    /// <summary>
    /// Audio and wind use the values committed on the previous frame. The commit comes last, so
    /// with several managers only the first LateUpdate in a frame finds a nonzero count.
    /// </summary>
    void LateUpdate()
    {
        UpdateWindAudio();

        // Per-particle wind is applied only while this setting is on.
        if (VideoAdvancedSettings.DynamicSnowParticlesEnabled)
        {
            // interact with particles directly.  This will affect the performance.
            for (int i = 0; i < m_affectedByWeather.Count; ++i) // affectedByWeather isn't particularly large, so i didn't cache the count.
            {
                ApplyWind(m_affectedByWeather[i]);
            }
        }

        RumbleSystem rumbleSystem = Game.Acquire<RumbleSystem>();
        if (rumbleSystem != null)
        {
            // Rumble needs a speed above 0.5, which is an intensity magnitude above 0.05.
            if (m_rumbleCurve != null && WindSpeed > 0.5f)
            {
                if (!m_rumblePollTimer.IsTiming())
                {
                    m_rumblePollTimer.StartTiming();
                }
                if (s_rumblePollTime < m_rumblePollTimer.GetElapsed())
                {
                    // A speed of 7 evaluates the curve at 0.7; speeds of 10 or more clamp to 1.
                    float rumbleIntensity = m_rumbleCurve.Evaluate(Mathf.Clamp(WindSpeed, 0, s_windIntensityToSpeedScalar) / s_windIntensityToSpeedScalar);
                    float rumbleLeftValue = rumbleIntensity;
                    // Halves one side by wind direction. With a curve value of 0.6 and positive x,
                    // the left side gets 0.6 and the right 0.3. A pulse is sent only if either
                    // side exceeds 0.2.
                    if (WindVelocity.x > 0.0f)
                    {
                        rumbleIntensity = rumbleLeftValue / 2;
                    }
                    else
                    {
                        rumbleLeftValue = rumbleIntensity / 2;
                    }
                    if (rumbleLeftValue > 0.2f || rumbleIntensity > 0.2f)
                    {
                        rumbleSystem.Rumble(rumbleLeftValue, rumbleIntensity, s_rumblePollTime, null); // run at 10 times per second.
                    }

                    // The timer restarts after every poll, whether or not a pulse was sent.
                    m_rumblePollTimer.StartTiming();
                }
            }
        }

        // With no controller reporting this frame, the last values stay, including any set
        // directly through the setters.
        if (s_numWindControllers > 0)
        {
            s_windIntensity = s_averageWindIntensity;
            s_audioIntensity = s_audioIntensityAverage;
        }

        // Clears the accumulators so the next frame's averages start fresh.
        s_numWindControllers = 0;
        s_averageWindIntensity = 0;
        s_audioIntensityAverage = 0;
    }

    private void OnDestroy()
    {
        for (int i = 0; i < m_audioObjectsWind.Count; i++)
        {
            if (m_audioObjectsWind[i] != null)
            {
                m_audioObjectsWind[i].Stop();
            }
        }
        m_audioObjectsWind.Clear();
        m_audioObjectsWind = null;
    }

    /// <summary>
    /// Destroys the wind audio objects at once; OnPostCache recreates them at volume 0, as Start
    /// does.
    /// </summary>
    private void OnPreCache()
    {
        for (int i = 0; i < m_audioObjectsWind.Count; i++)
        {
            GameObject.DestroyImmediate(m_audioObjectsWind[i].gameObject);
        }
        m_audioObjectsWind.Clear();
    }

    private void OnPostCache()
    {
        for (int i = 0; i < s_audioItemIdsWind.Length; i++)
        {
            AudioObject audioObject = AudioController.Play(s_audioItemIdsWind[i], gameObject.transform);
            if (audioObject != null)
            {
                audioObject.volume = 0;
                m_audioObjectsWind.Add(audioObject);
            }
        }
    }

    /// <summary>
    /// Replaces the x velocity of each live particle and keeps y and z. Intensity 0.3 with a
    /// multiplier of 2 gives 0.3 * 10 * 2 = 6.
    /// </summary>
    private void ApplyWind(ParticleWindProperties particleWind)
    {
        if (particleWind == null)
        {
            return;
        }

        // Objects the region system reports as inactive are skipped completely, cloth included.
        if (EnableObjectRegion.IsObjectActive(particleWind.gameObject) == false)
        {
            return;
        }

        float forceMultiplier = particleWind.m_forceMultiplier;
        float windIntensity = WindVelocity.x * forceMultiplier;
        ParticleSystem particleSystem = particleWind.ParticleSystem;
        if (particleSystem != null)
        {
            bool particleSystemActive = particleSystem.gameObject.activeInHierarchy;

            if (particleSystemActive)
            {
                if (particleSystem.isPlaying)
                {
                    int numParticles = particleSystem.GetParticles(m_particleBuffer);

                    for (int i = 0; i < numParticles; ++i)
                    {
                        Vector3 particleVelocity = m_particleBuffer[i].velocity;
                        particleVelocity.x = windIntensity;
                        m_particleBuffer[i].velocity = particleVelocity;
                    }


                    particleSystem.SetParticles(m_particleBuffer, numParticles);
                }
            }
        }

        InteractiveCloth interactiveCloth = particleWind.InteractiveCloth;
        if (interactiveCloth != null)
        {
            GameObject go = interactiveCloth.gameObject;
            if (go.activeSelf && go.activeInHierarchy)
            {
                // The same x value is applied to cloth as a force at the world origin with radius
                // 1000.
                interactiveCloth.AddForceAtPosition(new Vector3(windIntensity, 0, 0), Vector3.zero, 1000);
            }
        }
    }

    /// <summary>
    /// Splits [0, hint] into equal bands, one per loop, and sets each loop's volume by how far
    /// audio intensity has climbed through its band. With hint 1, three loops and intensity 0.5,
    /// the volume factors are 1, 0.5 and 0, each scaled by the item's configured volumes and
    /// clamped to [0, 1].
    /// </summary>
    private void UpdateWindAudio()
    {
        if (m_audioObjectsWind.Count <= 0)
        {
            return;
        }

        float segmentValue = m_maxWindIntensityMagnitudeHint / (float)m_audioObjectsWind.Count;
        for (int i = 0; i < m_audioObjectsWind.Count; i++)
        {
            float min = i * segmentValue;
            float max = (i + 1) * segmentValue;

            float clampedI = Mathf.Clamp(s_audioIntensity, min, max);

            float segmentIntensity = (clampedI - min) / (segmentValue);

            // A loop with a missing sub-item, item or category is logged and skipped, and its
            // volume is left unchanged.
            AudioSubItem audioSubItem = m_audioObjectsWind[i].subItem;
            if (audioSubItem == null)
            {
                Logging.LogErrorInEditor("WeatherManager.UpdateWindAudio - m_audioObjectsWind[ i ].subItem is null!");
                continue;
            }

            AudioItem audioItem = audioSubItem.item;
            if (audioItem == null)
            {
                Logging.LogErrorInEditor("WeatherManager.UpdateWindAudio - subItem.item is null!");
                continue;
            }

            AudioCategory category = audioItem.category;
            if (category == null)
            {
                Logging.LogErrorInEditor("WeatherManager.UpdateWindAudio - item.category is null!");
                continue;
            }

            float baseVolume = audioSubItem.Volume * audioItem.Volume * category.VolumeTotal;

            m_audioObjectsWind[i].volume = Mathf.Clamp(segmentIntensity * baseVolume, 0, 1);
        }
    }
}
