using System;
using UnityEngine;

/// <summary>
/// Reports the collisions of its object (to CES2EventTaskDynamicCollision): who it hit.
/// </summary>
public class CollisionDetector : MonoBehaviour
{
	public Action<CollisionDetector, CollisionDetectionArgs> CollisionOccurred;

	void OnCollisionEnter(Collision collision)
	{
		if (CollisionOccurred != null)
		{
			CollisionOccurred(this, new CollisionDetectionArgs(collision.transform));
		}
	}
}
