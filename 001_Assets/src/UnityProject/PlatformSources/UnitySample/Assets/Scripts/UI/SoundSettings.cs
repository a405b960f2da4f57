using UnityEngine;

/// <summary>
/// Volumes are kept in statics and act as the last saved baseline. Slider moves change audio
/// categories live but reach the statics and storage only through ApplySettings.
/// </summary>
[RequireComponent(typeof(MenuPanel))]
public class SoundSettings : MonoBehaviour
{
    public static string MUSIC_VOLUME = "MUSIC_VOLUME";
    public static string EFFECTS_VOLUME = "EFFECTS_VOLUME";
    /// <summary>
    /// Unlike the music and effects keys, these two keys are private.
    /// </summary>
    private static string VOICE_VOLUME = "VOICE_VOLUME";
    private static string INSIGHT_VOLUME = "INSIGHT_VOLUME";
    public int m_musicSliderIndex;                                          // Slider index for the music volume slider
    public int m_effectsSliderIndex;                                        // Slider index for the effects volume slider
    public int m_voiceSliderIndex;                                          // Slider index for the voice volume slider
    public int m_insightSliderIndex;                                        // Slider index for the insight volume slider

    private UISlider m_musicSlider;
    private UISlider m_effectsSlider;
    private UISlider m_voiceSlider;
    private UISlider m_insightSlider;

    /// <summary>
    /// A default of 1.0 is full volume and applies whenever Load finds no saved key.
    /// </summary>
    private static float m_musicVolume = 1.0f;                              // Private volume for the music
    private static float m_effectsVolume = 1.0f;                            // Private volume for the effects
    private static float m_voiceVolume = 1.0f;                              // Private volume for banter voices
    private static float m_insightVolume = 1.0f;                            // Private volume for insight

    void Awake()
    {
        // RequireComponent guarantees this MenuPanel exists.
        MenuPanel p = GetComponent<MenuPanel>();
        p.MenuReady += new MenuPanel.MenuReadyHandler(MenuReady);
    }

    /// <summary>
    /// Loads all sound settings and adjusts category volumes accordingly.
    /// </summary>
    public static void Load()
    {
        SaveLoadManager manager = Game.AcquireComponent<SaveLoadManager>();
        if (manager == null)
        {
            Logging.LogError("[SoundSettings] - SaveLoadManager is null.");
            return;
        }
        GamestateSerializer gameSerializer = manager.GetSerializer();
        if (gameSerializer == null)
        {
            Logging.LogError("[SoundSettings] - GameSerializer was null when loading sound settings");
            return;
        }
        // Each key is read only if present. Missing keys keep the current static value.
        if (gameSerializer.HasKey(MUSIC_VOLUME))
        {
            m_musicVolume = gameSerializer.LoadFloat(MUSIC_VOLUME);
        }
        if (gameSerializer.HasKey(EFFECTS_VOLUME))
        {
            m_effectsVolume = gameSerializer.LoadFloat(EFFECTS_VOLUME);
        }
        if (gameSerializer.HasKey(VOICE_VOLUME))
        {
            m_voiceVolume = gameSerializer.LoadFloat(VOICE_VOLUME);
        }
        if (gameSerializer.HasKey(INSIGHT_VOLUME))
        {
            m_insightVolume = gameSerializer.LoadFloat(INSIGHT_VOLUME);
        }

        // Effects drive five categories, music three, voice one and insight one (Menu/Voice). This
        // mapping must stay identical to the On...Changed callbacks and ResetToCurrent.
        AudioController.SetCategoryVolume("Master/Title/Music", m_musicVolume);
        AudioController.SetCategoryVolume("Master/Title/Ambient", m_effectsVolume);
        AudioController.SetCategoryVolume("Master/Game/Sound", m_effectsVolume);
        AudioController.SetCategoryVolume("Master/Game/Ambient", m_effectsVolume);
        AudioController.SetCategoryVolume("Master/Game/Music", m_musicVolume);
        AudioController.SetCategoryVolume("Master/Game/Voice", m_voiceVolume);
        AudioController.SetCategoryVolume("Master/Menu/Music", m_musicVolume);
        AudioController.SetCategoryVolume("Master/Menu/Sound", m_effectsVolume);
        AudioController.SetCategoryVolume("Master/Menu/Voice", m_insightVolume);
    }

    /// <summary>
    /// Called when this script is being destroyed.
    /// </summary>
    void OnDestroy()
    {
        MenuPanel p = GetComponent<MenuPanel>();
        p.MenuReady -= new MenuPanel.MenuReadyHandler(MenuReady);

        // The sliders are only set in MenuReady, so they are null if the menu never became ready.
        if (m_musicSlider != null)
            EventDelegate.Remove(m_musicSlider.onChange, OnMusicChanged);
        if (m_effectsSlider != null)
            EventDelegate.Remove(m_effectsSlider.onChange, OnEffectsChanged);
        if (m_voiceSlider != null)
            EventDelegate.Remove(m_voiceSlider.onChange, OnVoiceChanged);
        if (m_insightSlider != null)
            EventDelegate.Remove(m_insightSlider.onChange, OnInsightChanged);
    }

    /// <summary>
    /// Called when the menu has finished loading and is ready.
    /// </summary>
    /// <param name="p">The menu panel.</param>
    private void MenuReady(MenuPanel p)
    {
        // Reloading also resets every audio category to the stored volumes, dropping any earlier
        // live preview.
        Load();
        MenuPanel panel = GetComponent<MenuPanel>();
        m_musicSlider = panel.GetMenuOption<UISlider>(m_musicSliderIndex);
        m_effectsSlider = panel.GetMenuOption<UISlider>(m_effectsSliderIndex);
        m_voiceSlider = panel.GetMenuOption<UISlider>(m_voiceSliderIndex);
        m_insightSlider = panel.GetMenuOption<UISlider>(m_insightSliderIndex);

        // Synchronize settings with sliders.
        m_musicSlider.value = m_musicVolume;
        // The sliders are assigned before the change handlers are added, so these assignments do
        // not go through the callbacks.
        m_effectsSlider.value = m_effectsVolume;
        m_voiceSlider.value = m_voiceVolume;
        m_insightSlider.value = m_insightVolume;

        EventDelegate.Add(m_musicSlider.onChange, OnMusicChanged);
        EventDelegate.Add(m_effectsSlider.onChange, OnEffectsChanged);
        EventDelegate.Add(m_voiceSlider.onChange, OnVoiceChanged);
        EventDelegate.Add(m_insightSlider.onChange, OnInsightChanged);
    }

    /// <summary>
    /// Callback for when effects volume is changed through the volume slider.
    /// </summary>
    public void OnEffectsChanged()
    {
        // UIProgressBar.current is the slider that raised onChange. The value is previewed live
        // but not stored until ApplySettings.
        AudioController.SetCategoryVolume("Master/Game/Sound", UIProgressBar.current.value);
        AudioController.SetCategoryVolume("Master/Menu/Sound", UIProgressBar.current.value);
        AudioController.SetCategoryVolume("Master/Game/Ambient", UIProgressBar.current.value);
        AudioController.SetCategoryVolume("Master/Title/Ambient", UIProgressBar.current.value);
    }

    /// <summary>
    /// Callback for when music volume is changed through the volume slider.
    /// </summary>
    public void OnMusicChanged()
    {
        AudioController.SetCategoryVolume("Master/Game/Music", UIProgressBar.current.value);
        AudioController.SetCategoryVolume("Master/Menu/Music", UIProgressBar.current.value);
        AudioController.SetCategoryVolume("Master/Title/Music", UIProgressBar.current.value);
    }

    /// <summary>
    /// Callback for when voice volume is changed through the volume slider.
    /// </summary>
    public void OnVoiceChanged()
    {
        AudioController.SetCategoryVolume("Master/Game/Voice", UIProgressBar.current.value);
    }

    /// <summary>
    /// Callback for when insight volume is changed through the volume slider.
    /// </summary>
    public void OnInsightChanged()
    {
        AudioController.SetCategoryVolume("Master/Menu/Voice", UIProgressBar.current.value);
    }

    // Save whatever is currently set to storage
    private void Save()
    {
        SaveLoadManager manager = Game.AcquireComponent<SaveLoadManager>();
        if (manager == null)
        {
            Logging.LogError("[SoundSettings] - SaveLoadManager is null.");
            return;
        }
        GamestateSerializer gameSerializer = manager.GetSerializer();
        if (gameSerializer == null)
        {
            Logging.LogError("[SoundSettings] - GameSerializer was null when saving sound settings");
            return;
        }
        gameSerializer.Save(MUSIC_VOLUME, m_musicVolume);
        gameSerializer.Save(EFFECTS_VOLUME, m_effectsVolume);
        gameSerializer.Save(VOICE_VOLUME, m_voiceVolume);
        gameSerializer.Save(INSIGHT_VOLUME, m_insightVolume);
        gameSerializer.Commit();
    }

    // Revert options back to default
    public void ResetToDefault()
    {
        // Send hovers so the values can be seen changing
        m_musicSlider.SendMessage("OnHover", true);
        // Each assignment raises onChange, so the audio categories follow the reset values.
        m_musicSlider.value = 1.0f;
        m_effectsSlider.SendMessage("OnHover", true);
        m_effectsSlider.value = 1.0f;
        m_voiceSlider.SendMessage("OnHover", true);
        m_voiceSlider.value = 1.0f;
        m_insightSlider.SendMessage("OnHover", true);
        m_insightSlider.value = 1.0f;

        m_musicSlider.SendMessage("OnHover", false);
        m_effectsSlider.SendMessage("OnHover", false);
        m_voiceSlider.SendMessage("OnHover", false);
        m_insightSlider.SendMessage("OnHover", false);
        Save();
    }

    // Apply Settings
    public void ApplySettings()
    {
        // Copies the slider values into the statics, which then become the baseline for
        // ConfirmAnyChanges and ResetToCurrent.
        m_musicVolume = m_musicSlider.value;
        m_effectsVolume = m_effectsSlider.value;
        m_voiceVolume = m_voiceSlider.value;
        m_insightVolume = m_insightSlider.value;
        Save();
    }

    /// <summary>
    /// Checks to see if there the volume sliders have changed from the originals.
    /// </summary>
    /// <param name="p">The menu panel.</param>
    /// <returns>Returns true is there are changes.</returns>
    public bool ConfirmAnyChanges(MenuPanel p)
    {
        // Slider values are 0 to 1, so drift of up to 1% is not a change: 0.505 against 0.5
        // returns false.
        const float epsilon = 0.01f;
        if (Mathf.Abs(m_effectsSlider.value - m_effectsVolume) > epsilon)
        {
            return true;
        }
        if (Mathf.Abs(m_insightSlider.value - m_insightVolume) > epsilon)
        {
            return true;
        }
        if (Mathf.Abs(m_musicSlider.value - m_musicVolume) > epsilon)
        {
            return true;
        }
        if (Mathf.Abs(m_voiceSlider.value - m_voiceVolume) > epsilon)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reverts option values back to what they were before.
    /// </summary>
    public void ResetToCurrent()
    {
        // Undoes live slider previews by re-applying the stored volumes. The sliders themselves
        // are left where they are.
        AudioController.SetCategoryVolume("Master/Title/Music", m_musicVolume);
        AudioController.SetCategoryVolume("Master/Title/Ambient", m_effectsVolume);
        AudioController.SetCategoryVolume("Master/Game/Sound", m_effectsVolume);
        AudioController.SetCategoryVolume("Master/Game/Ambient", m_effectsVolume);
        AudioController.SetCategoryVolume("Master/Game/Music", m_musicVolume);
        AudioController.SetCategoryVolume("Master/Game/Voice", m_voiceVolume);
        AudioController.SetCategoryVolume("Master/Menu/Music", m_musicVolume);
        AudioController.SetCategoryVolume("Master/Menu/Sound", m_effectsVolume);
        AudioController.SetCategoryVolume("Master/Menu/Voice", m_insightVolume);
    }
}
