/*
 * Ice that shows wear while weight is applied and breaks when the damage completes. Each damage
 * interval advances the intact model's material. Completion swaps to the animated model, disables
 * the collider and starts the break animation.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(BoxCollider))]

public class IceBreakBehavior : MonoBehaviour
{
    public string m_breakAnimationFlag;
    public GameObject m_intactModel;
    public GameObject m_animatedModel;
    
    private bool                m_broken;
    private Animator            m_anim;
    private BoxCollider         m_collider;

    // Use this for initialization
    void Start()
    {
        m_anim = GetComponent<Animator>();
        m_collider = GetComponent<BoxCollider>();
        // The animated model starts hidden; only OnWeightDamageComplete shows it.
        m_animatedModel.SetActive(false);
    }
    
    public void
    OnWeightDamageInterval(int interval)
    {
        // Once broken, further intervals no longer change the material.
        if(!m_broken)
        {
            MultiMaterialManager mManager = m_intactModel.GetComponent<MultiMaterialManager>();

            if(mManager)
            {
                mManager.IncrementMaterial();
            }
        }
    }

    public void
    OnWeightDamageComplete()
    {
        m_intactModel.SetActive(false);
        m_collider.enabled = false;

        m_animatedModel.SetActive(true);

        m_anim.SetBool(m_breakAnimationFlag, true);

        m_broken = true;
    }
}
