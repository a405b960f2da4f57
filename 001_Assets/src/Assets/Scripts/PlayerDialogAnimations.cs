/*
 * Registers a PlayerDialogState on the main animation layer for each named dialog, keyed by the
 * hash of its state name.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerDialogAnimations : MonoBehaviour
{
    public List<string> m_dialogNames = new List<string>();

    private int GetDialogStateHash(int dialogID)
    {
        // Indexes the list directly, so an ID outside it throws.
        return Animator.StringToHash(m_dialogNames[dialogID]);
    }

    public string GetDialogParameter(int dialogID)
    {
        // Example: dialog 3 maps to the parameter "Dialog3".
        return "Dialog" + dialogID.ToString();
    }

    public void AddAnimationStates(CharacterAnimBase animCtrl)
    {
        for (int i = 0; i < m_dialogNames.Count; ++i)
        {
            // Entries named "None" are skipped but keep their position, so dialog IDs still match
            // list indices.
            if (m_dialogNames[i] != "None")
            {
                animCtrl.AddAnimationState(AnimLayerType.Main, GetDialogStateHash(i), new PlayerDialogState(gameObject));
            }
        }
    }
}

public class PlayerDialogState : CharacterDialogState
{
    public PlayerDialogState(GameObject obj)
        : base(obj)
    {
    }

    public override void OnEnterTransition()
    {
        base.OnEnterTransition();

        // Resets CurrentDialog to 0 on entry.
        m_animCtrl.SetAnimInteger("CurrentDialog", 0);
    }
}
