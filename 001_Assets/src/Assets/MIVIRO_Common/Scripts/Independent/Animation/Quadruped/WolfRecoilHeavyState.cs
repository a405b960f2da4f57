using UnityEngine;

/*****************************************************************************************
 * 
 * @class WolfRecoilHeavyState
 * @brief This class handles information relating to the heavy recoil state of the wolf AI.
 * 
 * *************************************************************************************/
public class WolfRecoilHeavyState : WolfRecoilState
{
  /// <summary>
  /// WolfRecoilHeavyState constructor.
  /// </summary>
  /// <param name="obj">Associated GameObject</param>
  public WolfRecoilHeavyState(GameObject obj) : base(obj)
  {
  }

  /// <summary>
  /// This methods resets the RecoilHeavy animation flag after transitioning into this state.
  /// </summary>
  public override void OnEnterTransition()
  {
    // Call the parent method first.
    base.OnEnterTransition();

    // Set the rotational/trasnlational heavy recoil flags.
    m_wolfCtrl.DoRecoilRotation = true;
    // Both motions start on. The animation events handled in OnAnimationEventFired then switch
    // them off and on during the clip.
    m_wolfCtrl.DoRecoilTranslation = true;

    // Reset the RecoilHeavy animation flag.
    m_wolfCtrl.SetAnimFlag("RecoilHeavy", false);

    // Reset cumulative turn.
    m_wolfCtrl.ResetCumulativeTurn();
  }

  /// <summary>
  /// This method prevents the wolf from pathing during the heavy recoil animation.
  /// </summary>
  public override void OnEnter()
  {
    // Call the parent method first.
    base.OnEnter();

    // Disable pathfinding.
    m_wolfCtrl.FollowPath(false);
  }

  /// <summary> 
  /// This method will perform slight wolf recoil motions when enabled via animation event triggers.
  /// This method is called every frame that the animation is playing.
  /// </summary>
  /// <returns>True if base.OnUpdate() succeeds</returns>
  public override bool OnUpdate()
  {
    // Call the parent method first.
    base.OnUpdate();

    // Check if we need to perform wolf recoiling rotational motion.
    if (m_wolfCtrl.DoRecoilRotation)
    {
      // Call Turn() with the heavy recoil rotational percentage.
      m_wolfCtrl.Turn(m_wolfCtrl.m_heavyRecoilRotationPct, true, false, false);
    }

    // Check if we need to perform wolf recoiling translational motion.
    if (m_wolfCtrl.DoRecoilTranslation)
    {
      // Call RecoilTranslate().
      m_wolfCtrl.RecoilTranslate();
    }

    // The base result is ignored, so this always returns true.
    return true;
  }

  /// <summary>
  /// This method allows the wolf to resume pathfinding after exiting this state.
  /// </summary>
  public override void OnExitTransition()
  {
    // Call the parent method first.
    base.OnExitTransition();

    // Enable pathfinding.
    m_wolfCtrl.FollowPath(true);
  }

  /// <summary>
  /// This method handles processing animation trigger events for the RecoilHeavy state.
  /// It is triggered during the heavy recoil animation on certain frames.
  /// </summary>
  /// <param name="paramName"></param>
  public override void OnAnimationEventFired(string paramName)
  {
    // Event names other than these two are ignored.
    switch (paramName)
    {
      case "RecoilRotation":
        // Each event flips the flag, so the clip's events must pair up. After an odd number of
        // events the motion is left running.
        m_wolfCtrl.DoRecoilRotation = !m_wolfCtrl.DoRecoilRotation;
        if (!m_wolfCtrl.DoRecoilRotation)
        {
          // Facing flips each time rotation is switched off, which is once per completed recoil
          // turn.
          m_wolfCtrl.ToggleFacingDirection();
        }
        break;
      case "RecoilTranslation":
        m_wolfCtrl.DoRecoilTranslation = !m_wolfCtrl.DoRecoilTranslation;
        break;
    }
  }
}
