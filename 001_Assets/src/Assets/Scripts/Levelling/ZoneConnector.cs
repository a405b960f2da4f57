/*
 * On entry by an actor the base trigger does not skip, asks ZoneManager to load the next level.
 */
using UnityEngine;

public class ZoneConnector : TriggerBase
{
    protected override void OnTriggerEnter( Collider other ) {
        base.OnTriggerEnter( other );

        if(m_skippedActor) {
            return;
        }

        ZoneManager zoneManager = Game.Acquire<ZoneManager>();
        if(zoneManager != null) {
            zoneManager.LoadNextZone();
        }
    }
}
