using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class Cinematic : MonoBehaviour
{
	public void Play()
	{
		Animation anim = GetComponent<Animation>();
		if (anim != null)
		{
			anim.Play();
		}

		CinematicTimelineObject timeline = GetComponent<CinematicTimelineObject>();
		if (timeline != null)
		{
			timeline.Activate();
		}
	}

	public void Stop()
	{
		Animation anim = GetComponent<Animation>();
		if (anim != null)
		{
			anim.Stop();
		}

		CinematicTimelineObject timeline = GetComponent<CinematicTimelineObject>();
		if (timeline != null)
		{
			timeline.Deactivate();
		}
	}
};
