/*
 * Animates a MorphGroup value over a duration as a CES action. DoWork fixes the start value and
 * starts a timer. Each DoUpdate turns elapsed time into a scrub fraction, writes the interpolated
 * value, and completes the action once the duration has run. MapSubscriptions exposes the duration
 * and scrub fraction to the parent's publisher/subscriber network, with m_originalDuration as the
 * base value that duration updates are applied against.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CES2ActionTaskAdjustMorph : CESActionTask
{
  public MorphGroup m_morphGroup = null;
  public bool m_morphFromCurrent = false;
  public float m_morphInitialValue = 0.0f;
  public float m_morphAmount = 0.0f;
  /// <summary>
  /// When set, m_morphAmount is added to the start value; otherwise it is the absolute value the
  /// morph ends on.
  /// </summary>
  public bool m_morphIsIncrement = false;

  public float m_originalDuration = 0.0f;

  public float m_morphDuration = 1.0f;

  private Timer m_timer = null;
  private float m_initialMorphVal = 0.0f;

  public override ActionTaskType GetTaskType() { return ActionTaskType.AdjustMorph; }
  public override string GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_morph.png"; }

  public static string GetCategorizedType()
  {
    return CES2Object.GetTaskCategoryName(CESTaskCategory.Effects) + "/" +
      CES2Action.GetTaskTypeName(ActionTaskType.AdjustMorph);
  }

  public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
  {
    m_morphGroup = theObject.ValidateCESMapping<MorphGroup>("m_morphGroup", m_morphGroup);
    if (m_morphGroup)
    {
      referenceList.Add(new CESReferenceObject(m_morphGroup.gameObject, CESObjectType.Action));
    }
  }

  public override void MapSubscriptions()
  {
    m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Duration", 
      new CES2Action.SubscriptionDelegate(UpdateDuration)));
    m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2(SCRUB_PERCENTAGE_NAME,
      new CES2Action.SubscriptionDelegate(UpdateScrubPercentage)));
  }

  public void UpdateDuration(float theValue, PublisherUpdateMethod method)
  {
    // Passing m_originalDuration means published changes apply against the authored duration
    // captured in Init, not against an already adjusted one.
    m_parent.UpdateSubscriptionValue(ref m_morphDuration, m_originalDuration, theValue, method);
  }

  public void UpdateScrubPercentage(float theValue, PublisherUpdateMethod method)
  {
    m_parent.UpdateScrubPercentage(ref m_scrubPercentage, theValue, method);
    // A scrub update also stops the timer.
    StopTiming();
  }

  public override void Init(CES2Action parent)
  {
    base.Init(parent);

    m_timer = new Timer();

    // Save-off this value for use in the Publisher/Subscriber network.
    m_originalDuration = m_morphDuration;
  }

  public override void DoWork()
  {
    if (!m_morphGroup) return;

    DebugTools.BeginProfile("CES2ActionTaskAdjustMorph.DoWork");
    m_timer.StartTiming();

    m_parent.UpdateSubscriptions();

    // Either keep the group's present value as the start, or snap the group to m_morphInitialValue
    // first.
    if (m_morphFromCurrent)
    {
      m_initialMorphVal = m_morphGroup.GetValue();
    }
    else
    {
      m_initialMorphVal = m_morphInitialValue;
      m_morphGroup.SetValue(m_initialMorphVal);
    }

    DebugTools.EndProfile();
  }
  
  public override void DoUpdate()
  {
    DebugTools.BeginProfile("CES2ActionTaskAdjustMorph.DoUpdate");

    base.DoUpdate();

    // A zero or negative duration gives a fraction of 1, so the first update writes the end value.
    m_scrubPercentage = m_morphDuration > 0.0f ? m_timer.GetElapsed() / m_morphDuration : 1.0f;
    m_parent.UpdateSubscriptions();

    // Example: with a start of 0.2 and m_morphAmount 0.8, absolute mode gives a delta of 0.6, so
    // fraction 0.5 writes 0.5. In increment mode the delta is 0.8, so fraction 0.5 writes 0.6.
    float finalMorphAmount = m_morphIsIncrement ? m_morphAmount : m_morphAmount - m_initialMorphVal;
    m_morphGroup.SetValue(m_initialMorphVal +
      m_scrubPercentage * finalMorphAmount);

    if (m_timer.IsRunElapsed(m_morphDuration))
    {
      m_parent.ActionCompleted = true;
      m_timer.StopTiming();
    }

    DebugTools.EndProfile();
  }

  public void StopTiming()
  {
    m_timer.StopTiming();
  }

  public override void OnInterrupt() 
  {
    m_timer.StopTiming();
    m_parent.ActionCompleted = true;
  }

  public override bool UsesProgressBar()
  {
    // The bar shows only while the action is running and has a positive duration.
    return m_parent.IsActivated && !m_parent.ActionCompleted && m_morphDuration > 0.0f;
  }
  public override float ProgressBarPct
  {
    // Reads 0 until Init has created the timer.
    get { if (m_timer != null) { return m_timer.GetElapsedPercentage(m_morphDuration); } return 0.0f; }
  }
}
