using UnityEngine;

/*****************************************************************************************
 * 
 * @class WolfStunState
 * @brief This class handles information relating to the wolf AI stun state.
 * 
 * *************************************************************************************/
public class WolfStunState : WolfAnimState
{
  /// <summary>
  /// WolfStunState constructor.
  /// </summary>
  /// <param name="obj">Associated GameObject</param>
  public WolfStunState(GameObject obj ) : base(obj)
  {
  }
}
