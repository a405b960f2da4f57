/*
 * Drives a BaseAI toward a destination Transform as a CES action, and marks the action complete
 * when that AI reports it has reached its destination. Init resolves the subject and subscribes to
 * its DestinationReached event, and Term removes that subscription. DoWork issues the first move
 * and starts a timer, and DoUpdate can resend the destination's current position on that timer.
 * Completion comes from the event handler, or from OnInterrupt, which also stops the movement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CES2ActionTaskAILocomoteToPoint : CESActionTask 
{
  public BaseAI m_otherLocomoteSubject = null;
  public Transform m_locomoteDestination = null;
  public bool m_updateLocomotion = false;
  /// <summary>
  /// Seconds between resent move orders when m_updateLocomotion is set; at 1.0 a moving destination
  /// is retargeted at most once a second.
  /// </summary>
  public float m_updateLocomoteFreq = 1.0f;
  
  private BaseAI m_theSubject = null;
  private Timer m_updateTimer = null;

  public override ActionTaskType GetTaskType() { return ActionTaskType.LocomoteToPoint; }
  public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_locomote.png"; }

  public static string GetCategorizedType()
  {
    return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" +
      CES2Action.GetTaskTypeName(ActionTaskType.LocomoteToPoint);
  }

  public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
  {
    // The ValidateCESMapping result replaces the serialized field, and only non-null targets are
    // listed as references of this action.
    m_otherLocomoteSubject = theObject.ValidateCESMapping<BaseAI>("m_otherLocomoteSubject", m_otherLocomoteSubject);
    if (m_otherLocomoteSubject)
    {
      referenceList.Add(new CESReferenceObject(m_otherLocomoteSubject.gameObject, CESObjectType.Action));
    }

    m_locomoteDestination = theObject.ValidateCESMapping<Transform>("m_locomoteDestination", m_locomoteDestination);
    if (m_locomoteDestination)
    {
      referenceList.Add(new CESReferenceObject(m_locomoteDestination.gameObject, CESObjectType.Action));
    }
  }
  
  public override void Init(CES2Action parent)
  {
    base.Init(parent);

    // The Other subject type uses the serialized AI. Any other type looks up that player and takes
    // its BaseAI component, leaving the subject null if either is missing.
    if (m_parent.m_subjectType== CESSubjectType.Other)
    {
      m_theSubject = m_otherLocomoteSubject;
    }
    else
    {
      GameObject theObj = PlayerManager.GetPlayer(m_parent.m_subjectType);
      if (theObj)
      {
        m_theSubject = theObj.GetComponent<BaseAI>();
      }
    }

    if (m_theSubject)
    {
      m_theSubject.DestinationReached += OnPointReached;
    }

    m_updateTimer = new Timer();
  }

  public override void Term()
  {
    base.Term();
    if (m_theSubject)
    {
      m_theSubject.DestinationReached -= OnPointReached;
    }
  }

  public override void DoWork()
  {
    // With no subject or no destination, no move is issued and the action is not marked complete
    // here.
    if (!m_theSubject) return;

    if (m_locomoteDestination == null)
    {
      Logging.LogError("[CES] - AILocomoteToPoint - Locomote Destination is NULL!");
      return;
    }

    DebugTools.BeginProfile("CES2ActionTaskAILocomoteToPoint.DoWork");
    m_theSubject.MoveToPointCES(m_parent.System, m_locomoteDestination.position);
    m_updateTimer.StartTiming();
    DebugTools.EndProfile();
  }

  public override void DoUpdate()
  {
    DebugTools.BeginProfile("CES2ActionTaskAILocomoteToPoint.DoUpdate");
    base.DoUpdate();

    // Restarting the timer before the move measures the resend interval from the last order, and
    // nothing is resent once the action has completed.
    if (!m_parent.ActionCompleted && m_updateLocomotion &&
      m_updateTimer.IsRunElapsed(m_updateLocomoteFreq))
    {
      m_updateTimer.StartTiming();
      m_theSubject.MoveToPointCES(m_parent.System, m_locomoteDestination.position);
    }

    DebugTools.EndProfile();
  }

  private void OnPointReached(BaseAI aiObject, DestinationArgs args)
  {
    // The event can come from other AIs or while this action is inactive, so only a reach by this
    // subject during an active, activated action completes it.
    if (m_parent.IsSystemActive && m_parent.IsActivated &&
      aiObject == m_theSubject)
    {
      m_parent.ActionCompleted = true;
    }
  }

  public override void OnInterrupt() 
  {
    m_theSubject.StopMoving();
    m_parent.ActionCompleted = true;
  }
}
