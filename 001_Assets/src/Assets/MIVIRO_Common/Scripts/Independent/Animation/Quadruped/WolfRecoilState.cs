using UnityEngine;

/*****************************************************************************************
 * 
 * @class WolfRecoilState
 * @brief This class handles information relating to the light recoil state of the wolf AIs.
 * 
 * *************************************************************************************/
public class WolfRecoilState : WolfAnimState
{
    /// <summary>
    /// WolfRecoilState constructor.
    /// </summary>
    /// <param name="obj">Associated GameObject</param>
    public WolfRecoilState(GameObject obj ) : base(obj)
    {
    }

    /// <summary>
    /// This method resets the RecoilLight animation flag after transitioning into this state.
    /// </summary>
    public override void OnEnterTransition()
    {
      // Call the parent method first.
      base.OnEnterTransition();

      // Reset the RecoilLight animation flag.
      m_wolfCtrl.SetAnimFlag("RecoilLight", false);
    }
}
