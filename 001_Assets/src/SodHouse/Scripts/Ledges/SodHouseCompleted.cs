using UnityEngine;

/* Necessary calls for when the Sod House puzzle has been completed. */
public class SodHouseCompleted : MonoBehaviour
{
    public GameObject m_blocker, m_stanceTrigger, m_interactTrigger;
    
	//	MonoBehaviour
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
    
    void OnScrubbedAnimationComplete(GameObject actor)
    {
        if (m_blocker)
        {
            m_blocker.SetActive(false);
        }
        if (m_stanceTrigger)
        {
            m_stanceTrigger.SetActive(false);
        }
        if (m_interactTrigger)
        {
            // The actor stops treating this object as a trigger before the trigger is switched
            // off.
            ActorInteraction actor2 = actor.GetComponent<ActorInteraction>();
            if (actor2)
            {
                actor2.RemoveTriggeringObject(gameObject);
            }
            m_interactTrigger.SetActive(false);
        }
        if (actor)
        {
            CharacterAnimBase actorCtrl = actor.GetComponent<CharacterAnimBase>();
            if (actorCtrl)
            {
                // Stance changes are allowed again once the scrubbed animation has finished.
                actorCtrl.ProhibitStanceChange = false;
            }
        }
    }
}
