using System;
using System.Collections.Generic;
using UnityEngine;

#region Capture/Expulsion
public class CES2ActionTaskCaptureExpulsion : CESActionTask
{
	public CaptureTrigger m_captureTrigger;

    public override ActionTaskType GetTaskType() { return ActionTaskType.CaptureExpulsion; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_magnet.png"; }
	public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.CaptureExpulsion); }

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_captureTrigger = theObject.ValidateCESMapping<CaptureTrigger>("m_captureTrigger", m_captureTrigger);
		if (m_captureTrigger)
			referenceList.Add(new CESReferenceObject(m_captureTrigger.gameObject, CESObjectType.Action));
	}

	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskCaptureExpulsion.DoWork");

        if (m_captureTrigger != null)
        {
			m_captureTrigger.Expel();
            m_parent.ActionCompleted = true;
        }

		DebugTools.EndProfile();
	}
}
#endregion

#region Change AI State
public class CES2ActionTaskChangeAIState : CESActionTask
{
	public BaseAI m_otherChangeAIStateActor;
	public int m_changeAIStateID;
	public string m_changeAIStateName;

	private BaseAI m_theSubject;

    public override ActionTaskType GetTaskType() { return ActionTaskType.ChangeAIState; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_aistate.png"; }
	public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.ChangeAIState); }

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherChangeAIStateActor = theObject.ValidateCESMapping<BaseAI>("m_otherChangeAIStateActor", m_otherChangeAIStateActor);
		if (m_otherChangeAIStateActor)
			referenceList.Add(new CESReferenceObject(m_otherChangeAIStateActor.gameObject, CESObjectType.Action));
	}

	public override void Init(CES2Action parent)
	{
		base.Init(parent);
        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
			m_theSubject = m_otherChangeAIStateActor;
        }
        else
        {
			GameObject go = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (go != null)
            {
				m_theSubject = go.GetComponent<BaseAI>();
            }
        }
    }

	public override void DoWork()
	{
        DebugTools.BeginProfile("CES2ActionTaskChangeAIState.DoWork");

        if (m_theSubject != null)
        {
			m_theSubject.GotoState(m_changeAIStateID);
            m_parent.ActionCompleted = true;
        }

        DebugTools.EndProfile();
	}
}
#endregion

#region Change Inventory
public class CES2ActionTaskChangeInventory : CESActionTask
{
	public InventoryModificationType m_invModType;
	public GameObject m_inventoryItem;

	private GameObject m_theGirl;

    public override ActionTaskType GetTaskType() { return ActionTaskType.ChangeInventory; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_inv.png"; }
	public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.ChangeInventory); }

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_inventoryItem = theObject.ValidateCESMapping("m_inventoryItem", m_inventoryItem);
		if (m_inventoryItem)
			referenceList.Add(new CESReferenceObject(m_inventoryItem, CESObjectType.Action));
	}

    public override void Init(CES2Action parent)
    {
        base.Init(parent);
		m_theGirl = PlayerManager.GetPlayer(ActorType.Girl);
	}

	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskChangeInventory.DoWork");

		CollectibleBehavior collectBehav = m_theGirl.GetComponent<CollectibleBehavior>();

        switch (m_invModType)
        {
			case InventoryModificationType.Add:
            { 
				if (m_inventoryItem && collectBehav != null && !collectBehav.InventoryIsFull)
                {
					collectBehav.AttachItem(m_inventoryItem);
					m_parent.ActionCompleted = true;
				}
            } break;

			case InventoryModificationType.Remove:
            {
				Inventory inventory = m_theGirl.GetComponent<Inventory>();
                if (inventory != null && inventory.HasItem)
                {
                    inventory.RemoveItem(true);
					m_parent.ActionCompleted = true;
				}
			} break;

			case InventoryModificationType.Drop:
            {
				if (collectBehav != null && collectBehav.InventoryIsFull)
                {
					collectBehav.DropItem();
					m_parent.ActionCompleted = true;
				}
			} break;
		}

		DebugTools.EndProfile();
	}
}
#endregion

#region Change Layer
public class CES2ActionTaskChangeLayer : CESActionTask
{
	public GameObject m_layerChangeObject;

	public string m_layerName;
	public int m_layerIdx;

    public override ActionTaskType GetTaskType() { return ActionTaskType.ChangeLayer; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_layers.png"; }
	public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Physics) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.ChangeLayer); }

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_layerChangeObject = theObject.ValidateCESMapping("m_layerChangeObject", m_layerChangeObject);
		if (m_layerChangeObject)
			referenceList.Add(new CESReferenceObject(m_layerChangeObject, CESObjectType.Action));
	}

	public override void DoWork()
	{
		if (!m_layerChangeObject)
            return;

		DebugTools.BeginProfile("CES2ActionTaskChangeLayer.DoWork");

		m_layerChangeObject.layer = LayerMask.NameToLayer(m_layerName);
		m_parent.ActionCompleted = true;

		DebugTools.EndProfile();
	}
}
#endregion

#region Change Stance
public class CES2ActionTaskChangeStance : CESActionTask
{
	public CharacterAnimBase m_otherStanceSubject;
	public CharacterStance m_desiredStance;

	private CharacterAnimBase m_theSubject;

    public override ActionTaskType GetTaskType() { return ActionTaskType.ChangeStance; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_stance.png"; }
	public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Animation) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.ChangeStance); }

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherStanceSubject = theObject.ValidateCESMapping<CharacterAnimBase>("m_otherStanceSubject", m_otherStanceSubject);
		if (m_otherStanceSubject)
			referenceList.Add(new CESReferenceObject(m_otherStanceSubject.gameObject, CESObjectType.Action));
	}

	public override void Init(CES2Action parent)
	{
		base.Init(parent);
		if (m_parent.m_subjectType == CESSubjectType.Other)
		{
			m_theSubject = m_otherStanceSubject;
		}
		else
		{
			GameObject go = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (go)
			{
				m_theSubject = go.GetComponent<CharacterAnimBase>();
			}
		}
	}

	public override void DoWork()
	{
		if (!m_theSubject)
            return;

		DebugTools.BeginProfile("CES2ActionTaskChangeStance.DoWork");

        if (m_theSubject.CurrentStance != m_desiredStance)
        {
			m_theSubject.SetAnimFlag("Stance", true);
		}
		m_parent.ActionCompleted = true;

		DebugTools.EndProfile();
	}
}
#endregion

#region Character Physics
public class CES2ActionTaskCharacterPhysics : CESActionTask
{
	public ActorController m_otherCharPhysicsSubject;
	public bool m_charPhysicsDynamic;

	ActorController m_theSubject;

    public override ActionTaskType GetTaskType() { return ActionTaskType.CharacterPhysics; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_charctrl_phys.png"; }
	public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Physics) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.CharacterPhysics); }

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherCharPhysicsSubject = theObject.ValidateCESMapping<ActorController>("m_otherCharPhysicsSubject", m_otherCharPhysicsSubject);
		if (m_otherCharPhysicsSubject)
			referenceList.Add(new CESReferenceObject(m_otherCharPhysicsSubject.gameObject, CESObjectType.Action));
	}

	public override void Init(CES2Action parent)
	{
		base.Init(parent);
        if (m_parent.m_subjectType == CESSubjectType.Other)
        {
			m_theSubject = m_otherCharPhysicsSubject;
        }
        else
        {
			GameObject go = PlayerManager.GetPlayer(m_parent.m_subjectType);
            if (go != null)
            {
				m_theSubject = go.GetComponent<ActorController>();
            }
        }
    }

	public override void DoWork()
	{
        DebugTools.BeginProfile("CES2ActionTaskCharacterPhysics.DoWork");

        if (m_theSubject != null)
        {
			m_theSubject.IsDynamic = m_charPhysicsDynamic;
            m_parent.ActionCompleted = true;
        }

        DebugTools.EndProfile();
	}
}
#endregion

#region Checkpoint
public class CES2ActionTaskCheckpoint : CESActionTask
{
	public Checkpoint m_checkpoint;

    public override ActionTaskType GetTaskType() { return ActionTaskType.Checkpoint; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_save.png"; }
	public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.Checkpoint); }

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_checkpoint = theObject.ValidateCESMapping<Checkpoint>("m_checkpoint", m_checkpoint);
		if (m_checkpoint)
			referenceList.Add(new CESReferenceObject(m_checkpoint.gameObject, CESObjectType.Action));
	}

	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskCheckpoint.DoWork");

        if (m_checkpoint == null)
        {
			// Without a save/load manager there is nothing to save; just finish the action.
			//
			SaveLoadManager slm = Game.AcquireComponent<SaveLoadManager>();
            if (slm == null)
            {
				m_parent.ActionCompleted = true;
				DebugTools.EndProfile();
				return;
            }
            Checkpoint checkpoint = slm.m_checkpoint;
            if (checkpoint != null)
            {
				checkpoint.DoCheckpoint(GameObjectSingleton<GamestateManager>.Instance.GetActivePlayer());
            }
            else
            {
                Logging.LogError(m_parent.System.name + ": current checkpoint not found");
            }
        }
        else
        {
			m_checkpoint.DoCheckpoint(GameObjectSingleton<GamestateManager>.Instance.GetActivePlayer());
		}

		// This action can now finish.
		//
		m_parent.ActionCompleted = true;

		DebugTools.EndProfile();
	}
}
#endregion

#region Cinematic Organizer
public class CES2ActionTaskCinematicOrganizer : CESActionTask
{
	public Transform m_cinematicMark;
	public bool m_cinematicIncludeGirl;
	public bool m_cinematicIncludeCompanion;
	public bool m_showCinematicOrganizees;
	public float m_cinematicOrganizingTime;
    public bool m_disablePath;
    public bool m_bypassCharCtrl;
    public bool m_playerAutomaton;

    public List<AttachmentNodes> m_cinematicOrganizees = new List<AttachmentNodes>();

    private AttachmentNodes m_girlNodes;
    private AttachmentNodes m_companionNodes;
    private Timer m_timer;

    public override ActionTaskType GetTaskType() { return ActionTaskType.CinematicOrganizer; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_director.png"; }
    public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Cinematic) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.CinematicOrganizer); }

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_cinematicMark = theObject.ValidateCESMapping<Transform>("m_cinematicMark", m_cinematicMark);
		if (m_cinematicMark)
			referenceList.Add(new CESReferenceObject(m_cinematicMark.gameObject, CESObjectType.Action));

        for (int i = 0; i < m_cinematicOrganizees.Count; i++)
        {
			m_cinematicOrganizees[i] = theObject.ValidateCESMapping<AttachmentNodes>("m_cinematicOrganizees" + i, m_cinematicOrganizees[i]);
            if (m_cinematicOrganizees[i])
            {
				referenceList.Add(new CESReferenceObject(m_cinematicOrganizees[i].gameObject, CESObjectType.Action));
			}
        }
	}

    public override void Init(CES2Action parent)
    {
		base.Init(parent);

        GameObject theGirl = PlayerManager.GetPlayer(ActorType.Girl);
        if (theGirl)
        {
            m_girlNodes = theGirl.GetComponent<AttachmentNodes>();
        }

        GameObject theCompanion = PlayerManager.GetPlayer(ActorType.Companion);
        if (theCompanion)
        {
			m_companionNodes = theCompanion.GetComponent<AttachmentNodes>();
        }

        m_timer = new Timer();
	}

    public override void DoWork()
    {
        DebugTools.BeginProfile("CES2ActionTaskCinematicOrganizer.DoWork");

		ConfigureAll(true);
        if (m_cinematicOrganizingTime > 0.0f)
        {
			m_timer.StartTiming();
        }
        else
        {
			PositionAll();
			m_parent.ActionCompleted = true;
        }

        DebugTools.EndProfile();
    }

	public override void DoUpdate()
	{
        DebugTools.BeginProfile("CES2ActionTaskCinematicOrganizer.DoUpdate");

		base.DoUpdate();
		PositionAll();

		if (m_timer.IsRunElapsed(m_cinematicOrganizingTime))
		{
			m_timer.StopTiming();
            ConfigureAll(false);
			m_parent.ActionCompleted = true;
        }

		DebugTools.EndProfile();
	}

	public override void OnInterrupt()
	{
		base.OnInterrupt();
		ConfigureAll(false);
		m_timer.StopTiming();
		m_parent.ActionCompleted = true;
	}

	public override void Term()
	{
		base.Term();
        ConfigureAll(false);
        if (m_timer != null)
        {
			m_timer.StopTiming();
		}
	}

    private void PositionAll()
    {
		if (m_cinematicMark == null)
		{
			Logging.LogWarningInEditor("No cinematic mark object was found!");
			return;
		}

        if (m_cinematicIncludeGirl && m_girlNodes != null)
        {
			PositionObject(m_girlNodes);
        }
        if (m_cinematicIncludeCompanion && m_companionNodes != null)
        {
			PositionObject(m_companionNodes);
        }
        for (int i = 0; i < m_cinematicOrganizees.Count; i++)
        {
            if (m_cinematicOrganizees[i] != null)
            {
				PositionObject(m_cinematicOrganizees[i]);
            }
        }
	}

    private void ConfigureAll(bool starting)
    {
		if (m_cinematicIncludeGirl && m_girlNodes != null)
		{
			ConfigureObject(m_girlNodes, starting);
		}
		if (m_cinematicIncludeCompanion && m_companionNodes != null)
		{
			ConfigureObject(m_companionNodes, starting);
		}
        for (int i = 0; i < m_cinematicOrganizees.Count; i++)
        {
            if (m_cinematicOrganizees[i] != null)
            {
				ConfigureObject(m_cinematicOrganizees[i], starting);
            }
        }
    }

    private void PositionObject(AttachmentNodes obj)
    {
        Transform interName = obj.GetNode(AttachmentNode.Interaction);

        if (interName != null)
        {
            Vector3 diffOffset = interName.position - obj.transform.position;
            Vector3 newOffset = m_cinematicMark.position - diffOffset;

            obj.transform.position = newOffset;
        }
    }

    private void ConfigureObject(AttachmentNodes obj, bool starting)
    {
		if (m_disablePath)
		{
            PathController pathing = obj.gameObject.GetComponent<PathController>();
			if (pathing != null)
			{
				pathing.Following = !starting;
				pathing.Orienting = !starting;
			}
		}
		if (m_bypassCharCtrl)
		{
			ActorController charCtrl = obj.gameObject.GetComponent<ActorController>();
            if (charCtrl != null)
            {
				charCtrl.Bypass = starting;
				charCtrl.UseGravity = !starting;
            }
		}
		if (m_playerAutomaton)
		{
			PartnerAI pAI = obj.gameObject.GetComponent<PartnerAI>();
			if (pAI != null)
			{
				CharacterAnimBase anim = obj.gameObject.GetComponent<CharacterAnimBase>();
				if (starting)
				{
					pAI.GotoAutomatonState(false, true);
					if (anim != null)
					{
						anim.EnableAIInputProxy(true);
						anim.OnSwitchToAI();
					}
				}
				else
				{
					pAI.GotoFollowState();
					if (anim != null && !pAI.WasAutomatonPreviouslyAIControlled)
                    {
						bool playerIsGirl = pAI.gameObject == PlayerManager.GetPlayer(ActorType.Girl);
						PlayerManager.SetupPlayerControlProxies(playerIsGirl ? ActorType.Companion : ActorType.Girl);
						anim.OnSwitchFromAI();
					}
				}
			}
		}
	}

    public override bool UsesProgressBar()
    {
		return (m_parent.IsActivated && !m_parent.ActionCompleted && m_cinematicOrganizingTime > 0.0f && m_cinematicOrganizingTime != Mathf.Infinity);
    }

    public override float ProgressBarPct
    {
		get 
		{
#if UNITY_EDITOR
			if (UnityEditor.EditorApplication.isCompiling)
				return 0.0f;
#endif
            if (m_timer != null)
            {
			    return m_timer.GetElapsedPercentage(m_cinematicOrganizingTime);
            }
            return 0.0f;
		}
    }
}
#endregion

#region Clamp AI Speed
public class CES2ActionTaskClampAISpeed : CESActionTask
{
	public BaseAI m_otherClampSubject;
	public float m_duration;
	public AnimationCurve m_clampCurve = new AnimationCurve();

	public float m_clampSpeed = 0.75f;		// speed at which to clamp AI speed
	public float m_originalSpeed;			// the original speed to allow the publisher to lerp back from

	private BaseAI m_theSubject;
	private Timer m_timer;

    public override ActionTaskType GetTaskType() { return ActionTaskType.ClampAISpeed; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_clamp.png"; }
	public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.ClampAISpeed); }

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherClampSubject = theObject.ValidateCESMapping<BaseAI>("m_otherClampSubject", m_otherClampSubject);
		if (m_otherClampSubject)
			referenceList.Add(new CESReferenceObject(m_otherClampSubject.gameObject, CESObjectType.Action));
	}

	public override void MapSubscriptions()
	{
		m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Clamp Speed", UpdateSpeed));
	}

	public void UpdateSpeed(float theValue, PublisherUpdateMethod method)
	{
		m_parent.UpdateSubscriptionValue(ref m_clampSpeed, m_originalSpeed, theValue, method);
	}

	public override void Init(CES2Action parent)
	{
		base.Init(parent);
		if (m_parent.m_subjectType == CESSubjectType.Other)
		{
			m_theSubject = m_otherClampSubject;
		}
		else
		{
			GameObject go = PlayerManager.GetPlayer(m_parent.m_subjectType);
			if (go)
			{
				m_theSubject = go.GetComponent<BaseAI>();
			}
		}

		m_originalSpeed = m_clampSpeed;
		m_timer = new Timer();
	}

	public override void DoWork()
	{
        if (m_theSubject == null)
            return;

		DebugTools.BeginProfile("CES2ActionTaskClampAISpeed.DoWork");

		m_parent.UpdateSubscriptions();
		if (m_duration > 0.0f)
		{
			m_timer.StartTiming();
		}
		else
		{
			m_theSubject.ClampSpeed = m_clampSpeed;
			m_parent.ActionCompleted = true;
		}

		DebugTools.EndProfile();
	}

	public override void DoUpdate()
	{
		DebugTools.BeginProfile("CES2ActionTaskClampAISpeed.DoUpdate");

		base.DoUpdate();

		if (m_timer.IsTiming())
		{
			m_theSubject.ClampSpeed = m_clampCurve.Evaluate(m_timer.GetElapsedPercentage(m_duration)) * m_clampSpeed;
			if (m_timer.IsRunElapsed(m_duration))
			{
				m_timer.StopTiming();
				m_parent.ActionCompleted = true;
			}
		}

		DebugTools.EndProfile();
	}

	public override void OnInterrupt()
	{
		base.OnInterrupt();
		m_timer.StopTiming();
		m_parent.ActionCompleted = true;
	}

	public override void Term()
	{
		base.Term();
		if (m_timer != null)
		{
			m_timer.StopTiming();
		}
	}

	public override bool UsesProgressBar()
	{
		return (m_parent.IsActivated && !m_parent.ActionCompleted && m_duration > 0.0f);
	}

	public override float ProgressBarPct
	{
		get 
		{
#if UNITY_EDITOR
			if (UnityEditor.EditorApplication.isCompiling)
				return 0.0f;
#endif
            if (m_timer != null)
            {
			    return m_timer.GetElapsedPercentage(m_duration);
            }
            return 0.0f;
		}
	}
}
#endregion

#region Companion Carry
public class CES2ActionTaskCompanionCarry : CESActionTask
{
	public GameObject	m_companionCarryObject;
	public Vector3		m_companionCarryOffset;
	public Vector3		m_companionCarryRotation;
	public bool			m_companionCarry = true;

	private CompanionAI m_theCompanion;

    public override ActionTaskType GetTaskType() { return ActionTaskType.CompanionCarry; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_fox_carry.png"; }
	public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.CompanionCarry); }

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_companionCarryObject = theObject.ValidateCESMapping("m_companionCarryObject", m_companionCarryObject);
		if (m_companionCarryObject)
			referenceList.Add(new CESReferenceObject(m_companionCarryObject, CESObjectType.Action));
	}

	public override void Init(CES2Action parent)
	{
		base.Init(parent);
		GameObject go = PlayerManager.GetPlayer(ActorType.Companion);
		if (go)
		{
			m_theCompanion = go.GetComponent<CompanionAI>();
		}
	}

	public override void DoWork()
	{
		if (!GameObjectSingleton<GamestateManager>.HasInstance() || m_companionCarryObject == null)
			return;

		DebugTools.BeginProfile("CES2ActionTaskCompanionCarry.DoWork");

        if (m_theCompanion == null)
        {
			Init(m_parent);
		}
        if (m_theCompanion == null || m_theCompanion.m_attackBone == null)
        {
			DebugTools.EndProfile();
            return;
        }

		if (m_companionCarry)
		{
			m_companionCarryObject.transform.parent = m_theCompanion.m_attackBone;
			m_companionCarryObject.transform.localPosition = m_companionCarryOffset;
			m_companionCarryObject.transform.localEulerAngles = m_companionCarryRotation;
		}
		else
		{
			m_companionCarryObject.transform.parent = GameObjectSingleton<GamestateManager>.Instance.DynamicObjectsContainer.transform;
		}
		m_parent.ActionCompleted = true;

		DebugTools.EndProfile();
	}
}
#endregion

#region Coop Popup
public class CES2ActionTaskCoopPopup : CESActionTask
{
	public override ActionTaskType GetTaskType() { return ActionTaskType.ShowCoopPopup; }
	public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_coop_tutorial.png"; }
	public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.ShowCoopPopup); }

	public override void DoWork()
	{
		if (!GameObjectSingleton<GamestateManager>.HasInstance())
			return;

		DebugTools.BeginProfile("CES2ActionTaskCoopPopup.DoWork");

		UIManager uiMan = Game.AcquireComponent<UIManager>();
		uiMan.ShowCoopPopup();
		m_parent.ActionCompleted = true;

		DebugTools.EndProfile();
	}
}
#endregion

#region Destroy Object
public class CES2ActionTaskDestroyObject : CESActionTask
{
	public GameObject m_otherDestroyObject;

	private GameObject m_theSubject;

    public override ActionTaskType GetTaskType() { return ActionTaskType.DestroyObject; }
    public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_destroy.png"; }
	public static string GetCategorizedType() { return CES2Object.GetTaskCategoryName(CESTaskCategory.Transform) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.DestroyObject); }

	public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
	{
		m_otherDestroyObject = theObject.ValidateCESMapping("m_otherDestroyObject", m_otherDestroyObject);
		if (m_otherDestroyObject)
			referenceList.Add(new CESReferenceObject(m_otherDestroyObject, CESObjectType.Action));
	}

	public override void Init(CES2Action parent)
	{
		base.Init(parent);
		if (m_parent.m_subjectType == CESSubjectType.Other)
		{
			m_theSubject = m_otherDestroyObject;
		}
		else
		{
			m_theSubject = PlayerManager.GetPlayer(m_parent.m_subjectType);
		}
	}

	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskDestroyObject.DoWork");

        if (m_theSubject != null)
        {
			UnityEngine.Object.DestroyObject(m_theSubject);
			m_parent.ActionCompleted = true;
		}

		DebugTools.EndProfile();
	}
}
#endregion
