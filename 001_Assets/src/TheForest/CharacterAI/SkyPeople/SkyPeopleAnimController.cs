/*
 * Animation controller for a grabbing floating character. It maps the idle, grab and grab-idle
 * hashes to plain FloatingThreatAnimState objects on the Main layer. On the first call with no
 * proxy, it takes the sibling SkyPeopleAI as the input proxy and enables it.
 */
using UnityEngine;

public class SkyPeopleAnimController : FloatingThreatAnimController
{
    public const string PARAM_GRAB = "Grab";
    public const string PARAM_ARM_DIRECTION = "ArmDirection";

    protected int m_grabState = Animator.StringToHash("Main.Grab");
    protected int m_grabIdleState = Animator.StringToHash("Main.GrabIdle");

    protected override void CreateAnimStates()
    {
        if (m_animFSMs.Count > 0)
        {
            AddAnimationState(AnimLayerType.Main, m_idleState, new FloatingThreatAnimState(base.gameObject));
            AddAnimationState(AnimLayerType.Main, m_grabState, new FloatingThreatAnimState(base.gameObject));
            AddAnimationState(AnimLayerType.Main, m_grabIdleState, new FloatingThreatAnimState(base.gameObject));
        }
    }

    protected override void CreateInputProxy()
    {
        if (m_inputProxy != null)
        {
            return;
        }

        var ai = GetComponent<SkyPeopleAI>();

        m_inputProxy = ai;

        ai.AIEnabled = true;
    }
}
