/****************************************************
	class PseudoChildTransform
* Purpose:  Allows you to move and/or rotate a    *
 * 			 visual object that does not normally  *
 * 			 inherit transformation from whatever  *
 * 			 GameObject transforms are passed to   *
 * 			 it.                                   *
 * 			 								       *
 * 										           *
 * Pitfalls: Either the m_localPosition or m_localRotation  	*
 * 		     can be specified in the inspector... NOT    *
 * 		     BOTH.  That's why the fields that manage    *
 * 		     these values are private.  To manipulate    *
 * 		     their values, refer to the localPosition    *
 * 		     and localRotation properties.               *
****************************************************/
using UnityEngine;

namespace MIVIRO
{
    [RequireComponent (typeof(Transform))]
	public class PseudoChildTransform : MonoBehaviour
	{
	    // The transform to which you want to match.
	    [SerializeField]
		private Transform m_parent;
	    
	    // PRIVATE DATA MEMBERS
	    private Transform m_transform;	// This object's transform.
	    
		// Local position/rotation.
	    [SerializeField]
		private Vector3 m_localPosition = Vector3.zero;
		[SerializeField]
	    private Vector3 m_localRotation = Vector3.zero;
		
		// Access	
		public Transform Parent
		{
			get
			{
				return m_parent;
			}
			set
			{
				m_parent = value;
				// Recomputing the offset keeps the object's current world pose under the new
				// parent.
				ComputeLocalSRT();
			}
		}
		public Vector3 LocalPosition
		{
			get
			{
				return m_localPosition;
			}
			set
			{
				m_localPosition = value;
			}
		}
		public Quaternion LocalRotation
		{
			get
			{
				return Quaternion.Euler(m_localRotation);
			}
			set
			{
				// Stored as Euler angles for the inspector, so reading the value back may give
				// different but equivalent angles.
				m_localRotation = value.eulerAngles;	
			}
		}
		
		// MonoBehaviour ***********
		void OnEnable ()
		{
			m_transform = gameObject.GetComponent<Transform>();
			
			// Enabling captures the current offset from the parent, overwriting any inspector
			// values for position and rotation.
			ComputeLocalSRT();
		}
		void OnDisable ()
		{
			m_transform = null;	
		}
		void Update ()
		{
			// Update the position and rotation.
			if (Parent != null)
			{
				// Cache local variables.
				Transform parent = Parent;
				Vector3 localPosition = LocalPosition;
				Quaternion localRotation = LocalRotation;
				
				// While we have a parent, move local to world given all of the parent's transforms.
				for (; parent != null; parent = parent.parent)
				{
				    
					// Applies each ancestor's local TRS from the parent upward, so the result ends
					// up in world space.
					localPosition = Matrix4x4.TRS(parent.localPosition, parent.localRotation, parent.localScale).MultiplyPoint3x4(localPosition);
					
					// Rotation accumulates parent-first, and scale does not affect it.
					localRotation = parent.localRotation * localRotation;
				}
				
				// The world pose is written every frame, overriding any other movement of this
				// object.
				m_transform.position = localPosition;
				m_transform.rotation = localRotation;
			}
		}
		
		// PRIVATE METHODS
		private void ComputeLocalSRT ()
		{
			if (Parent != null)
			{
				// Converts the current world pose into parent space so that Update reproduces it
				// exactly.
				LocalPosition = m_parent.InverseTransformPoint(m_transform.position);
		        LocalRotation = Quaternion.Inverse(m_parent.rotation) * m_transform.rotation;
			}
	        else
	        {
	            // With no parent, the local values simply hold the world pose.
	            LocalPosition = m_transform.position;
		        LocalRotation = m_transform.rotation;
	        }
		}
	}
}
