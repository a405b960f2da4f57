/*
 * Input source that ignores player controls and reports only the interaction requests forced onto
 * the animation controller. Movement, jump, special and toggle queries return zero or false, and
 * traversal starts from direction. IsInteractRequested reads ForceInteractionStart and clears it,
 * so each forced start is seen once. IsInteractStopRequested does the same for
 * ForceInteractionStop unless reset is false, which lets a caller check the flag without consuming
 * it.
 */
using UnityEngine;

public class CriticalPlayerAnimInputProxy : IAnimationInput {
	private CharacterAnimBase m_animCtrl;
	
	public CriticalPlayerAnimInputProxy (CharacterAnimBase animCtrl) {
        m_animCtrl = animCtrl;
    }
	
	public float GetDesiredSpeed () {
		return 0.0f;
	}
	
	public float GetDesiredStance () {
		return 0.0f;
	}
	
	public bool IsJumpRequested () {
		return false;
	}
	
	public bool IsJumpHeld () {
		return false;
	}
	
	public bool IsJumpStopRequested () {
		return false;
	}
	
	public bool IsInteractRequested () {
		bool st = m_animCtrl.ForceInteractionStart;
		m_animCtrl.ForceInteractionStart = false;
		return st;
	}
	
	public bool IsInteractHeld () {
		return false;
	}
	
	public bool IsInteractGranted (InteractUsage usage)
    {
        return m_animCtrl.IsInteractGranted(usage);
    }
	
	public bool IsInteractStopRequested (bool reset = true) {
		bool st = m_animCtrl.ForceInteractionStop;
		if(reset)
			m_animCtrl.ForceInteractionStop = false;
		return st;
	}
	
	public bool IsSpecialRequested () {
		return false;
	}
	
	public bool IsSpecialStopRequested () {
		return false;
	}
	
	public bool IsSpecialHeld () {
		return false;
	}
	
	public bool IsToggleRequested () {
		return false;
	}
	
	public bool IsAI () {
		return false;
	}
	
	public bool UseDirectionToStartTraversal () {
		return true;
	}

    public bool IsInputIgnored ()
    {
        // Still follows the global flag that says whether player input is being ignored.
        return InputSystem.IsPlayerInputIgnored();
    }

    public float GetSecondaryStickHorz()
    {
        return 0.0f;
    }

    public float GetSecondaryStickVert()
    {
        return 0.0f;
    }
}
