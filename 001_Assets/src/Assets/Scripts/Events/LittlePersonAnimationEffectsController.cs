using UnityEngine;

namespace MIVIRO
{
	/// <summary>
	/// Adds nothing to AnimationEffectsController; it only gives this character its own component
	/// type.
	/// </summary>
	public class LittlePersonAnimationEffectsController : AnimationEffectsController { /* Intentionally Left Blank */ }
}
