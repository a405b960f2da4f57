using UnityEngine;

public class GameObjectSingleton<T> : MonoBehaviour where T : Component 
{
	private static T s_instance;
	
    public void SetInstance( T t )
    {
        s_instance = t;
    }
}
