/*
 * Desktop online service. Its stat and achievement overrides only check an initialized flag, which
 * OnStart sets and OnShutdown clears. Its real work is LoadProfile at late start: it loads the key
 * bindings, writes an XOR-transformed copy of the plain profile when no transformed file exists
 * yet, and then points the master profile at the transformed path and queues a load.
 */
using System.IO;

public class LocalOnlineService : OnlineService
{
	/// <summary>
	/// True from OnStart until OnShutdown; false before OnStart.
	/// </summary>
	private bool m_bInitialized;

	public LocalOnlineService()
		: base()
	{
	}

	public bool Initialized
	{
		get
		{
			return this.m_bInitialized;
		}
	}

	public override void OnStart()
	{
		this.m_bInitialized = true;
	}

    public override void OnLateStart()
    {
        LoadProfile();
    }

	public override void OnShutdown()
	{
		if(this.m_bInitialized)
		{
			this.m_bInitialized = false;
		}
	}

	public override void OnUpdate()
	{
		if(this.m_bInitialized)
		{
		}

	}

	public override void ResetAllStats()
	{
		if(this.m_bInitialized == false)
		{
			return;
		}
	}
	
	public override void SetAchievement(MIVIRO.Achievement ach)
	{
		if(this.m_bInitialized == false)
		{
			return;
		}
	}
	public override void UnsetAchievement(MIVIRO.Achievement ach)
	{
		if(this.m_bInitialized == false)
		{
			return;
		}
	}

    /// <summary>
    /// Returns false when services, profile service or master profile are missing, or when the
    /// conversion step fails; conversion failures also send ProfileLoadFailed. The key bindings
    /// load before the file checks whenever the profile is present.
    /// </summary>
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

        // Load the user key bindings
        InputSystem.LoadInputConfig(FilePaths.PersistentDataPath + "/" + FilePaths.KeyBindingsFileName);

        // If there is no encrypted profile, create one from the plain profile instead
        if (File.Exists(FilePaths.EncryptedProfilePath) == false &&
            File.Exists(FilePaths.DefaultProfilePath) == true)
        {
            // Any exception while reading the plain file or writing the new one sends
            // ProfileLoadFailed and returns false without queuing a load.
            try
            {
                string fileTxt = FileSystem.LoadText(FilePaths.DefaultProfilePath);
                // An empty plain profile sends ProfileLoadFailed and creates no transformed file,
                // so the same check runs again on the next start.
                if (fileTxt.Length == 0)
                {
                    SystemNotifier.Instance.Notify(SystemConstants.ProfileLoadFailed, 0, null);
                    return false;
                }

                // FileMode.Create makes a new file or truncates an existing one, and the using
                // block closes the stream before the profile is pointed at it.
                using (FileStream fileStream = new FileStream(FilePaths.EncryptedProfilePath, FileMode.Create))
                {
                    // The text is XORed with JSONSerializer.s_encryptKey and converted to bytes by
                    // StringUtils.StringToASCIIBytes. The plain profile file is left in place.
                    byte[] encBytes = StringUtils.StringToASCIIBytes(StringUtils.TransformXor(fileTxt, JSONSerializer.s_encryptKey));
                    fileStream.Write(encBytes, 0, encBytes.Length);
                }
            }
            catch
            {
                SystemNotifier.Instance.Notify(SystemConstants.ProfileLoadFailed, 0, null);
                return false;
            }
        }

        // Reached when the transformed file already existed, when neither file exists, or after a
        // successful conversion. In each case the load targets the transformed path.
        profile.SetPath(FilePaths.EncryptedProfilePath);
        profile.RequestLoad();
        return true;
    }
}
