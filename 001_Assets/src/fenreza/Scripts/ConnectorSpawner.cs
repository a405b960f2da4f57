/*
 * Spawns one instance of m_playerPrefab at this transform through GamestateManager, activates it
 * and wires it to scene objects assigned in the inspector: look-ahead and depth-of-field targets,
 * a path guide with its spline, AI waypoints and an optional swimming setup. Unless the actor type
 * is Other, the instance is registered with GamestateManager as that actor's player. Companion
 * spawns enable AI and pass the instance to companion triggers, companion-driven weight morphers
 * and delegate listeners found in the scene. Girl spawns disable AI, clone costume, attachment
 * nodes and inventory from the prefab's components, and set up delegate listeners.
 */
using UnityEngine;

public class ConnectorSpawner : MonoBehaviour
{

    /// <summary>
    /// This will instantiate a clone from m_playerPrefab and position it at this transform
    /// </summary>
	
	public enum ConnectorType
	{
		Camera,
		Actor,
	}
	
	
    public GameObject m_playerPrefab;
    public ConnectorType m_type = ConnectorType.Actor;
    public ActorType m_actorType;

    public LookAheadPoint m_lookAheadPoint;
	
	public DepthOfField34 m_depthOfField;

    public PathGuide m_pathGuide;
    public BezierCurve m_spline;
    public WaypointSystem m_waypoints;
 
    public bool m_spawnSwimming = false;
    public Transform m_swimWaterLevel;

    public void Spawn()
    {
        if (m_playerPrefab == null)
        {
            Logging.LogError("You must specify a prefab to instantiate!");
            return;
        }

        // Both guards log and return before anything is instantiated, so a failed spawn leaves the
        // scene unchanged.
        if (GamestateManager.Instance==null)
        {
            Logging.LogError("Cannot instantiate player without a Gamestate Manager!");
            return;
        }
        GameObject instance = GamestateManager.Instance.InstantiateObject(m_playerPrefab, this.transform.position, this.transform.rotation, true);

        // Unity's overloaded bool test also treats a destroyed object as missing.
        if (!instance)
        {
            Logging.Log("PlayerSpawner: could not instantiate GameObject from prefab.");
            return;
        }

        instance.SetActive(true);

        // Dynamically change path guide on player spawn if needed
        if (m_pathGuide && m_spline)
        {
            // The guide gets the spline before the instance's PathController is handed that guide
            // further down.
            m_pathGuide.SetSpline(m_spline);
        }

        if (m_actorType != ActorType.Other)
            GamestateManager.Instance.SetPlayer(m_actorType, instance);


        // link the look at and camera stuff up *NOW* if applicable
        // needs to be generalized to return an interface without
        // the need to iterate over all cameras

        if (m_lookAheadPoint)
            m_lookAheadPoint.LookTarget = instance.transform;
		
		if ( m_depthOfField )
			m_depthOfField.objectFocus = instance.transform;

        if (m_pathGuide)
        {
            PathController pathControl = instance.GetComponent<PathController>();
            if (pathControl)
            {
                pathControl.pathGuide = m_pathGuide;
            }
        }

        // Scale is forced to 1 regardless of the prefab's own scale.
        instance.transform.localScale = new Vector3(1, 1, 1);

        BaseAI baseAI = instance.GetComponent<BaseAI>();
        if (baseAI)
        {
            baseAI.SetWaypoints(m_waypoints);
        }

        if (m_spawnSwimming)
        {
            CharacterAnimBase cab = instance.GetComponent<CharacterAnimBase>();
            if (cab)
            {
                if (m_swimWaterLevel != null )
                    cab.WaterLevelElevation = m_swimWaterLevel.position.y;

                cab.CharController.UseGravity = false;
            }
        }
		
		if(	m_actorType == ActorType.Companion )
		{
            if (baseAI)
            {
                baseAI.AIEnabled = true;
            }

			// FindObjectsOfType searches active objects in the loaded scenes on every spawn.
			CompanionInteractionTrigger[] cit = FindObjectsOfType(typeof(CompanionInteractionTrigger)) as CompanionInteractionTrigger[];
			foreach (CompanionInteractionTrigger c in cit)
			{
				c.setNewCompanion(instance);
			}
  
			WeightMorpher[] wms = FindObjectsOfType(typeof(WeightMorpher)) as WeightMorpher[];
			foreach( WeightMorpher wm in wms )
			{
				if( wm.m_useCompanion )
				{
					// If the instance lacks a CharacterAnimBase, the matching morphers receive
					// null.
					CharacterAnimBase cab = instance.GetComponent<CharacterAnimBase>();
					wm.Character = cab;
				}
			}

			CharacterDelegateListener[] cdls = FindObjectsOfType(typeof(CharacterDelegateListener)) as CharacterDelegateListener[];
			foreach( CharacterDelegateListener cdl in cdls )
			{
				cdl.SetupDelegates(ActorType.Companion);
			}
        }
		
		if(m_actorType == ActorType.Girl)
		{
            if(baseAI)
            {
                baseAI.AIEnabled = false;
            }

            PlayerCostume playerCostume = instance.GetComponent<PlayerCostume>();
            if (playerCostume)
            {
                // Each Clone takes the prefab's component as its template, and runs only when both
                // the instance and the prefab have that component.
                PlayerCostume templateCostume = m_playerPrefab.GetComponent<PlayerCostume>();
                if (templateCostume)
                {
                    playerCostume.Clone(templateCostume);
                }
            }

            AttachmentNodes attachmentNodes = instance.GetComponent<AttachmentNodes>();
            if (attachmentNodes)
            {
                AttachmentNodes templateNodes = m_playerPrefab.GetComponent<AttachmentNodes>();
                if (templateNodes)
                {
                    attachmentNodes.Clone(templateNodes);
                }
            }

            Inventory inventory = instance.GetComponent<Inventory>();
            if (inventory)
            {
                Inventory templateInventory = m_playerPrefab.GetComponent<Inventory>();
                if (templateInventory)
                {
                    inventory.Clone(templateInventory);
                }
            }


			CharacterDelegateListener[] cdls = FindObjectsOfType(typeof(CharacterDelegateListener)) as CharacterDelegateListener[];
			foreach( CharacterDelegateListener cdl in cdls )
			{
				cdl.SetupDelegates(ActorType.Girl);
			}
		}

    }
	
	/// <summary>
	/// Reapplies the spline to the path guide without spawning anything.
	/// </summary>
	public void SetPaths()
	{
	  if (m_pathGuide && m_spline)
        {
            m_pathGuide.SetSpline(m_spline);
        }	
	}
}
