using UnityEngine;
using System.Collections.Generic;

public class VideoSettings : MonoBehaviour
{
	public static string VIDEO_RESOLUTION_WIDTH = "VIDEO_RESOLUTION_WIDTH";
	public static string VIDEO_RESOLUTION_HEIGHT = "VIDEO_RESOLUTION_HEIGHT";
	public static string VIDEO_FULLSCREEN = "VIDEO_FULLSCREEN";
	public static string VIDEO_SUBTITLES_GAME = "VIDEO_SUBTITLES_GAME";//0 is on, 1 is off
	public static string VIDEO_SUBTITLES_INSIGHTS = "VIDEO_SUBTITLES_INSIGHTS";//0 is on, 1 is off

	private static int m_fullscreen = (int)0;
	private static int m_showSubtitlesGame = (int)0;
	private static int m_showSubtitlesInsights = (int)0;
	
	public MenuPanel m_videoSettings = null;
	public int m_resolutionIndex = 0;
	public int m_fullScreenIndex = 1;
	public int m_gameSubtitlesIndex = 2;
	public int m_insightSubtitlesIndex = 3;

	private static Resolution m_currentResolution = new Resolution();
	private static bool m_resolutionChanged = false;

	public static int MinResolutionX = 0;
	public static int MinResolutionY = 0;
	
	public static bool ShowSubtitlesGame
	{
		get { return m_showSubtitlesGame == 0; }
	}
	
	public static bool ShowSubtitlesInsights
	{
		get { return m_showSubtitlesInsights == 0 || m_forceSubtitles; }
	}
	private static bool m_forceSubtitles = false;
	public static bool ForceInsightSubtitles
	{
		set {m_forceSubtitles = value; }
	}
	
	void Awake()
	{
		m_videoSettings.MenuReady += MenuReady;
	}

	void OnDestroy()
	{
		m_videoSettings.MenuReady -= MenuReady;
	}
	
	void Update ()
	{
		if (m_resolutionChanged)
		{
			m_resolutionChanged = false;
			MenuPanel.RefreshCurrentMenu();

			UIManager uiManager = Game.AcquireComponent<UIManager>();
			uiManager.gameObject.SetActive(false);
			uiManager.gameObject.SetActive(true);

			Letterbox letterbox = ZoneManager.Instance.ActiveZoneObject.GetComponentInChildren<Letterbox>();
			if(letterbox != null)
			{
				letterbox.Reset();
			}

			CameraOverlay[] overlays = ZoneManager.Instance.ActiveZoneObject.GetComponentsInChildren<CameraOverlay>();
			for(int i=0; i<overlays.Length; i++)
			{
				overlays[i].ResetDimensions();
			}
		}
	}
	
	
	
	//make sure resolutions aren't too low
	public static void GetValidScreenResolutions(ref List<Resolution> validResolutions)
	{
		Resolution[] allResolutions = BELVONIADeviceCapabilities.GetScreenResolutions();
		for (int i = 0; i < allResolutions.Length; i++)
		{
			if (allResolutions[i].height >= MinResolutionY && allResolutions[i].width >= MinResolutionX)
			{
				validResolutions.Add(allResolutions[i]);
			}
		}

		while(validResolutions.Count < 2)
		{
			if(allResolutions.Length < 1)
			{
				break;
			}
			validResolutions.Add(allResolutions[0]);
		}
	}

	void MenuReady(MenuPanel p)
	{		
		List<Resolution> resolutions = new List<Resolution>();
		GetValidScreenResolutions(ref resolutions);

		//build resolution labels and find the current resolution
		string[] strResolutions = new string[resolutions.Count];
		int currentIndex = 0;
		for (int i = 0; i < resolutions.Count; i++)
		{
			strResolutions[i] = resolutions[i].width + "x" + resolutions[i].height;
			
			if (Screen.width == resolutions[i].width)
			{
				if (Screen.height == resolutions[i].height)
				{
					m_currentResolution = resolutions[i];
					currentIndex = i;
				}
			}
		}

		MenuPanel panel = GetComponent<MenuPanel>();
		
		int mobileOffset;
#if UNITY_IPHONE || UNITY_ANDROID
		mobileOffset = 2;
#else
		mobileOffset = 0;
#endif
		
		MenuList gameSubtitleIndexList = panel.GetMenuOption<MenuList>(m_gameSubtitlesIndex-mobileOffset);
		gameSubtitleIndexList.SetSelectedIndex(m_showSubtitlesGame);
		
		MenuList insightSubtitleIndexList = panel.GetMenuOption<MenuList>(m_insightSubtitlesIndex-mobileOffset);
		insightSubtitleIndexList.SetSelectedIndex(m_showSubtitlesInsights);
		
		if(mobileOffset == 0)
		{
		
			MenuList resOptionList = panel.GetMenuOption<MenuList>(m_resolutionIndex);
			resOptionList.SetSelectedIndex(currentIndex);
			
			
			m_fullscreen = (Screen.fullScreen == true) ? 0:1;
			MenuList fullscreenOptionList = panel.GetMenuOption<MenuList>(m_fullScreenIndex);
			
			fullscreenOptionList.SetSelectedIndex(m_fullscreen);
		}
	}
	
	public void OnListSelected(MenuList list)
	{
		MenuPanel panel = GetComponent<MenuPanel>();
		int id = panel.GetSelectedButtonIndex();
		MenuList.MenuListOption selectedOption = list.Selected;
		
		int mobileOffset;
#if UNITY_IPHONE || UNITY_ANDROID
		mobileOffset = 2;
#else
		mobileOffset = 0;
#endif
		
		if (mobileOffset == 0 && id == m_resolutionIndex)
		{
			SetResolution(selectedOption);	
		}
		else if (mobileOffset == 0 && id == m_fullScreenIndex)
		{
			SetFullScreen(selectedOption);
		}
		else if (id == m_gameSubtitlesIndex - mobileOffset)
		{
			m_showSubtitlesGame = selectedOption.m_index;
		}
		else if (id == m_insightSubtitlesIndex - mobileOffset)
		{
			m_showSubtitlesInsights = selectedOption.m_index;
		}
		Save();
	}
	
	void SetResolution(MenuList.MenuListOption resOption)
	{
		string[] dim = resOption.m_title.Split(new char[] {'x'});
		int width = int.Parse(dim[0]);
		int height = int.Parse(dim[1]);
		
		m_currentResolution.width = width;
		m_currentResolution.height = height;
		
		if (Screen.width != width || Screen.height != height)
		{
			Screen.SetResolution(width, height, Screen.fullScreen);
			m_resolutionChanged = true;
		}
	}
	
	void SetFullScreen(MenuList.MenuListOption fsOption)
	{
		m_fullscreen = fsOption.m_index;
		
		bool fullscreen = fsOption.m_yes;
		if (Screen.fullScreen != fullscreen)
		{
			Screen.SetResolution(Screen.width, Screen.height, fullscreen);
			m_resolutionChanged = true;
		}
	}
	
	public static void Load()
	{
		SaveLoadManager saveLoadManager = Game.AcquireComponent<SaveLoadManager>();

		if(saveLoadManager == null)
		{
			Logging.LogError("SaveLoadManager was null when loading video settings");
			return;
		}

		GamestateSerializer serializer = saveLoadManager.GetSerializer();
		
		if (serializer == null)
		{
			Logging.LogError("GameSerializer was null when loading video settings");
			return;
		}
		
		if(serializer.HasKey(VIDEO_RESOLUTION_WIDTH))
		{
			m_currentResolution.width = serializer.LoadInt(VIDEO_RESOLUTION_WIDTH);
		}
		
		if(serializer.HasKey(VIDEO_RESOLUTION_HEIGHT))
		{
			m_currentResolution.height = serializer.LoadInt(VIDEO_RESOLUTION_HEIGHT);
		}
		
		if(serializer.HasKey(VIDEO_FULLSCREEN))
		{
			m_fullscreen = serializer.LoadInt(VIDEO_FULLSCREEN);
		}
		
		if (m_currentResolution.width > 0 && m_currentResolution.height > 0)
		{
			Screen.SetResolution(m_currentResolution.width, m_currentResolution.height, m_fullscreen == 0);
		}
		
		if (serializer.HasKey(VIDEO_SUBTITLES_GAME))
		{
			m_showSubtitlesGame = serializer.LoadInt(VIDEO_SUBTITLES_GAME);
		}
		
		if(serializer.HasKey(VIDEO_SUBTITLES_INSIGHTS))
		{
			m_showSubtitlesInsights = serializer.LoadInt(VIDEO_SUBTITLES_INSIGHTS);
		}
		else if(SystemLanguageUtils.GetSystemLanguageShortString() == "en")
		{
			if(MIVIRO.Build.DemoBuild)
			{
				m_showSubtitlesInsights = 0;
			}
			else
			{
				m_showSubtitlesInsights = 1;
			}
		}
		else
		{
			m_showSubtitlesInsights = 0;
		}
		
	}
	
	void Save()
	{
		SaveLoadManager saveLoadManager = Game.AcquireComponent<SaveLoadManager>();

		if(saveLoadManager == null)
		{
			Logging.LogError("SaveLoadManager was null when loading video settings");
			return;
		}

		GamestateSerializer serializer = saveLoadManager.GetSerializer();
		
		if (serializer == null)
		{
			Logging.LogError("GameSerializer was null when loading video settings");
			return;
		}
		
		if (m_currentResolution.height == 0 || m_currentResolution.width == 0)
		{
			m_currentResolution = Screen.currentResolution;
		}
		serializer.Save(VIDEO_RESOLUTION_HEIGHT, m_currentResolution.height);
		serializer.Save(VIDEO_RESOLUTION_WIDTH, m_currentResolution.width);
		serializer.Save(VIDEO_FULLSCREEN, m_fullscreen);
		serializer.Save(VIDEO_SUBTITLES_GAME, m_showSubtitlesGame);
		serializer.Save(VIDEO_SUBTITLES_INSIGHTS, m_showSubtitlesInsights);
		
		serializer.Commit();

		if(PlatformCaps.SupportsPlayerPrefs())
		{
			PlayerPrefs.Save();
		}
	}
	
	public void ApplySettings()
	{
		int mobileOffset;
		#if UNITY_IPHONE || UNITY_ANDROID
		mobileOffset = 2;
		#else
		mobileOffset = 0;
		#endif
		
		MenuPanel panel = GetComponent<MenuPanel>();
		
		MenuList gameOptionList = panel.GetMenuOption<MenuList>(m_gameSubtitlesIndex-mobileOffset);
		m_showSubtitlesGame = gameOptionList.Selected.m_index;
		
		MenuList insightOptionList = panel.GetMenuOption<MenuList>(m_insightSubtitlesIndex-mobileOffset);
		m_showSubtitlesInsights = insightOptionList.Selected.m_index;

		if(mobileOffset == 0)
		{		
			MenuList resOptionList = panel.GetMenuOption<MenuList>(m_resolutionIndex);
			SetResolution(resOptionList.Selected);
			
			
			MenuList fullScreenOptionList = panel.GetMenuOption<MenuList>(m_fullScreenIndex);
			SetFullScreen(fullScreenOptionList.Selected);
		}
		
		
		Save ();
		
		SaveLoadManager saveLoadManager = Game.AcquireComponent<SaveLoadManager>();
		if(saveLoadManager == null)
		{
			Logging.LogError("[SoundSettings] - SaveLoadManager is null.");
			return;
		}

		GamestateSerializer serializer = saveLoadManager.GetSerializer();
		
		if (serializer == null)
		{
			Logging.LogError("[SoundSettings] - GameSerializer was null when saving sound settings");
			return;
		}
		
		serializer.Commit();
	}
	
	public bool ConfirmAnyChanges(MenuPanel p)
	{	
		int mobileOffset;
		#if UNITY_IPHONE || UNITY_ANDROID
		mobileOffset = 2;
		#else
		mobileOffset = 0;
		#endif
		
		
		MenuList optionList;
		if (mobileOffset == 0)
		{
			optionList = p.GetMenuOption<MenuList>(m_resolutionIndex);
			string[] dim = optionList.Selected.m_title.Split(new char[] {'x'});
			
			int width = int.Parse(dim[0]);
			int height = int.Parse(dim[1]);
			if (Screen.width != width || Screen.height != height)
			{
				return true;
			}
			
			optionList = p.GetMenuOption<MenuList>(m_fullScreenIndex);
			bool fullscreen = optionList.Selected.m_yes;
			if (fullscreen != Screen.fullScreen)
			{
				return true;
			}
		}
		
		optionList = p.GetMenuOption<MenuList>(m_gameSubtitlesIndex-mobileOffset);
		int subShowGame = optionList.Selected.m_index;
		if (subShowGame != m_showSubtitlesGame)
		{
			return true;
		}
		
		optionList = p.GetMenuOption<MenuList>(m_insightSubtitlesIndex-mobileOffset);
		int subShowInsights = optionList.Selected.m_index;
		if (subShowInsights != m_showSubtitlesInsights)
		{
			return true;
		}
		
		return false;
	}
}
