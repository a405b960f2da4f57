/*
 * Lets a quadruped catch ground-bound targets in front of its attack bone while it attacks. When
 * no target is held and the anim controller reports IsAttacking, Update searches the TargetManager
 * list for the nearest eligible target. Attack resolves that target once it is within reach of the
 * bone: prey is parented to the bone and its own movement stopped, while a predator sets the
 * AttackBlocked flag. Attack then fires a HuntingAttack event. Held prey is pinned to its death
 * pose every frame, and a held target that is not prey is dropped once attacking stops.
 */
using UnityEngine;
using System.Collections.Generic;

public class HuntingArgs : GameEventArgs
{
    public HuntingEventType m_type;
    public Targetable m_damagedObj;

    public HuntingArgs(HuntingEventType type, Targetable dmgObj = null)
    {
        m_type = type;
        m_damagedObj = dmgObj;
    }
}

public class Hunting : MonoBehaviour {
	
	public Transform m_attackBone;
	public float m_distanceToMouth = 0.1f;
	public float m_verticalIgnore = 0.4f;
	
	private QuadrupedAnimController m_animCtrl;
	
	private List<GameObject> m_ignoreList;
	
	private Targetable m_curTarget;
	
	void Start () {
		m_animCtrl = GetComponent<QuadrupedAnimController>();
		m_ignoreList = new List<GameObject>();
		// The player's two characters are never chosen as targets. They are added to the ignore
		// list only when a GamestateManager exists.
		if(GamestateManager.HasInstance()) {
			m_ignoreList.Add(PlayerManager.GetPlayer(ActorType.Girl));
			m_ignoreList.Add(PlayerManager.GetPlayer(ActorType.Companion));
		}
	}
	
	void Update () {
	  if(m_curTarget != null) {
			PreyAI preyai = m_curTarget.GetComponent<PreyAI>();
			if(preyai) {
				// Local values are applied relative to the attack bone, which Attack made the
				// prey's parent.
				m_curTarget.transform.localPosition = preyai.m_predatorDeathPosition;
				m_curTarget.transform.localEulerAngles = preyai.m_predatorDeathRotation;
			}
			else if(!m_animCtrl.IsAttacking) {
				m_curTarget = null;
			}
		}
	  else if(m_animCtrl.IsAttacking) {
				if(SearchForTargets()) {
					Attack();
				}
		}
	}
	
	
	
	bool SearchForTargets () {
		TargetManager tmgr = Game.Acquire<TargetManager>();
		
		if(tmgr == null)
			return false;
		
		if(m_attackBone == null)
			return false;
		
		// Starting best squared distance, so targets 1000 or more squared units away (about 31.6
		// units) are never chosen.
		float dist = 1000;
		int index = -1;
		for (int i=0; i<tmgr.TargetList.Count; i++)
		{
			Targetable targetable = tmgr.TargetList[i];
			if(targetable == null)
				continue;
			if(targetable.gameObject.activeInHierarchy == false)
				continue;
			if(m_ignoreList.Contains(targetable.gameObject))
				continue;
			if(targetable.m_motionType == TargetMotionType.Flying)
				continue;
			
			// in the direction of the animal
			if(m_animCtrl.IsForwardDirection && targetable.TargetPosition.x < m_attackBone.position.x ||
			   !m_animCtrl.IsForwardDirection && targetable.TargetPosition.x > m_attackBone.position.x)
				continue;
			// check height as well
			if(Mathf.Abs(targetable.TargetPosition.y - m_attackBone.position.y) > m_verticalIgnore)
				continue;
			
			// Distance is measured from this object's root, while the facing, height and reach
			// checks use the bone.
			Vector3 pos = targetable.TargetPosition - transform.position;
			float newDist = pos.sqrMagnitude;
			if(newDist<dist) {
				dist = newDist;
				index = i;
			}
		}
		if(index>=0) {
			Targetable trgt = tmgr.TargetList[index];
			if(trgt != null) { 
				// Reach is tested only on the nearest target, so a nearer target out of reach
				// blocks a farther one within reach for that frame.
				if(Mathf.Abs(trgt.TargetPosition.x - m_attackBone.position.x)<m_distanceToMouth) {
					m_curTarget = trgt;
					
					return true;
				}
			}
		}	
		return false;
	}
	
	public void Attack () {
		BaseAI ai = m_curTarget.GetComponent<BaseAI>();
		
		if(ai) {
			// A dead target is released without firing the event.
			if(ai.IsDead) {
				m_curTarget = null;
				return;
			}
			if(ai is PreyAI) {
				m_curTarget.transform.parent = m_attackBone;
				CharacterAnimBase charAi = m_curTarget.GetComponent<CharacterAnimBase>();
				if(charAi) {
					// Bypass and FollowPath(false) stop the prey moving itself. Prey without an
					// anim controller has its collider disabled instead.
					charAi.CharController.Bypass = true;
					charAi.FollowPath(false);
				}
				else if(m_curTarget.collider){
					m_curTarget.collider.enabled = false;
				}
			}
			else if(ai is PredatorAI) {
				m_animCtrl.SetAnimFlag("AttackBlocked",true);
			}
		}
		// Fired for prey, for predators and for targets with no AI.
		GameEventManager.Instance.FireEvent(GameEvent.HuntingAttack, gameObject,
			new HuntingArgs(HuntingEventType.Damage, m_curTarget)
		);
	}
}
