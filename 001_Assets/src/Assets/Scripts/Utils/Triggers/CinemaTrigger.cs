/*
 * Plays a cinematic when a non-skipped actor enters, only once by default.
 */
using UnityEngine;

public class CinemaTrigger : TriggerBase
{
    public Cinematic m_CinematicObject;
    public bool m_triggerOnce = true;

    private bool m_triggered;
    
    protected override void Start()
    {
        base.Start();
        m_triggered = false;
    }

    protected override void OnTriggerEnter(Collider other)
    {
        // Checked before the base call, so after the cinematic has played, later entries skip the
        // base processing too. m_triggered is set only after Play.
        if (m_triggerOnce && m_triggered)
        {
            return;
        }

        base.OnTriggerEnter(other); 
        
        if (m_skippedActor)
        {
            return;
        }
        
        if (m_CinematicObject == null)
        {
            return;
        }

        m_CinematicObject.Play();
        m_triggered = true;
    }
}
