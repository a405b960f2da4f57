/*
 * Drives either the scene's ambient color or one Light's color and intensity toward target values,
 * at once or over durations shaped by animation curves. DoWork saves the starting values and
 * starts a timer for each channel whose duration is positive. DoUpdate then lerps each timed
 * channel from its saved start to its target, using the curve value or a subscribed scrub
 * percentage. It marks the parent action completed once both channels report done. Subscriptions
 * registered in MapSubscriptions can override the durations and the scrub position, and
 * UpdateSubscriptions is pulled at the start of DoWork and DoUpdate so overrides land before any
 * value is read.
 */
using UnityEngine;
using System.Collections.Generic;

public class CES2ActionTaskLighting : CESActionTask
{
    /// <summary>
    /// When true, DoWork writes colors to RenderSettings.ambientLight and takes none of its
    /// intensity branches; intensity changes there happen only when this is false.
    /// </summary>
    public bool  m_useAmbientLight;
    public Light m_light; 

    /// <summary>
    /// Both timers are created in Init, so Init must run before DoWork, DoUpdate or StopTiming. A
    /// channel whose timer was never started is skipped by DoUpdate's IsTiming checks.
    /// </summary>
    private Timer m_timerColor = null;
    private Timer m_timerIntensity = null;

    /// <summary>
    /// These hold the values read at the start of a timed run and serve as the lerp start points in
    /// DoUpdate.
    /// </summary>
    private Color m_originalColor;
    private float m_originalIntensity;
    /// <summary>
    /// These are completion flags for each channel. DoWork sets both to true and clears only the
    /// ones that get a running timer, so DoUpdate's completion check waits on timed channels alone.
    /// </summary>
    private bool m_colorDone;
    private bool m_intensityDone;

    public Color                   m_lightingColor; 
    public float                   m_lightingIntensity;         
    public AnimationCurve          m_lightingColorCurve      = null;
    public AnimationCurve          m_lightingIntensityCurve  = null;
    /// <summary>
    /// A duration of zero or less applies that channel at once. Subscriptions can overwrite these
    /// values before they are read.
    /// </summary>
    public float                   m_lightingColorDuration   = 0.0f;
    public float                   m_lightingIntensityDuration = 0.0f;

    /// <summary>
    /// These are passed to UpdateSubscriptionValue as the original value for the two duration
    /// subscriptions.
    /// </summary>
    public float                   m_originalColorDuration = 0.0f;
    public float                   m_originalIntensityDuration = 0.0f;

    public override ActionTaskType GetTaskType() { return ActionTaskType.Lighting; }
    public override string     GetTaskIconPath() { return "Assets/Gizmos/CES/ces_action_bulb.png"; }
    public static string GetCategorizedType()
    {                 
        // Joins the category name and the task type name with a slash to form a categorized type
        // path.
        return (CES2Object.GetTaskCategoryName(CESTaskCategory.Effects) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.Lighting));
    }

    public override void AddReferences(CES2Object theObject, ref List<CESReferenceObject> referenceList)
    {
        // The mapped result replaces m_light, and only a non-null light is added to the reference
        // list.
        m_light = theObject.ValidateCESMapping<Light>("m_light", m_light);
        if (m_light)
        {
            referenceList.Add(new CESReferenceObject(m_light.gameObject, CESObjectType.Action));
        }
    }
    public override void MapSubscriptions()
    {
        // Each name string is the key that pairs a published value with its update callback.
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Color Duration", UpdateColorDuration));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Intensity Duration", UpdateIntensityDuration));
        m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2(CES2Action.SCRUB_PERCENTAGE_NAME, UpdateScrubPercentage));
    }
    
    public void UpdateColorDuration(float theValue, PublisherUpdateMethod method)
    { 
        m_parent.UpdateSubscriptionValue(ref m_lightingColorDuration, m_originalColorDuration, theValue, method);   
    }

    public void UpdateIntensityDuration(float theValue, PublisherUpdateMethod method)
    {
        m_parent.UpdateSubscriptionValue(ref m_lightingIntensityDuration, m_originalIntensityDuration, theValue, method);
    }

    public void UpdateScrubPercentage(float theValue, PublisherUpdateMethod method)
    {
        // Stopping both timers after the scrub update leaves the scrub percentage as the only
        // thing that can enter DoUpdate's lerp blocks.
        m_parent.UpdateScrubPercentage(ref m_scrubPercentage, theValue, method);
        StopTiming();
    }


    public override void Init(CES2Action parent)
    {
        base.Init(parent);

        m_timerColor = new Timer();
        m_timerIntensity = new Timer();
    }

    public override void DoWork()
    {  
        // With no target at all, the method returns without setting ActionCompleted.
        if (!m_useAmbientLight && (m_light==null))
            return;

        DebugTools.BeginProfile("CES2ActionTaskLighting.DoWork");

        m_colorDone     = true;
        m_intensityDone = true;

        m_parent.UpdateSubscriptions();

        // Instant path: both durations are zero or less. Ambient mode only receives the color, and
        // the action completes in this same call.
        if ((m_lightingColorDuration <= 0.0f) && (m_lightingIntensityDuration <= 0.0f))
        {
            // immediate
            if (m_useAmbientLight)
            {
                RenderSettings.ambientLight = m_lightingColor;
            }
            else if (m_light!=null)
            {
                m_light.color     = m_lightingColor;
                m_light.intensity = m_lightingIntensity;
            }
            m_parent.ActionCompleted = true;            
        }
        else
        {
            // The color is timed only when its own duration is positive; otherwise it is written
            // immediately below, while the intensity may still be timed.
            if (m_lightingColorDuration > 0.0f)
            {
                m_colorDone = false;
                if (m_useAmbientLight)
                {
                    m_originalColor = RenderSettings.ambientLight;
                }
                else if (m_light != null)
                {
                    m_originalColor = m_light.color;
                }
                m_timerColor.StartTiming();
            }
            else if (m_useAmbientLight)
            {
                RenderSettings.ambientLight = m_lightingColor;
            }
            else if (m_light != null)
            {
                m_light.color = m_lightingColor;
            }
            // Intensity is timed only for a Light, never in ambient mode.
            if (!m_useAmbientLight  && (m_lightingIntensityDuration > 0.0f) )
            {
                m_intensityDone = false;
                m_originalIntensity = m_light.intensity;
                m_timerIntensity.StartTiming();
            }
            else if (!m_useAmbientLight && (m_light != null))
            {
                m_light.intensity = m_lightingIntensity;
            }
        }

        DebugTools.EndProfile();
    }

    public void StopTiming()
    {
        m_timerColor.StopTiming();
        m_timerIntensity.StopTiming();
    }
    public override void OnInterrupt()
    {
        base.OnInterrupt();
        m_timerColor.StopTiming();
        m_timerIntensity.StopTiming();
        // Interrupting stops both timers where they are, so any partial blend stays applied, and
        // then completes the action.
        m_parent.ActionCompleted = true;
    }

    public override void DoUpdate()
    {        
        DebugTools.BeginProfile("CES2ActionTaskLighting.DoUpdate");

        base.DoUpdate();
        m_parent.UpdateSubscriptions();


        // For example, with a color duration of 2 and 0.5 elapsed, the curve is evaluated at 0.25.
        // Clamp01 keeps the curve's output within [0,1] before it is used as the blend factor.
        if (m_scrubSubscribed || m_timerColor.IsTiming())
        {
            float t = 0.0f;
            if (m_scrubSubscribed)
            {
                t = m_scrubPercentage;
            }
            else
            {
                t = m_lightingColorCurve.Evaluate(m_timerColor.GetElapsed() / m_lightingColorDuration);
            }
            Color color = Color.Lerp(m_originalColor, m_lightingColor, Mathf.Clamp01(t));

            if (m_useAmbientLight)
            {
                RenderSettings.ambientLight = color;
            }
            else if (m_light != null)
            {
                m_light.color = color;
            }

            // This check runs after the blend for the same update, so the last blend uses the
            // elapsed time of the update that ends the run.
            if (m_timerColor.IsRunElapsed(m_lightingColorDuration))
            {
                m_timerColor.StopTiming();
                m_colorDone = true;
            }

        }

        if (m_scrubSubscribed || m_timerIntensity.IsTiming())
        {
            float t = 0.0f;
            if (m_scrubSubscribed)
            {
                t = m_scrubPercentage;
            }
            else
            {
                // The intensity blend uses its own curve and duration, independent of the color
                // channel's.
                t = m_lightingIntensityCurve.Evaluate(m_timerIntensity.GetElapsed() / m_lightingIntensityDuration);
            }
            if (m_light != null)
            {
                m_light.intensity = Mathf.Lerp(m_originalIntensity, m_lightingIntensity, Mathf.Clamp01(t));
            }
                                
            if (m_timerIntensity.IsRunElapsed(m_lightingIntensityDuration))
            {
                m_timerIntensity.StopTiming();
                m_intensityDone = true;
            }

        }

        // For example, with a color duration of 0 and an intensity duration of 1.5, the color flag
        // stays true from DoWork, so completion waits only for the intensity timer.
        if (m_colorDone && m_intensityDone)
        {
            m_parent.ActionCompleted = true;
        }
        DebugTools.EndProfile();
    }

    public override bool UsesProgressBar()
    {
        // The progress bar is shown only while the action is active, not yet completed, and at
        // least one channel is timed.
        return (m_parent.IsActivated && !m_parent.ActionCompleted && ((m_lightingIntensityDuration > 0.0f) || (m_lightingColorDuration > 0.0f)));
    }
    public override float ProgressBarPct
    {
        get
        {
            // The bar follows whichever channel has the longer duration, and a tie goes to
            // intensity. For example, color 3 against intensity 2 reports the color timer's
            // percentage of 3.
            if (m_lightingColorDuration > m_lightingIntensityDuration)
            {
                if (m_timerColor != null)
                    return m_timerColor.GetElapsedPercentage(m_lightingColorDuration);
            }
            else
            {
                if (m_timerIntensity != null)
                    return m_timerIntensity.GetElapsedPercentage(m_lightingIntensityDuration);
            }
            return 0.0f;
        }
    }

}
