/*
 * Reuses AnimationEffectsController unchanged as a separate component type.
 */
using UnityEngine;

namespace MIVIRO {
    public class BearAnimationEffectsController : AnimationEffectsController {
    }
}
