/*
 * Puts the girl and companion AIs into a wait state of m_waitType when an actor enters, and
 * returns them to following once no actor remains inside. m_activated links OnTriggerEnter and
 * Update. Update does nothing until an entry has happened. Then, on the first frame
 * ActorsInsideCount is zero, it moves any AI still waiting back to follow and clears the flag.
 * OnDisable handles the trigger being switched off while occupied.
 */
using UnityEngine;

public class PlayerWaitTrigger : TriggerBase
{
    public PlayerWaitType m_waitType = PlayerWaitType.Fear;

    private bool m_activated = false;

    private void Reset()
    {
        m_shape = TriggerShape.Box;
        m_triggerColor = new Color(0.9f, 0.7f, 0.4f, 0.4f);
        m_trackActors = true;
    }

    protected override void OnDisable()
    {
        // This returns early when no GamestateManager instance exists, as during teardown.
        if (!GameObjectSingleton<GamestateManager>.HasInstance())
        {
            return;
        }
        if (m_actorsInside == null)
        {
            return;
        }
        if (!m_trackActors)
        {
            return;
        }

        PartnerAI girlAI = PlayerManager.GetComponent<PartnerAI>(ActorType.Girl);
        PartnerAI compAI = PlayerManager.GetComponent<PartnerAI>(ActorType.Companion);

        bool girlIsTracked = girlAI != null ? IsTrackedActor(girlAI.gameObject) : false;
        bool girlIsTrackedShared = girlAI != null ? IsTrackedActorShared(girlAI.gameObject) : false;
        bool compIsTracked = compAI != null ? IsTrackedActor(compAI.gameObject) : false;
        bool compIsTrackedShared = compAI != null ? IsTrackedActorShared(compAI.gameObject) : false;

        // Both AIs go back to following in three cases. Both are tracked. The girl is tracked and
        // the companion is not shared-tracked. The companion is tracked and the girl is not
        // shared-tracked.
        if (girlIsTracked && compIsTracked ||
            girlIsTracked && !compIsTrackedShared ||
            compIsTracked && !girlIsTrackedShared)
        {
            if (girlAI != null)
            {
                girlAI.GotoFollowState();
            }
            if (compAI != null)
            {
                compAI.GotoFollowState();
            }
        }

        m_actorsInside.Clear();
    }

    protected override void Update()
    {
        // base.Update is not called, and the release waits for an entry followed by an empty
        // trigger.
        if (!GameObjectSingleton<GamestateManager>.HasInstance() || !m_activated || ActorsInsideCount != 0)
        {
            return;
        }

        BaseAI girlAI = PlayerManager.GetComponent<BaseAI>(ActorType.Girl);

        if (girlAI != null)
        {
            // Only an AI still in a wait state is released; one already in another state is left
            // alone.
            if (girlAI.IsInWaitState())
            {
                girlAI.GotoFollowState();
            }
        }

        BaseAI compAI = PlayerManager.GetComponent<BaseAI>(ActorType.Companion);

        if (compAI != null)
        {
            if (compAI.IsInWaitState())
            {
                compAI.GotoFollowState();
            }
        }

        m_activated = false;
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        if (m_skippedActor)
        {
            return;
        }

        m_activated = true;

        BaseAI girlAI = PlayerManager.GetComponent<BaseAI>(ActorType.Girl);

        if (girlAI != null)
        {
            // The wait type is passed as its int value; both AIs receive the same type.
            girlAI.GotoWaitState((int)m_waitType);
        }

        BaseAI compAI = PlayerManager.GetComponent<BaseAI>(ActorType.Companion);

        if (compAI != null)
        {
            compAI.GotoWaitState((int)m_waitType);
        }
    }
}
