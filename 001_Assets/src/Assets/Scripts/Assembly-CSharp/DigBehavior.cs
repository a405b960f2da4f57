/*
 * Drives the fox digging into an object that has a MorphGroup. Begin records start and end
 * positions and the box collider's width and center height, then starts a timer sized to the part
 * not yet dug. Each Update moves the morph percentage forward with elapsed time, eases the fox
 * toward the dig target, narrows the collider and can lower its center. When the duration has
 * passed, Update raises a DiggingHappened completion event, disables the object's colliders and
 * ends. A stop request from input also ends the dig.
 */
using UnityEngine;

public class DigBehavior : PositionedInteractiveBehavior {
	public float m_moveToCenterSpeed = 4.0f;
	
	FoxAnimController m_foxCtrl;
	
	MorphGroup m_morphGroup = null;
	float m_initialPct;
	float m_digDuration;
	
	Timer m_timer;
	
	Vector3 m_initialDigPos;
	Vector3 m_finalDigPos;
	
	float m_initialCollScale;
	float m_finalCollScale;
	
	float m_initialCollY;
	
	protected override void Awake () {
		base.Awake ();
		m_foxCtrl = m_animCtrl as FoxAnimController;
		m_timer = new Timer();
	}
	
	protected override void Update () {
		base.Update ();
		 
		if(m_interactiveObject) {
			if(m_foxCtrl.InputProxy.IsInteractStopRequested()) {
				End();
			}
			
			if(m_morphGroup && m_timer.IsTiming()) {
				if(m_timer.IsRunElapsed(m_digDuration)) {
					if(m_foxCtrl.DiggingHappened != null) {
						m_foxCtrl.DiggingHappened(
							m_foxCtrl,
							new DiggingArgs(
								DiggingEvent.Completed,
								m_morphGroup
							)
						);
					}
					EnableColliders(false);
					m_timer.StopTiming();
					End();
				}
				// Maps elapsed time onto the remaining range. Starting at 0.4 with a 6 s duration,
				// 3 s in gives 0.4 + 0.5 * 0.6 = 0.7.
				m_morphGroup.m_Percentage = m_initialPct+((m_timer.GetElapsed()/m_digDuration) * (1.0f-m_initialPct)); 
				BoxCollider box = m_interactiveObject.collider as BoxCollider;
				if(box) {
					if(m_interactiveTrigger.m_digToCenter) {
						Vector3 dpos = Vector3.Lerp(m_initialDigPos,m_finalDigPos,m_morphGroup.m_Percentage);
						// The second lerp covers deltaTime * speed of the gap each frame, which
						// smooths the move instead of snapping.
						dpos = Vector3.Lerp(transform.position,dpos,Time.deltaTime*m_moveToCenterSpeed);
						transform.position = dpos;
						
						Vector3 sz = box.size;
						sz.x = Mathf.Lerp(m_initialCollScale,m_finalCollScale,m_morphGroup.m_Percentage);
						box.size = sz;
					}
					
					if(m_interactiveTrigger.m_lowerDigCollider) {
						Vector3 cc = box.center;
						cc.y = Mathf.Lerp(m_initialCollY,m_interactiveTrigger.m_elevationAtDigComplete,m_morphGroup.m_Percentage);
						box.center = cc;
					}
				}
			}
		}
	}
	
	public override bool Begin (GameObject obj, InteractionTrigger trigger) {
		if(!base.Begin(obj,trigger))
			return false;
		
		Logging.Log("Begin Digging");
		
		m_morphGroup = m_interactiveObject.GetComponent<MorphGroup>();
		if(m_morphGroup) {
			m_initialDigPos = transform.position;
			// The end position lies this fraction of the way from the fox toward the morph group's
			// position.
			m_finalDigPos = Vector3.Lerp(m_initialDigPos,m_morphGroup.transform.position,m_interactiveTrigger.m_positionAtDigComplete);
			
			BoxCollider box = m_interactiveObject.collider as BoxCollider;
			if(box) {
				m_initialCollScale = box.size.x;
				// With positionAtDigComplete 0.25, a box 2 units wide ends at 1.5 units.
				m_finalCollScale = box.size.x * (1.0f-m_interactiveTrigger.m_positionAtDigComplete);
				m_initialCollY = box.center.y;
			}
			
			m_initialPct = m_morphGroup.m_Percentage;
			// An object that is already fully dug ends at once and refuses the dig.
			if(m_initialPct >= 1.0f) {
				End();
				return false;
			}
			// Only the remainder is timed. A 10 s interaction started at 0.4 runs for 6 s.
			m_digDuration = m_interactiveTrigger.m_interactionDuration * (1.0f-m_initialPct);
			m_timer.StartTiming();
		}
		
		m_foxCtrl.SetAnimFlag("Dig",true);
		
		return true;
	}
	
	public override void End () {
		m_foxCtrl.SetAnimFlag("Dig",false);
		EndInteraction();
		base.End ();
		Logging.Log("End Digging");
	}
}
