/*
 * Owns the game's services. On the first Awake it builds a supervisor, registers the definition
 * databases, adds a fixed list of agents, instantiates the configured prefabs under itself and
 * then runs the supervisor's Start and LateStart. The static Acquire helpers look services up by
 * type through the singleton instance, so they need Game to exist. Update and OnGUI forward each
 * frame to the supervisor, and Shutdown or OnDestroy tear it down. A standalone-build check
 * compares an identifier read from a token file with the device identifier and quits on a mismatch
 * or error.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class Game : GameObjectUniqueSingleton<Game> 
{
    private Supervisor<IAgent>	 m_supervisor		= null;
    [SerializeField]
    private DataSupervisor		  m_dataSupervisor  = null;

	[SerializeField]
	private GameObject[]			m_prefabs		  = null;
	/// <summary>
	/// Maps each component type found on the instantiated prefabs to one instance. It is filled by
	/// InstantiatePrefabs, so it stays null until Initialize runs.
	/// </summary>
	Dictionary<Type,Component>      m_components      = null;

    List<DefDatabase>				m_defDatabases = new List<DefDatabase>();

	public List<DefDatabase> Databases
	{
		get { return m_defDatabases; }
	}

    public Supervisor<IAgent>	SupervisorDB {
        get     { return this.m_supervisor; }
    }

	/// <summary>
	/// Scans in registration order and returns the first database that is of type T or derives from
	/// it, or null when none matches.
	/// </summary>
	public static T AcquireDatabase<T> () where T : DefDatabase
	{
		List<DefDatabase> defDatabases = Game.Instance.Databases;
		for( int i = 0; i < defDatabases.Count; ++i )
		{
			T db = defDatabases[i] as T;
			if( db != null )
				return db;
		}
		return null;
	}

	/// <summary>
	/// Needs a live Game instance, and the cast yields null if the supervisor returns something
	/// that is not a T.
	/// </summary>
	public static T Acquire<T>() where T : class 
	{
		return Game.Instance.SupervisorDB.GetAgent<T>() as T;
	}

	public static T AcquireData<T>() where T : ScriptableObject 
	{
		return (T)Game.Instance.DataSupervisor.GetData<T>();
	}

	/// <summary>
	/// The lookup uses the exact type, so a component stored under a derived type is not found when
	/// asking for its base type.
	/// </summary>
	public static T AcquireComponent<T>() where T : Component 
	{
		T cmp = null;

		Dictionary<Type,Component> components = Game.Instance.m_components;
		Type type = typeof(T);
		if( components.ContainsKey(type) )
		{
			cmp = components[ type ] as T;
		}

		return cmp;
	}

	/// <summary>
	/// Skips saving without a word when there is no Game instance or no supervisor.
	/// </summary>
	public static void OnSaveSetttings(GamestateSerializer ser)
	{
		if( !Game.HasInstance() )
			return;

		if( Game.Instance.SupervisorDB == null )
			return;

		Game.Instance.SupervisorDB.OnSaveSetttings(ser);
	}
	
	public static void OnLoadSetttings(GamestateSerializer ser)
	{
		if( !Game.HasInstance() )
			return;

		if( Game.Instance.SupervisorDB == null )
			return;

		Game.Instance.SupervisorDB.OnLoadSetttings(ser);
	}

    public DataSupervisor DataSupervisor {
        get     { return this.m_dataSupervisor; }
    }

	void Awake()
	{
        // Only the instance that wins the singleton slot builds services, so a duplicate Game
        // keeps m_supervisor null.
        if ( SetInstance( this ) )
		{
            m_supervisor		 = new Supervisor<IAgent>();

            Initialize();
		}
	}

    /// <summary>
    /// Every database, agent and prefab component is registered before the supervisor's Start and
    /// LateStart are called.
    /// </summary>
    public void Initialize()
    {
		InstantiateDatabases();
		InstantiateAgents();
        InstantiatePrefabs();

		m_supervisor.Start();
        m_supervisor.LateStart();
	}

    public void Shutdown()
    {
        // Prefab objects are destroyed before the agents are shut down and cleared.
        ReleaseObjects();

		m_supervisor.Shutdown();
        m_supervisor.Clear();
        m_defDatabases.Clear();
	}

	void InstantiateDatabases()
	{
		m_defDatabases.Add( new DamageDefDB() );
	}

	void InstantiateAgents()
	{
		m_supervisor.Add( new FramerateMonitor() );
		m_supervisor.Add( new PlayerPrefsStub() );
		m_supervisor.Add( new DebugConsole() );

		m_supervisor.Add( new DataLogger() );
		m_supervisor.Add( new EventLogger() );

		m_supervisor.Add( new TimerManager() );
		m_supervisor.Add( new SessionManager() );
		m_supervisor.Add( new GameEventManager() );

		m_supervisor.Add( new InputSystem() );
		m_supervisor.Add( new JobManager() );
		m_supervisor.Add( SystemServicesFactory.CreateSystemServices() );
		m_supervisor.Add( new SystemNotifier() );
		m_supervisor.Add( new VariableDatabase() );
		m_supervisor.Add( new RumbleSystem() );

		m_supervisor.Add( new PointOfInterestSystem() );
		m_supervisor.Add( new CameraManager() );

		m_supervisor.Add( new CES2Scheduler() );		//do not comment out

		m_supervisor.Add( new EnemySpawnerManager() );
		m_supervisor.Add( new TargetManager() );
		m_supervisor.Add( new GravityWellSystem() );
		m_supervisor.Add( new MIVIRO.Localization() );
		m_supervisor.Add( new ConversationSystem() );
		m_supervisor.Add( new PlayerManager() );
		
		m_supervisor.Add( new ZoneManager() );
        m_supervisor.Add(new ObjectCache());
        
        m_supervisor.Add(new LookAtPointSystem());
        
        m_supervisor.Add(new DialogManager());
        
        m_supervisor.Add(new RenderManager());
        m_supervisor.Add(new StatSystem());
		
		// The editor agents are registered only on platforms that report reflection support.
		if( PlatformCaps.SupportsReflection() )
        {
            m_supervisor.Add( new GameObjectEditor() );
			m_supervisor.Add( new VariableDatabaseEditor() );
		}
	}

	void InstantiatePrefabs()
	{
        Transform root = gameObject.GetComponent<Transform>();
		m_components = new Dictionary<Type, Component>();
		for( int i = 0; i < m_prefabs.Length; ++i )
		{
			GameObject go = GameObject.Instantiate( m_prefabs[i] ) as GameObject;
			if( go != null )
			{
				go.transform.parent = root;
				Component[] cmps = go.GetComponents<Component>();
				for( int j = 0; j < cmps.Length; ++j )
				{
					// Keyed by concrete type, so if two prefabs carry the same component type, the
					// one instantiated later overwrites the earlier entry.
					m_components[ cmps[j].GetType() ] = cmps[j];
				}
			}
		}
	}

    /// <summary>
    /// Destroys the whole GameObject that owns each stored component, not just the component.
    /// </summary>
    void ReleaseObjects()
    {
        foreach ( var pair in m_components )
        {
            GameObject.Destroy( pair.Value.gameObject );
        }
        m_components.Clear();
    }

	void OnLevelWasLoaded(int level)
	{
	}

	void OnApplicationQuit()
	{
        // iOS app sigkills sometimes when exiting
        // given all persistence should be handled through the gamestate
        // maybe we don't need a full fledged shutdown scenario
	}
	
	void Update()
	{
		m_supervisor.Update();
	}

	void OnDestroy()
	{
        // The null check covers a duplicate Game whose Awake lost the singleton and never created
        // a supervisor.
        if (m_supervisor != null)
        {
	        m_supervisor.Shutdown();
        }

	}

    public static void CheckValidGame()
    {
        if ( MIVIRO.Build.StandaloneBuild )
        {
            try
            {
                // A device is accepted only when the identifier read from the token file equals
                // this device's unique identifier, and any other outcome logs an error and quits.
                string path = Application.persistentDataPath + "/DRM.bin";
                string badgeId = TokenCheck.validateDevice( path );
                if ( badgeId != SystemInfo.deviceUniqueIdentifier )
                {
                    Logging.LogError( "Device Id invalid: " + badgeId + " != " + SystemInfo.deviceUniqueIdentifier );
                    Application.Quit();
                    return;
                }
            }
            catch ( System.IO.FileNotFoundException _e )
            {
                Logging.LogError( "DRM.bin file not Found: " + _e.ToString() );
                Application.Quit();
            }
            catch ( InvalidToken _e )
            {
                Logging.LogError( "Invalid Token: " + _e.ToString() );
                Application.Quit();
            }
            catch ( System.IO.IsolatedStorage.IsolatedStorageException _e )
            {
                Logging.LogError( "Isolated Storage: " + _e.ToString() );
                Application.Quit();
            }
            catch ( Exception _e )
            {
                Logging.LogError( _e.GetType().ToString() );
                Application.Quit();
            }
        }

    }

    void OnGUI()
    {
        m_supervisor.DrawDebugGUI();
    }
}
