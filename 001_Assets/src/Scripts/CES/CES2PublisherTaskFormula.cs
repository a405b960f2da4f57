/*
 * Combines the values of the publishers in the parent's subscription list, either summing or
 * multiplying them. Init resolves each subscribed ID once: inside the parent formula when the
 * parent has one, and in the whole system otherwise. PublishValue then polls every resolved
 * publisher on each call, so nested publishers are evaluated on demand.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Add combination of the 'other' publishers
/// </summary>
public class CES2PublisherTaskFormula : CESPublisherTask
{
	// Sequential
	public PublisherFormulaType m_formulaType;

	// Privates
	private List<CES2Publisher> m_publishers;
	
	#region Runtime
	public override PublisherTaskType GetTaskType()
	{
		return PublisherTaskType.Formula;
	}
	
	public override string GetTaskIconPath()
	{
		return "Assets/Gizmos/CES/ces_publish_formula.png";
	}
	
	public static string GetCategorizedType()
	{
		return CES2Object.GetTaskCategoryName(CESTaskCategory.Miscellaneous) + "/" +
			CES2Publisher.GetTaskTypeName(PublisherTaskType.Formula);
	}

	public override void Init( CES2Publisher parent )
	{
		base.Init(parent);
		
		m_publishers = new List<CES2Publisher>();
		for (int i=0; i<m_parent.SubscriptionList.Count; i++)
		{
			int theID = m_parent.SubscriptionList[i];
			// A ParentFormulaID of 0 or more scopes the lookup to that formula. If that formula is
			// not found, the ID is skipped rather than added.
			if (m_parent.ParentFormulaID >= 0)
			{
				CES2Formula parentForm = m_parent.System.FindFormulaByID(m_parent.ParentFormulaID);
				if (parentForm != null)
				{
					m_publishers.Add(parentForm.FindPublisherFromID(theID));
				}
			}
			else
			{
				m_publishers.Add(m_parent.System.FindPublisherByID(theID));
			}
		}
	}
	
	public override float PublishValue()
	{
		if (m_publishers == null)
		{
			return 0;
		}
	
		// Starts from the identity value: 0 for Add and 1 for any other formula type.
		// Subscriptions returning 2, 3 and 4 give 9 when adding and 24 otherwise. With no
		// subscriptions the result is 0 or 1.
		float thePubValue = m_formulaType == PublisherFormulaType.Add ? 0 : 1;
		for (int i=0; i<m_publishers.Count; i++)
		{
			// Null entries are skipped, so a missing publisher neither zeroes a product nor
			// changes a sum.
			if (m_publishers[i] != null)
			{
				if (m_formulaType == PublisherFormulaType.Add)
				{
					thePubValue += m_publishers[i].PublishValue();
				}
				else
				{
					thePubValue *= m_publishers[i].PublishValue();
				}
			}
		}
		return thePubValue;
	}
	#endregion
}
