/*
 * Defines a tagged value: an int, float or string boxed in m_var, with VarType saying which, plus
 * a flag and an edit-time marker. The typed getters convert only between the two numeric types and
 * otherwise fall back to 0 or an empty string. Set(int) and Set(float) retag the value, while
 * Set(string) keeps an existing numeric type by parsing.
 */
using UnityEngine;

/// <summary>
/// VarType Enumeration
/// </summary>
public enum VarType
{
	Invalid = -1,
    Integer = 0,
    Float,
    String,
}

/// <summary>
/// VarFlag Enumeration
/// </summary>
public enum VarFlag
{
	None = 0,
	ReadOnly,
	Public,
}

/// <summary>
/// Variable
/// </summary>
public class Variable
{
	/// <summary>
	/// No constructor sets this, so it stays VarFlag.None unless assigned directly.
	/// </summary>
	public VarFlag m_flag;
	public VarType m_type = VarType.Invalid;
	public object m_var;
    /// <summary>
    /// VariableDatabase.ToJSON saves only variables with this set, and FromJSON sets it on
    /// everything it loads.
    /// </summary>
    public bool m_editTimeVariable;

    public Variable()
	{
	}

    public Variable(VarType type, object obj)
    {
	    m_type = type;
	    m_var = obj;
        m_editTimeVariable = false;
    }

    public Variable(int obj)
    {
        m_type = VarType.Integer;
        m_var = obj;
        m_editTimeVariable = false;
    }

    public Variable(float obj)
    {
        m_type = VarType.Float;
        m_var = obj;
        m_editTimeVariable = false;
    }

    public Variable(string obj)
    {
        m_type = VarType.String;
        m_var = obj;
        m_editTimeVariable = false;
    }

    public Variable(VarType type, object obj, bool edittime)
    {
        m_type = type;
        m_var = obj;
        m_editTimeVariable = edittime;
    }

    public int Integer
    {
        get
        {
            if (m_type == VarType.Integer)
                return (int) m_var;
            else
                if (m_type == VarType.Float)
                    return (int) (float) m_var;
            return 0;
        }
    }

    public float Float
    {
        get
        {
            if (m_type == VarType.Float)
                return (float) m_var;
            else
                if (m_type == VarType.Integer)
                    return (int) m_var;
            return 0.0f;
        }
    }

    public string String
    {
        get
        {
            // Numeric variables return an empty string here, unlike
            // VariableDatabase.GetStringValue, which formats them.
            if (m_type == VarType.String)
            {
                return m_var.ToString();
            }
            return string.Empty;
        }
    }

    public VarFlag Flag { get { return m_flag; } }

    public void Set(int val)
    {
        m_type = VarType.Integer;
        m_var = val;
    }

    public void Set(float val)
    {
        m_type = VarType.Float;
        m_var = val;
    }

    public void Set(string val)
    {
        if (m_type == VarType.String || m_type == VarType.Invalid)
        {
            m_type = VarType.String;
            m_var = val;
        }
        else
        {
            // The string is converted through StringUtils with 0 or 0.0 as the fallback and m_type
            // is kept, so a numeric variable never becomes a String here.
            if (m_type == VarType.Integer)
            {
                m_var = StringUtils.StringToInteger(val, 0);
            }
            else
                if (m_type == VarType.Float)
                {
                    m_var = StringUtils.StringToFloat(val, 0.0f);
                }
        }
    }
}
