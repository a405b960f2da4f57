/*
 * Records which actions are set as bits of one integer, indexed by the action's enum value,
 * alongside a per-action value clamped to -1..1. Reset zeroes both, and Copy duplicates another
 * command's bits and values.
 */
using UnityEngine;

public class InputCmd
{
    private const int ActionCount = 24;

    public InputCmd() { Reset(); }

    // m_actionValues is a float for each action, clamped to -1..1.
    int m_actions; // Bit flags
    float[] m_actionValues = new float[ActionCount];

    public override string ToString() { return m_actions.ToString(); }
    public void Copy(InputCmd cmd)
    {
        for (int i = 0; i < ActionCount; ++i)
        {
            m_actionValues[i] = cmd.m_actionValues[i];
        }
        m_actions = cmd.m_actions;
    }

    public void Reset()
    {
        for (int i = 0; i < ActionCount; ++i)
        {
            m_actionValues[i] = 0;
        }
        m_actions = 0;
    }

    public bool IsAnyActionSet() { return m_actions != 0; }
    public bool IsActionSet(InputAction.Action action)
    {
        int actionIndex = (int)action;
        if ((m_actions & (1 << actionIndex)) != 0)
        {
            return true;
        }
        return false;
    }

    public void SetAction(InputAction.Action action, float _value = 1f)
    {
        // Setting an action marks its bit even when the value is 0. IsActionSet and IsAnyActionSet
        // then report it, while the threshold check below may not.
        m_actions |= (1 << ((int)action & 0x1F));
        m_actionValues[(int)action] = Mathf.Clamp(_value, -1f, 1f);
    }
    public float GetActionValue(InputAction.Action action)
    {
        return m_actionValues[(int)action];
    }

    /// <summary>
    /// Checks every stored value, whatever the bits say. A value of -0.7 passes a threshold of 0.5
    /// because the magnitude is compared.
    /// </summary>
    public bool IsAnyActionSetAboveThreshold(float threshold)
    {
        if (m_actions == 0)
        {
            return false;
        }
        for (int i = 0; i < ActionCount; ++i)
        {
            if (Mathf.Abs(m_actionValues[i]) >= threshold)
            {
                return true;
            }
        }
        return false;
    }
}
