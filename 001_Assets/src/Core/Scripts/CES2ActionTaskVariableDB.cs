/*
 * Writes a value into the VariableDatabase under m_varKey as an int, a float or a string, either
 * replacing the stored value or, for numeric types, incrementing it. The Value subscription can
 * adjust the int or float before DoWork pulls subscriptions and writes. Init saves the configured
 * number as the baseline for that subscription.
 */
using UnityEngine;

public class CES2ActionTaskVariableDB : CESActionTask
{
	public string m_varKey;
	public VarType m_varType;
	
	public bool m_varIncrement;
	
	public int m_varIntVal;
	public float m_varFloatVal;
	public string m_varStringVal;

	public int m_originalInt;
	public float m_originalFloat;

	public override ActionTaskType GetTaskType()
	{
		return ActionTaskType.SetVariableDB;
	}

	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_action_tempvar.png";
	}

    public static string GetCategorizedType()
    {
        return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" + CES2Action.GetTaskTypeName(ActionTaskType.SetVariableDB);
    }

	public override void MapSubscriptions()
	{
		// Registration is skipped when there is no parent or package list, so in that case this
		// task has no Value subscription.
		if(m_parent != null && m_parent.SubscriptionPackageList != null)
			m_parent.SubscriptionPackageList.Add(new SubscriptionPackage2("Value", new CES2Action.SubscriptionDelegate(this.UpdateValue)));
	}

	public void UpdateValue(float theValue, PublisherUpdateMethod method)
	{
		// String variables take no subscribed value; only the int and float branches react.
		if(m_varType == VarType.Integer)
		{
			float tempFloat = (float)m_varIntVal;

			// The int is passed through a float and rounded back with Mathf.RoundToInt, so a
			// result of 2.6 is stored as 3.
			m_parent.UpdateSubscriptionValue(ref tempFloat, m_originalInt, theValue, method);

			m_varIntVal = Mathf.RoundToInt(tempFloat);
		}
		else if(m_varType == VarType.Float)
		{
			m_parent.UpdateSubscriptionValue(ref m_varFloatVal, m_originalFloat, theValue, method);
		}
	}

    // ---------

	public override void Init(CES2Action parent)
	{
		base.Init(parent);

		if(m_varType == VarType.Integer)
			m_originalInt = m_varIntVal;
		else if(m_varType == VarType.Float)
			m_originalFloat = m_varFloatVal;
	}
	
	public override void DoWork()
	{
		DebugTools.BeginProfile("CES2ActionTaskVariableDB.DoWork");
		
		// Whether or not this block runs, the action completes below, so a missing
		// GamestateManager or an inactive system skips the write without stalling the action.
		if(GameObjectSingleton<GamestateManager>.Instance && m_parent.IsSystemActive)
		{
            VariableDatabase tempVarDatabase = Game.Acquire<VariableDatabase>();
            if (tempVarDatabase == null)
			{
				Logging.LogError("CES2ActionTaskVariableDB: Failed to acquire varDB!");
				m_parent.ActionCompleted = true;
                DebugTools.EndProfile();
				return;
			}
			
			m_parent.UpdateSubscriptions();
			
			switch(m_varType)
			{
			case VarType.Integer:
				
				if(m_varIncrement)
					tempVarDatabase.IncrementInt(m_varKey, m_varIntVal);
				else
					tempVarDatabase.SetInt(m_varKey, m_varIntVal, false);
				break;
				
			case VarType.Float:
				
				if(m_varIncrement)
					tempVarDatabase.IncrementFloat(m_varKey, m_varFloatVal);
				else
					tempVarDatabase.SetFloat(m_varKey, m_varFloatVal, false);
				break;
				
			case VarType.String:
				
				tempVarDatabase.Set(m_varKey, m_varStringVal, false);
				break;
			}
		}
		
		// complete the action
		m_parent.ActionCompleted = true;

		DebugTools.EndProfile();
	}
}
