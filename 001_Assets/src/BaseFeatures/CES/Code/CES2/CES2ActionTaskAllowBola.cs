/*
 * Sets whether the girl player can use the bola, and completes the action once the flag is
 * written.
 */
using System;
using UnityEngine;

[Serializable]
public class CES2ActionTaskAllowBola : CESActionTask 
{
  public bool m_allowBola = true;

  private GirlAnimController m_theSubject = null;

  public override ActionTaskType GetTaskType() { return ActionTaskType.AllowBola; }
  public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_allow_bola.png"; }

  public static string GetCategorizedType()
  {
    return CES2Object.GetTaskCategoryName(CESTaskCategory.Gameplay) + "/" +
      CES2Action.GetTaskTypeName(ActionTaskType.AllowBola);
  }

  public override void Init(CES2Action parent)
  {
    base.Init(parent);

    // The subject is always the Girl player, whatever subject type the parent action has.
    GameObject theObj = PlayerManager.GetPlayer(ActorType.Girl);
    if (theObj)
    {
      m_theSubject = theObj.GetComponent<GirlAnimController>();
    }
  }

  public override void DoWork()
  {
    DebugTools.BeginProfile("CES2ActionTaskAllowBola.DoWork");
    // If Init found no GirlAnimController, the flag is not set and the action stays incomplete.
    if (m_theSubject != null)
    {
      m_theSubject.CanBola = m_allowBola;
      m_parent.ActionCompleted = true;
    }
    DebugTools.EndProfile();
  }
}
