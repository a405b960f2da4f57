using UnityEngine;

/// <summary>
/// Marks an object that the GameObjectDisabler must never disable
/// </summary>
public class OptimizeExemption : MonoBehaviour
{
}
