/*
 * Triggers the parent CES2Event when the girl player's Inventory adds or removes an object,
 * optionally a specific one. Init subscribes to InventoryModified on that inventory, and Term
 * unsubscribes. The parent's subject type is not consulted.
 */
using System.Collections.Generic;
using UnityEngine;

public class CES2EventTaskInventoryModified : CESEventTask
{
    /// <summary>
    /// An optional filter: leaving it null accepts changes for any inventory object.
    /// </summary>
    public GameObject m_inventoryObj;

    public bool m_invAdded = true;

    private Inventory m_theSubject;

    public override EventTaskType GetTaskType()
    {
        return EventTaskType.InventoryModified;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_event_inv.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Event.GetTaskTypeName(EventTaskType.InventoryModified);
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        m_inventoryObj = theObject.ValidateCESMapping("m_inventoryObj", m_inventoryObj);
        if ((bool)m_inventoryObj)
        {
            referenceList.Add(new CESReferenceObject(m_inventoryObj, CESObjectType.Event));
        }
    }

    public override void Init(CES2Event parent)
    {
        base.Init(parent);
        // Always the Girl actor, whatever subject type the parent uses.
        GameObject player = PlayerManager.GetPlayer(ActorType.Girl);
        if ((bool)player)
        {
            m_theSubject = player.GetComponent<Inventory>();
            if ((bool)m_theSubject)
            {
                m_theSubject.InventoryModified += InvModified;
            }
        }
    }

    public override void Term()
    {
        if ((bool)m_theSubject)
        {
            m_theSubject.InventoryModified -= InvModified;
        }
    }

    private void InvModified(Inventory inv, InventoryArgs args)
    {
        // With m_invAdded false and no object set, any removal triggers and additions are ignored.
        if (m_parent.IsSystemActive && m_parent.IsActivated && (m_inventoryObj == null || args.m_inventoryObj == m_inventoryObj) && args.m_added == m_invAdded)
        {
            m_parent.EventTriggered = true;
        }
    }
}
