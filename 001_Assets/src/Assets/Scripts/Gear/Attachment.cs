using UnityEngine;

// Placeholder tie-together behavior for attachable objects. If you're reading this and we're actually shipping it's because
// this system needs to be fleshed out more
public class Attachment : MonoBehaviour 
{
	public AttachmentNode m_attachNode;

	private Transform m_originalParent;
	
	// Use this for initialization
	private void Start () 
	{
		// We use this as a cache to ensure matching inverse rotation w/ our nodes
		m_originalParent = transform.parent;
	}
	
	/// <summary>
	/// The current parent is stored so Detach can restore it. A second Attach without Detach
	/// overwrites it with the node.
	/// </summary>
	public void Attach(AttachmentNodes nodes)
	{
		// Lethal exit
		if(nodes == null)
		{
			return;
		}
		
		m_originalParent = transform.parent;
		
		transform.parent = nodes.GetNode(m_attachNode);
		transform.localPosition = Vector3.zero;
		transform.localRotation = nodes.GetNodeRotation(m_attachNode);
	}
	
	public void Detach()
	{
		transform.parent = m_originalParent;	
	}
}
