/*
 * Spawns objects picked by weighted random from a list, either at spawn points or just off the
 * screen edge ahead of the lead player, on a jittered timer. A trigger volume wakes the spawner
 * when an actor enters and puts it to sleep when the last one leaves, unless it is always active.
 * Sleeping stores the elapsed timer time so that waking can carry it over. Every spawn goes
 * through SpawnObject, which parents the instance, tracks it in m_livingChildren, hands it the
 * path guide and raises a spawn event. Group mode adds further copies of each pick on a second,
 * shorter timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ObjectSpawner : TriggerBase
{
	/// <summary>
	/// One entry in the spawn table; SpawnPoint is read only by Indirect spawners and SnapToGround
	/// only by the other type.
	/// </summary>
	[Serializable]
	public class SpawnedObject
	{
		[SerializeField]
		GameObject m_object = null;

		[SerializeField]
		Transform m_spawnPoint = null;

		[SerializeField]
		bool m_snapToGround = false;

		/// <summary>
		/// A relative weight, not a percentage: entries weighted 1 and 3 are picked a quarter and
		/// three quarters of the time.
		/// </summary>
		[SerializeField]
		float m_spawnProbability = 1f;

		[SerializeField]
		bool m_expand = true;

		public GameObject TheObject
		{
			get { return m_object; }
			set { m_object = value; }
		}

		public float SpawnProbability
		{
			get { return m_spawnProbability; }
			set { m_spawnProbability = value; }
		}

		public Transform SpawnPoint
		{
			get { return m_spawnPoint; }
			set { m_spawnPoint = value; }
		}

		public bool SnapToGround
		{
			get { return m_snapToGround; }
			set { m_snapToGround = value; }
		}

		public bool Expand
		{
			get { return m_expand; }
			set { m_expand = value; }
		}
	}

	/// <summary>
	/// Indirect places spawns at the entry's spawn point or at this transform; any other value
	/// places them off the screen edge.
	/// </summary>
	public SpawnerType m_spawnerType;

	public bool m_alwaysActive = false;

	public float m_spawnSpeed = 5.0f;

	/// <summary>
	/// Delay used once m_inRespawn is set; Start replaces 0 with m_spawnSpeed.
	/// </summary>
	public float m_respawnSpeed = 0.0f;

	/// <summary>
	/// Half-width of the random jitter: with speed 5 and variance 0.25, each delay falls between
	/// 4.75 and 5.25 seconds.
	/// </summary>
	public float m_spawnSpeedVariance = 0.25f;

	/// <summary>
	/// Spawning is skipped while this many children are tracked; it is also the spawn count after
	/// which m_respawnSpeed applies.
	/// </summary>
	public int m_maxActiveChildren = 10;

	/// <summary>
	/// Lifetime cap; 0 or less means unlimited, otherwise reaching it sets m_exhausted and stops
	/// all timed spawning.
	/// </summary>
	public int m_maxTotalChildren = 0;

	/// <summary>
	/// World units a standalone spawn is pushed past the screen edge.
	/// </summary>
	public float m_offscreenSpawnDistance = 3f;
	public bool m_infanticideOnDisable = true;

	public bool m_spawnInGroups = false;

	/// <summary>
	/// Inclusive range for the total size of a group, counting the first object.
	/// </summary>
	public int m_groupSpawnCountMin = 3;

	public int m_groupSpawnCountMax = 3;

	/// <summary>
	/// Seconds between objects inside a group.
	/// </summary>
	public float m_groupSpawnSpeed = 0.5f;

	public List<SpawnedObject> m_objectsToSpawn = new List<SpawnedObject>();

	public PathGuide m_pathGuide;

	protected List<GameObject> m_livingChildren;
	protected Timer m_spawnTimer;
	protected Timer m_groupTimer;
	/// <summary>
	/// Sum of all entry weights, recomputed before each random pick.
	/// </summary>
	protected float m_totalProbability;
	protected float m_currentDelay;

	protected bool m_awake = false;
	protected bool m_inRespawn = false;
	protected int m_totalSpawned = 0;
	protected int m_totalChildren = 0;
	/// <summary>
	/// Elapsed spawn-timer time at sleep; a value of 0 or less makes the next delay a freshly
	/// rolled one.
	/// </summary>
	protected float m_elapsedAtSleep = -1f;
	protected bool m_exhausted = false;

	// Stuff for spawning in groups of objects
	protected int m_curGroupCount = 0;
	protected int m_groupSpawnCount = 0;
	protected SpawnedObject m_groupSpawnObject = null;

	/// <summary>
	/// First actor to enter the trigger; its facing decides which screen edge standalone spawns
	/// use.
	/// </summary>
	protected Transform m_leadPlayer;


	protected GameObject m_lastSpawnedObject;

	/// <summary>
	/// The timers must exist before IsAwake is set, because its setter starts or stops the spawn
	/// timer.
	/// </summary>
	protected override void Start()
	{
		m_livingChildren = new List<GameObject>();
		m_spawnTimer = new Timer();
		m_groupTimer = new Timer();
		m_currentDelay = 0f;

		if (m_respawnSpeed == 0f)
		{
			m_respawnSpeed = m_spawnSpeed;
		}

		CalculateProbabilities();

		IsAwake = m_alwaysActive;
		m_totalChildren = 0;
		m_exhausted = false;
		m_elapsedAtSleep = -1f;
		m_leadPlayer = null;
		base.Start();
	}

	protected override void Update()
	{
		base.Update();

		if (IsAwake && m_exhausted == false)
		{
			// Each group tick respawns the stored entry until the group is full or the active cap
			// is hit, and then stops the group timer. With a group of 3, DoSpawn makes the first
			// object, two ticks 0.5 s apart add the rest, and the third tick ends the group.
			if (m_spawnInGroups && m_groupTimer.IsRunElapsed(m_groupSpawnSpeed))
			{
				if (m_livingChildren.Count < m_maxActiveChildren && m_curGroupCount < m_groupSpawnCount)
				{
					SpawnObject(m_groupSpawnObject);
					m_curGroupCount++;
					m_groupTimer.StartTiming();
				}
				else
				{
					// We've exhausted the group, so stop trying to group and return to normal
					m_groupTimer.StopTiming();
				}
			}
			else if (m_spawnTimer.IsRunElapsed(m_currentDelay))
			{
				DoSpawn();
				StartSpawnDelay();

				// Warns when a whole group, (count - 1) × group interval, outlasts the main delay;
				// 3 objects at 0.5 s take 1 s, well under a delay near 5 s.
				if(((m_groupSpawnCount-1) * m_groupSpawnSpeed) > m_currentDelay)
				{
					Logging.LogWarning("Group spawn interval exceeds main spawn interval!");
				}
			}
		}
	}

	/// <summary>
	/// Unity calls this when the component is added or reset in the editor, giving a box trigger
	/// with these defaults.
	/// </summary>
	void Reset()
	{
		m_shape = TriggerShape.Box;
		m_triggerColor = new Color(0.1f, 0.35f, 0.1f, 0.65f);
		m_trackActors = true;
	}

	protected override void OnDisable()
	{
		if (m_infanticideOnDisable)
		{
			Infanticide();
		}
		base.OnDisable();
	}

	protected override void OnTriggerEnter(Collider other)
	{
		base.OnTriggerEnter(other);
		// Actors that the base trigger skips neither wake the spawner nor become the lead.
		if (m_skippedActor)
			return;

		// Always-active spawners are woken in Start and ignore trigger traffic.
		if(m_alwaysActive)
			return;

		IsAwake = true;
		if (m_leadPlayer == null)
		{
			m_leadPlayer = m_currentTriggeringObj;
		}
	}

	protected override void OnTriggerExit(Collider other)
	{
		base.OnTriggerExit(other);
		if (m_skippedActor)
			return;

		if (m_alwaysActive)
			return;

		// Sleeps only when the last tracked actor has left, and forgets the lead so the next actor
		// to enter takes over.
		if (LocalActorsInsideCount == 0)
		{
			IsAwake = false;
			m_leadPlayer = null;
		}
	}


	public bool IsAwake
	{
		get { return m_awake; }
		set
		{
			m_awake = value;
			// Waking clears m_inRespawn so the first delay uses m_spawnSpeed, and leaves an
			// already running timer alone.
			if (m_awake)
			{
				m_inRespawn = false;
				if (!m_spawnTimer.IsTiming())
					StartSpawnDelay();
			}
			else
			{
				// Saving the elapsed time lets StartSpawnDelay resume from it on wake.
				m_elapsedAtSleep = m_spawnTimer.GetElapsed();
				m_spawnTimer.StopTiming();
			}
		}
	}

	public int NumObjectsToSpawn
	{
		get { return m_objectsToSpawn.Count; }
	}

	public List<GameObject> LivingChildren
	{
		get { return m_livingChildren; }
	}

	public bool HasLivingChildren
	{
		get { return m_livingChildren.Count > 0; }
	}

	protected void CalculateProbabilities()
	{
		m_totalProbability = 0f;

		foreach (SpawnedObject e in m_objectsToSpawn)
		{
			m_totalProbability += e.SpawnProbability;
		}
	}

	/// <summary>
	/// Entries leave m_livingChildren only here, in Infanticide or through the LivingChildren list;
	/// nothing in this class drops destroyed children on its own.
	/// </summary>
	public void RemoveChild(GameObject go)
	{
		m_livingChildren.Remove(go);
	}

	protected void StartSpawnDelay()
	{
		// A resumed delay keeps the old m_currentDelay and offsets the timer by the time already
		// waited, instead of rolling new jitter.
		if (m_elapsedAtSleep > 0)
		{
			m_spawnTimer.StartTimingOffset(-m_elapsedAtSleep);
		}
		else
		{
			// Random.value lies in [0,1], so this maps to ±variance; 0.8 gives 0.6 × 0.25 = 0.15
			// and a delay of 5.15 s.
			float variance = (UnityEngine.Random.value * 2.0f - 1.0f) * m_spawnSpeedVariance;
			m_currentDelay = (m_inRespawn ? m_respawnSpeed : m_spawnSpeed) + variance;
			m_spawnTimer.StartTiming();
		}
		// Cleared on both paths so that the next call rolls a fresh delay.
		m_elapsedAtSleep = -1f;
	}

	/*
	 * Object spawning
	 */

	public string GetSpawnedObjectName(int idx)
	{
		if (idx < 0 || idx >= m_objectsToSpawn.Count)
		{
			return("None");
		}

		SpawnedObject tSO = m_objectsToSpawn[idx];
		if (tSO.TheObject == null)
		{
			return("None");
		}

		return(tSO.TheObject.name);
	}

	public void DoSpawn()
	{

		// Checked before picking, so a spawner at its cap lets this timer cycle pass without
		// spawning.
		if (m_livingChildren.Count >= m_maxActiveChildren)
		{
			return;
		}

		CalculateProbabilities();

		// Running-sum pick: with weights 1 and 3 the total is 4, and a roll of 2.5 fails against 1
		// but passes against 4, choosing the second entry. If every weight is 0 nothing is chosen,
		// because 0 < 0 is false.
		float choice = UnityEngine.Random.value * m_totalProbability;

		float totalAttenProb = 0f;
		foreach (SpawnedObject so in m_objectsToSpawn)
		{
			totalAttenProb += so.SpawnProbability;
			if (choice < totalAttenProb)
			{
				SpawnObject(so);
				if (m_spawnInGroups)
				{
					m_groupSpawnObject = so;
					m_curGroupCount = 1;
					// Integer Random.Range excludes its upper bound, so the + 1 makes the maximum
					// inclusive.
					m_groupSpawnCount = UnityEngine.Random.Range(m_groupSpawnCountMin, m_groupSpawnCountMax + 1);
					m_groupTimer.StartTiming();
				}
				break;
			}
		}


	}

	/// <summary>
	/// Out-of-range indices are ignored, and this path skips the active cap that DoSpawn checks.
	/// </summary>
	public void SpawnObject(int idx)
	{
		if (idx < 0 || idx >= m_objectsToSpawn.Count)
		{
			return;
		}

		SpawnedObject so = m_objectsToSpawn[idx];
		SpawnObject(so);
	}

	protected void SpawnObject(SpawnedObject e)
	{
		// Entries without an object are skipped and not counted as spawned.
		if (e.TheObject == null)
			return;

		// Where's it going?
		Vector3 pos = Vector3.zero;
		Quaternion rot = Quaternion.identity;

		// Indirect or standalone
		if (m_spawnerType == SpawnerType.Indirect)
		{
			// Indirect
			Transform startTransform = e.SpawnPoint;
			if (startTransform == null)
			{
				startTransform = transform;
			}
			pos = startTransform.position;
			rot = startTransform.rotation;
		}
		else
		{
			// Standalone
			if (GameObjectSingleton<GamestateManager>.Instance)
			{
				CameraManager camManager = Game.Acquire<CameraManager>();
				if (camManager != null)
				{
					// Defaults to the right edge when there is no lead or it has no
					// CharacterAnimBase.
					bool isMovingRight = true;
					if(m_leadPlayer != null)
					{
						CharacterAnimBase characterAnim = m_leadPlayer.GetComponent<CharacterAnimBase>();
						if (characterAnim)
						{
							isMovingRight = characterAnim.IsForwardDirection;
						}
					}

					GameObject cameraObject = camManager.ActiveCameraObject;
					Camera theCamera = cameraObject.GetComponent<Camera>();
					Camera activeCamera = theCamera;
					// This picks the top-right or top-left screen corner; a depth of
					// -camPosition.z puts that point on world z = 0 for a camera at negative z
					// looking down +Z.
					float screenX = isMovingRight ? Screen.width : 0f;
					float screenY = Screen.height;
					Vector3 camPosition = theCamera.transform.position;
					Vector3 screenPos = activeCamera.ScreenToWorldPoint(new Vector3(screenX, screenY, -camPosition.z));
					screenPos.x += m_offscreenSpawnDistance * (isMovingRight ? 1 : -1);

					pos = screenPos;

					// Only the z of the nearest spline point is kept, so the spawn sits at the
					// path's depth with its screen-based x and y.
					BezierCurve spline = m_pathGuide.GetSpline();
					if (spline)
					{
						Vector3 newPos = spline.CalculateClosestPointFromPosition(pos);
						pos.z = newPos.z;
					}

					if (e.SnapToGround)
					{
						Ray groundRay = new Ray(pos, Vector3.down);
						RaycastHit groundHit;
						// Casts up to 20 units down, ignoring characters, and lands one unit above
						// the hit; on a miss the screen position stands.
						if (Physics.Raycast(groundRay, out groundHit, 20f, PhysicsUtils.IgnoreCharactersMask))
						{
							pos = groundHit.point + Vector3.up;
						}
					}
				}
			}
		}

		// No object is created without a GamestateManager instance.
		if (!GameObjectSingleton<GamestateManager>.HasInstance())
			return;
		
		m_lastSpawnedObject = GameObjectSingleton<GamestateManager>.Instance.InstantiateObject(e.TheObject, pos, rot);
		if (m_lastSpawnedObject == null)
		{
			return;
		}


		m_lastSpawnedObject.transform.parent = transform;
		// DontSave keeps spawned children out of saved scenes.
		m_lastSpawnedObject.hideFlags = HideFlags.DontSave;

		// Maintain count of spawned objects
		if ((++m_totalSpawned) >= m_maxActiveChildren)
		{
			m_inRespawn = true;
		}



		// If object has a PathController, set the pathGuide
		PathController[] pcs = m_lastSpawnedObject.GetComponents<PathController>();
		// Only the first PathController whose IsBasic is true gets this spawner's path guide.
		for (int j = 0; j < pcs.Length; j++)
		{
			if (pcs[j].IsBasic)
			{
				pcs[j].pathGuide = m_pathGuide;
				break;
			}
		}

		// Add to child list
		m_livingChildren.Add(m_lastSpawnedObject);

		// Counted only when a lifetime cap is set.
		if (m_maxTotalChildren > 0)
		{
			if ((++m_totalChildren) >= m_maxTotalChildren)
			{
				m_exhausted = true;
			}
        }

        FireSpawnEvent(); 
	}


    protected virtual void FireSpawnEvent()
    {
		GameEventManager.Instance.FireEvent(GameEvent.ObjectSpawned,
			gameObject,
			new SpawnArgs(m_lastSpawnedObject,
						  this, null, 0.0f));
	}


	/// <summary>
	/// Destroys every tracked child that still exists and empties the list, which frees all active
	/// slots; it returns early if Start has not yet created the list.
	/// </summary>
	public void Infanticide()
	{
		if (m_livingChildren == null)
			return;

		for (int i = 0; i < m_livingChildren.Count; i++)
		{
			GameObject go = m_livingChildren[i];
			if (go != null)
			{
				Destroy(go);
			}
		}
		m_livingChildren.Clear();
	}
}
