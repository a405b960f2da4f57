using UnityEngine;

namespace MIVIRO
{
  /// <summary>
  /// This class is responsible for updating the position of the audio listener, maintaining separation between game instances.
  /// </summary>
  public class AudioListenerController : MonoBehaviour
  {
    // --------------------------------------------------
    // Instance API
    // --------------------------------------------------
    // System Variables
    private Transform m_transform;

    // --------------------------------------------------
    // Member methods.
    // --------------------------------------------------
    /// <summary>
    /// [Unity Message] Handles enabling the object.
    /// </summary>
    private void OnEnable()
    {
      // The transform is cached on enable and cleared on disable. LateUpdate only runs while the
      // component is enabled, so the cache is set whenever it is used.
      m_transform = gameObject.GetComponent<Transform>();
    }

    /// <summary>
    /// [Unity Message] Handles disabling the object.
    /// </summary>
    private void OnDisable()
    {
      m_transform = null;
    }

    /// <summary>
    /// [Unity Message] Handles updating the listener's position after all updates have occurred.
    /// </summary>
    private void LateUpdate()
    {
      // Acquire the camera manager.
      CameraManager cameraManager = Game.Acquire<CameraManager>();
      // With no camera manager, the listener stays where it was this frame. Otherwise it follows
      // the camera's x and y, with z pinned to 0.
      if (cameraManager != null)
      {
        // Query the camera position.
        Vector3 position = cameraManager.GetLookatPosition();

        // Update the internal audio listener position.
        m_transform.position = new Vector3(position.x, position.y, 0.0f);
      }
    }

    /// <summary>
    /// [Unity Message] Handles drawing the boundary grid in the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
      // Draw the icon for the audio listener.
      Gizmos.DrawIcon(gameObject.transform.position, "icons_audiolistener.png");
    }
  }
}
