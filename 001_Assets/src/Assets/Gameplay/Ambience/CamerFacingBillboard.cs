/*
 * Turns this object every frame to face the same way as a camera. That camera is the one
 * CameraManager reports as active, or m_otherCamera when m_useActiveCamera is false.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
    public Camera m_otherCamera;
    public bool m_useActiveCamera = true;

    // Update is called once per frame
    void
    Update()
    {
        if (m_useActiveCamera)
        {
            CameraManager cManager = Game.Acquire<CameraManager>();

            if (cManager == null)
            {
                return;
            }
            
            GameObject camObject = cManager.ActiveCameraObject;
        
            if (camObject == null)
            {
                return;
            }
        
            // Looking at a point one unit along the camera's backward axis, with the camera's up,
            // makes this object parallel to the view plane. It does not point at the camera's
            // position.
            transform.LookAt(transform.position + camObject.transform.rotation * Vector3.back,
                              camObject.transform.rotation * Vector3.up);
        }
        else
        {
            transform.LookAt(transform.position + m_otherCamera.transform.rotation * Vector3.back,
                              m_otherCamera.transform.rotation * Vector3.up);

        }
    }
}
