using UnityEngine;

public class GameObjectSingleton<T> : MonoBehaviour where T : Component 
{
	private static T s_instance;

	public static T Instance
	{
		get
		{
			// a destroyed instance compares equal to null: forget it
			if (s_instance == null)
				s_instance = null;
			return s_instance;
		}
	}

	public static bool HasInstance()
	{
		return Instance != null;
	}
	
    /// <summary>
    /// Replaces any registered instance unconditionally; nothing is destroyed or kept across loads.
    /// </summary>
    public void SetInstance( T t )
    {
        s_instance = t;
    }
}
