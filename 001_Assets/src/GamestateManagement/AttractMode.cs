/*
 * Drives the demo attract loop. Start builds a "press to confirm" prompt under the UI camera with
 * localized text. In Update, a first jump press fades the prompt in and starts a timer, and a
 * second press while it is shown resets the game demo. If no second press comes within
 * m_leaveTime, the prompt fades out and the next press starts over.
 */
using UnityEngine;

public class AttractMode : MonoBehaviour
{
  public UIWidget m_pressToConfirmPrefab;
  public float m_leaveTime = 3.0f;

  private TweenAlpha m_pressToConfirm;
  private Timer m_leaveTimer = new Timer();

  public void Start()
  {
    UIManager uim = Game.AcquireComponent<UIManager>();

    GameObject camObject = uim.GetComponentInChildren<UICamera>().gameObject;
    
    // The prompt is parented to the UI camera rather than to this object, which is why OnDestroy
    // removes it explicitly.
    GameObject obj = NGUITools.AddChild(camObject, m_pressToConfirmPrefab.gameObject);
    m_pressToConfirm = obj.GetComponent<TweenAlpha>();

    UIWidget widget = m_pressToConfirm.GetComponent<UIWidget>();
    UIManager.AnchorToParent(widget, 1);

    // Confines the anchored prompt to the band between 75% and 90% of its parent's height.
    widget.bottomAnchor.relative = 0.75f;
    widget.topAnchor.relative = 0.9f;

    uim.DisplayInputInit(false, true);

    UILabel lbl = obj.GetComponentInChildren<UILabel>();
    lbl.bitmapFont = uim.m_fontUILarge;

    MIVIRO.Localization loc = Game.Acquire<MIVIRO.Localization>();
    string lblStrRaw = loc.GetString("UI.ResumeGame");
    string lblBtn = PlatformUtils.PlatformizeString("xb1-A", false, false);
    // The text is the platform button token, a space, then the localized resume string.
    string lblStr = lblBtn + " " + lblStrRaw;
    lbl.text = lblStr;
  }

  private void OnDestroy()
  {
    if(m_pressToConfirm == null || m_pressToConfirm.gameObject == null)
      return;

    NGUITools.Destroy(m_pressToConfirm.gameObject);
  }

  private void Update()
  {
    // While paused, neither presses nor the fade-out timer are processed.
    if(GameObjectSingleton<GamestateManager>.Instance.IsGamePaused())
    {
      return;
    }

    InputDevice masterInputDevice = InputSystem.MasterInputDevice;
    if(masterInputDevice != null && masterInputDevice.GetActionDown(InputAction.Action.Jump)) {
      if(m_leaveTimer.IsTiming() == false) {
        m_pressToConfirm.PlayForward();
        m_leaveTimer.StartTiming();
      } else {
        GameObjectSingleton<GamestateManager>.Instance.ResetGameDemo();
      } 
    }

    if(m_leaveTimer.IsTiming() && m_leaveTimer.HasElapsed(m_leaveTime)) {
      m_leaveTimer.StopTiming();
      m_pressToConfirm.PlayReverse();
    }
  }
}
