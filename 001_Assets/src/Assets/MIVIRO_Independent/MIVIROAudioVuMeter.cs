using UnityEngine;

namespace MIVIRO.Audio
{
  /// <summary>
  /// This class is a VU meter capable of analyzing the current audio buffer.
  /// </summary>
  public class AudioVuMeter : MonoBehaviour
  {
    /// <summary>
    /// Unity creates MonoBehaviours itself, so do not construct this with new.
    /// </summary>
    public AudioVuMeter()
    {
    }
  }
}
