/// <summary>
/// Switches for local testing. Each one forces a behaviour on while it is set;
/// all of them must stay false in a shipped build.
/// </summary>
public class BELVONIATestingSettings
{
	private const bool FORCE_DEMO_MODE = false;
	private const bool FORCE_UNLOCK_ALL_CHAPTERS = false;
	private const bool FORCE_ALLOW_BOLA = false;
	private const bool FORCE_DISABLE_ALL_IMAGE_EFFECTS = false;
	private const bool FORCE_SHOW_MEMORY_AND_FPS = false;
	private const bool FORCE_MUTE_AUDIO = false;
	private const bool SHOW_INSIGHTS_ON_PAUSE = false;

	public static bool ForceDemoMode()
	{
		return FORCE_DEMO_MODE;
	}

	public static bool ForceUnlockAllChapters()
	{
		return FORCE_UNLOCK_ALL_CHAPTERS;
	}

	public static bool ForceAllowBola()
	{
		return FORCE_ALLOW_BOLA;
	}

	public static bool ForceDisableAllImageEffects()
	{
		return FORCE_DISABLE_ALL_IMAGE_EFFECTS;
	}

	public static bool ForceShowMemoryAndFPS()
	{
		return FORCE_SHOW_MEMORY_AND_FPS;
	}

	public static bool ForceMuteAudio()
	{
		return FORCE_MUTE_AUDIO;
	}

	public static bool ShowInsightsOnPause()
	{
		return SHOW_INSIGHTS_ON_PAUSE;
	}
}
