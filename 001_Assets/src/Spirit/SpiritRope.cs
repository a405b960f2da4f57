/*
 * Each LateUpdate, after the rope links have moved, rotates m_ropeBones to follow the rope's child
 * links. Every m_linksPerBone-th link ends a segment, and that segment's bone gets a local Z
 * rotation equal to its bend from the previous segment, or from straight down for the first
 * segment.
 */
using UnityEngine;
using System.Collections.Generic;


public class SpiritRope : SpiritObject
{
	public UltimateRope		m_rope;
	public int				m_linksPerBone							= 2;
	public float			m_boneSpacing							= 0.6f;
	public List<Transform>	m_ropeBones								= new List<Transform>();

	
	//
	// MonoBehaviour Methods
	//
	protected void LateUpdate()
	{
		if(m_rope == null ||
		   m_linksPerBone <= 0 ||
		   m_rope.transform.childCount < m_linksPerBone)
		{
			return;
		}

		for(int i = m_linksPerBone; i < m_rope.transform.childCount; i += m_linksPerBone)
		{
			Transform start = m_rope.transform.GetChild(i - m_linksPerBone);
			Transform end	= m_rope.transform.GetChild(i);

			Vector3 angleVector = end.position - start.position;
			Vector3 parentVector = new Vector3(0, -1, 0);

			if(i > m_linksPerBone)
			{
				Transform transParent = m_rope.transform.GetChild(i - 2 * m_linksPerBone);
				Vector3 grandParentVector = start.position - transParent.position;
				parentVector = grandParentVector.normalized;
			}

			float angleX = Vector3.Angle(angleVector.normalized, parentVector);
			Vector3 angleAxis = Vector3.Cross(angleVector.normalized, parentVector);

			Vector3 angles = Vector3.zero;
			// The sign of the cross product's Z picks the bend direction within the XY plane.
			angles.z = angleX * -Mathf.Sign(angleAxis.z);

			// With m_linksPerBone 2, i = 2 drives bone 0 from links 0 to 2 against straight down,
			// and i = 4 drives bone 1 from links 2 to 4 against links 0 to 2.
			int boneIndex = (i / m_linksPerBone) - 1;
			if(boneIndex >= 0 && boneIndex < m_ropeBones.Count)
			{
				m_ropeBones[boneIndex].localEulerAngles = angles;
			}
		}
	}
}
