using UnityEngine;

/*****************************************************************************************
 * 
 * @class WolfAlertState
 * @brief This class handles information relating to being Alert.
 * 
 * *************************************************************************************/
public class WolfAlertState : WolfAnimState
{
    /// <summary>
    /// WolfAlertState constructor
    /// </summary>
    /// <param name="obj">Associated GameObject</param>
    public WolfAlertState(GameObject obj) : base(obj)
    {
    }

    /// <summary>
    /// This method resets the Alert animation flag after transitioning into this state.
    /// </summary>
    public override void OnEnterTransition ()
    {
        // Call the parent method first.
      	base.OnEnterTransition();

        // Reset the Alert animation flag.
        m_wolfCtrl.SetAnimFlag ("Alert", false);
    }
}
