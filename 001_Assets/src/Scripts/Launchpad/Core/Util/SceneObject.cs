using UnityEngine;

/// <summary>
/// Helpers on scene hierarchies
/// </summary>
public static class SceneObject
{
	/// <summary>
	/// Puts destination and every child of it in the pose of the same-named transform of source
	/// (e.g. a ragdoll takes the pose of the character it replaces)
	/// </summary>
	public static void CopyPositionsAndRotations(GameObject source, GameObject destination)
	{
		CopyPositionsAndRotations(source.transform, destination.transform);
	}

	private static void CopyPositionsAndRotations(Transform source, Transform destination)
	{
		destination.position = source.position;
		destination.rotation = source.rotation;

		for (int i = 0; i < source.childCount; i++)
		{
			Transform sourceChild = source.GetChild(i);
			Transform destinationChild = destination.Find(sourceChild.name);
			if (destinationChild != null)
			{
				CopyPositionsAndRotations(sourceChild, destinationChild);
			}
		}
	}
}
