/*
 * Orders GameObjects by squared distance from a chosen actor, nearest first, so List.Sort puts the
 * closest object at index 0. CompareActor must be set before sorting, because each comparison
 * reads it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// closest object - implements comparison.
/// </summary>
public class ClosestObj : System.Collections.Generic.Comparer<GameObject>
{
    private GameObject m_compareActor;

	public ClosestObj()
	{
		
	}

    public GameObject CompareActor
    {
        set { m_compareActor = value; }
    }

    public override int Compare(GameObject a, GameObject b)
    {
        Vector3 actorPos;

        // With an ActorController, the reference point is its transform position plus its center;
        // without one, it is the actor's own position.
        ActorController charCtrl = m_compareActor.GetComponent<ActorController>();
        if (charCtrl)
        {
            actorPos = charCtrl.transform.position + charCtrl.center;
        }
        else
        {
            actorPos = m_compareActor.transform.position;
        }

        float aSqDist = (a.transform.position - actorPos).sqrMagnitude;
        float bSqDist = (b.transform.position - actorPos).sqrMagnitude;
        
        
        // equal distance?
        if (Mathf.Approximately(aSqDist, bSqDist))
        {
            return 0;
        }
        
        // is b closer?
        if (aSqDist > bSqDist)
        {
            return 1;
        }
        
        // is a closer?
        if (aSqDist < bSqDist)
        {
            return -1;
        }

        // Reached only when neither comparison holds, for example when a distance is NaN.
        return 0;
    }
}
