/*
 * Finds the two player objects, ActorType.Girl and ActorType.Companion, through the
 * GamestateManager singleton, reports on their state, and assigns each one to a human input slot
 * or to AI. Almost every static helper first checks that a GamestateManager instance exists and
 * returns null, false or a zero vector when it does not. The instance side is a GameSystem that
 * subscribes to SystemNotifier in OnStart and unsubscribes in OnShutdown. In between, notification
 * 1 reconfigures the control proxies. Control assignment calls SetPlayerInputProxy,
 * EnableAIInputProxy and the OnSwitchToAI or OnSwitchFromAI callbacks on each player's
 * CharacterAnimBase, and it moves the depth-of-field focus to the character on Player1.
 */
using UnityEngine;

public class PlayerManager : GameSystem, ISystemNotifyReceiver
{
    public PlayerManager()
    {
    }

    /// <summary>
    /// Subscribes so OnSystemNotification receives notifications; OnShutdown removes the same
    /// subscription.
    /// </summary>
    public override void OnStart()
    {
        SystemNotifier notifier = Game.Acquire<SystemNotifier>();
        if (notifier != null)
        {
            notifier.Subscribe(this);
        }
    }

    public override void OnShutdown()
    {
        SystemNotifier notifier = Game.Acquire<SystemNotifier>();
        if (notifier != null)
        {
            notifier.Unsubscribe(this);
        }
    }

    /// <summary>
    /// Only notification 1 is handled. A subnotification equal to GameFlowState.GamePlay sets up
    /// proxies with the Girl as the lead, and any other subnotification hands the Companion to AI.
    /// </summary>
    public void OnSystemNotification(uint notification, uint subnotification, System.EventArgs args)
    {
        switch (notification)
        {
            case 1:
                {
                    if (subnotification == (uint) GameFlowState.GamePlay)
                    {
                        SetupPlayerControlProxies(ActorType.Girl);
                    }
                    else
                    {
                        SetPlayerControlProxyToAI(ActorType.Companion);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns null when there is no GamestateManager, when the player object is absent, or when it
    /// lacks the component.
    /// </summary>
    public static T GetComponent<T>(ActorType actorType) where T : Component
    {
        if (!GameObjectSingleton<GamestateManager>.HasInstance())
        {
            return null;
        }
        
        GameObject playerGO = GameObjectSingleton<GamestateManager>.Instance.GetPlayer(actorType);
        if (playerGO == null)
        {
            return null;
        }
        
        T playerComponent = playerGO.GetComponent<T>();
        return playerComponent;
    }

    /// <summary>
    /// A missing manager or player yields the zero vector, which callers cannot tell apart from a
    /// player at the origin.
    /// </summary>
    public static Vector3 GetPlayerPosition(ActorType actorType)
    {
        if (!GameObjectSingleton<GamestateManager>.HasInstance())
        {
            return new Vector3();
        }
        
        GameObject playerGO = GameObjectSingleton<GamestateManager>.Instance.GetPlayer(actorType);
        if (playerGO == null)
        {
            return new Vector3();
        }

        return playerGO.transform.position;
    }

    public static GameObject GetPlayer(CESSubjectType subjectType)
    {
        if (!GameObjectSingleton<GamestateManager>.HasInstance())
        {
            return null;
        }

        // The subject type is used as an offset from ActorType.Avatar_SF, so subject value n maps
        // to Avatar_SF + n, for example 0 to Avatar_SF itself.
        ActorType actorType = (ActorType) (ActorType.Avatar_SF + (int)subjectType);
        return GameObjectSingleton<GamestateManager>.Instance.GetPlayer(actorType);
    }

    public static GameObject GetPlayer(ActorType actorType)
    {
        if (!GameObjectSingleton<GamestateManager>.HasInstance())
        {
            return null;
        }
        
        return GameObjectSingleton<GamestateManager>.Instance.GetPlayer(actorType);        
    }

    public static bool PlayerExists(ActorType actorType)
    {
        if (!GameObjectSingleton<GamestateManager>.HasInstance())
        {
            return false;
        }
                
        GameObject playerGO = GameObjectSingleton<GamestateManager>.Instance.GetPlayer(actorType);
        if (playerGO == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only the Girl and Companion objects count as players; any other ActorType returns false.
    /// </summary>
    public static bool IsPlayerObject(GameObject obj)
    {
        if (obj == null)
        {
            return false;
        }

        if (obj == GetPlayer(ActorType.Girl) || obj == GetPlayer(ActorType.Companion))
        {
            return true;
        }

        return false;
    }

    public static ActorType GetActorTypeFromPlayer(GameObject obj)
    {
        if (obj == null)
        {
            return ActorType.Other;
        }

        if (IsPlayerObject(obj))
        {
            if (obj == GetPlayer(ActorType.Girl))
            {
                return ActorType.Girl;
            }
            else if (obj == GetPlayer(ActorType.Companion))
            {
                return ActorType.Companion;
            }
        }

        return ActorType.Other;
    }

    /// <summary>
    /// Any non-null object that is not the Girl gets the Girl back, including objects that are not
    /// players at all. The result can be null if that player is absent.
    /// </summary>
    public static GameObject GetOtherPlayer(GameObject obj)
    {
        if (obj == null)
        {
            return null;
        }

        GameObject girl = GetPlayer(ActorType.Girl);
        GameObject companion = GetPlayer(ActorType.Companion);

        if (obj == girl)
        {
            return companion;
        }
        else
        {
            return girl;
        }
    }

    /// <summary>
    /// Defaults to true whenever the answer is unknown: null input, no other player, or no
    /// PlayerHealth component. It returns false only when the other player's PlayerHealth reports
    /// IsDead.
    /// </summary>
    public static bool IsOtherPlayerAlive(GameObject obj)
    {
        if (obj == null)
        {
            return true;
        }

        GameObject otherPlayerObject = GetOtherPlayer(obj);
        if (otherPlayerObject == null)
        {
            return true;
        }

        PlayerHealth otherPlayerHealth = otherPlayerObject.GetComponent<PlayerHealth>();
        if (otherPlayerHealth == null)
        {
            return true;
        }

        if (otherPlayerHealth.IsDead)
        {
            return false;
        }


        return true;
    }

    /// <summary>
    /// Returns null when no Game singleton exists, before asking Game for the component.
    /// </summary>
    public static PlayerHealthManager GetPlayerHealthManager()
    {
        if (!GameObjectUniqueSingleton<Game>.HasInstance())
        {
            return null;
        }

        return Game.AcquireComponent<PlayerHealthManager>();
    }

    /// <summary>
    /// True if either player has a PartnerAI currently in the automaton state.
    /// </summary>
    public static bool PlayerIsAutomaton()
    {
        GameObject girlGo = GetPlayer(ActorType.Girl);
        if (girlGo)
        {
            PartnerAI ai = girlGo.GetComponent<PartnerAI>();
            if (ai != null && ai.IsInAutomatonState())
            {
                return true;
            }
        }

        GameObject foxGo = GetPlayer(ActorType.Companion);
        if (foxGo)
        {
            PartnerAI ai = foxGo.GetComponent<PartnerAI>();
            if (ai != null && ai.IsInAutomatonState())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// False only when a player is in the automaton state and its AI does not allow switching.
    /// Missing players or missing AI components count as switching allowed.
    /// </summary>
    public static bool PlayerCanSwitchInAutomaton()
    {
        GameObject girlGo = GetPlayer(ActorType.Girl);
        if (girlGo)
        {
            PartnerAI ai = girlGo.GetComponent<PartnerAI>();
            if (ai != null && ai.IsInAutomatonState() && !ai.AllowAutomatonPlayerSwitching)
            {
                return false;
            }
        }

        GameObject foxGo = GetPlayer(ActorType.Companion);
        if (foxGo)
        {
            PartnerAI ai = foxGo.GetComponent<PartnerAI>();
            if (ai != null && ai.IsInAutomatonState() && !ai.AllowAutomatonPlayerSwitching)
            {
                return false;
            }
        }

        return true;
    }
    
    /// <summary>
    /// At least one spawner must be registered, and every registered spawner must have produced its
    /// player. For example, a Girl spawner with a spawned Girl and no Companion spawner returns
    /// true even though no Companion exists.
    /// </summary>
    public static bool PlayersAreInitialized()
    {
        if (!GameObjectSingleton<GamestateManager>.HasInstance())
        {
            return false;
        }

        GameObject girlGo = GetPlayer(ActorType.Girl);
        GameObject foxGo = GetPlayer(ActorType.Companion);
        GameObject girlSpawner = GetPlayerSpawner(ActorType.Girl);
        GameObject companionSpawner = GetPlayerSpawner(ActorType.Companion);

        // At least one player needs a spawner
        if (girlSpawner == null && companionSpawner == null)
        {
            return false;
        }

        // If girl has a spawner, make sure spawn completes
        if (girlSpawner != null && girlGo == null)
        {
            return false;
        }

        // If fox has a spawner, make sure spawn completes
        if (companionSpawner != null && foxGo == null)
        {
            return false;
        }

        return true;
    }

    public static bool TwoPlayersExist()
    {
        return GetPlayer(ActorType.Girl) != null && GetPlayer(ActorType.Companion) != null;
    }

    /// <summary>
    /// Only the Girl is checked for AttachmentNodes and Inventory; any other actor type passes if
    /// the object is non-null.
    /// </summary>
    public static bool ValidatePlayer(ActorType actorType, GameObject obj)
    {
        if (obj == null)
        {
            return false;
        }

        if (actorType == ActorType.Girl)
        {
            if (obj.GetComponent<AttachmentNodes>() == null)
            {
                return false;
            }

            if (obj.GetComponent<Inventory>() == null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// For the Companion, IsCompanionAI is set before the object lookup, so the flag changes even
    /// when the player or its animator is missing.
    /// </summary>
    public static void SetPlayerControlProxyToAI(ActorType aType)
    {
        if (aType == ActorType.Companion && GameObjectSingleton<GamestateManager>.HasInstance())
        {
            GameObjectSingleton<GamestateManager>.Instance.IsCompanionAI = true;
        }

        GameObject playerGO = GetPlayer(aType);
        if (playerGO != null)
        {
            CharacterAnimBase animator = playerGO.GetComponent<CharacterAnimBase>();
            if (animator != null)
            {
                animator.SetPlayerInputProxy((int)PlayerInput.PID.AI);
                animator.EnableAIInputProxy(true);
                animator.OnSwitchToAI();
            }
        }
    }

    /// <summary>
    /// IsCompanionAI is cleared only after the animator is found and switched, unlike
    /// SetPlayerControlProxyToAI, which sets it first.
    /// </summary>
    public static void SetPlayerControlProxyToPlayer(ActorType aType, int playerID)
    {
        GameObject playerGO = GetPlayer(aType);
        if (playerGO != null)
        {
            CharacterAnimBase animator = playerGO.GetComponent<CharacterAnimBase>();
            if (animator != null)
            {
                animator.SetPlayerInputProxy(playerID);
                animator.OnSwitchFromAI();

                if (aType == ActorType.Companion && GameObjectSingleton<GamestateManager>.HasInstance())
                {
                    GameObjectSingleton<GamestateManager>.Instance.IsCompanionAI = false;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same Avatar_SF offset mapping as GetPlayer(CESSubjectType).
    /// </summary>
    public static void SetupPlayerControlProxies(CESSubjectType sType)
    {
        SetupPlayerControlProxies((ActorType)(ActorType.Avatar_SF + (int)sType));
    }

    /// <summary>
    /// When a GamestateManager exists and m_companionIsAI is false, the Girl gets Player1 and the
    /// Companion gets Player2 whatever aType is. Otherwise aType decides who gets Player1, and the
    /// other character is switched to AI. Any aType other than Girl or Companion leaves both
    /// unchanged in that case.
    /// </summary>
    public static void SetupPlayerControlProxies(ActorType aType)
    {
        if (GameObjectSingleton<GamestateManager>.HasInstance() && !GameObjectSingleton<GamestateManager>.Instance.m_companionIsAI)
        {
            GameObject girlGO = GetPlayer(ActorType.Girl);
            if (girlGO != null)
            {
                CharacterAnimBase girlAcb = girlGO.GetComponent<CharacterAnimBase>();
                if (girlAcb != null)
                {
                    girlAcb.SetPlayerInputProxy((int)PlayerInput.PID.Player1);
                    girlAcb.OnSwitchFromAI();
                }

                // Make the girl the focus of hte depth of field
                GameObject cameraGo = CameraManager.Instance.ActiveCameraObject;
                if (cameraGo != null)
                {
                    DepthOfField34 dof = cameraGo.GetComponent<DepthOfField34>();
                    if (dof)
                    {
                        dof.objectFocus = girlGO.transform;
                    }
                }
            }

            GameObject foxGO = GetPlayer(ActorType.Companion);
            if (foxGO)
            {
                CharacterAnimBase foxAcb = foxGO.GetComponent<CharacterAnimBase>();
                if (foxAcb != null)
                {
                    foxAcb.SetPlayerInputProxy((int)PlayerInput.PID.Player2);
                    foxAcb.OnSwitchFromAI();
                }
            }
        }
        else if (aType == ActorType.Girl)
        {
            GameObject girlGO = GetPlayer(ActorType.Girl);
            if (girlGO != null)
            {
                CharacterAnimBase girlAcb = girlGO.GetComponent<CharacterAnimBase>();
                if (girlAcb != null)
                {
                    girlAcb.SetPlayerInputProxy((int)PlayerInput.PID.Player1);
                    girlAcb.OnSwitchFromAI();
                }

                // Make the girl the focus of hte depth of field
                GameObject cameraGo = CameraManager.Instance.ActiveCameraObject;
                if (cameraGo != null)
                {
                    DepthOfField34 dof = cameraGo.GetComponent<DepthOfField34>();
                    if (dof)
                    {
                        dof.objectFocus = girlGO.transform;
                    }
                }
            }

            GameObject foxGO = GetPlayer(ActorType.Companion);
            if (foxGO != null)
            {
                CharacterAnimBase foxAcb = foxGO.GetComponent<CharacterAnimBase>();
                // In single-player with the Girl leading, the Companion is driven by the AI proxy.
                foxAcb.SetPlayerInputProxy((int)PlayerInput.PID.AI);
                foxAcb.EnableAIInputProxy(true);
                foxAcb.OnSwitchToAI();
            }
        }
        else if (aType == ActorType.Companion)
        {
            GameObject girlGO = GetPlayer(ActorType.Girl);
            if (girlGO)
            {
                CharacterAnimBase girlAcb = girlGO.GetComponent<CharacterAnimBase>();
                // With the Companion leading, the Girl is handed to AI and the Companion takes
                // Player1.
                girlAcb.SetPlayerInputProxy((int)PlayerInput.PID.AI);
                girlAcb.EnableAIInputProxy(true);
                girlAcb.OnSwitchToAI();
            }

            GameObject foxGO = GetPlayer(ActorType.Companion);
            if (foxGO)
            {
                CharacterAnimBase foxAcb = foxGO.GetComponent<CharacterAnimBase>();
                if (foxAcb != null)
                {
                    foxAcb.SetPlayerInputProxy((int)PlayerInput.PID.Player1);
                    foxAcb.OnSwitchFromAI();
                }

                // Make the companion the focus of hte depth of field
                GameObject cameraGo = CameraManager.Instance.ActiveCameraObject;
                if (cameraGo != null)
                {
                    DepthOfField34 dof = cameraGo.GetComponent<DepthOfField34>();
                    if (dof)
                    {
                        dof.objectFocus = foxGO.transform;
                    }
                }
            }
        }
    }

    public static bool DoGirlAndFoxBothExist()
    {
        if (!PlayerExists(ActorType.Girl))
        {
            return false;
        }

        if (!PlayerExists(ActorType.Companion))
        {
            return false;
        }
        
        return true;
    }

    public static bool IsTwoPlayer
    {
        // True when the Companion is not flagged as AI.
        get { return GameObjectSingleton<GamestateManager>.Instance.IsCompanionAI == false; }
    }

    /// <summary>
    /// Registration is forwarded to GamestateManager and silently skipped when no instance exists;
    /// the same holds for unregistering.
    /// </summary>
    public static void RegisterPlayerSpawner(PlayerSpawner spawner)
    {
        if (!GameObjectSingleton<GamestateManager>.HasInstance())
        {
            return;
        }
        
        GameObjectSingleton<GamestateManager>.Instance.RegisterPlayerSpawner(spawner);
    }
    
    public static void UnregisterPlayerSpawner(PlayerSpawner spawner)
    {
        if (!GameObjectSingleton<GamestateManager>.HasInstance())
        {
            return;
        }
        
        GameObjectSingleton<GamestateManager>.Instance.UnregisterPlayerSpawner(spawner);        
    }

    /// <summary>
    /// Returns null without a GamestateManager; PlayersAreInitialized reads a null here as no
    /// spawner for that actor.
    /// </summary>
    public static GameObject GetPlayerSpawner(ActorType type)
    {
        if (!GameObjectSingleton<GamestateManager>.HasInstance())
        {
            return null;
        }

        return GameObjectSingleton<GamestateManager>.Instance.GetPlayerSpawner(type);
    }
}
