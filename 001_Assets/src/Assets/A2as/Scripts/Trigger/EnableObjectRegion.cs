/*
 * Trigger region that keeps a set of objects' behaviours, renderers, particles and cloth switched
 * off until something enters, and switches them off again on exit. Enable and disable decisions go
 * through a static reference count per object that every region shares. An object listed by
 * overlapping regions is therefore enabled on the first entry and disabled only when its count
 * falls to zero. Start disables the list at play time, and IsObjectActive lets other code query
 * the count.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnableObjectRegion : TriggerBase
{
    public GameObject[] m_enableWhileInRegion;

    public bool m_disableOnExit = true;
    public bool m_disableOnLoad = true;

    /// <summary>
    /// Static, so the counts are shared across all region instances. A count of 0 means no region
    /// currently holds the object.
    /// </summary>
    private static Dictionary<GameObject, int> m_objectReferenceCount = new Dictionary<GameObject, int>();

    protected override void Start()
    {
        base.Start();

        if (Application.isPlaying)
            DisableAll();
    }

    /// <summary>
    /// Objects that no region has registered report active, so only listed objects can read as
    /// inactive.
    /// </summary>
    public static bool IsObjectActive(GameObject go)
    {
        if (m_objectReferenceCount.ContainsKey(go))
            return m_objectReferenceCount[go] > 0;

        //dont have a ref for it : assume active
        return true;
    }

    private void DisableAll()
    {
        if (m_disableOnLoad)
        {
            foreach (GameObject go in m_enableWhileInRegion)
            {
                if (go != null)
                {
                    Logging.Log("Region: Initially disable " + go.name);
                    DisableComponents(go);
                    // Disabling on load sets the count to zero, so the first entry's Increment
                    // reaches 1 and enables the object.
                    m_objectReferenceCount[go] = 0;
                }
            }
        }
    }

    private void EnableAll()
    {
        Logging.Log("Enabling all components");
        foreach (GameObject go in m_enableWhileInRegion)
        {
            EnableComponents(go);
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        if (m_skippedActor)
            return;

        foreach (GameObject go in m_enableWhileInRegion)
        {
            if (go != null && Increment(go))
            {
                Logging.Log("Region: Enable Components on " + go.name);
                EnableComponents(go);
            }
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);

        if (m_skippedActor)
            return;

        // With m_disableOnExit off, counts are never decremented here, so objects stay enabled
        // after the actor leaves.
        if (m_disableOnExit)
        {
            foreach (GameObject go in m_enableWhileInRegion)
            {
                if (go != null && Decrement(go))
                {
                    Logging.Log("Region: Disable Components on " + go.name);
                    DisableComponents(go);
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when the count reaches exactly 1. With two overlapping regions: entering A
    /// gives 1 and enables the object, entering B gives 2 and does nothing, exiting A gives 1, and
    /// exiting B gives 0 and disables it.
    /// </summary>
    private bool Increment(GameObject g)
    {
        if (m_objectReferenceCount.ContainsKey(g))
            m_objectReferenceCount[g]++;
        else
            m_objectReferenceCount[g] = 1;

        //be sure to only return true the first time its incremented to one
        if (m_objectReferenceCount[g] == 1)
            return true;

        return false;
    }

    /// <summary>
    /// Unknown objects return false and are never disabled. Otherwise the count is decremented and
    /// true is returned once it is zero or below.
    /// </summary>
    private bool Decrement(GameObject g)
    {
        if (m_objectReferenceCount.ContainsKey(g))
        {
            if (--m_objectReferenceCount[g] <= 0)
                return true;
        }

        return false;
    }

    private void DisableComponents(GameObject go)
    {
        MonoBehaviour[] mBs = go.GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour b in mBs)
        {
            b.enabled = true;
        }

        MonoBehaviour[] mBsC = go.GetComponentsInChildren<MonoBehaviour>();
        foreach (MonoBehaviour b in mBsC)
        {
            b.enabled = false;
        }

        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            r.enabled = false;
        }

        // Particles are paused rather than stopped, and EnableComponents plays them again.
        ParticleSystem[] ps = go.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem p in ps)
        {
            p.Pause();
        }

        var clothComponent = go.GetComponent<InteractiveCloth>();
        if (clothComponent != null)
            clothComponent.enabled = false;
    }

    private void EnableComponents(GameObject go)
    {
        MonoBehaviour[] mBs = go.GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour b in mBs)
        {
            b.enabled = true;
        }

        MonoBehaviour[] mBsC = go.GetComponentsInChildren<MonoBehaviour>();
        foreach (MonoBehaviour b in mBsC)
        {
            b.enabled = true;
        }

        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            r.enabled = true;
        }

        ParticleSystem[] ps = go.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem p in ps)
        {
            p.Play();
        }
        GameObjectTransitionObject[] tans = go.GetComponentsInChildren<GameObjectTransitionObject>();
        foreach (GameObjectTransitionObject t in tans)
        {
            t.Reset();
        }

        var clothComponent = go.GetComponent<InteractiveCloth>();
        if (clothComponent != null)
            clothComponent.enabled = true;
    }
}
