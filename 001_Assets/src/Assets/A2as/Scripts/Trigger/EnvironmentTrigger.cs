/*
 * Trigger that adds no behaviour beyond the base: entry runs the base handling and then returns on
 * every path.
 */
using UnityEngine;

public class EnvironmentTrigger : TriggerBase
{
    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        if (m_skippedActor)
            return;

        if (!m_currentTriggeringObj)
            return;
    }

    protected override void Start()
    {
        base.Start();
    }
}
