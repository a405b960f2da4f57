/*
 * Accumulates damage from a character's weight while it stands in the trigger and reports progress
 * to a target object. Each frame's weight times delta time adds to a running total. Each whole
 * multiple of the interval crossed sends an interval message and sets an animation flag on the
 * actors inside. The last state, or any weight at the upper threshold, sends completion, after
 * which the trigger stops reacting until Start runs again.
 */
using UnityEngine;

public class WeightDamageTrigger : TriggerBase
{
  public GameObject m_targetObject;
  public float m_minThreshold = 0.75f;
  public float m_maxThreshold = 1.25f;
  public float m_damageInterval = 1.0f;

  public int m_damageStates = 3;
  public string m_actorIntervalAnimFlag;
  public string m_actorCompleteAnimFlag;

  public bool m_hasCompletionState = true;
  public bool m_propagateUpwards = true;

  /// <summary>
  /// One-based count of the next interval boundary to cross; the messages send it minus one as a
  /// zero-based index.
  /// </summary>
  private int m_currentInterval = 1;

  private float m_curDamageLevel;
  private bool m_completed;
  
  // Use this for initialization
  protected override void Start ()
  {
    base.Start();

    m_completed = false;
    m_curDamageLevel = 0;
    m_currentInterval = 1;
	}

  private void Reset()
  {
    m_shape = TriggerShape.Box;
    m_triggerColor = new Color(1.0f, 0.8f, 0.3f, 0.4f);
  }

  protected override void OnTriggerStay(Collider other)
  {
    base.OnTriggerStay(other);

    if(m_completed)
      return;

    if(m_skippedActor)
      return;

    CharacterAnimBase actorAnim = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();
    if(actorAnim)
    {
      // Below the minimum nothing accumulates, but damage already gathered is kept, not decayed.
      if(actorAnim.CurrentWeight < m_minThreshold)
        return;
      else if(actorAnim.CurrentWeight >= m_maxThreshold)
      {
        SetActorAnimationFlag(m_actorCompleteAnimFlag);
        m_targetObject.SendMessage("OnWeightDamageComplete");

        m_completed = true;
      }
      else
      {
        // Example with weight 1.0 and an interval of 1.0: the total passes 1 after about one
        // second and sends index 0. It passes 2 and sends index 1. Passing 3 with three states
        // completes. At most one boundary fires per frame.
        m_curDamageLevel += actorAnim.CurrentWeight * Time.deltaTime;
        if(m_curDamageLevel > m_damageInterval * m_currentInterval)
        {
          if(m_currentInterval >= m_damageStates)
          {
            if(m_hasCompletionState)
            {
              SetActorAnimationFlag(m_actorCompleteAnimFlag);
              m_targetObject.SendMessage("OnWeightDamageComplete");
            }
            else
            {
              SetActorAnimationFlag(m_actorIntervalAnimFlag);
              m_targetObject.SendMessage("OnWeightDamageInterval", m_currentInterval - 1);
            }

            m_completed = true;
          }
          else
          {
            SetActorAnimationFlag(m_actorIntervalAnimFlag);
            m_targetObject.SendMessage("OnWeightDamageInterval", m_currentInterval - 1);
          }

          m_currentInterval++;
        }
      }
    }
  }

  /// <summary>
  /// Sets the flag on every actor inside that has an animation component, then repeats on a parent
  /// WeightDamageTrigger. That parent's own propagate setting decides whether the chain goes
  /// further.
  /// </summary>
  public void SetActorAnimationFlag(string flag)
  {
    // With no actors inside, nothing is flagged and nothing propagates upward either.
    if(LocalActorsInsideCount == 0)
      return;

    foreach(GameObject m_trigActor in m_actorsInside)
    {
      CharacterAnimBase m_actorAnim = m_trigActor.GetComponent<CharacterAnimBase>();
      if(m_actorAnim != null)
      {
        // An empty flag name is skipped per actor, but propagation to the parent still happens.
        if(flag.Length > 0)
        {
          m_actorAnim.SetAnimFlag(flag, true);
        }
      }
    }

    if(m_propagateUpwards)
    {
      if(transform.parent != null)
      {
        WeightDamageTrigger parentTrigger = transform.parent.GetComponent<WeightDamageTrigger>();
        if(parentTrigger)
        {
          parentTrigger.SetActorAnimationFlag(flag);
        }
      }
    }
  }
}
