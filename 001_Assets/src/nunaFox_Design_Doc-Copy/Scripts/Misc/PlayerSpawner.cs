using UnityEngine;

public class PlayerSpawner : MonoBehaviour
{
    public static float SWIM_SPAWN_DELAY = 0.2f;
    // The player prefab we want to instantiate
    public GameObject m_playerPrefab;
    // The type of player we are spawning
    public ActorType m_actorType;
    // Look ahead point to keep the spawned character looking at
    public LookAheadPoint m_lookAheadPoint;
    // Depth of field to retarget to spawned player
    public DepthOfField34 m_depthOfField;
    // Path Guide to set the target/leader/guidee, after the character is instantiated
    public PathGuide m_pathGuide;

    // Waypoints to seed a spawned AI character with
    public WaypointSystem m_waypoints;

    // flag to spawn companion AI in swimming mode
    public bool m_spawnSwimming;
    // Water level height if spawning swimming
    public Transform m_swimWaterLevel;

    public CurrentDirection m_direction;

    // is true when the player is allowed to spawn
    public bool CanSpawn
    {
        get;
        set;
    }

    // Use this for initialization
    void Awake()
    {
        // Starts false so that nothing spawns before the SpawnPlayers event arrives.
        CanSpawn = false;
	}
	
    // register this object with player manager and subscribe to spawn player event
    void OnEnable()
    {
        PlayerManager.RegisterPlayerSpawner(this);
        GameEventManager.Instance.Subscribe( OnSpawnPlayersGameEvent, GameEvent.SpawnPlayers );
    }

    // unregister this object with player manager and unsubscribe from spawn player event
    void OnDisable()
    {
        PlayerManager.UnregisterPlayerSpawner(this);
        GameEventManager.Instance.Unsubscribe( OnSpawnPlayersGameEvent, GameEvent.SpawnPlayers );
    }

    // delegate that enables player to be spawned when we recieve this event
    void OnSpawnPlayersGameEvent( GameEvent evt, GameObject instigator, GameEventArgs args )
    {
        CanSpawn = true;
    }

    // instantiates the prefab if canspawn is true and no player is already in the level of this type
    void Update()
    {
        // Spawning waits for a GamestateManager and for no existing player of this type. CanSpawn
        // is cleared after one attempt, so a failed Spawn is not retried until the next
        // SpawnPlayers event.
        if ( CanSpawn && GameObjectSingleton<GamestateManager>.HasInstance() && 
             PlayerManager.GetPlayer(m_actorType) == null)
        {
            Spawn();
            CanSpawn = false;
        }
    }

    /// <summary>
    /// The method that will create the instantiated object and set it up.
    /// </summary>
    public void Spawn()
    {
        if ( m_playerPrefab == null )
        {
            Logging.LogError( "You must specify a prefab to instantiate!" );
            return;
        }

        if ( m_actorType != ActorType.Other && GamestateManager.Instance == null )
        {
            Logging.LogError("Cannot instantiate player without a Gamestate Manager!");
            return;
        }

        // instantiate the player object in world space, which will preserve its prefab transform
        GameObject playerObject = GamestateManager.Instance.InstantiateObject(m_playerPrefab, transform.position, transform.rotation, true );
        if (!playerObject)
        {
            Logging.Log("PlayerSpawner: could not instantiate GameObject from prefab.");
            return;
        }

        playerObject.SetActive(true);

        // The glow outline starts off. PlayerSwap turns it on when control swaps.
        OutlineGlowRenderer outline = playerObject.GetComponentInChildren<OutlineGlowRenderer>();
        if (outline)
        {
            outline.enabled = false;
        }

        // Register this gameobject with the game manager for exclusive ownership (players own it)
        if (m_actorType == ActorType.Girl ||
            m_actorType == ActorType.Companion)
        {
            // Only Girl and Companion are registered as players. Other actor types are spawned but
            // not registered.
            GamestateManager.Instance.SetPlayer(m_actorType, playerObject);

            Testing.Log("Player Spawn, " + m_actorType.ToString());
        }

        // Setup the character controls for spawned object
        if (m_lookAheadPoint)
        {
            m_lookAheadPoint.LookTarget = playerObject.transform;
        }

        if (m_depthOfField)
        {
           m_depthOfField.objectFocus = playerObject.transform;
        }

        if (m_pathGuide)
        {
            PathController controller = playerObject.GetComponent<PathController>();
            if (controller)
            {
                controller.pathGuide = m_pathGuide;
            }
        }

        // make sure the scale of the player is one, because we don't want the prefab
        // parent's scale to carry over to it.
        playerObject.transform.localScale = new Vector3( 1f, 1f, 1f );

        // setup things if this object is AI
        BaseAI ai = playerObject.GetComponent<BaseAI>();
        if (ai)
        {
            // m_waypoints is passed on as set, even when empty in the inspector.
            ai.SetWaypoints(m_waypoints);

            // start AI in swim mode?
            if (m_spawnSwimming && ai is PartnerAI)
            {
                PartnerAI pai = ai as PartnerAI;
                pai.SpawnSwimming = true;
            }
        }

        // start animator in swimming mode?
        if ( m_spawnSwimming )
        {
            CharacterAnimBase animator = playerObject.GetComponent<CharacterAnimBase>();
            if ( animator )
            {
                // Swimming is flagged on both the AI and the animator, because each reads its own
                // SpawnSwimming.
                animator.SpawnSwimming = true;

                // Without a water level transform, the animator keeps its own WaterLevelElevation.
                if ( m_swimWaterLevel != null )
                {
                    animator.WaterLevelElevation = m_swimWaterLevel.position.y;
                }
            }
        }

        // Setup things if this object is the companion
        if (m_actorType == ActorType.Companion)
        {
            // enable the companion's AI
            if (ai)
            {
                // The companion's AI is on from spawn. The girl's AI stays off until called.
                ai.AIEnabled = true;
            }
       
            // Find all CompanionInteractionTrigger objects and set new companion
            CompanionInteractionTrigger[] intTriggers = FindObjectsOfType(typeof(CompanionInteractionTrigger)) as CompanionInteractionTrigger[];
              
            foreach (CompanionInteractionTrigger trigger in intTriggers)
            {
                trigger.setNewCompanion(playerObject);
            }

            // Find all weight morpher objects that use the companion and set the character
            WeightMorpher[] wms = FindObjectsOfType(typeof(WeightMorpher)) as WeightMorpher[];
            foreach (WeightMorpher wm in wms)
            {
                if (wm.m_useCompanion == true)
                {
                    // Assigned even if the spawned object has no CharacterAnimBase, in which case
                    // it is null.
                    CharacterAnimBase cAnimBase = playerObject.GetComponent<CharacterAnimBase>();
                    wm.Character = cAnimBase;
                }
            }

            // refresh all delegate listeners
            CharacterDelegateListener[] listeners = FindObjectsOfType(typeof(CharacterDelegateListener)) as CharacterDelegateListener[];
            foreach (CharacterDelegateListener listener in listeners)
            {
                listener.SetupDelegates(ActorType.Companion);
            }
        }

        // Setup things if this object is the girl
        if (m_actorType == ActorType.Girl)
        {
            // turn AI off until called
            if (ai)
            {
                ai.AIEnabled = false;
            }

            // clone the costume renderers
            PlayerCostume playerCostume = playerObject.GetComponent<PlayerCostume>();
            if (playerCostume)
            {
                // Costume, attachment nodes and inventory are copied from the prefab asset's
                // components onto the new instance.
                PlayerCostume prefabPlayerCostume = m_playerPrefab.GetComponent<PlayerCostume>();
                if (prefabPlayerCostume)
                {
                    playerCostume.Clone(prefabPlayerCostume);
                }
            }

            // clone attachment nodes
            AttachmentNodes attachmentNodes = playerObject.GetComponent<AttachmentNodes>();
            if (attachmentNodes)
            {
                AttachmentNodes prefabAttachmentNodes = m_playerPrefab.GetComponent<AttachmentNodes>();
                if (prefabAttachmentNodes)
                {
                    attachmentNodes.Clone(prefabAttachmentNodes);
                }
            }

            // clone inventory
            Inventory inventory = playerObject.GetComponent<Inventory>();
            if (inventory)
            {
                Inventory prefabInventory = m_playerPrefab.GetComponent<Inventory>();
                if (prefabInventory)
                {
                    inventory.Clone(prefabInventory);
                }
            }

            // refresh all delegate listeners
            CharacterDelegateListener[] listeners = FindObjectsOfType(typeof(CharacterDelegateListener)) as CharacterDelegateListener[];
            foreach (CharacterDelegateListener listener in listeners)
            {
                // All delegates are set up as ActorType.Girl, since the listeners
                // don't have a reference to the spawner.
                listener.SetupDelegates(ActorType.Girl);
            }

            // Focus the camera on new player
            Camera activeCamera = CameraManager.Instance.ActiveCamera;
            if (activeCamera != null)
            {
                DynamicCamera tempDynCamera = activeCamera.GetComponent<DynamicCamera>();
                if (tempDynCamera != null)
                {
                    tempDynCamera.Follow = true;
                }
            }
        }

        // Let anyone who is concerned about players spawning know that they have
        GameEventManager.Instance.FireEvent(GameEvent.PlayersSpawned, null, GameEventManager.DefaultGameEventArgs);

        // If it is girl or companion, set their direction to be going down the path the same way
        CharacterAnimBase headingAnimator = playerObject.GetComponent<CharacterAnimBase>();
        // Direction is set only when the character is not spawning inside a swim trigger. Any
        // spawned object with a CharacterAnimBase must also carry a PathController.
        if (headingAnimator != null && headingAnimator.ActiveSwimTrigger == null )
        {
            headingAnimator.InitializeDirection( m_direction );

            PathController path = playerObject.GetComponent<PathController>();
            path.Orienting = true;
        }
    }

    /// <summary>
    /// Gets the type of actor this player spawns
    /// </summary>
    public ActorType SpawnActorType
    {
        get { return m_actorType; }
    }
}
