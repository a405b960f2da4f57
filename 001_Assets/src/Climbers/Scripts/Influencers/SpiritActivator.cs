/*
 * Gives an actor a circle of spirit range around an activation point and decides whether the actor
 * may currently influence spirit objects. The activation point is computed lazily on its first
 * read each frame, from the actor controller's capsule centre or from the transform if there is no
 * controller. LateUpdate clears it, so every read within a frame shares one value. When
 * m_requireInteract is set, influence needs the interact input held and the last activated object
 * in range. LateUpdate also forgets the last influenced object once the animation is no longer an
 * interaction.
 */
using UnityEngine;

public class SpiritActivator : MonoBehaviour
{
    public bool m_render = true;
    public float m_range = 3.0f;
    public bool m_requireInteract = false;
    
    public ParticleSystem m_pulse;
    
    private ActorController m_charCtrl;
    private CharacterAnimBase m_animCtrl;
    /// <summary>
    /// Vector3.zero means "not yet computed", so a real activation point at exactly the origin is
    /// recomputed on every read.
    /// </summary>
    private Vector3 m_cachedActiviationPos = Vector3.zero;
    private SpiritObject m_lastActivatedObject;
    private SpiritObject m_lastInfluencedObject;
    
    void Awake ()
    {
        m_charCtrl = GetComponent<ActorController>();
        m_animCtrl = GetComponent<CharacterAnimBase>();
    }
    
    /* Un-cache the player position! */
    void LateUpdate ()
    {
        if (!IsInteracting)
        {
            // Clearing it lets SpiritBranchHelper.UnderTheInfluence accept another object without
            // first comparing its distance against this one.
            m_lastInfluencedObject = null;
        }
        
        m_cachedActiviationPos = Vector3.zero;
    }
    
    /* Used with determining the distance between the player and influencable objects. */
    public Vector3 ActivationPosition
    {
        get 
        {
            if (m_cachedActiviationPos == Vector3.zero)
            {
                m_cachedActiviationPos = (m_charCtrl == null) ? transform.position : m_charCtrl.CapsuleCenterPoint;
            }
            
            return m_cachedActiviationPos;
        }
    }
    
    /* Sets, or gets our last activated spirit object (i.e. highlighted, whether we are actually doing stuff to it, or not.) */
    public SpiritObject LastActivatedObject
    {
        get { return m_lastActivatedObject; }
        set { m_lastActivatedObject = value; }
    }
    
    /* Sets, or gets the last object influenced by our spirit. */
    public SpiritObject LastInfluencedObject
    {
        get { return m_lastInfluencedObject; }
        set { m_lastInfluencedObject = value; }
    }
    
    /* Can the spirit influence anything? */
    public bool CanInfluence
    {
        get
        {
            if (!m_requireInteract)
            {
                return true;
            }
            
            if (m_animCtrl.InputProxy != null && m_lastActivatedObject != null)
            {
                // Reading CanInfluence has a side effect: when influence is granted while
                // fidgeting, it fades out the fidget animation layer.
                bool canInfluence = m_animCtrl.InputProxy.IsInteractHeld() && m_lastActivatedObject.IsInRange(this);
                if (canInfluence && m_animCtrl.IsFidgeting)
                {
                    m_animCtrl.FadeFidgetLayer(false, true);
                }
                return canInfluence;
            }
            
            return false;
        }
    }
    
    public bool IsInteracting
    {
        get
        {
            return m_animCtrl.AnimationIsInteraction;
        }
    }
    
    /* Pulse activation particles. */
    public void Pulse ()
    {
        if (m_pulse != null)
        {
            if (!m_pulse.gameObject.activeSelf)
            {
                m_pulse.gameObject.SetActive(true);
            }
            
            m_pulse.Play();
        }
    }
    
    public void OnDrawGizmos ()
    {
        if (m_render)
        {
            DebugTools.DrawCircleOnZ(m_cachedActiviationPos, m_range, 24, CanInfluence ? Color.green : Color.red);
        }   
    }
    
    public void OnDrawGizmosSelected ()
    {
        // Draws only when m_render is off, so the circle shows either always, through
        // OnDrawGizmos, or only while the object is selected.
        if (!m_render)
        {
            DebugTools.DrawCircleOnZ(m_cachedActiviationPos, m_range, 24, CanInfluence ? Color.green : Color.red);
        }   
    }
}
