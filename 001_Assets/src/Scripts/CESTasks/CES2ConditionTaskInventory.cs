/*
 * Checks whether the girl is holding a given object, comparing her Inventory's current item with
 * m_inventoryObject on each check.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ConditionTaskInventory : CESConditionTask
{
    public GameObject m_inventoryObject;
    /// <summary>
    /// Expected result of the item match; false makes the condition hold while the held item is not
    /// m_inventoryObject.
    /// </summary>
    public bool m_inventoryOwned = true;


    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.Inventory;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_inv.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.Inventory);
    }


    // adds any reference objects that need to be moved around by CES or exported
    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        //otherInventoryObject
        m_inventoryObject = theObject.ValidateCESMapping<GameObject>("m_inventoryObject", m_inventoryObject);
        if (m_inventoryObject)
        {
            referenceList.Add(new CESReferenceObject(m_inventoryObject.gameObject, CESObjectType.Condition));
        }
    }
    
    public override void CheckConditions()
    {
        m_parent.ConditionSatisfied = false;
        // The player is looked up on every check rather than cached in an Init. The condition
        // stays false without a player or an Inventory.
        GameObject player = PlayerManager.GetPlayer(ActorType.Girl);
        if (player)
        {
            Inventory inventory = player.GetComponent<Inventory>();
            if (inventory)
            {
                // Example: holding m_inventoryObject with m_inventoryOwned false gives (true ==
                // false), so the condition is false.
                m_parent.ConditionSatisfied = ((inventory.GetItem() == m_inventoryObject) == m_inventoryOwned);
            }
        }
    }
}
