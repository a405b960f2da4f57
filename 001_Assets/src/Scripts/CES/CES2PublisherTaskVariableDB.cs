/*
 * Publishes a float from the global variable database, looked up by m_varKey on every poll.
 */
using UnityEngine;

/// <summary>
/// Value from the variable database
/// </summary>
public class CES2PublisherTaskVariableDB : CESPublisherTask
{
	// Sequential
	public string m_varKey;
	
	#region Runtime
	public override PublisherTaskType GetTaskType()
	{
		return PublisherTaskType.VariableDB;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_publish_tempvar.png";
	}
	
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" +
			CES2Publisher.GetTaskTypeName(PublisherTaskType.VariableDB);
	}
	
	public override float PublishValue()
	{
		// The database is acquired on each poll rather than in Init, so it may become available
		// later. A failed acquire logs an error on every poll and publishes 0.
		VariableDatabase varDB = Game.Acquire<VariableDatabase>();
		if (varDB == null)
		{
			Logging.LogError("CES2PublisherTaskVariableDB: failed to acquire varDB!");
			return 0;
		}
		
		return varDB.GetFloatValue(m_varKey);
	}
	#endregion
}
