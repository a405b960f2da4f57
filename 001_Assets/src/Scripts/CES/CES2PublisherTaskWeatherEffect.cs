/*
 * Publishes the x component of the global wind velocity from WeatherManager, read fresh on every
 * poll with no subject or setup.
 */
using UnityEngine;

/// <summary>
/// Output the current horizontal wind velocity
/// </summary>
public class CES2PublisherTaskWeatherEffect : CESPublisherTask
{
	#region Runtime
	public override PublisherTaskType GetTaskType()
	{
		return PublisherTaskType.WeatherEffect;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_publish_weather.png";
	}

	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Effects) + "/" +
			CES2Publisher.GetTaskTypeName(PublisherTaskType.WeatherEffect);
	}

	public override float PublishValue()
	{
		// Only the x component is published; the y and z components of the wind do not affect the
		// value.
		return WeatherManager.WindVelocity.x;
	}
	#endregion
}
