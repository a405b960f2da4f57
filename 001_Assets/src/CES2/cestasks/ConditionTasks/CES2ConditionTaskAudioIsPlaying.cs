/*
 * Reports whether an audio item is playing by passing m_audioItemId to AudioController.IsPlaying
 * on every check. It needs no Init or scene references, and the parent's subject type plays no
 * part.
 */
using System;
using UnityEngine;

public class CES2ConditionTaskAudioIsPlaying : CESConditionTask
{
 	public string m_audioItemId = String.Empty;

	//------------------------------------------------------------
    public CES2ConditionTaskAudioIsPlaying()
        : base()
    {
    }
	
	//------------------------------------------------------------
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Audio) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.AudioIsPlaying);
	}
	//------------------------------------------------------------
	public override ConditionTaskType GetTaskType()
	{
		return ConditionTaskType.AudioIsPlaying;
	}
	
	//------------------------------------------------------------
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_condition_sound.png";
	}
	
	//------------------------------------------------------------
	public override void CheckConditions()
	{
		// The field starts as an empty string, so an unset id is passed through as is, and the
		// result for it depends entirely on AudioController.
		m_parent.ConditionSatisfied = AudioController.IsPlaying(m_audioItemId);
	}
}
