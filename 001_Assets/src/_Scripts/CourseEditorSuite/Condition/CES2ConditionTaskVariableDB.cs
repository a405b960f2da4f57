/*
 * Compares a variable in the VariableDatabase against either a literal value or a second database
 * variable, and shows a shortened form of the variable as extra text. CheckConditions acquires the
 * database on every call, reads m_varKey with the accessor picked by m_varType, and applies the
 * parent's comparison operator. Strings are tested only for equality. GetExtraText reads the same
 * key on its own and trims the value for display.
 */
using UnityEngine;

/// <summary>
/// Checks the value of a global variable in the variable database
/// </summary>
public class CES2ConditionTaskVariableDB : CESConditionTask
{
    //Task specific logic data
    public string m_varKey;
    public VarType m_varType;
    public int m_varIntVal;
    public float m_varFloatVal;
    public string m_varStringVal;
    /// <summary>
    /// When set, the value at m_varCompareKey replaces the literal, but only if that key exists and
    /// holds the same type as m_varType. Otherwise the literal field still applies with no warning.
    /// </summary>
    public bool m_varCompareToVar;
    public string m_varCompareKey;
    
    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.VariableDB;
    }

    /// <summary>
    /// Returns the asset path of the icon used to fill the object selector button
    /// </summary>
    /// <returns>The icon path.</returns>
    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_tempvar.png";
    }

	public new static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.VariableDB);
	}
    
    public override void CheckConditions()
    {
        VariableDatabase db = Game.Acquire<VariableDatabase>();
        // A missing database logs an error and forces the condition false instead of keeping the
        // previous result.
        if (db==null)
        {
            Logging.LogError("CES2ConditionTaskVariableDB: failed to acquire varDB!");
            m_parent.ConditionSatisfied = false;
            return;
        }
        // An m_varType outside the three handled cases leaves ConditionSatisfied at its previous
        // value.
        switch (m_varType)
        {
            case VarType.Integer:
                int actualInt = db.GetIntValue(m_varKey);
                int compareInt = m_varIntVal;
                //if we're comparing to a variable, grab that value from the database
                if (m_varCompareToVar && db.Exists(m_varCompareKey) && db.GetType(m_varCompareKey) == VarType.Integer)
                    compareInt = db.GetIntValue(m_varCompareKey);
                // Only Equals, GreaterThan and LessThan assign a result. Any other operator leaves
                // ConditionSatisfied unchanged.
                switch (m_parent.m_varCompType)
                {
                    case ComparisonType.Equals:
                        m_parent.ConditionSatisfied = (actualInt == compareInt);
                        break;
                    case ComparisonType.GreaterThan:
                        m_parent.ConditionSatisfied = (actualInt > compareInt);
                        break;
                    case ComparisonType.LessThan:
                        m_parent.ConditionSatisfied = (actualInt < compareInt);
                        break;
                }
                return;
            case VarType.Float:
                float actualFloat = db.GetFloatValue(m_varKey);
                float compareFloat = m_varFloatVal;
                //if we're comparing to a variable, grab that value from the database
                if (m_varCompareToVar && db.Exists(m_varCompareKey) && db.GetType(m_varCompareKey) == VarType.Float)
                    compareFloat = db.GetFloatValue(m_varCompareKey);
                switch (m_parent.m_varCompType)
                {
                    case ComparisonType.Equals:
                        // Float Equals is an exact comparison of the two values.
                        m_parent.ConditionSatisfied = (actualFloat == compareFloat);
                        break;
                    case ComparisonType.GreaterThan:
                        m_parent.ConditionSatisfied = (actualFloat > compareFloat);
                        break;
                    case ComparisonType.LessThan:
                        m_parent.ConditionSatisfied = (actualFloat < compareFloat);
                        break;
                }
                return;
            case VarType.String:
                string actualString = db.GetStringValue(m_varKey);
                string compareString = m_varStringVal;
                //if we're comparing to a variable, grab that value from the database
                if (m_varCompareToVar && db.Exists(m_varCompareKey) && db.GetType(m_varCompareKey) == VarType.String)
                    compareString = db.GetStringValue(m_varCompareKey);
                // The parent's operator is ignored for strings, and the check is an ordinal ==
                // equality.
                m_parent.ConditionSatisfied = (actualString == compareString);
                return;
        }
    }

    public override bool HasExtraText()
    {
        return true;
    }

    public override string GetExtraText()
    {
        string resultString = string.Empty;
        VariableDatabase db = Game.Acquire<VariableDatabase>();
        // If the database or the key is missing, the text stays empty.
        if (db != null && db.Exists(m_varKey))
        {
            switch (m_varType)
            {
                case VarType.Integer:
                    int actualInt = db.GetIntValue(m_varKey);
                    resultString = actualInt.ToString();
                    break;
                case VarType.Float:
                    float actualFloat = db.GetFloatValue(m_varKey);
                    resultString = actualFloat.ToString();
                    break;
                case VarType.String:
                    resultString = db.GetStringValue(m_varKey);
                    break;
            }
        }
        // Longer results are cut to four characters plus an ellipsis: 123456 shows as 1234..., and
        // a float 3.14159 as 3.14.... Text of four characters or fewer is shown unchanged.
        if (resultString.Length > 4)
        {
            resultString = resultString.Substring(0, 4);
            resultString += "...";
        }
        return resultString;
    }     
}
