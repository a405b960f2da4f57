/*
 * Base trigger that lets subclasses act only when the triggering character faces a required
 * direction.
 */
using UnityEngine;

public abstract class DirectionalTrigger : TriggerBase
{
    public GameDirection m_requiredDirection;

    protected bool CheckDirection()
    {
        CharacterAnimBase anim = m_currentTriggeringObj.GetComponent<CharacterAnimBase>();

        return CheckDirection(anim);
    }

    public bool CheckDirection(CharacterAnimBase animCtrl)
    {
        // Both accepts any object. Otherwise a missing anim controller fails the check, forward
        // facing matches LeftToRight and backward facing matches RightToLeft.
        if (m_requiredDirection == GameDirection.Both)
            return true;

        if (animCtrl != null)
        {
            return (animCtrl.IsForwardDirection && m_requiredDirection == GameDirection.LeftToRight) ||
                  (!animCtrl.IsForwardDirection && m_requiredDirection == GameDirection.RightToLeft);
        }
        else
            return false;
    }
}
