using UnityEngine;
using MIVIRO;

/// <summary>
/// Placeholder OnlineService class until we're able to share this across desktop platforms
/// </summary>
public abstract class OnlineService : SystemService, IOnlineService
{
	protected OnlineService() :
		base()
	{
	}

	#region MIVIRO.IOnlineService members

	/// <summary>
	/// Every member is a no-op, so subclasses override only what they support.
	/// </summary>
	public virtual void ResetAllStats()
	{
	}

	public virtual void SetIntStat(Stat stat, int val)
	{
	}
	
	public virtual void SetFloatStat(Stat stat, float val)
	{
	}
	
	public virtual void PushStats()
	{
	}

	public virtual void SetAchievement(Achievement ach)
	{
	}
	
	public virtual void UnsetAchievement(Achievement ach)
	{
	}

	public virtual void SetPresence(string presence)
	{
	}

	#endregion
}
