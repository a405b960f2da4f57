/*
 * Tracks a camera target point that lags behind the character's capsule center. Horizontally it
 * follows only once the center leaves a band m_width wide. Vertically it eases to the center while
 * the character is grounded and not swimming, and otherwise moves only by the amount beyond
 * m_topDistance above or m_bottomDistance below. Update also builds a look-ahead offset from the
 * frame's movement and pulls the point back to the center after input has been idle. LateUpdate
 * stores this frame's values for the next frame's comparison, and DeadzonePosition returns the
 * point plus the offset.
 */
using UnityEngine;

public class Deadzone : MonoBehaviour
{
	private CharacterAnimBase m_charAnim;
	private ActorController m_charCtrl;
	
	private Vector3 m_position;
	private Vector3 m_positionPrev;
	/// <summary>
	/// These three prediction fields are static, so every Deadzone instance reads and writes the
	/// same values.
	/// </summary>
	private static Vector3 m_prediciton;
	private static Vector3 m_predictionSmoothed;
	private static Vector3 m_predicitonPrev;
	/// <summary>
	/// Holds the capsule center for the current frame. Vector3.zero means it has not been fetched
	/// yet, and LateUpdate resets it.
	/// </summary>
	private Vector3 m_cachedCapsuleCenter;
	
	public float m_width = 3;
	public float m_topDistance = 2;
	public float m_bottomDistance = 1;

	public bool m_useTether = false;

	private bool m_isAnalog = false;

	private Timer m_recenterTimer = new Timer();

	public float m_recenterDelay = 2f;
	public float m_recenterSmoothing = 1f;

	public float m_maxPrediction = 3;
	public float m_predictionSmoothing = 2;

	void Awake() {
		m_charAnim = GetComponent<CharacterAnimBase>();
		m_charCtrl = GetComponent<ActorController>();
		m_position = CapsuleCenterPoint;
		m_positionPrev = m_position;
		m_prediciton = Vector3.zero;
		m_predictionSmoothed = Vector3.zero;
		m_predicitonPrev = Vector3.zero;

		m_cachedCapsuleCenter = Vector3.zero;
	}

	Vector3 CapsuleCenterPoint {
		get {
			// A center lying exactly at the origin looks the same as an empty cache, so it is
			// fetched again on every read. Without an ActorController the property returns zero.
			if(m_cachedCapsuleCenter == Vector3.zero) {
				if(m_charCtrl != null) {
					m_cachedCapsuleCenter = m_charCtrl.CapsuleCenterPoint;
				}
			}

			return m_cachedCapsuleCenter;
		}
	}

	void Update()
	{
		Camera cam = CameraManager.Instance.ActiveCamera;
		if (cam == null)
			return;

		DynamicCamera dynCam = cam.GetComponent<DynamicCamera>();

		// move deadzone
		float xDiff = CapsuleCenterPoint.x - m_position.x;
		// Example: with m_width 3 and xDiff 2 the excess is 0.5, and the point covers a
		// Time.deltaTime * 5 fraction of that excess this frame.
		if(xDiff > m_width/2) {
			m_position.x = Mathf.Lerp(m_position.x, m_position.x + (xDiff - (m_width / 2.0f)), Time.deltaTime * 5.0f);
		}

		if(xDiff < -(m_width/2)) {
			m_position.x = Mathf.Lerp(m_position.x, m_position.x - (-xDiff - (m_width / 2.0f)), Time.deltaTime * 5.0f);
		}

		// While grounded and not swimming, the height eases all the way to the center. Otherwise
		// the point moves only by the excess, so the character can rise up to m_topDistance or
		// drop up to m_bottomDistance without moving it.
		if(m_charCtrl.IsGrounded && !m_charAnim.IsSwimming) {
			m_position.y = Mathf.Lerp(m_position.y, CapsuleCenterPoint.y, Time.deltaTime);
		}
		else {
			float yDiff = CapsuleCenterPoint.y - m_position.y;
			if(yDiff > m_topDistance) {
				m_position.y = m_position.y + (yDiff - m_topDistance);
			}
			
			if(yDiff < -m_bottomDistance) {
				m_position.y = m_position.y - (-yDiff - m_bottomDistance);
			}
		}
		
		// handle prediction
		Vector3 change = (m_position - m_positionPrev);
		// The look-ahead target on each axis is plus or minus m_maxPrediction, with the sign of
		// this frame's movement. Zero movement counts as positive.
		Vector3 max = new Vector3(change.x >= 0 ? m_maxPrediction : -m_maxPrediction, change.y >= 0 ? m_maxPrediction : -m_maxPrediction);

		if(change != Vector3.zero) {
			// if the direction has low magnitude, ignore it
			if(Mathf.Abs(change.x) < 0.01f) {
				max.x = 0;
			}
			if(Mathf.Abs(change.y) < 0.01f) {
				max.y = 0;
			}
			
			bool handledPrediction = false;

			// Prediction is computed for this deadzone only if it is tethered while the camera
			// uses a tether, or, without a camera tether, only if it belongs to the active player.
			if(dynCam.m_useTether) {
				if(m_useTether) {
					handledPrediction = true;
				}
			}
			else {
				if(GameObjectSingleton<GamestateManager>.Instance.GetActivePlayer() == gameObject) {
					handledPrediction = true;
				}
			}

			if(handledPrediction) {
				// always ignore prediction in y while falling
				bool ignorePrediction = false;
				if(m_charAnim.IsFalling) {
					ignorePrediction = true;
				}
				if(m_charAnim.IsInLedgeStates()) {
					ignorePrediction = true;
				}

				GameObject inactivePlayer = GameObjectSingleton<GamestateManager>.Instance.GetInactivePlayer();
				if(inactivePlayer != null) {
					CharacterAnimBase inactiveCharAnim = inactivePlayer.GetComponent<CharacterAnimBase>();
					Vector3 otherPos = inactiveCharAnim.CharacterCapsuleCenterPoint;
					
					// calculate prediction
					m_isAnalog = dynCam.m_useAnalogMode;
					
					Vector3 center = dynCam.CenterCameraWorld;
					if(m_isAnalog) {
						// In analog mode the offset eases from last frame's value toward max. An
						// axis is updated only when the character is on the side of the camera
						// center it is moving toward, or, with a tether, on that side of the other
						// player; otherwise the axis keeps its previous value.
						if(((CapsuleCenterPoint.x > center.x) || ((m_charAnim.CharacterCapsuleCenterPoint.x > otherPos.x) && m_useTether)) && max.x > 0.0f) {
							m_prediciton.x = Mathf.Lerp(m_predicitonPrev.x, max.x, Time.deltaTime / m_predictionSmoothing);
						}
						else if(((CapsuleCenterPoint.x < center.x) || ((m_charAnim.CharacterCapsuleCenterPoint.x < otherPos.x) && m_useTether)) && max.x < 0.0f) {
							m_prediciton.x = Mathf.Lerp(m_predicitonPrev.x, max.x, Time.deltaTime / m_predictionSmoothing);
						}
						
						if(!ignorePrediction && !dynCam.m_ignoreYPrediction) {
							if(((CapsuleCenterPoint.y > center.y) || ((m_charAnim.CharacterCapsuleCenterPoint.y > otherPos.y) && m_useTether)) && max.y > 0.0f) {
								m_prediciton.y = Mathf.Lerp(m_predicitonPrev.y, max.y, Time.deltaTime / m_predictionSmoothing);
							}
							else if(((CapsuleCenterPoint.y < center.y) || ((m_charAnim.CharacterCapsuleCenterPoint.y < otherPos.y) && m_useTether)) && max.y < 0.0f) {
								m_prediciton.y = Mathf.Lerp(m_predicitonPrev.y, max.y, Time.deltaTime / m_predictionSmoothing);
							}
						}
					}
					else {
						// Outside analog mode the offset jumps straight to max. LateUpdate smooths
						// it into m_predictionSmoothed, which is what DeadzonePosition returns in
						// this mode.
						if(((CapsuleCenterPoint.x > center.x) || ((CapsuleCenterPoint.x > otherPos.x) && m_useTether)) && max.x > 0.0f) {
							m_prediciton.x = max.x;
						}
						else if(((CapsuleCenterPoint.x < center.x) || ((CapsuleCenterPoint.x < otherPos.x) && m_useTether)) && max.x < 0.0f) {
							m_prediciton.x = max.x;
						}
						
						if(!ignorePrediction && !dynCam.m_ignoreYPrediction) {
							if(((CapsuleCenterPoint.y > center.y) || ((CapsuleCenterPoint.y > otherPos.y) && m_useTether)) && max.y > 0.0f) {
								m_prediciton.y = max.y;
							}
							else if(((CapsuleCenterPoint.y < center.y) || ((CapsuleCenterPoint.y < otherPos.y) && m_useTether)) && max.y < 0.0f) {
								m_prediciton.y = max.y;
							}
						}
					}
				}
			}
		}

		InputDevice inputDevice = InputSystem.MasterInputDevice;
		if(inputDevice != null) {
			// A held move input or a jump press restarts the timer that the recenter check below
			// compares against m_recenterDelay.
			if(inputDevice.GetActionHeld(InputAction.Action.Horizontal) || inputDevice.GetActionHeld(InputAction.Action.Vertical) || inputDevice.GetActionDown(InputAction.Action.Jump)) {
				m_recenterTimer.StartTiming();
			}
			
			if(m_recenterTimer.IsRunElapsed(m_recenterDelay)) {
				m_position = Vector3.Lerp(m_position, CapsuleCenterPoint, Time.deltaTime / m_recenterSmoothing);
			}
		}
	}

	void LateUpdate() {
		// LateUpdate runs after every Update, so next frame's change measures only the movement
		// made this frame.
		m_positionPrev = m_position;
		m_predicitonPrev = m_prediciton;
		m_predictionSmoothed = Vector3.Lerp(m_predictionSmoothed, m_prediciton, Time.deltaTime / m_predictionSmoothing);

		m_cachedCapsuleCenter = Vector3.zero;
	}

	public Vector3 DeadzonePosition
	{
		get { return m_position + (m_isAnalog ? m_prediciton : m_predictionSmoothed); }
	}

	public Vector3 DeadzoneRawPosition
	{
		get { return m_position; }
	}

	public Vector3 Prediction
	{
		get { return m_isAnalog ? m_prediciton : m_predictionSmoothed; }
	}
	
	public Vector3 Lookat
	{
		get
		{
			// With a tether, the look point comes from the Girl player's deadzone instead of this
			// one.
			if (m_useTether)
			{
				GameObject girl = PlayerManager.GetPlayer(ActorType.Girl);
				Deadzone girlDeadzone = girl.GetComponent<Deadzone>();
				return girlDeadzone.DeadzonePosition;
			}

			return DeadzonePosition;
		}
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(m_position, 0.1f);

		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(m_position + m_prediciton, 0.1f);

		Gizmos.color = new Color(0, 0, 1, 0.2f);
		// The box spans from m_bottomDistance below the point to m_topDistance above it. Its
		// center is at y + (top - bottom) / 2, which is y + 0.5 for the defaults 2 and 1.
		float y = m_position.y + ((m_topDistance + m_bottomDistance)/2.0f) - m_bottomDistance;
		Vector3 center2 = new Vector3(m_position.x, y, m_position.z);
		Vector3 scale = new Vector3(m_width, m_topDistance + m_bottomDistance, 2);
		Gizmos.DrawCube(center2, scale);

		Gizmos.color = Color.green;
		Gizmos.DrawSphere(DeadzonePosition, 0.2f);
	}

}
