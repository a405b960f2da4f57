using UnityEngine;

/*****************************************************************************************
 * 
 * @class WormAnimController
 * @brief This class handles the animations for the wormhead entity.  It is derivatively
 * a FloatingThreatAnimController, however the framework should allow for other worm types
 * to be introduced in the future.
 * 
 * *************************************************************************************/
public class WormAnimController : FloatingThreatAnimController
{
    /// <summary>
    /// This value is copied to the Animator's ShortIdle bool only once, in Start. Changing the
    /// field later does not update the Animator by itself.
    /// </summary>
    public bool m_useShortIdle = false;

    public const string PARAM_ROTATION_DIR = "RotationDirection";           ///< bool for which direction to rotate
    public const string PARAM_SHORT_IDLE = "ShortIdle";                     ///< bool for whether or not to use IdleShort state;

    protected int m_idleShortState = Animator.StringToHash("Main.IdleShort"); // additional state when in Alert state

    protected int m_swimState = Animator.StringToHash("Main.Swim");
    protected int m_attackState = Animator.StringToHash("Main.Attack");

    /// <summary>
    /// WormAnimController constructor
    /// </summary>
    public WormAnimController() { }

    /// <summary>
    /// This method is called on initialization.
    /// This method does the following:
    /// <list type="">
    /// <item>invokes the parent method.</item>
    /// <item>sets the ShortIdle animation flag.</item>
    /// </summary>
    protected override void Start()
    {
      // Call parent method first.
      base.Start();

      m_anim.SetBool(PARAM_SHORT_IDLE, m_useShortIdle);
    }
    
    /// <summary>
    /// Overridden to build animation state mappings relevant for floating threats.
    /// </summary>
    protected override void CreateAnimStates()
    {
      // because of templated nature of shared functions, it's important to check this.
      if(m_animFSMs.Count > 0)
      {
        // Every mapped state, including IdleShort, Swim and Attack, uses a hash of a "Main." state
        // name. The names must match the Animator's state names for the mapping to line up.
        AddAnimationState(AnimLayerType.Main, m_inactiveState, new FloatingThreatAnimState(gameObject));
        AddAnimationState(AnimLayerType.Main, m_extendState, new FloatingThreatExtendState(gameObject));
        AddAnimationState(AnimLayerType.Main, m_idleState, new FloatingThreatAnimState(gameObject));
        AddAnimationState(AnimLayerType.Main, m_idleShortState, new FloatingThreatAnimState(gameObject));
        AddAnimationState(AnimLayerType.Main, m_retractState, new FloatingThreatRetractState(gameObject));

        AddAnimationState(AnimLayerType.Main, m_swimState, new FloatingThreatAnimState(gameObject));
        AddAnimationState(AnimLayerType.Main, m_attackState, new FloatingThreatAnimState(gameObject));
      }
    }

    /// <summary>
    /// Overridden to reference this class' input.
    /// </summary>
    protected override void CreateInputProxy()
    {
        // An existing proxy is kept, and the AI is not re-enabled.
        if(m_inputProxy != null)
        {
            return;
        }

        // This needs a WormAI on the same GameObject. Without one, the AIEnabled assignment below
        // fails.
        WormAI ai = GetComponent<WormAI>();
        m_inputProxy = ai;
        ai.AIEnabled = true;
    }
}
