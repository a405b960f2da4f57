using UnityEngine;
using MIVIRO;

/// <summary>
/// Awake is empty, so adding this component does nothing at runtime.
/// </summary>
public class AlphaCamera : MonoBehaviour
{
	// Use this for initialization
	void Awake()
	{
	}
}
