/*
 * Animation controller for an unrollable rope that registers plain AnimState objects for its
 * folded, unfolding and unfolded animator states, when at least one FSM exists.
 */
using UnityEngine;

public class UnrollableRopeAnimController : BasicAnimation
{
    // public for State Machine Behaviours.
    public static readonly int s_foldedStateHash = Animator.StringToHash("Base Layer.Folded");
    public static readonly int s_unfoldingStateHash = Animator.StringToHash("Base Layer.Unfolding");
    public static readonly int s_unfoldedStateHash = Animator.StringToHash("Base Layer.Unfolded");

    //-------UNITY
    protected override void CreateAnimStates()
    {
        if (m_animFSMs.Count > 0)
        {
            AddAnimationState(AnimLayerType.Main, s_foldedStateHash, new AnimState(gameObject));
            AddAnimationState(AnimLayerType.Main, s_unfoldingStateHash, new AnimState(gameObject));
            AddAnimationState(AnimLayerType.Main, s_unfoldedStateHash, new AnimState(gameObject));
        }
    }

    protected override void Update()
    {
        base.Update();

        // Update itself calls PreUpdate and then PostUpdate, straight after the base update.
        PreUpdate();

        PostUpdate();
    }
}
