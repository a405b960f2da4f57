using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A current under the water that carries objects along its path. Its UnderwaterCurrentTriggers attract the
/// UnderwaterCurrentFollowers that come near, and its exit triggers release them.
/// </summary>
public class UnderwaterCurrent : MonoBehaviour
{
	public PathGuide m_path;			// the course of the current
	public bool m_reverse = false;		// flows from the end of the path to its start
	public float m_speed = 0.0f;		// units per second along the path; the game's underwater current speed when 0

	private List<UnderwaterCurrentFollower> m_followers = new List<UnderwaterCurrentFollower>();

	public float Speed
	{
		get
		{
			if (m_speed > 0.0f || !GamestateManager.HasInstance())
			{
				return m_speed;
			}

			return GamestateManager.Instance.m_underwaterCurrentSpeed;
		}
	}

	public void AttractObject(UnderwaterCurrentFollower follower)
	{
		if (follower == null || follower.Current == this || m_path == null)
		{
			return;
		}

		if (follower.Current != null)
		{
			follower.Current.ReleaseObject(follower);
		}

		m_followers.Add(follower);
		follower.FollowCurrent(this);
	}

	public void ReleaseObject(UnderwaterCurrentFollower follower)
	{
		if (!m_followers.Remove(follower))
		{
			return;
		}

		follower.LeaveCurrent();
	}

	void OnDisable()
	{
		for (int i = m_followers.Count - 1; i >= 0; --i)
		{
			if (m_followers[i] != null)
			{
				m_followers[i].LeaveCurrent();
			}
		}

		m_followers.Clear();
	}
}
