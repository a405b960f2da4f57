using UnityEngine;

/*****************************************************************************************
 * 
 * @class WolfIntimidateMotionState
 * @brief This class handles information relating to the wolf intimidation motion state.
 * 
 * *************************************************************************************/
public class WolfIntimidateMotionState : WolfAnimState
{
  /// <summary>
  /// WolfIntimidateMotionState constructor.
  /// </summary>
  /// <param name="obj">Associated GameObject</param>
  public WolfIntimidateMotionState(GameObject obj) : base(obj)
  {
  }
}
