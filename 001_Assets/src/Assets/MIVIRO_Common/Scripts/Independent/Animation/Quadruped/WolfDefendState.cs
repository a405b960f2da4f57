using UnityEngine;

/*****************************************************************************************
 * 
 * @class WolfDefendState
 * @brief This class handles information relating to the defend state of the wolf AI.
 * 
 * *************************************************************************************/
public class WolfDefendState : WolfAnimState
{
    /// <summary>
    /// WolfDefendState constructor.
    /// </summary>
    /// <param name="obj">Associated GameObject</param>
    public WolfDefendState(GameObject obj ) : base(obj)
    {
    }

    /// <summary>
    /// This method resets the Defend animation flag after trasitioning into this state.
    /// </summary>
    public override void OnEnterTransition ()
    {
        // Call the parent method first.
      	base.OnEnterTransition();

        // Reset Defend animation state.
        m_wolfCtrl.SetAnimFlag ("Defend", false);
    }
}
