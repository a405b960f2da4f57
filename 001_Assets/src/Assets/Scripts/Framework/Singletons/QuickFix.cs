using UnityEngine;

/// <summary>
/// Marks a Quick Fix region; the GameObjectDisabler keeps these enabled
/// </summary>
public class QuickFix : MonoBehaviour
{
}
