using UnityEngine;

/*****************************************************************************************
 * 
 * @class WolfAttackState
 * @brief This class handles information relating to the attack state of the wolf AI.
 * 
 * *************************************************************************************/
public class WolfAttackState : WolfAnimState
{
    /// <summary>
    /// WolfAttackState constructor.
    /// </summary>
    /// <param name="obj">Associated GameObject</param>
    public WolfAttackState(GameObject obj) : base(obj)
    {
    }

    /// <summary>
    /// This method resets the Alert/Attack animation flags after transitioning into this state.
    /// </summary>
    public override void OnEnterTransition ()
    {
        // Call the parent method first.
       	base.OnEnterTransition();

        // Reset the Alert/Attack animation flags.
        m_wolfCtrl.SetAnimFlag ("Alert", false);
    	  // Attack is cleared here and again in OnExit, so an Attack request raised while this
    	  // state is playing does not carry over once the wolf leaves the state.
    	  m_wolfCtrl.SetAnimFlag ("Attack", false);
    }

    /// <summary>
    /// This method resets the Attack animation flag after exiting this state.
    /// </summary>
    public override void OnExit()
    {
      // Call the parent method first.
      base.OnExit();

      // Reset the Attack animation flag.
      m_wolfCtrl.SetAnimFlag ("Attack", false);
    }
}
