using UnityEngine;

/// <summary>
/// Advanced video options live in static fields shared by every instance. The menu lists are only a
/// working copy: ApplySettings copies them into the statics, applies them and saves them, and Load
/// restores the statics from storage.
/// </summary>
[RequireComponent(typeof(MenuPanel))]
public class VideoAdvancedSettings : MonoBehaviour
{
	// advanced video options
	public static string ADV_VIDEO_PRESET = "ADV_VIDEO_PRESET";
	public static string ADV_VIDEO_TEXTURES = "ADV_VIDEO_TEXTURES";
	public static string ADV_VIDEO_SHADOWS = "ADV_VIDEO_SHADOWS";
	public static string ADV_VIDEO_ANTI_ALIAS = "ADV_VIDEO_ANTI_ALIAS";
	public static string ADV_VIDEO_FILTERING = "ADV_VIDEO_FILTERING";
	public static string ADV_VIDEO_VIGNETTE = "ADV_VIDEO_VIGNETTE";
	public static string ADV_VIDEO_LIGHTING = "ADV_VIDEO_LIGHTING";
	public static string ADV_VIDEO_DYN_SNOW = "ADV_VIDEO_DYN_SNOW";
	public static string ADV_VIDEO_VSYNC = "ADV_VIDEO_VSYNC";

	/// <summary>
	/// Each value is cast to int and passed to QualitySettings.SetQualityLevel, so its position
	/// must match the project's quality levels list. Reordering this enum selects different levels.
	/// </summary>
	public enum QualityPreset
	{
		Performance,
		Quality,
		Balanced,
		SoftShadows,
		HardShadows,
		NoShadows
	}

	/// <summary>
	/// Values are stored in s_preset, saved as ADV_VIDEO_PRESET and used as the preset list's
	/// index. The enum order, the list order and saved data must all agree.
	/// </summary>
	public enum ProfilePreset
	{
		Quality,
		Performance,
		Custom
	}

	/// <summary>
	/// Stored in s_shadows and used directly as the shadows list index. OnLoadSettings treats any
	/// value other than Soft or Hard as None.
	/// </summary>
	public enum ShadowType
	{
		Soft,
		Hard,
		None
	}

	/// <summary>
	/// These defaults match the Quality preset, since Quality is 0 and Soft is 0. They stay in
	/// effect for any key not found by Load.
	/// </summary>
	private static int s_preset = 0;							// index for the rendering profile setting
	private static bool s_textureQuality = true;						// beast and player obj textures, true = full, false = half
	private static int s_shadows = 0;							// soft, hard, or no shadows
	private static bool s_antiAliasing = true;						// anti aliasing setting
	private static bool s_anisoFiltering = true;						// anisotropic filtering
	private static bool s_vignetteBlur = true;						// depth of field/vignette setting
	private static bool s_pixelLighting = true;						// lighting expense setting
	private static bool s_dynamicSnow = true;						// dynamic snow setting
	/// <summary>
	/// Passed to GamestateManager.SetVsync and also used as the vsync list index.
	/// </summary>
	private static int s_vsync = 0;

	/// <summary>
	/// Used as QualitySettings.pixelLightCount: 4 when pixel lighting is on, 2 when it is off.
	/// </summary>
	private const int LOW_PIXEL_LIGHTING = 2;
	private const int HIGH_PIXEL_LIGHTING = 4;
	/// <summary>
	/// Each value is both a masterTextureLimit (0 = full resolution, 1 = half) and the texture list
	/// index. The full-quality entry must therefore sit first in that list.
	/// </summary>
	private const int FULL_TEXTURE_QUALITY = 0;
	private const int HALF_TEXTURE_QUALITY = 1;

	public MenuPanel m_videoSettingsMenu;						// The menu panel.
	public int m_presetIndex;									// The list index for the rendering profile preset options
	public int m_textureIndex;									// The list index for the texture quality option
	public int m_shadowsIndex;									// The list index for the shadows option
	public int m_antiAliasIndex;								// The list index for the antialiasing option
	public int m_anisoFilterIndex;								// The list index for the anisotropic filtering option
	public int m_vignetteIndex;									// The list index for the vignette option
	public int m_pixelLightIndex;								// The list index for the pixel lighting option
	public int m_dynamicSnowIndex;								// The list index for the dynamic snow option
	public int m_vsyncIndex; 									// The list index for the vertical sync option

	public static bool AntiAliasingEnabled { get { return s_antiAliasing; } }
	public static bool VignetteBlurEnabled { get { return s_vignetteBlur; } }
	public static bool DynamicSnowParticlesEnabled { get { return s_dynamicSnow; } }

	void Awake()
	{
		// Removing a newly built delegate in OnDestroy works because delegates with the same
		// target and method compare equal.
		m_videoSettingsMenu.MenuReady += new MenuPanel.MenuReadyHandler(MenuReady);
	}

	void OnDestroy()
	{
		m_videoSettingsMenu.MenuReady -= new MenuPanel.MenuReadyHandler(MenuReady);
		// Restores the standard background dim when this panel goes away.
		DoExtraDimming(false);
	}

	/// <summary>
	/// Sets and applies the rendering quality level of the game.
	/// </summary>
	/// <param name="preset">The preset to use.</param>
	private static void SetQualityLevel(QualityPreset preset)
	{
		// Has no effect on devices without custom video settings. It also skips the call when that
		// level is already active.
		if (BELVONIADeviceCapabilities.SupportsCustomVideoSettings() && QualitySettings.GetQualityLevel() != (int)preset)
		{
			QualitySettings.SetQualityLevel((int)preset);
		}
	}

	/// <summary>
	/// Callback for when the advanced settings are loaded.
	/// </summary>
	private static void OnLoadSettings()
	{
		// The shadow choice selects the whole quality level, so this must run before the property
		// overrides below. Changing the level replaces those properties with the level's own
		// values.
		switch ((ShadowType)s_shadows)
		{
			case ShadowType.Soft:
				SetQualityLevel(QualityPreset.SoftShadows);
				break;
			case ShadowType.Hard:
				SetQualityLevel(QualityPreset.HardShadows);
				break;
			default:
				SetQualityLevel(QualityPreset.NoShadows);
				break;
		}

		QualitySettings.masterTextureLimit = s_textureQuality ? FULL_TEXTURE_QUALITY : HALF_TEXTURE_QUALITY;
		QualitySettings.pixelLightCount = s_pixelLighting ? HIGH_PIXEL_LIGHTING : LOW_PIXEL_LIGHTING;
		QualitySettings.anisotropicFiltering = s_anisoFiltering ? AnisotropicFiltering.Enable : AnisotropicFiltering.Disable;
		GamestateManager.SetVsync(s_vsync);
	}

	/// <summary>
	/// Sets the rendering preset to one of the predefined values.
	/// </summary>
	/// <param name="preset">The preset to use.</param>
	public static void SetToPreset(ProfilePreset preset)
	{
		// Custom is ignored and leaves the stored preset unchanged. Nothing here saves the result
		// or updates the menu lists.
		if (preset != ProfilePreset.Custom)
		{
			s_preset = (int)preset;
			SetToPreset();
		}
	}

	/// <summary>
	/// Sets the rendering preset to one of the predefined values.
	/// </summary>
	private static void SetToPreset()
	{
		// A Custom preset leaves every individual setting as it is. The values written below must
		// match SetMenuSelectionsToPreset, IsAtQualityPreset and IsAtPerformancePreset.
		if (s_preset == (int)ProfilePreset.Custom)
			return;

		switch ((ProfilePreset)s_preset)
		{
			case ProfilePreset.Performance:
				SetQualityLevel(QualityPreset.Performance);
				s_textureQuality = false;
				s_shadows = (int)ShadowType.None;
				s_antiAliasing = false;
				s_anisoFiltering = false;
				s_vignetteBlur = false;
				s_pixelLighting = false;
				s_dynamicSnow = false;
				break;
			case ProfilePreset.Quality:
				SetQualityLevel(QualityPreset.Quality);
				s_textureQuality = true;
				s_shadows = (int)ShadowType.Soft;
				s_antiAliasing = true;
				s_anisoFiltering = true;
				s_vignetteBlur = true;
				s_pixelLighting = true;
				s_dynamicSnow = true;
				break;
		}
	}

	/// <summary>
	/// Returns true if the current settings correspond to the Quality preset.
	/// </summary>
	/// <returns>True if at the Quality preset, false otherwise.</returns>
	private bool IsAtQualityPreset()
	{
		// Reads the menu lists, not the applied static values.
		return TextureQualitySetting == true &&
		ShadowSetting == (int)ShadowType.Soft &&
		AntiAliasSetting == true &&
		AnisoFilterSetting == true &&
		VignetteSetting == true &&
		PixelLightingSetting == true &&
		DynamicSnowSetting == true;
	}

	/// <summary>
	/// Returns true if the current settings correspond to the Performance preset.
	/// </summary>
	/// <returns>True if at the Performance preset, false otherwise.</returns>
	private bool IsAtPerformancePreset()
	{
		return TextureQualitySetting == false &&
		ShadowSetting == (int)ShadowType.None &&
		AntiAliasSetting == false &&
		AnisoFilterSetting == false &&
		VignetteSetting == false &&
		PixelLightingSetting == false &&
		DynamicSnowSetting == false;
	}

	/// <summary>
	/// Sets the rendering preset based on current setting values.
	/// </summary>
	private void SetMenuSelectionsToPreset()
	{
		// Applies the preset to the menu lists only. Nothing takes effect until ApplySettings.
		if (PresetSetting == (int)ProfilePreset.Custom)
			return;

		switch ((ProfilePreset)PresetSetting)
		{
			case ProfilePreset.Performance:
				TextureQualitySetting = false;
				ShadowSetting = (int)ShadowType.None;
				AntiAliasSetting = false;
				AnisoFilterSetting = false;
				VignetteSetting = false;
				PixelLightingSetting = false;
				DynamicSnowSetting = false;
				break;
			case ProfilePreset.Quality:
				TextureQualitySetting = true;
				ShadowSetting = (int)ShadowType.Soft;
				AntiAliasSetting = true;
				AnisoFilterSetting = true;
				VignetteSetting = true;
				PixelLightingSetting = true;
				DynamicSnowSetting = true;
				break;
		}
	}

	/// <summary>
	/// Gets and sets current list preset.
	/// </summary>
	private int PresetSetting
	{
		get
		{
			// When the preset list is missing this returns 0, which reads as Quality.
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_presetIndex);
			if (options != null)
			{
				return options.m_index;
			}
			return 0;
		}

		set
		{
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_presetIndex);
			if (options != null)
			{
				options.SetSelectedIndex(value);
			}
		}
	}

	/// <summary>
	/// Gets and sets the current texture quality.
	/// </summary>
	private bool TextureQualitySetting
	{
		get
		{
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_textureIndex);
			if (options != null)
			{
				// The getter reads m_yes from the selected entry, while the setter writes index 0
				// for true and 1 for false. Entry 0 in each on/off list must therefore carry m_yes
				// = true.
				return options.Selected.m_yes;
			}
			return false;
		}

		set
		{
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_textureIndex);
			if (options != null)
			{
				options.SetSelectedIndex(value ? FULL_TEXTURE_QUALITY : HALF_TEXTURE_QUALITY);
			}
		}
	}

	/// <summary>
	/// Gets and sets the current shadow quality.
	/// </summary>
	private int ShadowSetting
	{
		get
		{
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_shadowsIndex);
			if (options != null)
			{
				return options.m_index;
			}
			// When the list is missing this returns 0, which reads as Soft.
			return 0;
		}

		set
		{
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_shadowsIndex);
			if (options != null)
			{
				options.SetSelectedIndex(value);
			}
		}
	}

	/// <summary>
	/// Gets and sets the current anti aliasing state.
	/// </summary>
	private bool AntiAliasSetting
	{
		get
		{
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_antiAliasIndex);
			if (options != null)
			{
				return options.Selected.m_yes;
			}
			return false;
		}

		set
		{
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_antiAliasIndex);
			if (options != null)
			{
				options.SetSelectedIndex(value ? 0 : 1);
			}
		}
	}

	/// <summary>
	/// Gets and sets the current anistropic filtering state.
	/// </summary>
	private bool AnisoFilterSetting
	{
		get
		{
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_anisoFilterIndex);
			if (options != null)
			{
				return options.Selected.m_yes;
			}
			return false;
		}

		set
		{
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_anisoFilterIndex);
			if (options != null)
			{
				options.SetSelectedIndex(value ? 0 : 1);
			}
		}
	}

	/// <summary>
	/// Gets and sets the current vignette state.
	/// </summary>
	private bool VignetteSetting
	{
		get
		{
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_vignetteIndex);
			if (options != null)
			{
				return options.Selected.m_yes;
			}
			return false;
		}

		set
		{
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_vignetteIndex);
			if (options != null)
			{
				options.SetSelectedIndex(value ? 0 : 1);
			}
		}
	}

	/// <summary>
	/// Gets and sets the current pixel lighting state.
	/// </summary>
	private bool PixelLightingSetting
	{
		get
		{
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_pixelLightIndex);
			if (options != null)
			{
				return options.Selected.m_yes;
			}
			return false;
		}

		set
		{
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_pixelLightIndex);
			if (options != null)
			{
				options.SetSelectedIndex(value ? 0 : 1);
			}
		}
	}

	/// <summary>
	/// Gets and sets the current dynamic snow state.
	/// </summary>
	private bool DynamicSnowSetting
	{
		get
		{
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_dynamicSnowIndex);
			if (options != null)
			{
				return options.Selected.m_yes;
			}
			return false;
		}

		set
		{
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_dynamicSnowIndex);
			if (options != null)
			{
				options.SetSelectedIndex(value ? 0 : 1);
			}
		}
	}

	/// <summary>
	/// Gets and sets the Vsync Setting
	/// </summary>
	private int VsyncSetting
	{
		get
		{
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_vsyncIndex);
			if (options != null)
			{
				return options.m_index;
			}
			return 0;
		}

		set
		{
			MenuList options = m_videoSettingsMenu.GetMenuOption<MenuList>(m_vsyncIndex);
			if (options != null)
			{
				options.SetSelectedIndex(value);
			}
		}
	}

	/// <summary>
	/// This function is used to turn on/off extra dimming in the UI backgorund.
	/// </summary>
	private void DoExtraDimming(bool on)
	{
		UIManager manager = Game.AcquireComponent<UIManager>();
		// Only changes a background that is already dimmed above 0.1. An undimmed background stays
		// as it is.
		if (manager != null && manager.m_background.value > 0.1f)
		{
			manager.m_background.value = on ? UIManager.ExtraDimValue : UIManager.StandardDimValue;
		}
	}

	/// <summary>
	/// Called when the video settings menu is ready and initializes some values.
	/// </summary>
	/// <param name="p">The menu panel.</param>
	private void MenuReady(MenuPanel p)
	{
		DoExtraDimming(true);
		SetMenuSelections();
	}

	/// <summary>
	/// Called when a new list option is selected.
	/// </summary>
	/// <param name="list">The list.</param>
	public void OnListSelected(MenuList list)
	{
	}

	/// <summary>
	/// Called when the left arrow is pressed.
	/// </summary>
	/// <param name="list">The list.</param>
	public void OnListLeftSelection(MenuList list)
	{
		OnSelectionChange(list);
	}

	/// <summary>
	/// Called when the right arrow is pressed.
	/// </summary>
	/// <param name="list">The list.</param>
	public void OnListRightSelection(MenuList list)
	{
		OnSelectionChange(list);
	}

	/// <summary>
	/// Called when a selection change has been made in a list.
	/// </summary>
	/// <param name="list">The list.</param>
	private void OnSelectionChange(MenuList list)
	{
		// With no preset list, selection changes have no side effects.
		MenuList preset = m_videoSettingsMenu.GetMenuOption<MenuList>(m_presetIndex);
		if (preset == null)
		{
			return;
		}

		// Choosing a preset overwrites the other lists. Changing any other option while Quality or
		// Performance is shown switches the preset list to Custom once the options no longer match
		// it. Returning the options to a match does not switch the list back.
		if (list == preset)
		{
			SetMenuSelectionsToPreset();
		}
		else
		{
			// && binds tighter than ||, so each preset is paired with its own check.
			if (PresetSetting == (int)ProfilePreset.Quality && !IsAtQualityPreset() ||
				PresetSetting == (int)ProfilePreset.Performance && !IsAtPerformancePreset())
			{
				PresetSetting = (int)ProfilePreset.Custom;
			}
		}
	}

	/// <summary>
	/// Updates the preset lists based on current setting values.
	/// </summary>
	private void SetMenuSelections()
	{
		// The menu lists are filled from the applied statics every time the menu opens, discarding
		// any unapplied edits.
		PresetSetting = s_preset;
		TextureQualitySetting = s_textureQuality;
		ShadowSetting = s_shadows;
		AntiAliasSetting = s_antiAliasing;
		AnisoFilterSetting = s_anisoFiltering;
		VignetteSetting = s_vignetteBlur;
		PixelLightingSetting = s_pixelLighting;
		DynamicSnowSetting = s_dynamicSnow;
		VsyncSetting = s_vsync;
	}

	/// <summary>
	/// Loads current settings.
	/// </summary>
	public static void Load()
	{
		// On devices without custom video settings nothing is read or applied, and the defaults
		// remain.
		if (BELVONIADeviceCapabilities.SupportsCustomVideoSettings())
		{
			SaveLoadManager manager = Game.AcquireComponent<SaveLoadManager>();
			if (manager == null)
			{
				Logging.LogError("SaveLoadManager was null when loading video settings");
				return;
			}
			GamestateSerializer gameSerializer = manager.GetSerializer();
			if (gameSerializer == null)
			{
				Logging.LogError("GameSerializer was null when loading video settings");
				return;
			}
			// Each key is read only if present, so saves lacking a key keep the current value.
			if (gameSerializer.HasKey(ADV_VIDEO_PRESET))
			{
				s_preset = gameSerializer.LoadInt(ADV_VIDEO_PRESET);
			}
			if (gameSerializer.HasKey(ADV_VIDEO_TEXTURES))
			{
				s_textureQuality = gameSerializer.LoadBool(ADV_VIDEO_TEXTURES);
			}
			if (gameSerializer.HasKey(ADV_VIDEO_SHADOWS))
			{
				s_shadows = gameSerializer.LoadInt(ADV_VIDEO_SHADOWS);
			}
			if (gameSerializer.HasKey(ADV_VIDEO_ANTI_ALIAS))
			{
				s_antiAliasing = gameSerializer.LoadBool(ADV_VIDEO_ANTI_ALIAS);
			}
			if (gameSerializer.HasKey(ADV_VIDEO_FILTERING))
			{
				s_anisoFiltering = gameSerializer.LoadBool(ADV_VIDEO_FILTERING);
			}
			if (gameSerializer.HasKey(ADV_VIDEO_VIGNETTE))
			{
				s_vignetteBlur = gameSerializer.LoadBool(ADV_VIDEO_VIGNETTE);
			}
			if (gameSerializer.HasKey(ADV_VIDEO_LIGHTING))
			{
				s_pixelLighting = gameSerializer.LoadBool(ADV_VIDEO_LIGHTING);
			}
			if (gameSerializer.HasKey(ADV_VIDEO_DYN_SNOW))
			{
				s_dynamicSnow = gameSerializer.LoadBool(ADV_VIDEO_DYN_SNOW);
			}
			if (gameSerializer.HasKey(ADV_VIDEO_VSYNC))
			{
				s_vsync = gameSerializer.LoadInt(ADV_VIDEO_VSYNC);
			}
			// This flag is read here but is not written by PreSave.
			if (gameSerializer.HasKey(FramerateMonitor.PERFORMANCE_TESTED))
			{
				FramerateMonitor.PerformanceTested = gameSerializer.LoadBool(FramerateMonitor.PERFORMANCE_TESTED);
			}
			// Applies the loaded values to QualitySettings and vsync.
			OnLoadSettings();
			Logging.Log("Advanced Video settings set successfully", false);
		}
	}

	/// <summary>
	/// Saves whatever is currently set to storage.
	/// </summary>
	private void Save()
	{
		SaveLoadManager manager = Game.AcquireComponent<SaveLoadManager>();
		if (manager == null)
		{
			Logging.LogError("SaveLoadManager was null when loading video settings");
			return;
		}
		GamestateSerializer gameSerializer = manager.GetSerializer();
		if (gameSerializer == null)
		{
			Logging.LogError("GameSerializer was null when loading video settings");
			return;
		}
		// PreSave only stages the values. Commit is what writes them to storage.
		PreSave(ref gameSerializer);
		gameSerializer.Commit();
	}

	/// <summary>
	/// Public and static so that another save path can include these keys without committing.
	/// </summary>
	public static void PreSave(ref GamestateSerializer ser)
	{
		ser.Save(ADV_VIDEO_PRESET, s_preset);
		ser.Save(ADV_VIDEO_TEXTURES, s_textureQuality);
		ser.Save(ADV_VIDEO_SHADOWS, s_shadows);
		ser.Save(ADV_VIDEO_ANTI_ALIAS, s_antiAliasing);
		ser.Save(ADV_VIDEO_FILTERING, s_anisoFiltering);
		ser.Save(ADV_VIDEO_VIGNETTE, s_vignetteBlur);
		ser.Save(ADV_VIDEO_LIGHTING, s_pixelLighting);
		ser.Save(ADV_VIDEO_DYN_SNOW, s_dynamicSnow);
		ser.Save(ADV_VIDEO_VSYNC, s_vsync);
	}

	/// <summary>
	/// Applies changes to video settings and saves them.
	/// </summary>
	public void ApplySettings()
	{
		// The statics must be updated before OnLoadSettings, because it reads only the statics.
		// Listeners of AdvancedVideoSettingsChanged see the new values before they are saved.
		s_preset = PresetSetting;
		s_textureQuality = TextureQualitySetting;
		s_shadows = ShadowSetting;
		s_antiAliasing = AntiAliasSetting;
		s_anisoFiltering = AnisoFilterSetting;
		s_vignetteBlur = VignetteSetting;
		s_pixelLighting = PixelLightingSetting;
		s_dynamicSnow = DynamicSnowSetting;
		s_vsync = VsyncSetting;
		OnLoadSettings();
		GameEventManager.Instance.FireEvent(GameEvent.AdvancedVideoSettingsChanged, null, null);
		Save();
	}

	/// <summary>
	/// Checks to see if there are changes that need to be saved otherwise it would revert back to the preset that was previously loaded.
	/// </summary>
	/// <param name="p">The menu panel.</param>
	/// <returns>True if there are changes, false otherwise.</returns>
	public bool ConfirmAnyChanges(MenuPanel p)
	{
		// Returns true when any menu list differs from the applied static values.
		return PresetSetting != s_preset ||
		TextureQualitySetting != s_textureQuality ||
		ShadowSetting != s_shadows ||
		AntiAliasSetting != s_antiAliasing ||
		AnisoFilterSetting != s_anisoFiltering ||
		VignetteSetting != s_vignetteBlur ||
		PixelLightingSetting != s_pixelLighting ||
		DynamicSnowSetting != s_dynamicSnow ||
		VsyncSetting != s_vsync;
	}
}
