using UnityEngine;

/// <summary>
/// IsIntimidating is true only between entering this state and leaving it.
/// </summary>
public class WolfIntimidateIdleState : WolfAnimState
{
  /// <summary>
  /// Wolf Intimate Idle State Constructor
  /// </summary>
  /// <param name="obj">Wolf associated Game Object</param>
  public WolfIntimidateIdleState(GameObject obj) : base(obj)
  {
  }

  public override void OnEnterTransition()
  {
    base.OnEnterTransition();
    m_wolfCtrl.IsIntimidating = true;
  }

  public override void OnExit()
  {
    base.OnExit();
    m_wolfCtrl.IsIntimidating = false;
  }
}
