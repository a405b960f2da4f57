/*
 * Stops a BaseAI's movement as a one-shot CES action. Init picks the subject the same way the
 * locomote task does, and DoWork stops it and completes immediately.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CES2ActionTaskAIStopLocomoting : CESActionTask 
{
  public BaseAI m_otherLocomoteSubject = null;
  private BaseAI m_theSubject = null;

  public override ActionTaskType GetTaskType() { return ActionTaskType.StopLocomoting; }
  public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_stop.png"; }

  public static string GetCategorizedType()
  {
    return CES2Object.GetTaskCategoryName(CESTaskCategory.AI) + "/" +
      CES2Action.GetTaskTypeName(ActionTaskType.StopLocomoting);
  }

  public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
  {
    m_otherLocomoteSubject = theObject.ValidateCESMapping<BaseAI>("m_otherLocomoteSubject", m_otherLocomoteSubject);
    if (m_otherLocomoteSubject)
    {
      referenceList.Add(new CESReferenceObject(m_otherLocomoteSubject.gameObject, CESObjectType.Action));
    }
  }

  public override void Init(CES2Action parent)
  {
    base.Init(parent);

    // With subject type Other the serialized field is used; otherwise the subject stays null when
    // the player or its BaseAI component is absent.
    if (m_parent.m_subjectType == CESSubjectType.Other)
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
  }

  public override void DoWork()
  {
    // Without a subject the action returns without completing.
    if (!m_theSubject) return;
    DebugTools.BeginProfile("CES2ActionTaskAIStopLocomoting.DoWork");

    m_theSubject.StopMoving();
    m_parent.ActionCompleted = true;

    DebugTools.EndProfile();
  }
}
