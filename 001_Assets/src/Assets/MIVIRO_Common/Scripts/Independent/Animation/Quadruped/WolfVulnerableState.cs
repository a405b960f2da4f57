using UnityEngine;

/*****************************************************************************************
 * 
 * @class WolfVulnerableState
 * @brief This class handles information relating to the wolf AIs vulnerable state.
 * 
 * *************************************************************************************/
public class WolfVulnerableState : WolfAnimState
{
  /// <summary>
  /// WolfVulnerableState constructor.
  /// </summary>
  /// <param name="obj">Associated GameObject</param>
  public WolfVulnerableState(GameObject obj ) : base(obj)
  {
  }

  /// <summary>
  /// This method resets the UnStun animation flag after exiting this state.
  /// </summary>
  public override void OnExit()
  {
    // Call the parent method first.
    base.OnExit();

    // Reset UnStun animation flag.
    m_wolfCtrl.SetAnimFlag("UnStun", false);
  }
}
