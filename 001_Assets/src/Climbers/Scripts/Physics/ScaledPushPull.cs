using UnityEngine;

/* This should be attached to any scaled push/pull objects. */
public class ScaledPushPull : MonoBehaviour
{
    public BoxCollider m_boxCollider;
    public Transform m_artObject, m_leftCorner, m_rightCorner, m_parentingObject;
    
    public void FixPushDirectionLeft()
    {
        FixPushDirection(true);
    }
    public void FixPushDirectionRight()
    {
        FixPushDirection(false);
    }
    
    // Make sure the box collider, the art object, and this orientation are consistent.  Push from left by default.
    void FixPushDirection(bool left)
    {
        // Missing components?
        if (m_boxCollider == null || m_artObject == null || m_leftCorner == null || m_rightCorner == null)
        {
            // Nothing changes if a required reference is missing; m_parentingObject is optional.
            return;
        }
        
        // Save the distance between the corners.
        float distance = Mathf.Abs(m_rightCorner.position.x - m_leftCorner.position.x);
        
        // Get the destination position.
        Vector3 pushTo = left ? m_rightCorner.position : m_leftCorner.position;
        
        // Save the distance between the push point and this transform.
        float pushDistance = Mathf.Abs(transform.position.x - pushTo.x);
        
        // Derive how much to move this transform.
        float moveDist = distance - (2.0f * pushDistance);
        
        /* Time for some voodoo magic. */
         // Turn off physics forces.
        m_boxCollider.rigidbody.isKinematic = true;
        
        // Invert the box collider.
        Vector3 v3 = m_boxCollider.center;
        // Negating the centre's x mirrors the collider about this transform's pivot.
        v3.x = -m_boxCollider.center.x;
        m_boxCollider.center = v3;
        
        // Invert the art object.
        v3 = m_artObject.localPosition;
        // The art is mirrored the same way so the visuals stay aligned with the collider.
        v3.x = -v3.x;
        m_artObject.localPosition = v3;
        
        // Any extra parenting objects.
        if (m_parentingObject != null)
        {
            v3 = m_parentingObject.localPosition;
            v3.x = -v3.x;
            m_parentingObject.localPosition = v3;
        }
        
        // Move this transform.
        v3 = transform.position;
        // Mirrors the pivot across the midpoint of the corners. With corners 4 apart and the pivot
        // 1 from the push corner, moveDist is 4 - 2 = 2, so a left push moves it 2 units left.
        v3.x += moveDist * (left ? -1 : 1);
        transform.position = v3;
        
        // Revert physics.
        m_boxCollider.rigidbody.isKinematic = false;
    }
}
