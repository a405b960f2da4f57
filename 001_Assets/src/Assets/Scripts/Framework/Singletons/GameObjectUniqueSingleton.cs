using UnityEngine;

public class GameObjectUniqueSingleton<T> : MonoBehaviour where T : Component 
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
	/// Registers t as the one instance and keeps it across level loads.
	/// Returns false when another instance is already registered; the second copy then destroys itself.
	/// </summary>
	public bool SetInstance( T t )
	{
		// A destroyed earlier instance counts as absent, so a replacement is accepted. Destroy(t)
		// removes only the component, not its GameObject.
		if ( HasInstance() && s_instance != t )
		{
			Destroy( t );
			return false;
		}

		s_instance = t;
		DontDestroyOnLoad( t.gameObject );
		return true;
	}
}
