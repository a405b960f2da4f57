using UnityEngine; 

/*****************************************************************************************
 * 
 * @class WolfScanState
 * @brief This class handles information relating to the wolf AI scanning for intruders.
 * 
 * *************************************************************************************/
public class WolfScanState : WolfAnimState
{
  /// <summary>
  /// WolfScanState constructor.
  /// </summary>
  /// <param name="obj">Associated GameObject</param>
  public WolfScanState(GameObject obj) : base(obj)
  {
  }

  /// <summary>
  /// This method resets the Scan animation flag after transitioning into this state.
  /// </summary>
  public override void OnEnterTransition()
  {
    // Call the parent method first.
    base.OnEnterTransition();

    // Reset the Scan animation flag.
    m_wolfCtrl.SetAnimFlag("Scan", false);
  }
}
