using UnityEngine;

/*****************************************************************************************
 * 
 * @class WolfLieDownState
 * @brief This class handles information relating to the lying down state of the wolf AI.
 * 
 * *************************************************************************************/
public class WolfLieDownState : WolfAnimState
{
    /// <summary>
    /// WolfLieDownState constructor.
    /// </summary>
    /// <param name="obj">Associated GameObject</param>
    public WolfLieDownState( GameObject obj ) : base(obj)
    {
    }

    /// <summary>
    /// This method resets the LieDown and WakeUp animation flags after transitioning into this state.
    /// </summary>
    public override void OnEnterTransition ()
    {
        // Call the parent method first.
      	base.OnEnterTransition();

        // Reset LieDown/WakeUp animation flags.
        m_wolfCtrl.SetAnimFlag ("LieDown", false);
        // WakeUp is cleared too, so a wake request raised before lying down is no longer pending
        // once this state has been entered.
        m_wolfCtrl.SetAnimFlag ("WakeUp", false);
    }
}
