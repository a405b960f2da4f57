/*
 * Teleports the companion to a locator and makes it interact with the whale-oil object when the
 * OnBeckon coroutine runs. Update keeps looking up the companion and the girl until both are
 * found. OnBeckon does nothing before then.
 */
using System.Collections;

using UnityEngine;

public class CallFoxToWhaleOil : MonoBehaviour
{
    public GameObject m_whaleOil;
    public Transform m_locator;

    private GameObject m_fox;
    private GameObject m_girl;

    private void
    Start()
    {
    }

    private void
    Update()
    {
        if(m_fox == null)
        {
              m_fox = PlayerManager.GetPlayer(ActorType.Companion);
        }

        if(m_girl == null)
        {
              m_girl = PlayerManager.GetPlayer(ActorType.Girl);
        }
    }

    public IEnumerator
    OnBeckon()
    {
        if(m_fox == null || m_girl == null)
        {
            yield break;
        }

        // The companion is hidden and its AI is switched off before it is moved. It only reappears
        // after the 0.25 second wait, already placed at the locator.
        m_fox.gameObject.SetActive(false);

        CompanionAI foxAI = m_fox.GetComponent<CompanionAI>();

        if(foxAI)
        {
               foxAI.AIEnabled = false;
        }

        yield return new WaitForSeconds(0.1f);

        FoxAnimController animCtrl = m_fox.GetComponent<FoxAnimController>();

        if(animCtrl)
        {
            animCtrl.IsForwardDirection = true;
        }

        m_fox.transform.position = m_locator.position;
        m_fox.transform.rotation = m_locator.rotation;

        yield return new WaitForSeconds(0.25f);

        m_fox.SetActive(true);

        if(animCtrl)
        {
            animCtrl.SetAnimFlag("DragAuto", true);
        }
        
        ActorInteraction aInteractionF = m_fox.GetComponent<ActorInteraction>();

        if(aInteractionF)
        {
            aInteractionF.ForceInteraction(m_whaleOil);
        }
        
        ActorInteraction aInteractionG = m_girl.GetComponent<ActorInteraction>();

        if(aInteractionG)
        {
            // The girl drops this object as a trigger and the object deactivates itself, which
            // ends the sequence.
            aInteractionG.RemoveTriggeringObject(this.gameObject);
        }

        this.gameObject.SetActive(false);
    }
}
