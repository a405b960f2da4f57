using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace MIVIRO
{
  /// <summary>
  /// This class is a collection of general utilities not necessarily pertinent to a specific class (only pertinent to the philosophical group they are in).
  /// </summary>
  public static class AudioControllerUtility
  {
    // Category Identifiers
    public const string s_audioCategoryMaster = "Master";
    /// <summary>
    /// Each identifier is its parent's path plus one slash-separated level.
    /// </summary>
    public const string s_audioCategoryMasterMenu = "Master/Menu";
    public const string s_audioCategoryMasterMenuMusic = "Master/Menu/Music";
    public const string s_audioCategoryMasterMenuSound = "Master/Menu/Sound";
    public const string s_audioCategoryMasterMenuVoice = "Master/Menu/Voice";

    public const string s_audioCategoryMasterGame = "Master/Game";

    public const string s_audioCategoryMasterGameVoice = "Master/Game/Voice";
    public const string s_audioCategoryMasterGameMusic = "Master/Game/Music";
    public const string s_audioCategoryMasterGameAmbient = "Master/Game/Ambient";
    public const string s_audioCategoryMasterGameSound = "Master/Game/Sound";

    public const string s_audioCategoryMasterGameSoundEnvironment = "Master/Game/Sound/Environment";

    public const string s_audioCategoryMasterGameSoundCharacter = "Master/Game/Sound/Character";

    public const string s_audioCategoryMasterGameSoundCharacterNuna = "Master/Game/Sound/Character/Nuna";
    public const string s_audioCategoryMasterGameSoundCharacterNunaVoice = "Master/Game/Sound/Character/Nuna/Voice";
    public const string s_audioCategoryMasterGameSoundCharacterNunaSound = "Master/Game/Sound/Character/Nuna/Foley";

    public const string s_audioCategoryMasterGameSoundCharacterFox = "Master/Game/Sound/Character/Fox";
    public const string s_audioCategoryMasterGameSoundCharacterFoxVoice = "Master/Game/Sound/Character/Fox/Voice";
    public const string s_audioCategoryMasterGameSoundCharacterFoxSound = "Master/Game/Sound/Character/Fox/Foley";

    public const string s_audioCategoryMasterTitle = "Master/Title";
    public const string s_audioCategoryMasterTitleMusic = "Master/Title/Music";
    public const string s_audioCategoryMasterTitleAmbient = "Master/Title/Ambient";

    // Common Item Identifiers
    public const string s_audioItemMenuHighlight = "SFX_Menu_Highlight";                                      ///< Menu highlight item.
    public const string s_audioItemMenuHighlightHorizontal = "SFX_Menu_Flip";                                 ///< Menu highlight item when the user moves the joypad left/right.
    public const string s_audioItemMenuAccept = "SFX_Menu_Accept";                                            ///< Menu accept item.
    public const string s_audioItemMenuCancel = "SFX_Menu_Cancel";                                            ///< Menu cancel item.

    /// <summary>
    /// This method is a coroutine for changing the ducking of a category over a period of time.
    /// </summary>
    /// <param name="audioCategoryId">The category to change ducking of.</param>
    /// <param name="destinationDucking">The ducking to transition to.</param>
    /// <param name="transitionPeriod">The period of time the transition will occur over.</param>
    /// <returns>An enumeration for the coroutine.</returns>
    public static IEnumerator FadeDuckingRoutine(string audioCategoryId, float destinationDucking, float transitionPeriod)
    {
      // Query the source ducking.
      float sourceDucking = AudioController.GetCategoryDucking(audioCategoryId);

      // Compute the delta ducking between destination and starting ducking.
      float deltaDucking = destinationDucking - sourceDucking;

      // Create the real time timer.
      TimerReal timer = new TimerReal();

      // Start the timer.
      timer.StartTiming();

      // While the transition is not over...
      while (!timer.HasElapsed(transitionPeriod))
      {
        // Yield out this coroutine for the frame.
        yield return null;

        // Compute ducking for coroutine iteration.
        float ducking = sourceDucking + Mathf.Min(timer.GetElapsedPercentage(transitionPeriod), 1.0f) * deltaDucking;

        // Set the new ducking.
        AudioController.SetCategoryDucking(audioCategoryId, ducking);
      }

      // Set the exact destination ducking.
      AudioController.SetCategoryDucking(audioCategoryId, destinationDucking);
    }
  }
}
