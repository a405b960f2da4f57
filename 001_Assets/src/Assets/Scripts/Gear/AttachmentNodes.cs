/*
 * Holds node transforms indexed by AttachmentNode enum value. For each node it caches a rotation
 * that undoes the local rotations between the node and this object. Awake creates the rotation
 * list unless it is already filled. Start appends one cached rotation per node, in node order.
 * GetNode and GetNodeRotation return null or identity for out-of-range indices.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttachmentNodes : MonoBehaviour 
{
	public List<Transform> m_nodes					= new List<Transform>();	// Actual node objects
	private List<Quaternion> m_nodeRotations	= null;						// Cache rotations
	
	private void Awake()
	{
		// Already cached, early out
		if(m_nodeRotations != null && m_nodeRotations.Count > 0)
		{
			return;
		}
		
		// Create
		m_nodeRotations = new List<Quaternion>();
	}
	
	private void Start()
	{
		// Cache rotations
		foreach(Transform trf in m_nodes)
		{
			m_nodeRotations.Add(CacheOrientation(trf));
		}
	}
	
	/// <summary>
	/// Walks up from the node to this transform, or to the root, multiplying the inverse of each
	/// local rotation. Example: a node rotated 90° about Y directly under this object yields −90°
	/// about Y.
	/// </summary>
	private Quaternion CacheOrientation(Transform trf)
	{
		// This orientation should be identity
		Quaternion origOrientation = Quaternion.identity;
		
		// Cache this transform
		Transform curTransform = trf;
		
		// Accum inverse whilst not at the end
		while(curTransform != transform && curTransform != null)
		{
			origOrientation *= Quaternion.Inverse(curTransform.localRotation);
			
			// Iterate up hierarchy
			curTransform = curTransform.parent;
		}
		
		return origOrientation;
	}
	
	public int NodeCount
	{
		get
		{
			return m_nodes.Count;
		}
	}
	
	public Transform GetNode(AttachmentNode nodeType)
	{
		int nodeInt = (int)nodeType;
		
		if(nodeInt < 0 || nodeInt >= m_nodes.Count)
		{
			return null;
		}
		
		return m_nodes[nodeInt];
	}
	
	public Quaternion GetNodeRotation(AttachmentNode nodeType)
	{
		int nodeInt = (int)nodeType;
		
		if(nodeInt < 0 || nodeInt >= m_nodeRotations.Count)
		{
			return Quaternion.identity;
		}
		
		return m_nodeRotations[nodeInt];
	}
	
	/// <summary>
	/// Replaces the rotation list with a copy of the other instance's list; m_nodes is not copied.
	/// </summary>
	public void Clone(AttachmentNodes prevValues)
	{
		// Cannot clone
		if(prevValues == null || prevValues.m_nodeRotations == null)
		{
			return;
		}
		
		// Create
		m_nodeRotations = new List<Quaternion>();
		for(int i = 0; i < prevValues.m_nodeRotations.Count; i++)
		{
			m_nodeRotations.Add(prevValues.m_nodeRotations[i]);
		}
	}
}
