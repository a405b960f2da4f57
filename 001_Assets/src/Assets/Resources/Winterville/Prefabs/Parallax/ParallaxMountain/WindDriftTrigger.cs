/*
 * Registers itself as the active drift zone on a character's animation component while the
 * character stays inside, and clears that reference on exit.
 */
using UnityEngine;

public class WindDriftTrigger : TriggerBase
{
  public float m_mitigationFactor;

  private void Reset()
  {
    m_shape = TriggerShape.Box;
    m_triggerColor = new Color(0.15f, 0.15f, 0.45f, 0.4f);
    m_trackActors = true;
  }

  protected override void OnTriggerStay(Collider other)
  {
    base.OnTriggerStay(other);

    if(m_skippedActor)
      return;

    CharacterAnimBase actorAnim = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
    if(actorAnim)
    {
      actorAnim.ActiveWindDriftTrigger = this;
    }
  }

  /// <summary>
  /// Exit sets the reference to null, not back to any other drift trigger the actor may still
  /// overlap.
  /// </summary>
  protected override void OnTriggerExit(Collider other)
  {
    base.OnTriggerExit(other);

    if(m_skippedActor)
      return;

    CharacterAnimBase actorAnim = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
    if(actorAnim)
    {
      actorAnim.ActiveWindDriftTrigger = null;
    }
  }
}
