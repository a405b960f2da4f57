/*
 * Runs a floating threat that only targets swimming characters. DoAttack damages a swimmer that is
 * not already swim-stunned, stuns it and may mark it for capture. Update then pulls the marked
 * swimmer toward m_captureLocation each frame until it leaves the stun or starts recovering.
 * Turning goes through the animator's "RotationDirection" float, eased toward a signed value
 * scaled by how far the facing is from the goal. BecomeAggressive uses m_wormAnimCtrl, which Start
 * sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class WormAI : FloatingThreatAI
{
    /// <summary>
    /// Lerp factor per second for the capture pull. At 5 and 60 fps each frame covers about 8% of
    /// the remaining gap, and because Lerp clamps at 1, a frame of 0.2 s or longer snaps the target
    /// straight to the point.
    /// </summary>
    public float m_captureStrength = 5.0f;
    public bool m_stunCapture = false;
    public Transform m_captureLocation;
    private bool m_capturing = false;
    private CharacterAnimBase m_capturedTarget = null;
    protected WormAnimController m_wormAnimCtrl;

    /// <summary>
    /// Get state names for the debug display
    /// </summary>
    /// <returns></returns>
    public override List<string> GetAIStateNames()
    {
        List<string> aiStateNames = new List<string>();

        FloatingThreatAIStateID stateId;
        for (stateId = FloatingThreatAIStateID.IDLE; stateId <= FloatingThreatAIStateID.AUTOMATON; ++stateId)
        {
            aiStateNames.Add(stateId.ToString());
        }

        return aiStateNames;
    }

    protected override void Start()
    {
        base.Start();

        // The as-cast leaves m_wormAnimCtrl null when the controller is not a WormAnimController.
        m_wormAnimCtrl = m_threatAnimCtrl as WormAnimController;
    }

    protected override void Update()
    {
        base.Update();
        
        if (m_capturing && m_capturedTarget != null)
        {
            // Capture ends as soon as the target is no longer swim-stunned or has entered stun
            // recovery, and the reference is dropped.
            if (!m_capturedTarget.IsSwimStunned || m_capturedTarget.IsInSwimStunRecovery)
            {
                m_capturing = false;
                m_capturedTarget = null;
            }
            else
            {
                // Depth is zeroed on both points so the pull acts only in the X-Y plane and never
                // moves the target along Z.
                Vector3 targetPos = m_captureLocation.position;
                targetPos.z = 0.0f;

                Vector3 currentPos = m_capturedTarget.CharacterCapsuleCenterPoint;
                currentPos.z = 0.0f;

                Vector3 desiredPos = Vector3.Lerp(currentPos, targetPos, m_captureStrength * Time.deltaTime);
                // The Lerp step is fed through the target's accumulated motion rather than written
                // to its transform.
                m_capturedTarget.AddAccumulatedMotion(desiredPos - currentPos);
            }
        }
    }

    /// <summary>
    /// Do damage on the target
    /// </summary>
    /// <param name="target">Target that we want to give damage to</param>
    protected override void DoAttack(Targetable target, bool capture = false)
    {
        if (target == null)
            return;

        CharacterAnimBase targetAnimation = target.GetComponent<CharacterAnimBase>();

        if (targetAnimation != null && targetAnimation.IsSwimming)
        {
            // Damage is skipped when the target is already swim-stunned, so repeated attacks on a
            // captured swimmer do not stack damage. OnStunned still runs on every attack of a
            // swimmer.
            if (!targetAnimation.IsSwimStunned)
            {
                Health hp = target.GetComponent<Health>();
                if (m_damageDef != null && hp != null)
                {
                    hp.GiveDamage(gameObject, m_damageDef, m_damageDef.InitialDamage);
                }
            }

            targetAnimation.OnStunned();
            
            // Capture needs m_stunCapture, a capture point and the caller's capture flag, and only
            // Patterned behaviour or the enum's default value qualifies.
            if (m_stunCapture && m_captureLocation != null && capture)
            {          
                if (m_behaviorType == FloatingThreatBehaviorType.Patterned || m_behaviorType == default(FloatingThreatBehaviorType))
                {
                    // Capturing handled in Update()
                    m_capturing = true;
                    m_capturedTarget = targetAnimation;
                }
            }

            // An Aggressive worm retreats right after an attack made while in its ATTACK state.
            if (IsInState((int)FloatingThreatAIStateID.ATTACK) && m_behaviorType == FloatingThreatBehaviorType.Aggressive)
            {
                Retreat();
            }
        }

    }

    protected override bool IsValidTarget(Targetable target)
    {
        CharacterAnimBase targetAnimation = target.GetComponent<CharacterAnimBase>();

        //for worms, only player characters that are swimming are considered valid targets
        if (targetAnimation == null || !targetAnimation.IsSwimming)
            return false;

        return true;
    }


    public override void BecomeAggressive(bool agro)
    {
        m_wormAnimCtrl.SetAnimFlag("Attack", agro);
    }

    protected override void SetRotationDirection(float currentEuler, float desiredEuler)
    {
        float diff = Mathf.Abs(desiredEuler - currentEuler);
        // The sign comes from the raw angles before wrapping. Example: current 170 and desired
        // -170 give diff 340, and (false != true) makes the sign +1. After wrapping, desired
        // becomes 190 and diff becomes 20, so with m_maxRotationTwist at 45, rotDir is 20/45 ≈
        // 0.44.
        bool rotateClockWise = (desiredEuler > currentEuler) != (diff > 180.0f);

        //Make angles go from 0 -> 360
        if (currentEuler < 0.0f)
            currentEuler += 360.0f;
        if (desiredEuler < 0.0f)
            desiredEuler += 360.0f;

        //Get the net difference between the current angle and the desired angle   -1 -> 1
        diff = Mathf.Abs(desiredEuler - currentEuler);
        float rotDir = Mathf.Clamp01(diff / m_maxRotationTwist) * (rotateClockWise ? 1.0f : -1.0f);

        // The animator value eases toward rotDir at m_angularTurnSpeed instead of jumping.
        float currentDir = Mathf.Lerp(m_threatAnimCtrl.GetAnimFloat("RotationDirection"), rotDir, Time.deltaTime * m_angularTurnSpeed);
        m_threatAnimCtrl.SetAnimFloat("RotationDirection", currentDir);
    }
}
