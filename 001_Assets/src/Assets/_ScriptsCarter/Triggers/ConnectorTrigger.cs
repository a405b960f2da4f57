/*
 * Moves the players to set spawn points by going through the game's connecting-out state, started
 * either on entry or by pressing up or down while inside. Update notes up and down presses from UI
 * buttons or a snapped vertical action and forgets them once the fixed time moves on.
 * OnTriggerStay consumes those presses. DoWork subscribes FinishWork to the game state manager's
 * connection-out callback and switches to ConnectingOut. When the callback fires, FinishWork
 * unsubscribes, sets the camera paths, and places the girl and the companion at their spawners,
 * the companion only when it is not in its automaton state. It then sends the dynamic camera back
 * to the player.
 */
using UnityEngine;

public class ConnectorTrigger : TriggerBase
{
    public enum TriggerEvent
    {
        OnInputUp,
        OnInputDown,
        OnEnter
    }

    public TriggerEvent m_triggerEvent;
    private bool m_upPressed = false;
    private bool m_downPressed = false;
    public ConnectorSpawner m_cameraSpawner;
    public ConnectorSpawner m_girlSpawner;
    public ConnectorSpawner m_companionSpawner;

    private bool m_working = false;
    /// <summary>
    /// Fixed time of the last press; a press only stays usable while Time.fixedTime still equals
    /// it.
    /// </summary>
    private float m_pressFixedTime = 0f;

    protected override void Update() {
        base.Update();

        // Clearing here means a press lasts only until the next fixed step, so one made earlier
        // cannot fire when the actor walks in later.
        if(Time.fixedTime != m_pressFixedTime) {
            m_upPressed = false;
            m_downPressed = false;
        }

        InputDevice inputDevice = InputSystem.MasterInputDevice;

        if(inputDevice == null) {
            return;
        }

        // A stick counts only when the vertical action goes down with a snapped value of exactly
        // 1; the down check below wants -1.
        if(InputSystem.GetButtonDown( "UI_UP", false ) || ((inputDevice.GetActionDown( InputAction.Action.Vertical ) == true) && (inputDevice.GetSnappedActionValue( InputAction.Action.Vertical ) == 1))) {
            m_upPressed = true;
            m_pressFixedTime = Time.fixedTime;
        }

        if(InputSystem.GetButtonDown( "UI_DOWN", false ) || ((inputDevice.GetActionDown( InputAction.Action.Vertical ) == true) && (inputDevice.GetSnappedActionValue( InputAction.Action.Vertical ) == -1))) {
            m_downPressed = true;
            m_pressFixedTime = Time.fixedTime;
        }
    }

    protected override void OnTriggerEnter( Collider other ) {
        base.OnTriggerEnter( other );

        if(m_skippedActor) {
            return;
        }

        if(m_triggerEvent == TriggerEvent.OnEnter) {
            DoWork();
        }
    }

    protected override void OnTriggerStay( Collider other ) {
        base.OnTriggerStay( other );

        if(m_skippedActor) {
            return;
        }

        if(m_triggerEvent == TriggerEvent.OnInputUp && m_upPressed) {
            // Clearing the flag first keeps further stay calls in the same step from starting the
            // work again.
            m_upPressed = false;
            DoWork();
        }
        else if(m_triggerEvent == TriggerEvent.OnInputDown && m_downPressed) {
            m_downPressed = false;
            DoWork();
        }
    }

    private void DoWork() {
        // m_working blocks a second start until FinishWork runs, so this trigger never adds its
        // callback twice.
        if(m_working) {
            return;
        }

        if(GamestateManager.Instance == null) {
            Logging.LogWarning( "GamestateManager.Instance == null" );
            return;
        }

        if(GamestateManager.Instance.m_onConnectionOutCallback != null) {
            Logging.Log( "Invoke count: " + GamestateManager.Instance.m_onConnectionOutCallback.GetInvocationList().Length, false );
        }

        // FinishWork runs when the game state manager invokes this callback, not during this call.
        GamestateManager.Instance.m_onConnectionOutCallback += FinishWork;
        GamestateManager.Instance.SetGamestate( GamestateManager.Gamestate.ConnectingOut );
        m_working = true;
    }

    private void FinishWork() {
        m_working = false;
        GamestateManager.Instance.m_onConnectionOutCallback -= FinishWork;

        // Both player spawners are required; the camera spawner is optional.
        if((m_girlSpawner == null) || (m_companionSpawner == null)) {
            Logging.LogWarning( "Girl or Companion connection spawner is missing... can not continue..." );
            return;
        }

        if(m_cameraSpawner) {
            m_cameraSpawner.SetPaths();
        }

        if(m_girlSpawner) {
            GameObject girl = PlayerManager.GetPlayer( ActorType.Girl );
            if(girl) {
                girl.transform.position = m_girlSpawner.transform.position;
                girl.GetComponent<CharacterAnimBase>().ResetFallDetection();
                m_girlSpawner.SetPaths();
                girl.GetComponent<VelocityAggregate>().ClearVelocity();
            }
        }

        if(m_companionSpawner) {
            GameObject companion = PlayerManager.GetPlayer( ActorType.Companion );
            if(companion != null) {
                PartnerAI pai = companion.GetComponent<PartnerAI>();
                if(pai != null) {
                    // A companion in its automaton state is left where it is.
                    if(!pai.IsInAutomatonState()) {
                        companion.transform.position = m_companionSpawner.transform.position;
                        companion.GetComponent<CharacterAnimBase>().ResetFallDetection();
                        m_companionSpawner.SetPaths();
                        companion.GetComponent<VelocityAggregate>().ClearVelocity();
                    }
                }
            }
        }

        GameObject cameraObject = CameraManager.Instance.ActiveCameraObject;
        DynamicCamera dynamicCamera = cameraObject.GetComponent<DynamicCamera>();
        if(dynamicCamera != null) {
            // Follow is switched on before MoveToPlayer, so the camera keeps tracking the player
            // after the jump.
            dynamicCamera.Follow = true;
            dynamicCamera.MoveToPlayer();
        }
    }
}
