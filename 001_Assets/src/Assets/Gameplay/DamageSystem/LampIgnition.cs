/*
 * Caches the companion's and girl's animation controllers by looking them up each frame until they
 * are found. OnIgnite is a coroutine that only waits a quarter second.
 */
using UnityEngine;
using System.Collections;

public class LampIgnition : MonoBehaviour
{
    public GameObject m_flames;
    public Transform m_foxLocatorForward;
    public Transform m_foxLocatorBackward;

    private FoxAnimController m_fox;
    private HumanoidAnimController m_girl;

    void
    Start()
    {
    }

    void
    Update()
    {
        // The lookups repeat every frame while a player is absent, so the references fill in
        // whenever the players appear.
        if(m_fox == null)
        {
            GameObject fox = PlayerManager.GetPlayer(ActorType.Companion);

            if(fox)
            {
                m_fox = fox.GetComponent<FoxAnimController>();
            }
        }

        if(m_girl == null)
        {
            GameObject girl = PlayerManager.GetPlayer(ActorType.Girl);

            if(girl)
            {
                m_girl = girl.GetComponent<HumanoidAnimController>();
            }
        }
    }

    public IEnumerator
    OnIgnite()
    {
        yield return new WaitForSeconds(0.25f);
    }
}
