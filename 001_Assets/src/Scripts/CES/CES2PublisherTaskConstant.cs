/*
 * Publishes a fixed inspector value. It has no subject and overrides neither Init nor
 * AddReferences.
 */
using UnityEngine;

/// <summary>
/// Constant value
/// </summary>
public class CES2PublisherTaskConstant : CESPublisherTask
{
	// Sequential
	public float m_constant;
	
	#region Runtime
	public override PublisherTaskType GetTaskType()
	{
		return PublisherTaskType.Constant;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_publish_constant.png";
	}
	
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" +
			CES2Publisher.GetTaskTypeName(PublisherTaskType.Constant);
	}
	
	public override float PublishValue()
	{
		// Returned unchanged on every poll, so a Formula can use it as an offset when adding or as
		// a scale factor when multiplying.
		return m_constant;
	}
	#endregion
}
