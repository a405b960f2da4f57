/*
 * Saves a checkpoint once the required players have both entered. Each player's entry is
 * remembered in its own flag, which the shown code never clears, and a player who isn't required
 * counts as entered. Once both flags hold, the attached Checkpoint records state for the current
 * triggering object. A static reference shared by all checkpoint triggers stops one trigger from
 * saving twice in a row when first-entry-only is set.
 */
using UnityEngine;

[RequireComponent(typeof (Checkpoint))]
public class CheckpointTrigger : TriggerBase
{
    public bool m_checkpointOnlyOnFirstEnter = true;
    public bool m_girlRequired = true;
    public bool m_foxRequired = true;
    public bool m_isActive;
    
    private bool m_girlEntered;
    private bool m_foxEntered;

    private static CheckpointTrigger m_currentTrigger;

    private void Reset()
    {
        m_shape = TriggerBase.TriggerShape.Box;
        m_triggerColor = new Color(0.1f, 1f, 1f, 0.3f);
    }

    protected override void OnTriggerEnter (Collider other) 
	{
  		base.OnTriggerEnter( other );
        if (m_skippedActor)
        {
            return;
        }

        // Unity's object-to-bool conversion makes this true when there is no current triggering
        // object or it has been destroyed.
        if (m_currentTriggeringObj == false)
        {
            return;
        }

        if (!m_girlRequired)
        {
            m_girlEntered = true;
        }
        else
        {
            if (other.gameObject == GameObjectSingleton<GamestateManager>.Instance.GetPlayer(ActorType.Girl))
            {
                m_girlEntered = true;
            }
        }

        if (!m_foxRequired)
        {
            m_foxEntered = true;
        }
        else
        {
            if (other.gameObject == GameObjectSingleton<GamestateManager>.Instance.GetPlayer(ActorType.Companion))
            {
                m_foxEntered = true;
            }
        }

        // With m_checkpointOnlyOnFirstEnter off, each qualifying entry saves again. With it on,
        // reaching another checkpoint trigger in between lets this one save again.
        if (m_girlEntered && m_foxEntered)
        {
            // Only one active at a time
            if (!m_checkpointOnlyOnFirstEnter || this != m_currentTrigger) 
            {
                m_currentTrigger = this;
                m_isActive = true;
            }
            else
            {
                return;
            }

            Checkpoint cp = GetComponent<Checkpoint>();
            if (cp == null)
            {
                Logging.LogError(gameObject.name + " missing checkpoint component.  State not saved!  You probably need to update the Checkpoint Trigger and add a Checkpoint component.");
                return;
            }

            cp.DoCheckpoint(m_currentTriggeringObj.gameObject);
        }
	}
}
