using UnityEngine;

/*****************************************************************************************
 * 
 * @class WolfSleepState
 * @brief This class handles information relating to the sleep state of the wolf AI.
 * 
 * *************************************************************************************/
public class WolfSleepState : WolfAnimState
{
  /// <summary>
  /// WolfSleepState constructor.
  /// </summary>
  /// <param name="obj">Associated GameObject</param>
  public WolfSleepState(GameObject obj) : base(obj)
  {
  }

  /// <summary>
  /// This method resets the Sleep animation flag after transitioning into this state.
  /// </summary>
  public override void OnEnterTransition ()
  {
    // Call the parent method first.
    base.OnEnterTransition();

    // Reset the Sleep animation flag.
    m_wolfCtrl.SetAnimFlag ("Sleep", false);
  }
}
