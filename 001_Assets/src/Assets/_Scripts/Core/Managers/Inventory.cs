/*
 * Holds at most one item and notifies InventoryModified subscribers on each add and remove.
 * AddItem replaces any current item without a removal notice, and Clone copies both the item and
 * the handler list from another inventory.
 */
using UnityEngine;

public class InventoryArgs : System.EventArgs {
    public GameObject m_inventoryObj;
    public bool m_added;

    public InventoryArgs(GameObject obj, bool added) {
        m_inventoryObj = obj;
        m_added = added;
    }
}

public class Inventory : MonoBehaviour {
    public delegate void InventoryHandler(Inventory inventory, InventoryArgs args);

    private GameObject m_currentItem;

    public InventoryHandler InventoryModified;

    private void Start() {

    }

    private void Update() {

    }

    /// <summary>
    /// Overwrites any current item; subscribers only see the add.
    /// </summary>
    public void AddItem(GameObject theItem) {
        m_currentItem = theItem;

        if (InventoryModified != null) {
            InventoryModified(this, new InventoryArgs(m_currentItem, true));
        }
    }

    /// <summary>
    /// Subscribers are told before the item is destroyed or cleared, so they still see it; the
    /// notice fires even when no item is held.
    /// </summary>
    public void RemoveItem(bool destroy = false) {

        if (InventoryModified != null) {
            InventoryModified(this, new InventoryArgs(m_currentItem, false));
        }

        if (destroy) {
            Destroy(m_currentItem);
        }

        m_currentItem = null;
    }

    public GameObject GetItem() {
        return m_currentItem;
    }

    public bool HasItem {
        get {
            return m_currentItem != null;
        }
    }

    /// <summary>
    /// The clone shares the same handler delegate as the source inventory.
    /// </summary>
    public void Clone(Inventory prevInventory) {
        if(prevInventory == null) {
            return;
        }
        m_currentItem = prevInventory.m_currentItem;
        InventoryModified = prevInventory.InventoryModified;
    }
}
