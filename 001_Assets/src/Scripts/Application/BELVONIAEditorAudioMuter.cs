using UnityEngine;

/// <summary>
/// BELVONIAEditorAudioMuter lets us mute audio during the editor which would otherwise
/// be really annoying. In the current version of Unity, audio is on by default while
/// in the editor, and there isn't a way to change this.
/// </summary>
public class BELVONIAEditorAudioMuter : MonoBehaviour
{
    public bool muteAudio = true;
    private void Start()
    {
#if UNITY_EDITOR
        if (BELVONIATestingSettings.ForceMuteAudio() || muteAudio)
        {
            AudioListener.volume = 0.0f; //Muting audio for editor on start        
        }
#endif
    }
}
