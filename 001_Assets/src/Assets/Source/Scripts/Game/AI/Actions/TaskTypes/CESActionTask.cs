/*
 * Base class for the components that CES2Action creates and drives through Init, DoWork, DoUpdate,
 * DoFixedUpdate and OnInterrupt. Init links the task to its parent action, marks the parent as
 * initialized, and records whether any pairing targets the scrub percentage. The extra-text
 * overrides show the parent's execute chance when it is below 1 or a random selector is involved.
 */
using UnityEngine;

public abstract class CESActionTask : CESTask
{
	/// <summary>
	/// Compared for exact equality with SubscriptionPairing.m_variableName in Init.
	/// </summary>
	protected const string SCRUB_PERCENTAGE_NAME = "Scrub Pct";

    public abstract ActionTaskType GetTaskType();

    protected CES2Action m_parent;
    public float m_scrubPercentage;
    protected bool m_scrubSubscribed = false;

    protected CESActionTask() {}

	/// <summary>
	/// Marking the parent initialized stops CES2Action from calling Init again on activation.
	/// m_scrubSubscribed is reset first, then set if any pairing names the scrub variable.
	/// </summary>
	public virtual void Init(CES2Action parent)
	{
        SetParent(parent);

        parent.TaskIsInitialized = true;

		m_scrubSubscribed = false;

		foreach(SubscriptionPairing pairing in m_parent.SubscriptionPairingList) {
			if(pairing.m_variableName == SCRUB_PERCENTAGE_NAME) {
				m_scrubSubscribed = true;
				break;
			}
		}
	}

    public abstract void DoWork();

    public void SetParent(CES2Action parent)
    {
        m_parent = parent;
    }

	public virtual void DoFixedUpdate()
	{
	}

    public virtual void DoGUI()
    {
    }

    public virtual void OnInterrupt()
    {
    }

    public virtual void MapSubscriptions() { }

    public override Color GetExtraColor() { return Color.white; }

    public virtual bool UsesFixedUpdateLoop
    {
        get { return false; }
    }

    public override bool HasExtraText()
    {
        if (m_parent == null)
        {
            return false;
        }

        if (m_parent.m_executeProbability < 1.0f || m_parent.RandomSelector != null)
        {
            return true;
        }

        return false;
    }

	/// <summary>
	/// In edit mode RandomSelector is not assigned, so this looks for a RandomSelector condition
	/// among the prerequisites instead. A prerequisite ID that no longer resolves is skipped.
	/// </summary>
	public override bool ExtraTextDisplaysInEditMode()
	{
		if (m_parent == null)
		{
			return false;
		}

		if (m_parent.m_executeProbability < 1.0f)
		{
			return true;
		}

		foreach (int id in m_parent.PrerequisiteList)
		{
			CES2Object prereq = m_parent.System.FindObjectByID(id);
			
			if (prereq != null && prereq.GetCESType() == CESObjectType.Condition)
			{
				CES2Condition cond = prereq as CES2Condition;
				if (cond.m_taskType == ConditionTaskType.RandomSelector)
				{
					return true;
				}
			}
		}

		return false;
	}

    /// <summary>
    /// Passes the play-mode flag so the parent picks the percentage form at runtime and the raw
    /// two-decimal value in the editor.
    /// </summary>
    public override string GetExtraText()
    {
        if (m_parent == null)
        {
            return string.Empty;
        }

        return m_parent.GetProbabilityString(UnityEngine.Application.isPlaying);
    }
}
