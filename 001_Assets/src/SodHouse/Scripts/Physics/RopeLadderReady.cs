using UnityEngine;

/* Attach to the end of the rope ladder in the third Sod House. */
public class RopeLadderReady : MonoBehaviour
{
    private void OnScrubbedAnimationComplete(GameObject actor)
    {
        if (actor)
        {
            CharacterAnimBase actorCtrl = actor.GetComponent<CharacterAnimBase>();
            if (actorCtrl)
            {
                actorCtrl.ProhibitStanceChange = false;
                
                // Stance changes are re-allowed before the actor is pushed back from the ledge.
                actorCtrl.PushBackFromLedge();
            }
        }
    }
}
