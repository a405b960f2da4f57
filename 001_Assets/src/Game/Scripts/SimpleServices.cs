/*
 * SystemServices variant that, after the base late start has run, asks the user profile service
 * for its master profile and queues a load on it.
 */
using UnityEngine;

/// <summary>
/// A simple IService Locator.
/// </summary>
public class SimpleServices : SystemServices
{

	public SimpleServices()
		:base()
	{
	}

    public override void OnLateStart()
    {
        base.OnLateStart();
        LoadProfile();
    }

    /// <summary>
    /// Logs and returns false when the profile service or master profile is absent. Otherwise the
    /// load runs on the profile's next Update, from whatever path the profile holds. If the online
    /// service's late start already queued a load, the profile is no longer Idle and this
    /// RequestLoad changes nothing, yet true is still returned.
    /// </summary>
    protected bool LoadProfile()
    {
        MIVIRO.IUserProfileService service = m_userProfileService;
        if(service == null)
        {
			Logging.Log("[SimpleService] - no user profile service");
            return false;
        }

        UserProfile profile = service.GetMasterProfile();
        if(profile == null)
        {
			Logging.Log("[SimpleService] - no master profile");
            return false;
        }

        profile.RequestLoad();
        return true;
    }
}
