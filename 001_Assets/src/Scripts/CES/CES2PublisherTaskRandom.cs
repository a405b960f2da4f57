/*
 * Publishes a new random value on every poll, with no subject and no setup.
 */
using System;
using UnityEngine;

/// <summary>
/// Random number generator
/// </summary>
public class CES2PublisherTaskRandom : CESPublisherTask
{
	#region Runtime
	public override PublisherTaskType GetTaskType()
	{
		return PublisherTaskType.Random;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_publish_random.png";
	}
	
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" +
			CES2Publisher.GetTaskTypeName(PublisherTaskType.Random);
	}
	
	public override float PublishValue()
	{
		// Fully qualified because both System and UnityEngine declare Random. The result lies
		// between 0 and 1 inclusive.
		return UnityEngine.Random.value;
	}
	#endregion
}
