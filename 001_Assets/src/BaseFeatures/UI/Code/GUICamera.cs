/*
 * Holds the GUI camera's letterbox, overlays and video playback, and resets them to hidden. Before
 * each render it copies the m_composition render texture, going through m_postProcess when one is
 * assigned.
 */
using UnityEngine;

public class GUICamera : MonoBehaviour
{
	public Letterbox m_letterbox = null;

  public CameraOverlay m_overlayDeath = null;
  public CameraOverlay m_overlayCES = null;
  public CameraOverlay m_overlayCES2 = null;
  public VideoPlayback m_videoPlayback;

  public RenderTexture m_composition = null;

  public Material m_postProcess = null;

	public CameraOverlay OverlayDeath { get { return m_overlayDeath; } }
	public CameraOverlay OverlayCES { get { return m_overlayCES; } }
  public CameraOverlay OverlayCES2 { get { return m_overlayCES2; } }
  
  public Letterbox Letterbox { get { return m_letterbox; } }

	public void Reset()
	{
		// Hiding the letterbox also pops a VSync entry, because Letterbox.Show(false) does so.
		if (m_letterbox != null) m_letterbox.Show(false);

		if (m_overlayDeath != null)
		{
			// Zero alpha and no overlay texture leave the death and CES overlays blank.
			m_overlayDeath.Alpha = 0;
			m_overlayDeath.Overlay = null;
		}
		if (m_overlayCES != null)
		{
			m_overlayCES.Alpha = 0;
			m_overlayCES.Overlay = null;
		}
	}

	void OnPreRender()
	{
    // Nothing is drawn when no composition texture is assigned.
    if (m_composition != null && m_postProcess != null)
    {
      // :: Render the composition through the post-process material.
      Graphics.Blit(m_composition, m_postProcess);
    }
    else if (m_composition != null)
    {
      Graphics.Blit(m_composition, null);
    }
	}
}
