/*
 * Event payload naming the changed key and type; VariableDatabase.NotifyChanged fills only the
 * old/new pair matching m_type.
 */
using System;
public class VariableDBArgs : EventArgs
{
    public string m_key;
    public VarType m_type;

    public int m_oldIntVal;
    public int m_newIntVal;

    public float m_oldFloatVal;
    public float m_newFloatVal;

    public string m_oldStringVal;
    public string m_newStringVal;

    public VariableDBArgs(string key, VarType type)
    {
        m_key = key;
        m_type = type;
    }
}
