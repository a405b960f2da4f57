/*
 * Sets an audio category's ducking level through AudioController, either at once or as a linear
 * fade over a transition period. DoWork asserts that the category exists. It then either applies
 * the level and completes, or records the current ducking in a DuckingFader whose timer starts
 * immediately. DoUpdate interpolates from that recorded value to the destination each frame, and
 * once the period has elapsed it applies the destination exactly and completes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CES2ActionTaskSetAudioCategoryDucking : CESActionTask
{
    public string m_audioCategoryId = string.Empty;
    public float m_ducking = 0.0f;
    public float m_transitionPeriod = 0.0f;

    /// <summary>
    /// Range limits exposed as constants; nothing in this class clamps m_transitionPeriod or
    /// m_ducking to them.
    /// </summary>
    public const float s_transitionPeriodRangeMin = 0.0f;
    public const float s_transitionPeriodRangeMax = 10.0f;

    public const float s_duckingRangeMin = 0.0f;
    public const float s_duckingRangeMax = 1.0f;

    /// <summary>
    /// Holds one fade's category, endpoints, period and timer; the constructor starts the timer, so
    /// the fade begins at the moment DoWork creates it.
    /// </summary>
    private struct DuckingFader
    {
        public DuckingFader(string audioCategoryId, float sourceDucking, float destinationDucking, float period)
        {
            this.AudioCategoryId = audioCategoryId;
            this.SourceDucking = sourceDucking;
            this.DestinationDucking = destinationDucking;
            this.Period = period;
            this.Timer = new Timer();
            this.Timer.StartTiming();
        }        

        public string AudioCategoryId { get; set; }
        public float SourceDucking { get; set; }
        public float DestinationDucking { get; set; }
        public float Period { get; set; }
        public Timer Timer { get; set; }
    }

    /// <summary>
    /// Holds its default value, with a null Timer, until DoWork creates a fade.
    /// </summary>
    private DuckingFader m_duckingFader;
    
    public override ActionTaskType GetTaskType()
    {
        return ActionTaskType.SetAudioCategoryDucking;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_action_setaudiobusvolume.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Audio) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.SetAudioCategoryDucking);
    }

	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskSetAudioCategoryDucking.DoWork");

        DebugTools.Assert(AudioController.GetCategory(m_audioCategoryId) != null,
                        "CES2ActionTaskSetAudioCategoryDucking.DoWork - no AudioCategory with AudioCategoryId[" + m_audioCategoryId + "] was found!");
        
        // A zero or negative period applies the level in one step.
        if (m_transitionPeriod <= 0.0f)
        {
	        AudioController.SetCategoryDucking(m_audioCategoryId, m_ducking);
            m_parent.ActionCompleted = true;
        }
        else
        {
            m_duckingFader = new DuckingFader(m_audioCategoryId, AudioController.GetCategoryDucking(m_audioCategoryId), m_ducking, m_transitionPeriod);
        }
		
		DebugTools.EndProfile();
	}  

	public override void DoUpdate()
	{
        DebugTools.BeginProfile("CES2ActionTaskSetAudioCategoryDucking.DoUpdate");

        base.DoUpdate();

        if (!m_duckingFader.Timer.HasElapsed(m_duckingFader.Period))
        {
            // Linear blend by elapsed fraction. For example, source 0.2, destination 1.0 and 25%
            // elapsed give 0.4.
            float ducking = m_duckingFader.SourceDucking + (m_duckingFader.Timer.GetElapsedPercentage(m_duckingFader.Period)
                                                            * (m_duckingFader.DestinationDucking - m_duckingFader.SourceDucking));

            AudioController.SetCategoryDucking(m_duckingFader.AudioCategoryId, ducking);
        }
        else
        {
            // Writing the destination itself ensures the fade ends exactly on the target, not on
            // the last partial step.
            AudioController.SetCategoryDucking(m_duckingFader.AudioCategoryId, m_duckingFader.DestinationDucking);
            m_parent.ActionCompleted = true;
        }

        DebugTools.EndProfile();
    }
}
