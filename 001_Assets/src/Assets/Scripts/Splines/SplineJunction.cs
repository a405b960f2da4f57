/*
 * Switches path guides onto different splines while a chosen actor stays inside this trigger. Each
 * TargetStruct names the actor, resolved lazily to a transform, and the junction targets to
 * rewire. Update latches up and down presses from the master input device, and FixedUpdate clears
 * them only after a physics step has seen them. OnTriggerStay then picks a spline for each
 * junction target from those presses and the actor's facing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SplineJunction : MonoBehaviour
{
    [System.Serializable]
    public class JunctionTarget
    {
        public PathGuide splineHandle;
        public BezierCurve leftSpline;
        public BezierCurve rightSpline;
        public BezierCurve topSpline;
        public BezierCurve bottomSpline;
    }

    [System.Serializable]
    public class TargetStruct
    {        
        public ActorType m_triggerActorType;
        public Transform m_otherTriggerTarget;      // the player that's going to trigger this        
        public List<JunctionTarget> junctionTargets;

        /// <summary>
        /// Filled in by SetTriggerTargets and kept once set, so later passes skip this entry.
        /// </summary>
        private Transform m_triggerTarget;

        public Transform TriggerTarget { get { return m_triggerTarget; } set { m_triggerTarget = value; } }
    }

    [SerializeField]
    private List<TargetStruct> targetList;

    private bool m_upPressed = false;
    private bool m_downPressed = false;
    private bool m_inputSeenByPhysics = false;

    /// <summary>
    /// A press latched in Update clears the seen flag, so the next physics step keeps the press and
    /// only the step after that resets both flags; this lets OnTriggerStay, which runs in the
    /// physics step, see the press.
    /// </summary>
    void FixedUpdate()
    {
        if (m_inputSeenByPhysics)
        {
            m_upPressed = false;
            m_downPressed = false;
        }
        m_inputSeenByPhysics = true;
    }

    void Update()
    {
        InputDevice inputDevice = InputSystem.MasterInputDevice;
        if (inputDevice == null)
        {
            return;
        }

        // Up counts from the UI_UP button or from a fresh vertical action whose snapped value is
        // exactly 1; the down check below mirrors this with -1.
        if (InputSystem.GetButtonDown("UI_UP", false) || (inputDevice.GetActionDown(InputAction.Action.Vertical) && inputDevice.GetSnappedActionValue(InputAction.Action.Vertical) == 1))
        {
            m_upPressed = true;
            m_inputSeenByPhysics = false;
        }

        if (InputSystem.GetButtonDown("UI_DOWN", false) || (inputDevice.GetActionDown(InputAction.Action.Vertical) && inputDevice.GetSnappedActionValue(InputAction.Action.Vertical) == -1))
        {
            m_downPressed = true;
            m_inputSeenByPhysics = false;
        }
    }

    void SetTriggerTargets()
    {
        if(targetList.Count < 1)
        {
            return;
        }
        
        foreach(TargetStruct t in targetList)
        {
            if(t.TriggerTarget != null)
            {
                continue;
            }
            // Other uses the transform assigned in the inspector; every other type asks
            // PlayerManager and stays unresolved while no such player exists.
            if(t.m_triggerActorType == ActorType.Other)
            {
                // Other is a special case: it will ostensibly contain a prefab with a player in it, which we need when we switch from idle to engaged.

                t.TriggerTarget = t.m_otherTriggerTarget;
            }
            else
            {
                GameObject player = PlayerManager.GetPlayer(t.m_triggerActorType);
                        
                // If there's a player, this switch applies to them; otherwise no point worrying about it.
                if (player)
                {
                    t.TriggerTarget = player.transform;
                }
            }   
        }

    }

    void OnTriggerStay(Collider other)
    {
        SetTriggerTargets();
        
        if (targetList.Count < 1)
        {
            return;
        }
        
        foreach(TargetStruct ts in targetList)
        {
            if(ts.TriggerTarget == null)
            {
                continue;
            }  
            else if(ts.TriggerTarget == other.transform)
            {
                // Facing along +x gives dir 1, facing along -x gives -1, and facing straight along
                // z gives 0, which leaves the current spline unchanged.
                float dir = Vector3.Dot(other.transform.forward, Vector3.right);
                foreach (JunctionTarget t in ts.junctionTargets)
                {
                    if (t.splineHandle == null)
                    {
                        continue;
                    }

                    // Targets with neither side spline are skipped entirely, so their top and
                    // bottom splines are never used.
                    if (t.leftSpline == null && t.rightSpline == null)
                    {
                        continue;
                    }
                   
                    if (t.topSpline != null && m_upPressed)
                    {
                        t.splineHandle.SetSpline(t.topSpline);
                    }
                    else if (t.bottomSpline != null && m_downPressed)
                    {
                        t.splineHandle.SetSpline(t.bottomSpline);
                    }
                    else if (t.leftSpline == t.rightSpline)
                    {
                        // Reached only when at least one side is set, so equal sides mean one
                        // shared non-null curve, chosen whatever the facing.
                        t.splineHandle.SetSpline(t.leftSpline);
                    }
                    else if (dir > 0)
                    {
                        if (t.rightSpline == null)
                        {
                            continue;
                        }
                        t.splineHandle.SetSpline(t.rightSpline);
                    }
                    else if (dir == 0)
                    {
                        continue;
                    }
                    else
                    {
                        if (t.leftSpline == null)
                        {
                            continue;
                        }
                        t.splineHandle.SetSpline(t.leftSpline);
                    }
                    
                }
            }
        }
    }
    
    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "icons_splineJunction.tga", false);
    }
}
