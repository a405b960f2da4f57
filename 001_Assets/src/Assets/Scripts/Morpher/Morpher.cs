using UnityEngine;

/// <summary>
/// Base of the components that follow a 0 to 1 slider (a MorphGroup's percentage, a UI slider).
/// </summary>
public abstract class Morpher : MonoBehaviour
{
	public abstract void SetSliderValue(float value);
}
