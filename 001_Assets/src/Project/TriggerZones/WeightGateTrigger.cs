/*
 * Opens a gate when a boat's weight meets a configurable comparison against a required value. The
 * check runs in CheckGate's override of the base gate logic.
 */
using UnityEngine;

public class WeightGateTrigger : GateTrigger
{
  [SerializeField]
  private Boat m_boat;
  [SerializeField]
  private float m_requiredWeight = 2;
  [SerializeField]
  private ComparisonType m_compType = ComparisonType.GreaterThan;

  private void Reset() {
    m_shape = TriggerShape.Box;
    m_triggerColor = LOCKED_COLOR;
  }

  /// <summary>
  /// Unlocked is recomputed from the boat's current weight on each check; a comparison type outside
  /// the three cases leaves it unchanged.
  /// </summary>
  protected override void CheckGate ()
  {
    switch(m_compType){
      case ComparisonType.GreaterThan:
        Unlocked = m_boat.Weight >= m_requiredWeight;
        break;
      case ComparisonType.LessThan:
        Unlocked = m_boat.Weight <= m_requiredWeight;
        break;
      case ComparisonType.Equals:
        Unlocked = m_boat.Weight == m_requiredWeight;
        break;
    }
  }
}
