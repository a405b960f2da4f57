/*
 * Toggles a list of GameObjects as something passes through. Entry activates them, or deactivates
 * them when m_invert is set. Exit restores the opposite state only when m_reverseOnExit is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectTrigger : TriggerBase
{
    [SerializeField]
    private List<GameObject> m_objectList;
    [SerializeField]
    private bool m_invert = false;
    [SerializeField]
    private bool m_reverseOnExit = false;

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (m_skippedActor)
        {
            return;
        }

        // Each entry applies the same state again to every listed object. When m_reverseOnExit is
        // set, any non-skipped exit reverses it, whoever else is inside.
        foreach (GameObject go in m_objectList)
        {
            if (m_invert)
            {
                go.SetActive(false);
            }
            else
            {
                go.SetActive(true);
            }
        }

    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
        if (m_skippedActor)
        {
            return;
        }

        if (m_reverseOnExit)
        {
            foreach (GameObject go in m_objectList)
            {
                if (!m_invert)
                {
                    go.SetActive(false);
                }
                else
                {
                    go.SetActive(true);
                }
            }
        }
    }
}
