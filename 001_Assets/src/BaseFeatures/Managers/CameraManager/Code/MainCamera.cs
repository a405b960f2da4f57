/*
 * Holds an inspector-set flag saying whether this is the master camera.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour
{
  [SerializeField]
  bool m_masterCamera = false;

  public bool IsMasterCamera { get { return m_masterCamera; } }
}
