using System;                   // ArgumentNullException
using System.Collections.Generic;	// Lists
using UnityEngine;              // Unity

/* Surface Effects
 * The Surface Effect Sender uses the impact location of the collision to determine
 * the specific SurfaceType of the SurfaceEffectReceiver for specific Surface
 * Effect lookup in the Surface Effect Table.  The sender then uses the orientation
 * of the collision Surface Normal to orient the chosen surface effect.
 */

namespace MIVIRO
{
    /// <summary>
    /// The Surface Effect Sender uses the impact location of the collision to determine
    /// the specific SurfaceType of the SurfaceEffectReceiver for specific Surface
    /// Effect lookup in the Surface Effect Table.  The sender then uses the orientation
    /// of the collision Surface Normal to orient the chosen surface effect.
    /// </summary>
    public class SurfaceEffectSender : MonoBehaviour
    {
        /// <summary>
        /// Reference to the Surface Effect Table that stores common-use effect banks
        /// </summary>
        [SerializeField]
        private SurfaceEffectTable m_surfaceEffects;

        /// <summary>
        /// Fails at Awake when no table is assigned, rather than on the first collision.
        /// </summary>
        private void Awake()
        {
            if(m_surfaceEffects == null)
                throw new ArgumentNullException("m_surfaceEffects");
        }
        
        /// <summary>
        /// Locates the SurfaceEffectReceiver upon collision and performs a raycast
        /// to determine the SurfaceType of the receiver.  After determining the
        /// SurfaceType, plays the surface effect at the average contact
        /// location, oriented along the contact normal.
        /// </summary>
        /// <param name="collision">Information about the collision</param>
        private void OnCollisionEnter(Collision collision)
        {
            // locate the surface effect receiver on the struck object
            SurfaceEffectReceiver surfaceEffectReceiver = FindSurfaceEffectReceiver(collision);
            // Collisions with objects that have no receiver only log a warning.
            if(surfaceEffectReceiver == null)
            {
                Logging.LogWarning("SurfaceEffectSender.OnCollisionEnter - struck GameObject [" + collision.collider.gameObject.name + "] does not have a SurfaceEffectReceiver Component attached!");
                return;
            }

            // raycast for the surface type
            const float shootDist = 1.0f;
            const float shootOffset = 0.5f;
            // The ray starts 0.5 units out along the first contact's normal and points back at the
            // surface. Its length of 1.0 reaches 0.5 past the contact. Only the first contact is
            // used for the UV.
            Ray ray = new Ray(collision.contacts[0].point + (collision.contacts[0].normal * shootOffset), -collision.contacts[0].normal);
            
            RaycastHit hit;
            // Only colliders on layers in SurfaceEffectMask can supply the UV.
            if(Physics.Raycast(ray, out hit, shootDist, PhysicsUtils.SurfaceEffectMask))
            {
                // find the Surface Effect
                SurfaceEffectTable.SurfaceType type = surfaceEffectReceiver.GetSurfaceType(hit.textureCoord);
                Effect effect = m_surfaceEffects.GetEffect(type);
                // A surface type that has no table entry logs a warning and plays nothing.
                if(effect == null)
                {
                    Logging.LogWarning("SurfaceEffectSender.OnCollisionEnter - no Effect is defined for collisions between SurfaceEffectSender [" + gameObject.name + "] and SurfaceType [" + type.ToString() + "]!");
                    return;
                }

                // find the average contact point
                Vector3 position = Vector3.zero;
                Vector3 normal = Vector3.zero;
                // Position and normal are averaged over all contacts, and the normal is
                // renormalised. For example, two contacts at x = 0 and x = 2 place the effect at x
                // = 1.
                foreach(ContactPoint contact in collision.contacts)
                {
                    position += contact.point;
                    normal += contact.normal;
                }
                position /= collision.contacts.Length;
                normal = Vector3.Normalize(normal / collision.contacts.Length);

                // build the orientation
                Vector3 point = position;

                Vector3 lookVector = normal;
                // xVector is perpendicular to both the normal and the sender's forward. upVector
                // is then perpendicular to xVector and the normal, so it lies in the contact
                // plane.
                Vector3 xVector = Vector3.Normalize(Vector3.Cross(lookVector, gameObject.transform.forward));
                Vector3 upVector = Vector3.Normalize(Vector3.Cross(xVector, lookVector));
                
                // The effect's forward runs along the surface and its up follows the contact
                // normal. It is parented to the receiver, so it moves with the struck object.
                Quaternion rotation = Quaternion.LookRotation(upVector, lookVector);
                
                // create the Surface Effect Container GameObject
                effect.Play(surfaceEffectReceiver.gameObject.transform, point, rotation);
            }
            else
            {
                Logging.LogWarning("SurfaceEffectSender.OnCollisionEnter - SurfaceEffectSender [" + gameObject.name + "]'s raycast failed to determine UV coordinates of SurfaceEffectReceiver [" + collision.collider.gameObject.name + "]. No SurfaceEffect will be generated.");
                return;
            }
        }
		
        /// <summary>
        /// Locate the Surface Effect Receiver from a collision result
        /// </summary>
        /// <param name="collision">Collision to search through</param>
        /// <returns>Reference to the found Surface Effect Receiver if found, otherwise null</returns>
        private static SurfaceEffectReceiver FindSurfaceEffectReceiver(Collision collision)
        {
            SurfaceEffectReceiver result = null;
            for(int i = 0; i < collision.contacts.Length; ++i)
            {
                // Returns the first receiver found across the contacts, or null if no contact's
                // collider has one.
                result = collision.contacts[i].otherCollider.gameObject.GetComponent<SurfaceEffectReceiver>();
                if(result != null)
                {
                    break;
                }
            }
            return result;
        }
    } // end class SurfaceEffectSender
} // end namespace MIVIRO
