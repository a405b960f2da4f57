/*
 * Abstract root for per-platform services. It owns one online service, one user profile service
 * and one DLC service, and forwards each lifecycle call to them in that fixed order. OnStart
 * creates all three, so it must run before OnLateStart, OnUpdate or OnShutdown, which use the
 * fields without null checks. Subclasses such as SimpleServices hook in by overriding these
 * methods and calling the base first.
 */
using UnityEngine;
using MIVIRO;

public abstract class SystemServices : GameSystem
{
	protected OnlineService m_onlineService;
	protected UserProfileService m_userProfileService;

    protected Miviro.Engine.Bll.DlcService m_dlcService;

	protected SystemServices()
		: base()
	{
	}

	#region MIVIRO.IServices members

	public IOnlineService OnlineService
	{
		get { return m_onlineService; }
	}

	public IUserProfileService UserProfileService
	{
		get { return m_userProfileService; }
	}

    public Miviro.Engine.Bll.IDlcService DlcService
    {
        get { return m_dlcService; }
    }

	#endregion

	public override void OnStart()
	{
		base.OnStart();

		// The online service starts before the profile service has created its master profile, so
		// profile loading has to wait for OnLateStart.
		m_onlineService = OnlineServiceFactory.CreateOnlineService();
		m_onlineService.OnStart();

        m_userProfileService = new UserProfileService();
        m_userProfileService.OnStart();

        m_dlcService = DlcServiceFactory.CreateDlcService();
        m_dlcService.OnStart();
	}

    public override void OnLateStart()
    {
        base.OnLateStart();

		// The online service's late start runs first, so LocalOnlineService or DemoOnlineService
		// can set the profile path and queue its load before the profile service's own late start.
		m_onlineService.OnLateStart();

        m_userProfileService.OnLateStart();

        m_dlcService.OnLateStart();
    }

	public override void OnShutdown()
	{
		base.OnShutdown();
		m_onlineService.OnShutdown ();

		m_userProfileService.OnShutdown();

        m_dlcService.OnShutdown();
	}

	public override void OnUpdate()
	{
		base.OnUpdate ();
		DebugTools.BeginProfile ("SystemServices");

		m_onlineService.OnUpdate ();

		m_userProfileService.OnUpdate();

        m_dlcService.OnUpdate();

		DebugTools.EndProfile ();
	}

	public override void OnDrawDebugGUI()
	{
		base.OnDrawDebugGUI ();
	}
}
