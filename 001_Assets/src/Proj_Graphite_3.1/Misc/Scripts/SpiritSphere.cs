/*
 * Plays the pulse particles, activating their object first if needed, when a collider whose parent
 * has a SpiritPlatform enters this trigger; unparented colliders are ignored.
 */
using UnityEngine;

public class SpiritSphere : MonoBehaviour
{
    public ParticleSystem m_pulse;

    public void OnTriggerEnter( Collider other )
    {
        if( other.transform.parent != null )
        {
            SpiritPlatform platform = other.transform.parent.GetComponent<SpiritPlatform>();
            if( platform != null && m_pulse != null )
            {
                if( !m_pulse.gameObject.activeSelf )
                {
                    m_pulse.gameObject.SetActive( true );
                }
                m_pulse.Play();
            }
        }
    }
}
