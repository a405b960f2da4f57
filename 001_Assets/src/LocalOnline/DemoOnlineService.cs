/*
 * Online service chosen by OnlineServiceFactory when Build.DemoBuild is true. Its only behaviour
 * beyond the inherited no-op stats and achievements is the late-start profile load.
 */
using UnityEngine;
using MIVIRO;

public class DemoOnlineService : OnlineService
{
    public DemoOnlineService()
        : base()
    {
    }

    public override void OnLateStart()
    {
        LoadProfile();
    }

    protected bool LoadProfile()
    {
        SystemServices systems = Game.Acquire<SystemServices>();
        if (systems == null)
        {
            return false;
        }

        MIVIRO.IUserProfileService service = systems.UserProfileService;
        if (service == null)
        {
            return false;
        }

        UserProfile profile = service.GetMasterProfile();
        if (profile == null)
        {
            return false;
        }

        // Points the master profile at the default profile path before queuing the load. The
        // method returns false at the first missing link (services, profile service or profile)
        // and true once RequestLoad has been called.
        profile.SetPath(FilePaths.DefaultProfilePath);
        profile.RequestLoad();
        return true;
    }
}
