/*
 * Spawns a copy of each entry's object and keeps it at a bone's position plus an offset every
 * frame. The copies are created in Start under a new parent inside the dynamic objects container,
 * and that parent is shown, hidden and destroyed along with this component. Rotation comes either
 * from this object's rotation, or from one Euler angle of the bone copied onto one axis of the
 * copy, with the other two axes at zero.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// One follow setup: the object to copy, the bone to track, a world-space offset, and the source
/// and destination axes for the copied angle. Follower holds the spawned copy.
/// </summary>
[Serializable]
public class FollowEntry
{
    public GameObject   m_object;
    public Transform    m_bone;
    public Vector3      m_offset;
    public bool         m_expand;

    public enum Axis
    {
        X,
        Y,
        Z
    };

    public Axis         m_sourceAxis = Axis.Y;
    public Axis         m_destAxis = Axis.Y;

    public GameObject   Follower { get; set; }
}

public class MultiObjectFollower : MonoBehaviour 
{
    public List<FollowEntry> m_entries = new List<FollowEntry>();

    public bool m_useGameObjectRotation = true;

    private Transform m_followerParent;

    public List<FollowEntry>
    Entries
    {
        get
        {
            return m_entries;
        }
    }

    private void
    Start()
    {
        // The parent is named after this object and placed in the dynamic container. The copies
        // therefore live outside this object's hierarchy and rely on OnDestroy to remove them.
        GameObject followerParent = new GameObject(gameObject.name + " Followers");
        m_followerParent = followerParent.transform;
        m_followerParent.parent = GameObjectSingleton<GamestateManager>.Instance.DynamicObjectsContainer.transform;

        for(int i=0; i<m_entries.Count; ++i)
        {
            FollowEntry entry = m_entries[i];
            
            // Entries without an object get no follower and are skipped in Update.
            if(entry.m_object != null)
            {
                entry.Follower = Instantiate(entry.m_object) as GameObject;
                entry.Follower.transform.parent = m_followerParent;
            }
        }
    }

    private void
    OnDestroy()
    {
        if(m_followerParent != null)
        {
            Destroy(m_followerParent.gameObject);
        }
    }

    private void
    OnEnable()
    {
        // The null check covers OnEnable running before Start has created the parent.
        if(m_followerParent != null)
        {
            m_followerParent.gameObject.SetActive(true);
        }
    }

    private void
    OnDisable()
    {
        if(m_followerParent != null)
        {
            m_followerParent.gameObject.SetActive(false);
        }
    }

    private void
    Update()
    {
        for(int i=0; i<m_entries.Count; ++i)
        {
            FollowEntry entry = m_entries[i];

            if(entry.Follower != null && entry.m_bone != null)
            {
                // The offset is added in world space and is not rotated by the bone.
                entry.Follower.transform.position = entry.m_bone.position + entry.m_offset;
            
                float currentAngle = 0;

                if(m_useGameObjectRotation)
                {
                    entry.Follower.transform.rotation = transform.rotation;
                }
                else
                {
                	// In this branch the bone's angle is taken. For example, source Y and
                	// destination Z with a bone yaw of 30 give the copy a rotation of (0, 0, 30).
                	switch(entry.m_sourceAxis)
                	{
                	    case FollowEntry.Axis.X:
                	    {
                	        currentAngle = m_useGameObjectRotation ? transform.rotation.eulerAngles.x : entry.m_bone.rotation.eulerAngles.x;
                	        break;
                	    }
                	    case FollowEntry.Axis.Y:
                	    {
                	        currentAngle = m_useGameObjectRotation ? transform.rotation.eulerAngles.y : entry.m_bone.rotation.eulerAngles.y;
                	        break;
                	    }
                	    case FollowEntry.Axis.Z:
                	    {
                	        currentAngle = m_useGameObjectRotation ? transform.rotation.eulerAngles.z : entry.m_bone.rotation.eulerAngles.z;
                	        break;
                	    }
                	    default:
                	        break;
                	}
                
                	Vector3 angle = Vector3.zero;
                
                	switch(entry.m_destAxis)
                	{
                	    case FollowEntry.Axis.X:
                	    {
                	        angle.x = currentAngle;
                	        break;
                	    }
                	    case FollowEntry.Axis.Y:
                	    {
                	        angle.y = currentAngle;
                	        break;
                	    }
                	    case FollowEntry.Axis.Z:
                	    {
                	        angle.z = currentAngle;
                	        break;
                	    }
                	    default:
                	        break;
                	}

                	entry.Follower.transform.rotation = Quaternion.Euler(angle);
                }
            }
        }
    }
}
