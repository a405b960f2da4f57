/*
 * Lets the girl pick up an interactive object and store it in her inventory. Begin succeeds only
 * when the inventory is empty, and it then sets the Stow animation flag. While the anim controller
 * reports IsHoldingObject, Update snaps the object to the carry node every frame. When holding
 * stops, Update calls End, which stores the object through AttachItem, and then ends the
 * interaction. DropItem turns physics back on, reparents the item and reactivates its trigger.
 */
using UnityEngine;

public class CollectibleBehavior : PositionedInteractiveBehavior {
	GirlAnimController m_girlCtrl;
	public Transform m_carryNode;
	
	
	/// <summary>
	/// Makes the collider switch run once on the first held frame, and the release branch run once
	/// when holding stops.
	/// </summary>
	bool m_holding = false;
	
	protected override void Awake () {
		base.Awake ();
		// Update and Begin use this cast without a check, so this behavior needs a
		// GirlAnimController on the same object.
		m_girlCtrl = m_animCtrl as GirlAnimController;
	}
	
	protected override void Update () {
		base.Update ();
		
		if(m_girlCtrl.IsHoldingObject) {
			if(!m_holding) {
				m_holding = true;
				// Moves the object to the IgnoreCollision layer and makes its rigidbody kinematic,
				// so physics does not fight the position written each frame.
				EnableColliders(false,true);
			}
			Vector3 carryPos = m_carryNode.position;
			m_interactiveObject.transform.position = carryPos;
			Vector3 pos = transform.position;
			// Setting the look target to the object's own height turns the object only around the
			// vertical axis.
			pos.y = m_interactiveObject.transform.position.y;
			m_interactiveObject.transform.LookAt(pos);
		}
		else if(m_holding && m_interactiveObject) {
			m_holding = false;
			End();
			EndInteraction();
		}
	}
	
	public override bool Begin (GameObject obj, InteractionTrigger trigger) {
		if(!base.Begin(obj,trigger))
			return false;
		if(!m_inventory)
			return false;
		
		// Only one item can be held, so a full inventory refuses the pickup.
		if(!m_inventory.HasItem) {
			Logging.Log("Begin Collect");
			m_girlCtrl.SetAnimFlag("Stow",true);
			return true;
		}
		else {
			return false;
		}
	}
	
	public bool InventoryIsFull {
		get { return m_inventory != null && m_inventory.HasItem; }
	}
	
	public void DropItem() {
		if(InventoryIsFull) {
			EnableColliders(true,true);
			GameObject obj = m_inventory.GetItem();
			obj.transform.parent = InteractiveTrigger.OriginalParent;
			InteractiveTrigger.gameObject.SetActive(true);
			m_inventory.RemoveItem(false);
			if(obj.rigidbody != null) {
				// Pushes the item with 100 units of force along the carrier's backward direction.
				obj.rigidbody.AddForce(transform.forward * -100f);
			}
		}
	}
	
	public void AttachItem(GameObject obj) {
		// An object already set by Begin is kept, and the argument is used only when none is set.
		if(m_interactiveObject == null) {
			m_interactiveObject = obj;
		}
		EnableColliders(false,true);
		if(InteractiveTrigger != null) {
			InteractiveTrigger.gameObject.SetActive(false);
		}
		AttachmentNodes nodes = gameObject.GetComponent<AttachmentNodes>();
		Attachment attachment = m_interactiveObject.GetComponent<Attachment>();
		if(nodes != null && attachment != null) {
			attachment.Attach(nodes);
		}
		m_inventory.AddItem(m_interactiveObject);
	}
	
	public override void End () {
		base.End ();
		// AttachItem runs after base.End, so its kinematic and layer settings override the
		// rigidbody values that base.End restored.
		AttachItem(m_interactiveObject);
		Logging.Log("End Collect");
	}
}
