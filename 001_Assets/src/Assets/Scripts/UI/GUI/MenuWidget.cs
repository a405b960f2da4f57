/*
 * Base class for menu option widgets such as MenuSlider; it holds only a confirm-action prefab
 * reference.
 */
using UnityEngine;

public class MenuWidget : MonoBehaviour
{
    public GameObject m_confirmActionPrefab;
}
