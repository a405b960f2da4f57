using UnityEngine;

/*****************************************************************************************
 * 
 * @class WolfRestState
 * @brief This class handles information relating to the resting state of the wolf AI.
 * 
 * *************************************************************************************/
public class WolfRestState : WolfAnimState
{
  /// <summary>
  /// WolfRestState constructor.
  /// </summary>
  /// <param name="obj">Associated GameObject</param>
  public WolfRestState(GameObject obj) : base(obj)
  {
  }
}
