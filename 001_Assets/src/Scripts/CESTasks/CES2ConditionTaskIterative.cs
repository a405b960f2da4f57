/*
 * Compares every variable named in m_varKeyList against one target value from the VariableDatabase
 * and combines the results with AND or OR. The target is the literal for m_varType, or, when
 * m_varCompareToVar is set, the value of m_varCompareKey if that variable exists with the same
 * type. CheckConditions stops at the first result that decides the outcome: a match under OR or a
 * miss under AND. Otherwise it sets the condition according to the logic type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CES2ConditionTaskIterative : CESConditionTask
{
    public IterativeLogicType m_iterativeLogic = IterativeLogicType.And;
    /// <summary>
    /// Keys of the variables to test, each read as m_varType.
    /// </summary>
    public List<string> m_varKeyList = new List<string>();

    public string m_varKey;
    public VarType m_varType = VarType.Integer;
    public int m_varIntVal = 0;
    public float m_varFloatVal = 0;
    public string m_varStringVal = null;
    public bool m_varCompareToVar = false;
    public string m_varCompareKey = null;


    public static bool s_expandKeys = false;

    public override ConditionTaskType GetTaskType()
    {
        return ConditionTaskType.IterativeVariableDB;
    }

    public override string GetTaskIconPath()
    {
        return "Assets/Gizmos/CES/ces_condition_iterate.png";
    }

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" + CES2Condition.GetTaskTypeName(ConditionTaskType.IterativeVariableDB);
    }


    public override void CheckConditions()
    {
        VariableDatabase varDB = Game.Acquire<VariableDatabase>();
        if (varDB == null)
        {
            Logging.LogError("CES2ConditionTaskVariableDB: failed to acquire varDB!");
            m_parent.ConditionSatisfied = false;
            return;
        }

        bool tempComp;
        for (int i = 0; i < m_varKeyList.Count; ++i)
        {
            // Each key starts as a match, so a comparison type or VarType not handled below leaves
            // it counted as true.
            tempComp = true;
            switch (m_varType)
            {
                case VarType.Integer:
                {
                    int iCheckVal = varDB.GetIntValue(m_varKeyList[i]);
                    int iDestVal = m_varIntVal;

                    if (m_varCompareToVar)
                    {
                        // If the compare variable is missing or has another type, the literal
                        // m_varIntVal is used instead.
                        if (varDB.Exists(m_varCompareKey) && varDB.GetType(m_varCompareKey) == VarType.Integer)
                        {
                            iDestVal = varDB.GetIntValue(m_varCompareKey);
                        }
                    }

                    // Example with GreaterThan 5 and key values 3 then 7: And stops at 3 with
                    // false, while Or moves on and stops at 7 with true.
                    switch (m_parent.m_varCompType)
                    {
                        case ComparisonType.Equals:
						    tempComp = (iCheckVal == iDestVal);
                            break;
                        case ComparisonType.GreaterThan:
						    tempComp = (iCheckVal > iDestVal);
                            break;
                        case ComparisonType.LessThan:
						    tempComp = (iCheckVal < iDestVal);
                            break;
                    }
                    break;
                }
                case VarType.Float:
                {
                    float fCheckVal = varDB.GetFloatValue(m_varKeyList[i]);
                    float fDestVal = m_varFloatVal;
                
                    if (m_varCompareToVar)
                    {
                        // Float values follow the same fallback, to m_varFloatVal.
                        if (varDB.Exists(m_varCompareKey) && varDB.GetType(m_varCompareKey) == VarType.Float)
                        {
                            fDestVal = varDB.GetFloatValue(m_varCompareKey);
                        }
                    }

                    switch (m_parent.m_varCompType)
                    {
                        case ComparisonType.Equals:
						    tempComp = (fCheckVal == fDestVal);
                            break;
                        case ComparisonType.GreaterThan:
						    tempComp = (fCheckVal > fDestVal);
                            break;
                        case ComparisonType.LessThan:
						    tempComp = (fCheckVal < fDestVal);
                            break;
                    }
                    break;
                }
                case VarType.String:
                {
                    string sCheckVal = varDB.GetStringValue(m_varKeyList[i]);
                    string sDestVal = m_varStringVal;

                    if (m_varCompareToVar)
                    {
                        if (varDB.Exists(m_varCompareKey) && varDB.GetType(m_varCompareKey) == VarType.String)
                        {
                            sDestVal = varDB.GetStringValue(m_varCompareKey);
                        }
                    }
					
					// Strings only support equality, whatever the parent's comparison type.
					tempComp = (sCheckVal == sDestVal);
                    break;
                }
            }

            // Under Or the first match decides true; under And the first miss decides false.
            if (m_iterativeLogic == IterativeLogicType.Or && tempComp)
            {
                m_parent.ConditionSatisfied = true;
                return;
            }
            else if (m_iterativeLogic == IterativeLogicType.And && !tempComp)
            {
                m_parent.ConditionSatisfied = false;
                return;
            }
        }

        // Reached only when nothing stopped the loop early: And gives true because every key
        // matched, and Or gives false because none did. An empty key list also lands here, giving
        // true under And and false under Or.
        m_parent.ConditionSatisfied = (m_iterativeLogic == IterativeLogicType.And);
    }
}
