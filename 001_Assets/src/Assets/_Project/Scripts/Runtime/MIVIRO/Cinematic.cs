using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class Cinematic : MonoBehaviour
{
	public void Play()
	{
	}

	public void Stop()
	{
	}
};
