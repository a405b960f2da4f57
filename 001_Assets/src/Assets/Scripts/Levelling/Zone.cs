/*
 * Marks a loaded scene's object as one zone and hooks it into the zone bookkeeping. Awake finds
 * the environment manager among its children and adds a GameObjectDisabler when the console
 * variable is above zero and none is present. An enable that makes it the active zone registers it
 * with ZoneManager, notifies its own camera and the camera manager, allows player switching again
 * and turns player damage back on. Destroying the active zone unregisters it. The weather manager
 * is not found here but handed in through RegisterWeatherManager.
 */
using UnityEngine;

public class Zone : MonoBehaviour
{
    /// <summary>
    /// OnEnable needs this camera; without it an error is logged and the zone is never registered.
    /// </summary>
    [SerializeField] // at edit-time
    private ZoneCamera            m_zoneCamera = null;

    /// <summary>
    /// Serialized though hidden; ZoneManager's active zone id is compared with it to tell whether
    /// this zone is already the active one.
    /// </summary>
    [SerializeField][HideInInspector]
    private int                   m_zoneId = -1;

    [SerializeField]
    private bool                  m_isScrimshaw = false;

    [SerializeField]
    private Color                 m_particleTint = Color.white;

    [SerializeField]
    private bool		          m_useWaterBola = false;

    bool logZoneEvents = false;
    bool logZoneUpdateEvents = false;

    private EnvironmentManager    m_zoneEnvironmentManager = null;
    private WeatherManager        m_zoneWeatherSystem = null;

    ConsoleVariable		m_enableGameObjectDisabler;

    void LogZoneEvent( string msg ) {
        if(logZoneEvents) {
            Logging.Log( msg );
        }
    }

    // properties
    public int ZoneID {
        get { return m_zoneId; }
        set { m_zoneId = value; }
    }

    public void RegisterWeatherManager( WeatherManager weather ) {
        m_zoneWeatherSystem = weather;
    }

    // events - awake shows up first then enable then start
    void Awake() {      // gets called before OnEnable and Start
        LogZoneEvent( "[ZONE] - Awake - " + gameObject.name );

        m_zoneEnvironmentManager = GetComponentInChildren<EnvironmentManager>();
        m_enableGameObjectDisabler = new ConsoleVariable( "EnableGameObjectDisabler", 1 );
        // The component check keeps a second disabler from being added when the object already
        // carries one.
        if(m_enableGameObjectDisabler.Integer > 0 && gameObject.GetComponent<GameObjectDisabler>() == null) {
            gameObject.AddComponent<GameObjectDisabler>(); 
        }
    }

    void Start() {
        LogZoneEvent( "[ZONE] - Start - " + gameObject.name );
    }

    void Update() {
        if(logZoneUpdateEvents) {
            LogZoneEvent( "[ZONE] - Update - " + gameObject.name );
        }
    }

    void OnEnable() {
        LogZoneEvent( "[ZONE] - OnEnable - " + gameObject.name );

        if(m_zoneCamera == null) {
            Logging.LogError( "Zone Camera not set" );
            return;
        }

        // don't resend zone enable events since active zone never got changed
        // on disable a zone will get another chance to send a zone enable event if needed
        if(ZoneManager.Instance.ActiveZone == m_zoneId) {
            // Returning here also skips the camera notices and the player resets, which then
            // happen only on the enable that changes the active zone.
            return;
        }

        // register the truly active zone (the last zone to get enabled)
        ZoneManager.Instance.RegisterZone( this );

        // notify the camera
        m_zoneCamera.OnZoneEnable();
        CameraManager.Instance.OnZoneEnable();

        // Allow player switching again.
        GamestateManager.Instance.ProhibitPlayerSwitching = false;

        // When no PlayerHealthManager can be acquired, damage is left as it was.
        PlayerHealthManager health = Game.AcquireComponent<PlayerHealthManager>();
        if(health != null) {
            health.EnableDamage = true;
        }
    }

    void OnDisable() {
        LogZoneEvent( "[ZONE] - OnDisable - " + gameObject.name );
    }

    void OnDestroy() {
        LogZoneEvent( "[ZONE] - OnDestroy - " + gameObject.name );
        // Only the active zone unregisters, so destroying an older zone after a newer one
        // registered leaves the newer one in place.
        if(ZoneManager.Instance.ActiveZone == ZoneID) {
            ZoneManager.Instance.UnregisterZone( this );
        }
    }

    #region Getter / Setter
    public EnvironmentManager EnvironmentManager {
        get { return m_zoneEnvironmentManager; }
    }

    public WeatherManager WeatherManager {
        get { return m_zoneWeatherSystem; }
    }

    public bool IsScrimshaw {
        get { return m_isScrimshaw; }
    }

    public Color ParticleTint {
        get { return m_particleTint; }
        set { m_particleTint = value; }
    }

    public bool UseWaterBola {
        get { return m_useWaterBola; }
        set { m_useWaterBola = value; }
    }
    #endregion
}
