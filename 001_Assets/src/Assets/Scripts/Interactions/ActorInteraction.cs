/*
 * Chooses and starts the actor's interactions with nearby interactive objects, kept in a list
 * through Add/RemoveTriggeringObject. A new interact press, or a held press reported through
 * UpdateTriggeringObject, runs BeginInteraction. BeginInteraction stores the nearest object that
 * passes CanInteract as pending and raises the interact-usage flag. Once the input proxy grants
 * that usage, a later Update passes the pending object to DoInteraction, which enables the
 * behavior matching the trigger's interaction type; EndInteraction disables it so new interactions
 * can begin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ash;

public class ActorInteraction : MonoBehaviour
{
    private List<GameObject> m_activeInteractiveObjs;
    private List<InteractiveBehavior> m_behaviors;
    private InteractiveBehavior m_activeBehavior;

    private CharacterAnimBase m_animCtrl;
    private ActorController m_charCtrl;

    private GameObject m_currentInteractiveObj;
    private GameObject m_pendingInteractiveObj;
    private GameObject m_interactionTransform;

    private void Start()
    {
        m_animCtrl = GetComponent<CharacterAnimBase>();
        m_charCtrl = GetComponent<ActorController>();

        m_activeInteractiveObjs = new List<GameObject>();

        // Order matters: the trigger's interaction type cast to int indexes this list, so each Add
        // must sit at its enum value's position. Missing components leave null slots, which the
        // code treats as no behavior.
        m_behaviors = new List<InteractiveBehavior>();
        m_behaviors.Add(GetComponent<ActivateBehavior>());
        m_behaviors.Add(GetComponent<PushPullBehavior>());
        m_behaviors.Add(GetComponent<LiftCarryBehavior>());
        m_behaviors.Add(GetComponent<ScrubbedAnimBehavior>());
        m_behaviors.Add(GetComponent<CollectibleBehavior>());
        m_behaviors.Add(GetComponent<DigBehavior>());
        m_behaviors.Add(GetComponent<ConsumableBehavior>());
        m_behaviors.Add(GetComponent<WindGrabBehavior>());
    }

    private void Update()
    {
        if (m_animCtrl == null)
        {
            return;
        }
        
        if (m_animCtrl.InputProxy == null)
        {
            return;
        }
        
        // The grant is checked before the usage flag is cleared below. BeginInteraction raises the
        // flag after that clear, so it stays up until the next frame's check.
        if (m_animCtrl.InputProxy.IsInteractGranted(InteractUsage.Interaction) && m_pendingInteractiveObj != null)
        {
            DoInteraction (m_pendingInteractiveObj);
        }
        
		m_animCtrl.SetInteractUsage(InteractUsage.Interaction, false);

        // m_activeBehavior gates new presses, so nothing new starts until EndInteraction clears
        // it.
        if (!m_activeBehavior && m_animCtrl.InputProxy != null && m_animCtrl.InputProxy.IsInteractRequested())
        {
            BeginInteraction(false);
        }
    }

    public void ClearPendingInteraction()
    {
        m_pendingInteractiveObj = null;
    }

    private void BeginInteraction(bool onButtonHold)
    {
        // Cleared first so that a rejected attempt leaves nothing pending for Update to start.
        m_pendingInteractiveObj = null;

        if (m_animCtrl == null || !m_animCtrl.IsInteractible )
        {
            return;
        }

        if (NumInteractiveObjects > 0)
        {
            List<GameObject> validObjs = new List<GameObject>();

            for (int i = 0; i < NumInteractiveObjects; i++)
            {
                GameObject obj = m_activeInteractiveObjs[i];
                if (obj == null)
                {
                    continue;
                }

                // determine correct action based on object state and what is being pressed
                InteractionTrigger trigger = obj.GetComponentInChildren<InteractionTrigger>();

                if (CanInteract(trigger))
                {
                    validObjs.Add(obj);
                }
            }

            // ClosestObj sorts by ascending squared distance from this actor, so index 0 is the
            // nearest valid object.
            if (validObjs.Count > 0)
            {
                ClosestObj comparer = new ClosestObj();

                comparer.CompareActor = gameObject;
                validObjs.Sort(comparer);
                InteractiveBehavior behavior = validObjs[0].GetComponent<InteractiveBehavior>();

                // An attempt started by holding the button is dropped when the nearest object's
                // own InteractiveBehavior doesn't allow hold initiation; pending stays null.
                if (behavior != null && onButtonHold && !behavior.m_buttonHoldCanInitiate)
                {
                    return;
                }

                m_pendingInteractiveObj = validObjs[0];
                m_animCtrl.SetInteractUsage(InteractUsage.Interaction, true);

                if (validObjs.Count > 1)
                {
                    Logging.LogWarning("Warning: Actor " + gameObject.name + " is in interact range of more than one object.");
                }
            }
        }
    }

    public bool CanInteract(InteractionTrigger trigger)
    {
        if (trigger == null 
            || m_animCtrl.DoingTurn 
            || m_animCtrl.IsInLedgeStates()
            || m_animCtrl.IsLedgeBrinking
            || m_animCtrl.IsJumping
            || m_animCtrl.IsFalling)
        {
            return false;
        }

        Vector3 interactPoint = trigger.GetInteractiveCenterPoint();
        Vector3 dirToObj = interactPoint - ((m_charCtrl != null) ? m_charCtrl.CapsuleCenterPoint : transform.position);
        BoxCollider col = trigger.gameObject.GetComponent<BoxCollider>();

        if (col)
        {
            // Squared lengths are compared. The limit is the squared diagonal of the box scaled by
            // lossyScale: size (1,1,1) at scale 2 gives 12, so the center must be within about
            // 3.46 units.
            float minDist = dirToObj.sqrMagnitude;
            Vector3 scaledSize = Vector3.Scale(col.size, trigger.transform.lossyScale);

            if (minDist > scaledSize.sqrMagnitude)
            {
                return false;
            }
        }

        Vector3 localDir = interactPoint - transform.position;

        // Rejects interaction points that lie lower than the actor's pivot.
        if (localDir.y < 0.0f)
        {
            return false;
        }

        float angleRatio = Vector3.Dot(dirToObj.normalized, transform.forward);

        // When close interaction is allowed, only points with a cosine of 0 or less (beside or
        // behind the actor) are rejected. Otherwise any cosine of 0.3 or less, about 72.5 degrees
        // or more off forward, is rejected.
        if (trigger.m_facingRequired && (angleRatio <= 0 || !trigger.m_allowInteractWhenClose) && angleRatio <= 0.3f)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Both parameters are ignored; the method only caches a scene LookAheadPoint's GameObject the
    /// first time one is found.
    /// </summary>
    [System.ObsoleteAttribute("Use Look At Points instead")]
    /// <summary>
    /// Finds the look at point.
    /// </summary>
    /// <param name="character">Character.</param>
    /// <param name="target">Target.</param>
    public void SetNewInteractionPoint(GameObject character, Vector3 target)
    {
        if (m_interactionTransform == null)
        {
            LookAheadPoint lookAtPoint = FindObjectOfType(typeof(LookAheadPoint)) as LookAheadPoint;
            if (lookAtPoint != null)
            {
                m_interactionTransform = lookAtPoint.gameObject;
            }
        }
    }

    public void EndInteraction()
    {
        m_currentInteractiveObj = null;

        // Disabling and clearing the behavior reopens the new-press path in Update and the hold
        // path in UpdateTriggeringObject.
        if (m_activeBehavior != null)
        {
            m_activeBehavior.enabled = false;
            m_activeBehavior = null;
        }
    }

    public int NumInteractiveObjects
    {
        get { return (m_activeInteractiveObjs == null) ? 0 : m_activeInteractiveObjs.Count; }
    }

    public GameObject CurrentInteractiveObject
    {
        get { return m_currentInteractiveObj; }
    }

    /// <summary>
    /// Null objects and duplicates are ignored, and so is every object added before Start creates
    /// the list.
    /// </summary>
    public void AddTriggeringObject(GameObject triggerObj)
    {
        // not contained?  add it.
        if (m_activeInteractiveObjs != null
            && triggerObj != null
            && m_activeInteractiveObjs.IndexOf(triggerObj) < 0)
        {
            m_activeInteractiveObjs.Add(triggerObj);
        }
    }

    /// <summary>
    /// triggerObj isn't used; the trigger alone decides. This is the hold path: it starts an
    /// attempt only when nothing is current or active, the trigger's behavior isn't already
    /// enabled, CanInteract passes and interact is held.
    /// </summary>
    public void UpdateTriggeringObject(GameObject triggerObj, InteractionTrigger trigger)
    {
        if (m_currentInteractiveObj)    // don't overwrite current
        {
            return;
        }

        if (trigger == null)
        {
            return;
        }

        if (m_behaviors[(int)trigger.m_interactionType] && m_behaviors[(int)trigger.m_interactionType].enabled)
        {
            return;
        }

        bool isValid = CanInteract(trigger);

        if (!m_activeBehavior && isValid && m_animCtrl.InputProxy != null && m_animCtrl.InputProxy.IsInteractHeld())
        {
            BeginInteraction(true);
        }
    }

    public void RemoveTriggeringObject(GameObject triggerObj)
    {
        m_activeInteractiveObjs.Remove(triggerObj);
        Logging.Log(gameObject.name + " interactive obj count: " + NumInteractiveObjects, false);

        // Only objects with a trigger in their children reset the GirlAnimController's
        // IKInterestPoint.
        InteractionTrigger trigger = triggerObj.GetComponentInChildren<InteractionTrigger>();
        if (!trigger)
        {
            return;
        }

        GirlAnimController girlAnim = m_animCtrl.gameObject.GetComponent<GirlAnimController>();
        if (girlAnim)
        {
            girlAnim.IKInterestPoint = false;
        }
    }

    public bool IsInteracting()
    {
        return (m_activeBehavior != null);
    }

    /// <summary>
    /// Skips CanInteract and the pending/grant handshake and starts the object's interaction
    /// directly.
    /// </summary>
    public void ForceInteraction( GameObject interactiveObj )
    {
        DoInteraction(interactiveObj);
    }

    private void DoInteraction(GameObject interactiveObj)
    {
        // This is set before the trigger check, so an object without a trigger still counts as
        // current and blocks UpdateTriggeringObject until EndInteraction.
        m_currentInteractiveObj = interactiveObj;
        InteractionTrigger trigger = m_currentInteractiveObj.GetComponentInChildren<InteractionTrigger>();
        if (!trigger)
        {
            return;
        }

        if ((int)trigger.m_interactionType >= m_behaviors.Count)
        {
            Logging.LogError("Invalid interaction type!");
        }

        m_activeBehavior = m_behaviors[(int)trigger.m_interactionType];

        if (m_activeBehavior)
        {
            m_activeBehavior.enabled = true;
            m_activeBehavior.Begin(m_currentInteractiveObj, trigger);

            GirlAnimController girlAnim = m_animCtrl.gameObject.GetComponent<GirlAnimController>();
            if (girlAnim)
            {
                girlAnim.IKInterestPoint = false;
            }
        }
    }

    /// <summary>
    /// Editor aid: draws a 2-unit blue ray along forward whenever any object is in range.
    /// </summary>
    public void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;

        if (NumInteractiveObjects > 0)
        {
            Gizmos.DrawRay(transform.position, transform.forward * 2.0f);
        }
    }
}
