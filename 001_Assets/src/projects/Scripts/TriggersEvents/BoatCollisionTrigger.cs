using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks boat collisions; characters and transforms in m_ignoreList never enter or exit this
/// trigger.
/// </summary>
public class BoatCollisionTrigger : TriggerBase
{
    [SerializeField]
    List<Transform> m_ignoreList;

    void Reset()
    {
        m_shape = TriggerShape.Box;
        m_triggerColor = new Color(0.9F, 0.65F, 0.0F, 0.5F);
        m_trackActors = true;
    }

    protected override void Start()
    {
        base.Start();
        m_trackActors = true;
    }

    protected override void Update()
    {
        base.Update();

        // hack to make sure objects that get disabled/deactivated while in the trigger cause an exit from the trigger. 
        // OnTriggerExit doesn't get called in this case. 
        for (int i = m_actorsInside.Count - 1; i >= 0; --i)
        {
            GameObject obj = m_actorsInside[i];
            if (!obj.activeInHierarchy)
            {
                if (this.TriggerChanged != null)
                {
                    this.TriggerChanged(this, new TriggerArgs(obj.transform, false, CurrentDirection.DirForward));
                }

                m_actorsInside.Remove(obj);
            }
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        foreach (Transform t in m_ignoreList)
        {
            // Compared by exact transform, so children of an ignored transform are not ignored.
            if (t == other.transform)
                return;
        }

        if (other.GetComponent<CharacterAnimBase>() != null)
            return;

        base.OnTriggerEnter(other);
    }

    protected override void OnTriggerExit(Collider other)
    {
        foreach (Transform t in m_ignoreList)
        {
            if (t == other.transform)
                return;
        }

        if (other.GetComponent<CharacterAnimBase>() != null)
            return;

        // trigger off buoyant rock events, because we should have already triggered left back when the collision event happened.
        if (other.GetComponent<BuoyantRock>() != null)
            return;

        base.OnTriggerExit(other);
    }
}
