using UnityEngine;
using System.Collections.Generic;


//---------------------------------
// a target is the thing that this obj moves to
//---------------------------------
public class Targetable : MonoBehaviour
{
	public Transform           m_target;
	public TargetMotionType    m_motionType;
	public bool                m_useCollisionVolume;
	public List<Transform>     m_secondaryTargets = new List<Transform>();

	
	// Use this for initialization
	void Start() 
	{
		TargetManager   tgtMan = Game.Acquire<TargetManager>();

		// register self by default
    	if (tgtMan != null && !m_useCollisionVolume)
    		tgtMan.RegisterTarget(this);
	}
	
	//------------------------------
	// get the position of this tgt's transform or ours if we have none
	//------------------------------
	public Vector3 TargetPosition
	{
		get	
		{
           // Falls back to this object's own position when no target transform is set.
           if (m_target == null)
        		return transform.position;
       		else
	       		return m_target.position;
		}
	}

    //------------------------------
    // range check. could be a more generic distance method
    //------------------------------
    public bool IsInRangeOfObject(Transform obj, float range, bool useSecondary = false)
    {
        Vector3 v = TargetPosition - obj.position;
        // Range checks ignore z and compare squared distances. The range is exclusive.
        v.z = 0;

        if (v.sqrMagnitude < range.Square())
        {
            return true;
        }

        // Secondary targets are checked only on request, and null entries are skipped.
        if (useSecondary)
        {
            foreach (Transform t in m_secondaryTargets)
            {
                if (t != null)
                {
                    Vector3 vSec = t.position - obj.position;
                    vSec.z = 0;

                    if (vSec.sqrMagnitude < range.Square())
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
	
	//------------------------------
	// return a transform
	//------------------------------
	public Transform TargetTransform
	{
		get	
		{
           if (m_target == null)
        		return transform;
       		else
	       		return m_target;
		}
	}
	
	
	//------------------------------
	// remove my actor controller or rigidbody for loading perf reasons
	//------------------------------
	public void RemoveRigidBody()
	{		
		ActorController   actorCtrl = GetComponent<ActorController>();
		
		// Removes the ActorController if one exists, otherwise the rigidbody, never both.
		if (actorCtrl)
			Destroy(actorCtrl);
		else
			Destroy(rigidbody);
	}
}
