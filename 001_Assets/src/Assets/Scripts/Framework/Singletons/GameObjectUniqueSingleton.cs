using UnityEngine;

public class GameObjectUniqueSingleton<T> : MonoBehaviour where T : Component 
{
	private static T s_instance;
}
