  /*
   * Holds the localized label components and the definition for one error dialog; it has no
   * behaviour of its own.
   */
  using UnityEngine;

  public class ErrorDialog : MonoBehaviour
  {
    public LocalizeUpperCase m_title;
    public LocalizeUpperCase m_subtitle;
    public LocalizeUpperCase m_extraTitle;
    public LocalizeUpperCase m_extraSubtitle;
    public LocalizeUpperCase m_confirm;
    public LocalizeUpperCase m_cancel;

    public ErrorHandler.ErrorDialogDef m_dialogDef;
  }
