/*
 * On entry it deactivates every CauseAndEffectSystem found in the scene. If the entrant is the
 * girl and has a GirlAnimController, it first sends the companion back to following.
 */
using UnityEngine;

public class ResetCESTrigger : TriggerBase
{
    private void Reset()
    {
        m_shape = TriggerShape.Box;
        m_triggerColor = new Color(0.5f, 0.0f, 0.1f, 0.6f);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (m_skippedActor)
        {
            return;
        }

        if (m_currentTriggeringObj.gameObject == PlayerManager.GetPlayer(ActorType.Girl))
        {
            GirlAnimController controller = m_currentTriggeringObj.GetComponent<GirlAnimController>();

            if (controller)
            {
                GameObject compObj = PlayerManager.GetPlayer(ActorType.Companion);

                if (compObj)
                {
                    CompanionAI compAI = compObj.GetComponent<CompanionAI>();

                    if (compAI)
                    {
                        compAI.GotoFollowState();
                    }
                }
            }
        }

        // FindObjectsOfType scans the scene on each entry and returns only active objects. This
        // runs for any entrant that is not skipped, not only the girl.
        CauseAndEffectSystem[] collection = FindObjectsOfType(typeof(CauseAndEffectSystem)) as CauseAndEffectSystem[];

        foreach (CauseAndEffectSystem ces in collection)
        {
            ces.IsActive = false;
        }
    }
}
