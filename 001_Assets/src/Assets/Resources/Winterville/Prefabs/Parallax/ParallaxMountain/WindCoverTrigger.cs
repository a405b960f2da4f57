/*
 * Marks a box-shaped zone where characters can shelter from wind. While a character stays inside,
 * its animation component is handed this trigger's cover point and flagged as in cover; both are
 * cleared when the character exits.
 */
using UnityEngine;

public class WindCoverTrigger : TriggerBase
{
  public Transform m_coverPosition;
  public float m_recoveryPerSecond;
  public bool m_stopEnduranceDrain;

  // Use this for initialization
  protected override void Start ()
  {
    base.Start();
	}

  /// <summary>
  /// Creates a "CoverPos" child at the trigger's own origin and stores it as the cover point, so
  /// designers can move it afterwards.
  /// </summary>
  public override void SetupNewTrigger()
  {
    base.SetupNewTrigger();

    //Add the cover position child node.

    GameObject newChild = new GameObject("CoverPos");
    newChild.transform.parent = this.transform;
    newChild.transform.localPosition = Vector3.zero;
    m_coverPosition = newChild.transform;
  }

  /// <summary>
  /// Unity calls Reset when the component is added or reset in the editor, which seeds these
  /// defaults.
  /// </summary>
  private void Reset()
  {
    m_shape = TriggerShape.Box;
    m_triggerColor = new Color(0.1f, 0.3f, 0.7f, 0.4f);
    m_trackActors = true;
  }

  /// <summary>
  /// Runs every frame while inside, so the actor's cover fields are rewritten continuously rather
  /// than once on entry.
  /// </summary>
  protected override void OnTriggerStay(Collider other)
  {
    base.OnTriggerStay(other);

    if(m_skippedActor)
      return;

    CharacterAnimBase actorAnim = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
    if(actorAnim)
    {
      actorAnim.WindCoverPosition = m_coverPosition;
      actorAnim.InWindCoverTrigger = true;
    }
  }

  protected override void OnTriggerExit(Collider other)
  {
    base.OnTriggerExit(other);

    if(m_skippedActor)
      return;

    CharacterAnimBase actorAnim = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
    if(actorAnim)
    {
      actorAnim.WindCoverPosition = null;
      actorAnim.InWindCoverTrigger = false;
    }
  }
}
