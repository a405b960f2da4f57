using UnityEngine;

/*****************************************************************************************
 * 
 * @class WolfWakeUpState
 * @brief This class handles information relating to the wolf AI waking up.
 * 
 * *************************************************************************************/
public class WolfWakeUpState : WolfAnimState
{
  /// <summary>
  /// WolfWakeUpState constructor.
  /// </summary>
  /// <param name="obj">Associated GameObject</param>
  public WolfWakeUpState(GameObject obj) : base(obj)
    {
    }

  /// <summary>
  /// This method resets the WakeUp animation flag after transitioning into this state.
  /// </summary>
  public override void OnEnterTransition ()
  {
    // Call the parent method first.
    base.OnEnterTransition();

    // Reset the WakeUp animation flag;
    m_wolfCtrl.SetAnimFlag ("WakeUp", false);
  }
}
