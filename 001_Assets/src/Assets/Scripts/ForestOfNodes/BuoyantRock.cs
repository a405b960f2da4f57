/*
 * Floating rock that reacts to global game events and removes itself through Unity's Destroy. A
 * capture conflict destroys it at once, and an expulsion destroys it after a delay. Entering a
 * boat adds weight to that boat; a later lift/carry release takes the weight off again. A
 * toss-aside pauses its path controller for a short time. Expulsion and toss-aside start timers
 * that Update polls. The spawner recorded from its own spawn event is asked to spawn a replacement
 * when the rock is destroyed.
 */
using UnityEngine;

// Basic wrapper for floating rock objects
public class BuoyantRock : BuoyantObject
{
	[SerializeField] private float m_expulsionDelay = 1.0f; // How long until destroyed after expulsion
	[SerializeField] private float m_boatingWeight = 2.0f;  // How much mass we add to the boat when occupancied

    [SerializeField] private bool m_respawnOnDestroy = true;

	[SerializeField] private float m_tossAsidePathDelay = 1.0f; // Small enough for a nice transition

    /// <summary>
    /// Events start these timers and Update polls them; each timer is stopped when it fires, so its
    /// action runs once per start.
    /// </summary>
    private Timer m_expulsionTimer;
	private Timer m_tossAsideTimer;
	private PathController m_pathCtrl;
    private Boat m_lastBoat;
	private ObjectSpawner m_spawner;

	protected void Awake()
	{
		GameEventManager.Instance.Subscribe(OnOccupancyEvent, GameEvent.CaptureOccupancy);
		GameEventManager.Instance.Subscribe(OnBoatEntered, GameEvent.BoatEntry);
		GameEventManager.Instance.Subscribe(OnLiftCarryEvent, GameEvent.LiftCarryEvent);
		GameEventManager.Instance.Subscribe(OnSpawned, GameEvent.ObjectSpawned);
	}

    protected override void Start()
	{
        base.Start();

        m_expulsionTimer = new Timer();
		m_tossAsideTimer = new Timer();
        
		// Takes the first PathController that is not an UnderwaterCurrentFollower. If there is
		// none, m_pathCtrl stays null and a toss-aside only runs its timer.
		PathController[] components = GetComponents<PathController>();
		for(int i = 0; i < components.Length; i++)
		{
			// Don't want this controller!
			if(components[i] as UnderwaterCurrentFollower != null)
			{
				continue;
			}

			m_pathCtrl = components[i];
			break;
		}
    }

	void OnDestroy()
	{
		// A replacement is spawned only if OnSpawned recorded a spawner. The rock is removed from
		// that spawner's children before DoSpawn is called.
		if(m_respawnOnDestroy == true && m_spawner != null)
		{
			m_spawner.RemoveChild(gameObject);
			m_spawner.DoSpawn();
		}

		// If the event manager no longer exists at teardown, unsubscribing is skipped.
		if(GameEventManager.Instance == null)
		{
			return;
		}

		GameEventManager.Instance.Unsubscribe(OnOccupancyEvent, GameEvent.CaptureOccupancy);
		GameEventManager.Instance.Unsubscribe(OnBoatEntered, GameEvent.BoatEntry);
		GameEventManager.Instance.Unsubscribe(OnLiftCarryEvent, GameEvent.LiftCarryEvent);
		GameEventManager.Instance.Unsubscribe(OnSpawned, GameEvent.ObjectSpawned);
	}

	void Update()
	{
        if(m_expulsionTimer.IsRunElapsed(m_expulsionDelay))
		{
            m_expulsionTimer.StopTiming();
            Destroy(gameObject);
        }

		// Re-enables the path controller that a toss-aside disabled, once m_tossAsidePathDelay
		// seconds have passed.
		if(m_tossAsideTimer.IsRunElapsed(m_tossAsidePathDelay))
		{
			m_tossAsideTimer.StopTiming();
			if(m_pathCtrl != null)
			{
				m_pathCtrl.enabled = true;
			}
		}
	}

	private void OnOccupancyEvent(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
        OccupancyArgs occArgs = args as OccupancyArgs;
        if(occArgs == null)
        {
            return;
        }

		// The rock reacts whether it is the occupant or the visitor in the occupancy event.
		if(gameObject == occArgs.m_occupant || gameObject == occArgs.m_visitor)
		{
			if(occArgs.m_type == OccupancyArgs.EventType.Conflict)
			{
				// Do some fancy "remove tracked actor here"
				CaptureTrigger captureTrig = instigator.GetComponent<CaptureTrigger>();
				// The rock is removed from the instigating capture trigger's tracked actors before
				// it is destroyed, so the trigger no longer tracks it.
				if(captureTrig != null)
				{
					captureTrig.RemoveTrackedActor(gameObject);
				}

				Destroy(gameObject);
			}
			else if(occArgs.m_type == OccupancyArgs.EventType.Expulsion)
			{
                m_expulsionTimer.StartTiming();
			}
		}
    }

	protected override void OnCollisionEnter(Collision collision)
	{
		base.OnCollisionEnter(collision);

		if(IsSubmerged == false)
		{
			return;
		}
	}

    public void OnBoatEntered(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
        // Only entry events raised by this rock itself count.
        if(instigator != gameObject)
		{
            return;
        }

		BoatEventArgs boatArgs = args as BoatEventArgs;
        // Because of the m_lastBoat null check, the weight is added once per boarding. With the
        // default of 2, repeated entry events still leave +2 on the boat until release.
        if(boatArgs != null && m_lastBoat == null)
		{
            m_lastBoat = boatArgs.m_boat;
			m_lastBoat.AddWeight(m_boatingWeight);
        }
    }

	private void OnLiftCarryEvent(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
		// Only lift / carry args are of interest
		if(args as LiftCarryArgs == null)
		{
			return;
		}

		LiftCarryArgs liftCarryArgs = args as LiftCarryArgs;
		// A release is any event type at or after ReleasingP1 in the enum's order. The same
		// m_boatingWeight that was added on entry is removed.
		if(m_lastBoat != null && liftCarryArgs.m_object == gameObject && (int)liftCarryArgs.m_type >= (int)LiftCarryBehavior.EventType.ReleasingP1)
		{
			m_lastBoat.RemoveWeight(m_boatingWeight);
			m_lastBoat = null;

			if(liftCarryArgs.m_type == LiftCarryBehavior.EventType.TossedAside)
			{
				if(m_pathCtrl != null)
				{
					m_pathCtrl.enabled = false;
				}

				m_tossAsideTimer.StartTiming();
			}
		}
	}

	private void OnSpawned(GameEvent evt, GameObject instigator, GameEventArgs args)
	{
		SpawnArgs theArgs = args as SpawnArgs;
		if(theArgs == null)
		{
			return;
		}

		// Only this rock's own spawn event sets the spawner used by OnDestroy.
		if(theArgs.m_objectSpawned == gameObject)
		{
			m_spawner = theArgs.m_spawner;
		}
	}
}
